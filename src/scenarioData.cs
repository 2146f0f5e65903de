using UnityEngine;
using TMPro;

/// <summary>
/// Holds one scenario's numbers and writes them into the scenario panel and the expense cards. When
/// databseActive is false, Awake overwrites some of them from the tagged scenarioLoader.
/// </summary>
public class scenarioData : MonoBehaviour
{
    public int scenarioNum; //what scenario is this level
    
    //data read from game file (scenarioStats) when Database path is not used
    public bool databseActive;
    public int totalRounds; //total rounds available
    public int weekly; //weekly expense
    public int monthly; //monthly expense
    public int  fixedIncome; //regular income each round 
    public int  passivePenaltyExpense; //penalty charged  if monthly is missed
    public int passiveLoanInterest; //interest added to monthly expenses if loan is owned
    public int loanAmt; //starting loan amount
    public int creditInterest; //credit card interest
    public int creditLimit;
    public int passiveIncome; //passive income from starting assets/liabilites
    public int savingsAmt; //starting cash

    //emergency penalty charge if weekly is missed
    // if more than 1 is used for numbers, the first missed mark 
    // will  have penalty calculated from the first place of the array 
    //and subsequent missed rounds after will have penalty charged from the second place of the array.
    //ex. emergency = [5,10], if 1 emergency is missed, it gets 5 deducted and 10 are deducted for the rest every time they are missed
    public int maxNetworth;
    public int[] emergency;
    public int[] emergencyRounds;

    public assetObj[] allAssets;
    public liabilityObj[] allLiabilities;
    [HideInInspector]
    public int activeVariableIncome;
    [HideInInspector]
    public int passiveFixedIncome;
    [HideInInspector]
    public int passiveFixedExpense;
    [HideInInspector]
    public int passiveVariableIncome;

    public TextMeshProUGUI[] scenarioDisplay;
    public TextMeshProUGUI scenarioRole;
    public string scenarioRoleText;

    public TextMeshProUGUI fixedIncomeText;
    public TextMeshProUGUI weeklyText;
    public TextMeshProUGUI[] monthlyText;
    public TextMeshProUGUI emergencyText;
    public TextMeshProUGUI penaltyText;
    [HideInInspector]
    public int emergencyCount;

    scenarioLoader selectedScenario;

    /// <summary>
    /// Awake runs before Start, so values copied here are the ones Start displays. Only level,
    /// rounds, weekly, monthly, fixed income and passive income are copied; every other field keeps
    /// its inspector value.
    /// </summary>
    void Awake(){ 
        //reads theselectedScenario  is using local path
        if(!databseActive){
            // With no object tagged ScenarioLoader, selectedScenario stays null and the inspector
            // values are used as they are.
            if(GameObject.FindGameObjectWithTag("ScenarioLoader")!= null){
                selectedScenario = GameObject.FindGameObjectWithTag("ScenarioLoader").GetComponent<scenarioLoader>(); 
            }
            if(selectedScenario!= null){
                scenarioNum = selectedScenario.scenario_level;
                totalRounds = selectedScenario.scenario_rounds;
                weekly = selectedScenario.round_outflow_weekly;
                monthly = selectedScenario.round_outflow_monthly;
                fixedIncome = selectedScenario.round_inflow_fixed; 
                passiveIncome = selectedScenario.passiveIncome; 
            }
        }   
    }
    

    // Start is called before the first frame update
    void Start()
    {
        fixedIncomeText.text = "+" + fixedIncome;
        weeklyText.text = "-" + weekly;

        // The loop variable hides the monthly field, so this.monthly is needed to get the expense
        // amount.
        foreach(TextMeshProUGUI monthly in monthlyText){
            monthly.text = "-" + this.monthly;
        }
        
        // emergency must hold at least emergencyCount + 1 entries or this index throws.
        emergencyText.text = "-" + emergency[emergencyCount];
        
        penaltyText.text = "-" + passivePenaltyExpense;
            
            //basic stats scenario panel display
        scenarioDisplay[0].text = totalRounds.ToString();
        scenarioDisplay[1].text = fixedIncome.ToString();
        scenarioDisplay[2].text = weekly.ToString();
        scenarioDisplay[3].text = monthly.ToString();
        scenarioDisplay[4].text = passivePenaltyExpense.ToString();
        scenarioDisplay[5].text = savingsAmt.ToString();
        scenarioDisplay[6].text = passiveIncome.ToString();
        scenarioDisplay[7].text = loanAmt.ToString();
        scenarioDisplay[8].text = passiveLoanInterest.ToString();
        scenarioDisplay[9].text = creditLimit.ToString();
        scenarioDisplay[10].text = creditInterest.ToString();
        scenarioRole.text = scenarioRoleText;

    }
}
