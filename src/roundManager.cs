/*
 * Drives round progression. On load it restores saved totals, asset values and missed payments
 * from SummaryData. roundProceed checks that required expenses were paid, then either ends the
 * game or resets per-round state, advances asset and liability values, raises popups and
 * increments roundCounter. nextRound works out net income, cash and net worth from inflow, outflow
 * and gm's totals and fills the summary texts with current and previous values. Rounds divisible
 * by four are monthly rounds, and an unpaid monthly expense in one of them raises
 * outflowData.passivePenalty.
 */
using UnityEngine;
using TMPro;

public class roundManager : MonoBehaviour
{
    public GameManager gm;
    public uiManager globalUI;
    public outflows outflowData;
    public inflows inflowData;
    private scenarioData scenario;
    private GameSummary summary;
    public assetManager assetMgr;
    public liabilitiesManager liabilityMgr;
    public Transform canvas;
    public assetManager assetMGR;
    public Animator roundAnim;
    /// <summary>
    /// prevCash, prevNet, previousAssets and previousLiabilities snapshot the totals at the end of
    /// the last round, for display beside the current ones.
    /// </summary>
    private int prevCash;
    private int prevNet;
    private int previousAssets;
    private int previousLiabilities;
    /// <summary>
    /// Starts at 1 and is replaced by the saved round plus one when a save is loaded.
    /// </summary>
    public int roundCounter = 1;
    /// <summary>
    /// inflow and outflow collect the round's movements during play and are zeroed when the round
    /// advances.
    /// </summary>
    public int inflow;
    public int outflow;
    /// <summary>
    /// firstPassiveIncome and firstPassiveInterest limit those announcements to their first
    /// occurrence.
    /// </summary>
    private bool firstPassiveIncome = true;
    private bool firstPassiveInterest = true;
    /// <summary>
    /// Set when any popup is raised during a proceed, and suppresses the newRound animation for
    /// that transition.
    /// </summary>
    private bool popup;
    /// <summary>
    /// Reset at the start of each non-final proceed and incremented just before each popup test, so
    /// the `&gt; 0` test is met and a fresh Warning prefab is instantiated.
    /// </summary>
    private int warningPopupCount;
    /// <summary>
    /// Set from outside; it triggers one reminder popup at the next proceed and is then cleared.
    /// </summary>
    public bool creditCharge = false;
    private SummaryData history;
    public GameObject loginCanvas;
    public GameObject mainCanvas;

    // Start is called before the first frame update
    private void Start()
    {
        scenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();


        // Called in this order at load. With the default reducedThisRound of true, the penalty
        // call charges nothing and only hides the passive panels.
        inflowData.PassiveFixedIncome();
        outflowData.PassivePenaltySpend();


        summary = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<GameSummary>();



            // Restores only when the GameSummary object has a SummaryData and saving is not
            // disabled.
            if (GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>() != null){
                if(!GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().disableSaving){
                    history = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>();
                    // The saved round is the last one completed, so play resumes at the next one.
                    // Example: saved 3 gives round 4.
                    roundCounter = history.getSavedRound();
                    roundCounter++;
                    globalUI.roundTop.text = "Round " + roundCounter.ToString();
                    globalUI.roundText.text = "Round " + roundCounter.ToString();
                    // Round 1 has nothing to restore beyond the counter.
                    if(roundCounter > 1){
                        prevCash = history.getCoins();
                        prevNet = history.getNetWorths();
                        previousAssets = history.getAssets();
                        previousLiabilities = history.getLiabils();
                        gm.coins = history.getCoins();
                        gm.cash = history.getCoins();
                        gm.currentAssets = history.getAssets();
                        gm.totalLiabilities = history.getLiabils();
                        gm.netIncome = history.getNetIns();
                        gm.netWorth = history.getNetWorths();

                        history.UpdateSummaries();
                        // Asset value is recalculated at this round's prices. Dynamic assets use
                        // roundVals[roundCounter - 1], or their current value past the scripted
                        // rounds.
                        if(roundCounter <= scenario.totalRounds){
                            // Example: at roundCounter 3, two units of a Dynamic asset with
                            // roundVals [10, 12, 15] add 2 × 15 = 30. If roundVals had only two
                            // entries, assetValue would be used instead.
                            int tally = 0;
                            int totalAssetCount = history.getOwnedAssetCount();
                            // Positions from the save index allAssets directly, so the two orders
                            // must match.
                            for(int i = 0; i < totalAssetCount; i++){
                                if(scenario.allAssets[i].assetType == "Dynamic"){
                                    tally += (history.getAssetCountAtPos(i) * (roundCounter - 1 < scenario.allAssets[i].roundVals.Length ? scenario.allAssets[i].roundVals[roundCounter - 1] : scenario.allAssets[i].assetValue));
                                } else {
                                    tally += (history.getAssetCountAtPos(i) * scenario.allAssets[i].assetValue);
                                }
                            }
                            gm.currentAssets = tally;
                        }
                        

                        globalUI.topBarMoney.text = gm.coins.ToString();
                        globalUI.topBarAssets.text = gm.currentAssets.ToString();

                        // A restored penalty shows one extra monthly coin per missed payment, up
                        // to three, and sets reducedThisRound false so the penalty is charged this
                        // round.
                        outflowData.passivePenalty = history.getMissedMonthly();
                        if (outflowData.passivePenalty > 0)
                        {
                            globalUI.monthly2.SetActive(true);
                            if (outflowData.passivePenalty > 1)
                            {
                                globalUI.monthly3.SetActive(true);
                            }
                            if (outflowData.passivePenalty > 2)
                            {
                                globalUI.monthly4.SetActive(true);
                            }
                            outflowData.reducedThisRound = false;
                        }
                    }
                    // A save already past the final round skips play and shows the summary graph.
                    if(roundCounter > scenario.totalRounds){
                        loginCanvas.SetActive(false);
                        mainCanvas.SetActive(true);
                        GameObject.FindGameObjectWithTag("GameSummary").GetComponent<GameSummary>().NetGraph();
                    }
                }
                                 
                                  
            }
    }

    /// <summary>
    /// Example: inflow 20 and outflow 30 give a net income of -10, shown unsigned-prefixed as
    /// "-10", while positives get "+". Net worth is cash + assets − liabilities, so 50 + 40 − 30 =
    /// 60.
    /// </summary>
    public void nextRound(){
        gm.netIncome = inflow - outflow;
        gm.cash = gm.coins;
        gm.netWorth = gm.cash + gm.currentAssets - gm.totalLiabilities;
        globalUI.inflow.text = inflow.ToString();
        globalUI.outflow.text = outflow.ToString();

        if (gm.netIncome >= 0)
        {
            globalUI.netIncome.text = "+" + gm.netIncome.ToString();
        }
        else
        {
            globalUI.netIncome.text = gm.netIncome.ToString();
        }

        globalUI.cashDisplay.text = gm.cash.ToString();
        globalUI.netWorth.text = gm.netWorth.ToString();
        globalUI.prevCashDisplay.text = prevCash.ToString();
        globalUI.prevNetWorth.text = prevNet.ToString();
        globalUI.prevTotAssets.text = previousAssets.ToString();
        // Liabilities display with a leading minus; zero shows as "0" rather than "-0".
        if (previousLiabilities != 0)
        {
            globalUI.prevTotLiabilities.text = "-" + previousLiabilities.ToString();
        }
        else
        {
            globalUI.prevTotLiabilities.text = "0";
        }
        globalUI.totAssets.text = gm.currentAssets.ToString();
        if (gm.totalLiabilities != 0)
        {
            globalUI.totLiabilities.text = "-" + gm.totalLiabilities.ToString();
        }
        else
        {
            globalUI.totLiabilities.text = "0";
        }
    }

    /// <summary>
    /// The final round ends the game in either case; earlier rounds either lose or advance to the
    /// next round.
    /// </summary>
    public void roundProceed(){
        bool ending = false;
        if(roundCounter >= scenario.totalRounds){
             
            // On the final round, play is lost if weekly is unpaid, any penalty is outstanding, or
            // a monthly round's expense is unpaid. Losing deletes the save.
            if(!outflowData.weeklyExpensesPaid || outflowData.passivePenalty > 0 || (roundCounter % 4 == 0 && !outflowData.monthlyExpensesPaid)){
                GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().deleteSaveFile();
                globalUI.loseText.text = "You did not pay your expenses, you must start over.";
                globalUI.loseScreen.SetActive(true);
                ending = true;
            } else {
                // Snapshots and records the final round before incrementing, so FinalSummary sees
                // it.
                previousAssets = gm.currentAssets;
                previousLiabilities = gm.totalLiabilities;
                prevCash = gm.cash;
                prevNet = gm.netWorth;
                summary.AddRoundData(roundCounter, gm.coins, gm.currentAssets, gm.totalLiabilities, gm.netIncome, gm.netWorth, false);


                roundCounter++;
                GameObject.FindGameObjectWithTag("GameSummary").GetComponent<GameSummary>().FinalSummary();
                GameObject.FindGameObjectWithTag("GameSummary").GetComponent<GameSummary>().NetGraph();
            }
        } else {
            warningPopupCount = 0;

            // An unpaid weekly expense deletes the save and shows the lose screen; nothing else in
            // the round is processed.
            if(!outflowData.weeklyExpensesPaid){
                GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().deleteSaveFile();
                globalUI.loseText.text = "You did not pay your weekly expense, you must start over.";
                globalUI.loseScreen.SetActive(true);
                ending = true;
            } else {
                    // Values advance using the round just finished, because roundCounter has not
                    // been incremented yet.
                    assetMgr.updateAssets();
                    assetMGR.dynamicAssetUpdates(roundCounter);
                    liabilityMgr.updateDynamicLiabilities();

                    // A paid emergency is cleared and its panel hidden. If more emergencies
                    // remain, the next cost is shown, since EmergencySpend already advanced
                    // emergencyCount.
                    if (outflowData.emergencyPaid){
                        outflowData.emergencyPaid = false;
                        globalUI.emergency.SetActive(false);
                        globalUI.resetButton(globalUI.emergency);
                        if (scenario.emergencyCount < scenario.emergency.Length){
                            scenario.emergencyText.text = "-" + scenario.emergency[scenario.emergencyCount].ToString();
                        }
                    }
                    else if(scenario.emergencyCount < scenario.emergencyRounds.Length && roundCounter == scenario.emergencyRounds[scenario.emergencyCount]){
                        GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().deleteSaveFile();
                        globalUI.loseText.text = "You did not pay your emergency expense, you must start over.";
                        globalUI.loseScreen.SetActive(true);
                        ending = true;
                    }


                if (!ending)
                {
                    // Per-round flags are cleared only when play continues.
                    outflowData.weeklyExpensesPaid = false;

                    inflowData.collectedThisRound = false;

                    // On a monthly round a paid month is re-armed for next month. An unpaid month
                    // adds a penalty, shows the extra coin and schedules the penalty charge.
                    if (outflowData.monthlyExpensesPaid && roundCounter % 4 == 0)
                    {
                        outflowData.monthlyExpensesPaid = false;
                    }
                    else if (roundCounter % 4 == 0)
                    {
                        outflowData.passivePenalty++;

                        globalUI.monthly2.SetActive(true);
                        if (outflowData.passivePenalty > 1)
                        {
                            globalUI.monthly3.SetActive(true);
                        }
                        if (outflowData.passivePenalty > 2)
                        {
                            globalUI.monthly4.SetActive(true);
                        }
                        outflowData.reducedThisRound = false;

                        warningPopupCount++;

                        globalUI.warningHeader.text = "Warning!";
                        globalUI.warningText.text = "You have missed a monthly payment, a penalty will be applied until you are paid in full";
                        globalUI.warningPopup.SetActive(true);
                        popup = true;
                    }
                    // Hides coins above the current penalty. Example: passivePenalty 1 keeps
                    // monthly2 and hides monthly3 and monthly4.
                    if (outflowData.passivePenalty < 3)
                    {
                        globalUI.monthly4.SetActive(false);
                    }
                    if (outflowData.passivePenalty < 2)
                    {
                        globalUI.monthly3.SetActive(false);
                    }
                    if (outflowData.passivePenalty < 1)
                    {
                        globalUI.monthly2.SetActive(false);
                    }

                    // The emergency is announced one round early. Example: emergencyRounds[count]
                    // = 3 opens the panel while proceeding from round 2, so it must be paid during
                    // round 3.
                    if (scenario.emergencyCount < scenario.emergencyRounds.Length && roundCounter == scenario.emergencyRounds[scenario.emergencyCount] - 1){
                        warningPopupCount++;
                        globalUI.emergency.SetActive(true);
                        if (warningPopupCount > 0)
                        {
                            GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                            warning.GetComponent<warningPopup>().header.text = "Warning!";
                            warning.GetComponent<warningPopup>().message.text = "An emergency has happened, visit the Outlfows to pay for it this round";
                        }
                        else
                        {
                            globalUI.warningHeader.text = "Warning!";
                            globalUI.warningText.text = "An emergency has happened, visit the Outlfows to pay for it this round";
                            globalUI.warningPopup.SetActive(true);
                        }
                        popup = true;
                    }



                    // Passive income is switched on or off each round, depending on whether any
                    // assets are owned.
                    if (gm.currentAssetsCount > 0)
                    {
                        inflowData.PassiveFixedIncomeOn(true);
                        inflowData.gainedThisRound = false;
                        if (firstPassiveIncome)
                        {
                            warningPopupCount++;
                            if (warningPopupCount > 0)
                            {
                                GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                                warning.GetComponent<warningPopup>().header.text = "Way to go!";
                                warning.GetComponent<warningPopup>().message.text = "You have assets earning passive income, check it out in Inflows";
                            }
                            else
                            {
                                globalUI.warningHeader.text = "Way to go!";
                                globalUI.warningText.text = "You have assets earning passive income, check it out in Inflows";
                                globalUI.warningPopup.SetActive(true);
                            }
                            popup = true;
                            firstPassiveIncome = false;
                        }
                    }
                    else
                    {
                        inflowData.PassiveFixedIncomeOn(false);
                    }

                    // Owning liabilities sets reducedThisRound false and liability true, so the
                    // next PassivePenaltySpend charges interest.
                    if (gm.totalLiabilitiesCount > 0)
                    {
                        outflowData.reducedThisRound = false;
                        outflowData.liability = true;
                        if (firstPassiveInterest)
                        {
                            warningPopupCount++;
                            if (warningPopupCount > 0)
                            {
                                GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                                warning.GetComponent<warningPopup>().header.text = "Warning";
                                warning.GetComponent<warningPopup>().message.text = "You have liabilities charging interest, check it out in the Outflows";
                            }
                            else
                            {
                                globalUI.warningHeader.text = "Warning";
                                globalUI.warningText.text = "You have liabilities charging interest, check it out in the Outflows";
                                globalUI.warningPopup.SetActive(true);
                            }
                            popup = true;
                            firstPassiveInterest = false;
                        }
                    }
                    else
                    {
                        outflowData.liability = false;
                    }

                    if (creditCharge)
                    {
                        warningPopupCount++;
                        if (warningPopupCount > 0)
                        {
                            GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                            warning.GetComponent<warningPopup>().header.text = "Warning";
                            warning.GetComponent<warningPopup>().message.text = "You have charged something to your Credit Card. Be sure to pay it back in Liabilities.";
                        }
                        else
                        {
                            globalUI.warningHeader.text = "Warning";
                            globalUI.warningText.text = "You have charged something to your Credit Card. Be sure to pay it back in Liabilities.";
                            globalUI.warningPopup.SetActive(true);
                        }
                        creditCharge = false;
                        popup = true;
                    }



                    // Snapshots run after all checks so that next round's previous values and
                    // lastRoundLiabilities reflect this round's end; lastRoundLiabilities is the
                    // multiplier for interest.
                    globalUI.resetButtons();
                    assetMGR.gainReset();
                    previousAssets = gm.currentAssets;
                    previousLiabilities = gm.totalLiabilities;
                    gm.lastRoundLiabilities = gm.totalLiabilitiesCount;
                    prevCash = gm.cash;
                    prevNet = gm.netWorth;
                    // Records the completed round under its own number before the counter moves
                    // on.
                    summary.AddRoundData(roundCounter, gm.coins, gm.currentAssets, gm.totalLiabilities, gm.netIncome, gm.netWorth, false);
                    assetMGR.calculateAssetValue();
                    
                    foreach(GameObject i in globalUI.incomeAlerts){
                        globalUI.resetAlerts(i, true);
                    }
                    foreach(GameObject i in globalUI.expenseAlerts){
                        globalUI.resetAlerts(i, true);
                    }

                    // The counter and both round labels advance together.
                    roundCounter++;
                    globalUI.roundTop.text = "Round " + roundCounter.ToString();
                    globalUI.roundText.text = "Round " + roundCounter.ToString();
                    inflow = 0;
                    outflow = 0;
                    
                    
                    // The newRound animation plays only when no popup was raised; popup is then
                    // reset for the next proceed.
                    if(!popup){
                       roundAnim.SetTrigger("newRound");
                    }
                    popup = false;
                }
            }
        } 
    }
}
