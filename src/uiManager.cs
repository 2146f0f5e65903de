/*
 * Holds the scene's UI references and small handlers called from UI events. It shows the scenario
 * role text at start, fades the tint overlay, re-enables buttons, toggles alert images and closes
 * menus. The help flow depends on call order: calling setReturnGraph(true) before the help overlay
 * is dismissed makes gotIt restart the asset graph once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.TextCore;
using UnityEngine.EventSystems;

public class uiManager : MonoBehaviour
{

    public outflows outflowData;
    public Animator moneyChange;
    public Animator coinUp;
    public Animator tint;
    public Animator essentialExpenseCoin;
    public Animator monthlyExpenseCoin;
    public Animator monthlyExpenseCoin2;
    public Animator monthlyExpenseCoin3;
    public Animator monthlyExpenseCoin4;
    public Animator emergencyCoin;
    public Animator passiveExpenseCoin;
    public Animator passiveInterestCoin;
    public Animator weeklyIncomeCoin;
    public Animator passiveIncomeCoin;
    public Animator[] discretionaryExpenseCoin;

    public GameObject loseScreen;
    public GameObject loanScreen;
    public GameObject loanScreenPopup;
    public GameObject warningPopup;
    public Transform canvas;

    public GameObject passiveLoss;
    public GameObject passiveInterest;
    public GameObject passiveGain;
    public GameObject emergency;
    public GameObject monthly2;
    public GameObject monthly3;
    public GameObject monthly4;
    public Button[] inoutButtons;
    public GameObject[] incomeAlerts; //set these images to disappear when clicked income select
    public GameObject[] expenseAlerts; //set these images to disappear when clicked expense select
    
    public TextMeshProUGUI topBarMoney;
    public TextMeshProUGUI topBarAssets;
    public TextMeshProUGUI inflow;
    public TextMeshProUGUI outflow;
    public TextMeshProUGUI cashDisplay;
    public TextMeshProUGUI netIncome;
    public TextMeshProUGUI netWorth; 
    public TextMeshProUGUI totAssets;
    public TextMeshProUGUI totLiabilities;
    public TextMeshProUGUI prevNetWorth; 
    public TextMeshProUGUI prevTotAssets;
    public TextMeshProUGUI prevTotLiabilities;
    public TextMeshProUGUI prevCashDisplay;
    public TextMeshProUGUI loseText;
    public TextMeshProUGUI warningText;
    public TextMeshProUGUI warningHeader;
    public TextMeshProUGUI roundTop;  
    public TextMeshProUGUI roundText;
    public TextMeshProUGUI scenarioText;

    public GameObject[] menus;
    /// <summary>
    /// Set by setReturnGraph and cleared by gotIt right after the graph restarts, so a later gotIt
    /// does not restart the graph again.
    /// </summary>
    bool returnGraph;
    public assetGraph aGraph;



    // Start is called before the first frame update
    void Start()
    {   
        // Needs a GameObject tagged Scenario that carries scenarioData. If none exists,
        // FindGameObjectWithTag returns null and this line throws.
        scenarioText.text = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>().scenarioRoleText;
    }

    /// <summary>
    /// Shows or hides only the Image component on g. The object itself stays active, so its
    /// children and other components keep running.
    /// </summary>
    public void resetAlerts(GameObject g, bool turnOn){
        g.GetComponent<Image>().enabled = turnOn;
    }

    //this function is for footer help btn click + got it; require return after got it click
    public void setReturnGraph(bool b){
        returnGraph = b;
    }

    public void gotIt(){
        tint.SetTrigger("fadeOut");
        if(returnGraph){
            aGraph.StartGraph();
            returnGraph = false;
        }
    }
    
    /// <summary>
    /// Makes every button in inoutButtons clickable again. resetButton does the same for a single
    /// object, which must carry a Button component.
    /// </summary>
    public void resetButtons(){
        foreach(Button b in inoutButtons){
            b.interactable = true;
        }
    }

    public void resetButton(GameObject b){
        b.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Deactivates every object in menus and fades out the tint. returnGraph is left unchanged, so
    /// the graph is not restarted here.
    /// </summary>
    public void closeAllMenus(){
        foreach(GameObject g in menus){
            g.SetActive(false);
        }
        tint.SetTrigger("fadeOut");
    }

}
