/*
 * Adds money to GameManager.coins from several sources and refreshes the top-bar total with a coin
 * animation. Collect, ActiveVariableIncome and PassiveFixedIncome also add to roundManager.inflow,
 * while SellFor and GetLiab change only coins. Passive income is gated by passiveOn and
 * gainedThisRound.
 */
using UnityEngine;
using TMPro;

public class inflows : MonoBehaviour
{
    public GameManager gm;
    scenarioData scenario;
    public uiManager globalUI;
    public roundManager round;

    bool passiveOn = false;
    public bool gainedThisRound;
    public bool collectedThisRound;
    public TextMeshProUGUI passiveAmt;
    /// <summary>
    /// Set when passive income is paid. PassivePlayTwinkle uses it to play the twinkle once and
    /// then clears it.
    /// </summary>
    bool passiveCoinAnim = false;

    void Start()
    {
        scenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();
    }

    public void Collect()
    {
        collectedThisRound = true;
        gm.coins = gm.coins + scenario.fixedIncome;
        round.inflow = round.inflow + scenario.fixedIncome;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "+" + scenario.fixedIncome;
        updateMoneys();
        globalUI.weeklyIncomeCoin.SetTrigger("twinkle");
        // Once the weekly income is collected, each income alert is passed to resetAlerts with
        // false.
        foreach (GameObject a in globalUI.incomeAlerts)
        {
            globalUI.resetAlerts(a, false);
        }
    }

    public void SellFor(int ammount)
    {
        gm.coins = gm.coins + ammount;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "+" + ammount;
        updateMoneys();
    }

    public void GetLiab(int ammount)
    {
        gm.coins = gm.coins + ammount;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "+" + ammount;
        updateMoneys();
    }

    public void ActiveVariableIncome()
    {
        gm.coins = gm.coins + scenario.activeVariableIncome;
        round.inflow = round.inflow + scenario.activeVariableIncome;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "+" + scenario.activeVariableIncome;
        updateMoneys();
    }

    public void PassiveFixedIncome()
    {
        // Pays at most once per round, because nothing in this class clears gainedThisRound.
        if (passiveOn && !gainedThisRound)
        {
            gainedThisRound = true;
            passiveCoinAnim = true;
            // Passive income scales with the number of owned assets. For example, 3 assets at
            // passiveIncome 50 gives 150, which is stored back into the scenario before it is
            // paid.
            scenario.passiveFixedIncome = gm.currentAssetsCount * scenario.passiveIncome;
            gm.coins = gm.coins + scenario.passiveFixedIncome;
            round.inflow = round.inflow + scenario.passiveFixedIncome;
            passiveAmt.text = "+" + scenario.passiveFixedIncome;
            globalUI.passiveGain.SetActive(true);
            globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "+" + scenario.passiveFixedIncome;
            updateMoneys();
        }
        else if (!passiveOn)
        {
            // The panel is hidden only when passive income is off. When it is on but already paid,
            // the panel is left as it is.
            globalUI.passiveGain.SetActive(false);
        }
    }

    public void PassivePlayTwinkle()
    {
        // Runs the payment first so that passiveCoinAnim is up to date when the passive coin
        // trigger is chosen below.
        PassiveFixedIncome();

        if (!collectedThisRound)
        {
            globalUI.weeklyIncomeCoin.SetTrigger("reset");
        }
        else
        {
            globalUI.weeklyIncomeCoin.SetTrigger("end");
        }

        if (passiveCoinAnim)
        {            
            passiveCoinAnim = false;
            globalUI.passiveIncomeCoin.SetTrigger("twinkle");
        }
        else
        {
            globalUI.passiveIncomeCoin.SetTrigger("end");
        }   
    }

    public void PassiveFixedIncomeOn(bool on)
    {
        passiveOn = on;
    }



    //Misc/Helpers

    void updateMoneys()
    {
        globalUI.coinUp.SetTrigger("fadeIn");
        globalUI.moneyChange.SetTrigger("fadeIn");
        globalUI.topBarMoney.text = gm.coins.ToString();
    }
}
