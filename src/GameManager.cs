/*
 * Keeps the player's running totals (coins, assets, liabilities, net worth) as public fields that
 * other components read and write, and checks them every frame. Awake sizes the window to a
 * portrait 9:16 shape. Update reacts when coins drop below zero: it opens the loan screen while
 * loans remain, and ends the game once the loan limit is reached. Quitting is blocked until
 * CloseGame sets quitChosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public uiManager globalUI;

    public int coins;
    public int currentAssets;
    public int currentAssetsCount;
    public int netIncome;
    public int cash;
    public int netWorth;

    public GameObject quitWarning;
    public GameObject gameEndPopup;
    public int totalLiabilities;
    public int totalLiabilitiesCount;

    public int lastRoundLiabilities;

    int w;
    int h;
    bool exitBtn = false;
    bool quitChosen = false;

    private void Awake()
    {
        // The window height is 85% of the monitor height and the width keeps a 9:16 ratio. For
        // example, 1080 gives h = 918 and w = 918*9/16 = 516.375, which is truncated to 516.
        h = (int)(Screen.currentResolution.height * 0.85f);
        w = (int)(h * 9 / 16f);
        Screen.SetResolution(w, h, false);
        Screen.fullScreen = false;
    }

    public void restart()
    {
        SceneManager.LoadScene(0);
    }

    void Update()
    {
        // The loanScreen check stops the warning from being created again on each frame while the
        // screen is already open.
        if(coins < 0 && !globalUI.loanScreen.activeSelf)
        {
            // Below the loan limit, the player is forced into a loan. At the limit, the save file
            // is deleted and the lose screen is shown.
            if(totalLiabilitiesCount < GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().loanLimit)
            {
                globalUI.loanScreen.SetActive(true);
                GameObject warning = Instantiate(Resources.Load("Warning"), globalUI.loanScreen.transform) as GameObject;
                warning.GetComponent<warningPopup>().header.text = "Out of Money";
                warning.GetComponent<warningPopup>().message.text = "You have run out of money and need to take out a loan";
            }
            else
            {
                GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().deleteSaveFile();
                globalUI.loseText.text = "You have run our of money, you must start over.";
                globalUI.loseScreen.SetActive(true);

            }
           
        }
    }

    public void HomeBtn()
    {
        if(GameObject.FindGameObjectWithTag("RoundManager").GetComponent<roundManager>().roundCounter > GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>().totalRounds)
        {
            gameEndPopup.SetActive(true);
        }
        else
        {
            globalUI.closeAllMenus();
        }
    }

    private void OnApplicationQuit()
    {
        if (!quitChosen)
        {
            Application.CancelQuit();
            quitWarning.SetActive(true);
        }
    }

    public void CloseGame()
    {
        quitChosen = true;
        Application.Quit();
    }
}
