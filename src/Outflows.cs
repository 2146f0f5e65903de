/*
 * Takes the player's coins for the weekly, monthly, emergency, discretionary and passive penalty
 * expenses. Each paid expense lowers gm.coins, adds to round.outflow and refreshes the top-bar
 * text. If coins fall short, a spend checks two things: the scenario lists more than one
 * liability, and the credit limit minus the card balance covers the cost. When both hold, it opens
 * a credit prompt, passes the amount to liabilitiesManager.currentExpense and records in recall
 * which spend useCredit should replay. Missed monthly payments build up in passivePenalty, which
 * PassivePenaltySpend turns into a per-round charge and PassivePenaltyCoinAnim uses to pick coin
 * animations.
 */
using UnityEngine;
using TMPro;

public class outflows : MonoBehaviour
{
    /// <summary>
    /// Holds the coin total that every spend checks against and subtracts from.
    /// </summary>
    public GameManager gm;
    /// <summary>
    /// Found by tag in Start; every expense amount below is read from it.
    /// </summary>
    private scenarioData scenario;
    /// <summary>
    /// Its outflow total collects each paid expense, so roundManager can work out the round's net
    /// income.
    /// </summary>
    public roundManager round;

    public uiManager globalUI;
    /// <summary>
    /// roundManager clears this each round and ends the game if it is still false when the round
    /// proceeds.
    /// </summary>
    public bool weeklyExpensesPaid;
    /// <summary>
    /// Set only once passivePenalty is zero, so owed back payments must be cleared before the month
    /// counts as paid.
    /// </summary>
    public bool monthlyExpensesPaid;
    public bool emergencyPaid;
    /// <summary>
    /// One-shot bypass of the "already paid" confirmation; MonthlySpend clears it on the next
    /// attempt that gets past the check.
    /// </summary>
    private bool payAgain;
    /// <summary>
    /// Number of missed monthly payments. Each monthly payment made while it is positive lowers it
    /// by one, and it multiplies the per-round penalty charge.
    /// </summary>
    public int passivePenalty;
    /// <summary>
    /// True means PassivePenaltySpend has already charged this round. It starts true, so a call
    /// before roundManager sets it false charges nothing.
    /// </summary>
    public bool reducedThisRound = true;
    /// <summary>
    /// When true, PassivePenaltySpend adds loan interest on gm.lastRoundLiabilities to the penalty
    /// charge.
    /// </summary>
    public bool liability;
    public TextMeshProUGUI passiveExpenseAmt;
    public TextMeshProUGUI passiveInterestAmt;
    /// <summary>
    /// Set together with interestCoinAnim when a charge is applied, and read once by
    /// PassivePenaltyCoinAnim to play the twinkle.
    /// </summary>
    private bool passiveCoinAnim;
    private bool interestCoinAnim;
    /// <summary>
    /// Discretionary costs, indexed by the same d as globalUI.discretionaryExpenseCoin.
    /// </summary>
    public int[] discretionaries;
    /// <summary>
    /// Set only by a credit branch; useCredit acts only while this is true.
    /// </summary>
    private bool payOnCredit;
    /// <summary>
    /// Holds "weekly", "monthly", "emergency", or a discretionary index written as decimal text.
    /// </summary>
    private string recall = "";
    /// <summary>
    /// Monthly coin slot to replay; -1 when no monthly spend is pending.
    /// </summary>
    private int recallM = -1;


    // Start is called before the first frame update
    void Start()
    {
        scenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();
    }

    /// <summary>
    /// Drops any pending credit replay, so a later useCredit does nothing.
    /// </summary>
    public void resetCredit(){
        payOnCredit = false;
        recall = "";
        recallM = -1;
    }

    /// <summary>
    /// Example: with 10 coins and a weekly cost of 8, it pays and leaves 2. With 5 coins, it offers
    /// credit only if enough credit remains.
    /// </summary>
    public void WeeklySpend(){
        // Spending down to exactly zero coins is allowed.
        if (gm.coins - scenario.weekly >= 0){
            globalUI.essentialExpenseCoin.SetTrigger("twinkle");
            weeklyExpensesPaid = true;
            gm.coins -= scenario.weekly;
            round.outflow += scenario.weekly;
            globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + scenario.weekly.ToString();
            updateMoneys();
            foreach(GameObject i in globalUI.expenseAlerts){
                globalUI.resetAlerts(i, false);
            }
        } else if (scenario.allLiabilities.Length > 1 && scenario.creditLimit - GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().getCreditBalance() >= scenario.weekly){
            // This branch only prompts and records the pending replay; no coins change here.
            GameObject warning2 = Instantiate(Resources.Load("WarningCreditOpt"), globalUI.canvas) as GameObject;
            warning2.GetComponent<warningPopup>().header.text = "Warning!";
            warning2.GetComponent<warningPopup>().message.text = "You currently don't have enough.  \n\n Would you like to put " + scenario.weekly.ToString() + " coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.";
            GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().currentExpense = scenario.weekly;
            payOnCredit = true;
            recall = "weekly"; 
        } else {
            GameObject warning = Instantiate(Resources.Load("Warning"), globalUI.canvas) as GameObject;
            warning.GetComponent<warningPopup>().header.text = "Warning!";
            warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.";
        }
        
    }

    /// <summary>
    /// Arms the bypass so the next MonthlySpend pays even if the month is already marked paid.
    /// </summary>
    public void PayAgain(){
        payAgain = true;
    }

    /// <summary>
    /// m picks which of the four monthly coins, 0 to 3, twinkles. Any other value still pays but
    /// animates nothing.
    /// </summary>
    public void MonthlySpend(int m){
        // Shows a confirmation and pays nothing when the month is already paid and no bypass is
        // armed.
        if(monthlyExpensesPaid && !payAgain){
            GameObject warning = Instantiate(Resources.Load("Confirmation"), globalUI.canvas) as GameObject;
            warning.GetComponent<warningPopup>().header.text = "Confirmation";
            warning.GetComponent<warningPopup>().message.text = "You already paid this. Are you sure you want to pay again?";
        } else {
            // Cleared at once so the bypass covers only this one attempt.
            payAgain = false;
            if (gm.coins - scenario.monthly >= 0){
                if(m == 0){
                    globalUI.monthlyExpenseCoin.SetTrigger("twinkle");
                }
                if(m == 1){
                    globalUI.monthlyExpenseCoin2.SetTrigger("twinkle");
                }
                if(m == 2){
                    globalUI.monthlyExpenseCoin3.SetTrigger("twinkle");
                }
                if(m == 3){
                    globalUI.monthlyExpenseCoin4.SetTrigger("twinkle");
                }

                // Example: passivePenalty 2 takes three payments. The first makes it 1, the second
                // makes it 0, and the third finally sets monthlyExpensesPaid.
                if(passivePenalty <= 0){
                    monthlyExpensesPaid = true;
                }
                if(passivePenalty > 0){
                    passivePenalty--;
                }
                
                gm.coins -= scenario.monthly;
                round.outflow += scenario.monthly;
                globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + scenario.monthly.ToString();
                updateMoneys();
            } else if (scenario.allLiabilities.Length > 1 && scenario.creditLimit - GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().getCreditBalance() >= scenario.monthly){
                GameObject warning2 = Instantiate(Resources.Load("WarningCreditOpt"), globalUI.canvas) as GameObject;
                warning2.GetComponent<warningPopup>().header.text = "Warning!";
                warning2.GetComponent<warningPopup>().message.text = "You currently don't have enough.  \n\n Would you like to put " + scenario.monthly.ToString() + " coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.";
                GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().currentExpense = scenario.monthly;
                payOnCredit = true;
                recall = "monthly";
                recallM = m;
            } else {
                GameObject warning = Instantiate(Resources.Load("Warning"), globalUI.canvas) as GameObject;
                warning.GetComponent<warningPopup>().header.text = "Warning!";
                warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.";
            }
        }
    }

    /// <summary>
    /// Replays the spend that the last credit branch recorded. It then clears the pending state
    /// whatever the replay did, so repeated calls do nothing.
    /// </summary>
    public void useCredit(){
        if(payOnCredit){
            if (recall == "weekly"){
                WeeklySpend();
            } else if (recall == "monthly"){
                // The rerun finishes the attempt that the player already confirmed.
                payAgain = true;
                MonthlySpend(recallM);
            } else if (recall == "emergency"){
                EmergencySpend();
            } else {
                // Any recall value other than the three names is read as a discretionary index.
                DiscretionarySpend(int.Parse(recall));
            }
            payOnCredit = false;
            recall = "";
            recallM = -1;
        }
    }

    /// <summary>
    /// The cost is emergency[emergencyCount], and the count moves on after each payment, so the
    /// next call charges the next listed emergency.
    /// </summary>
    public void EmergencySpend(){
        if (gm.coins - scenario.emergency[scenario.emergencyCount] >= 0){
            // The twinkle and the paid flag happen only on the first payment; later calls still
            // charge.
            if(!emergencyPaid){
                globalUI.emergencyCoin.SetTrigger("twinkle");
                emergencyPaid = true;
            }
            gm.coins -= scenario.emergency[scenario.emergencyCount];
            round.outflow += scenario.emergency[scenario.emergencyCount];
            globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + scenario.emergency[scenario.emergencyCount].ToString();
            updateMoneys();
            // roundManager reads this count to pick the next emergency round and its cost text.
            scenario.emergencyCount++;
        } else if (scenario.allLiabilities.Length > 1 && scenario.creditLimit - GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().getCreditBalance() >= scenario.emergency[scenario.emergencyCount]){
            GameObject warning2 = Instantiate(Resources.Load("WarningCreditOpt"), globalUI.canvas) as GameObject;
            warning2.GetComponent<warningPopup>().header.text = "Warning!";
            warning2.GetComponent<warningPopup>().message.text = "You currently don't have enough.  \n\n Would you like to put " + scenario.emergency[scenario.emergencyCount].ToString() + " coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.";
            GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().currentExpense = scenario.emergency[scenario.emergencyCount];
            payOnCredit = true;
            recall = "emergency";
        } else {
            GameObject warning = Instantiate(Resources.Load("Warning"), globalUI.canvas) as GameObject;
            warning.GetComponent<warningPopup>().header.text = "Warning!";
            warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.";
        }
        
    }

    /// <summary>
    /// Subtracts with no coin check and leaves round.outflow alone, so asset purchases do not enter
    /// the round's net income.
    /// </summary>
    public void SpendOnAsset(int ammount){
        gm.coins -= ammount;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + ammount.ToString();
        updateMoneys();
    }

    /// <summary>
    /// Same as SpendOnAsset, for liability payments.
    /// </summary>
    public void SpendOnLiab(int ammount){
        gm.coins -= ammount;
        globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + ammount.ToString();
        updateMoneys();
    }

    /// <summary>
    /// Charges at most once per reducedThisRound cycle: penalty expense × passivePenalty, plus loan
    /// interest × gm.lastRoundLiabilities when liability is set. Example: a penalty of 5 × 2 plus
    /// interest of 3 × 2 charges 16 coins.
    /// </summary>
    public void PassivePenaltySpend(){
        if(!reducedThisRound){
            reducedThisRound = true;
            passiveCoinAnim = true;
            interestCoinAnim = true;
            // Overwrites scenario.passiveFixedExpense on each charge, so it always holds the
            // latest round's total.
            scenario.passiveFixedExpense = (scenario.passivePenaltyExpense * passivePenalty);
            if(liability){
            scenario.passiveFixedExpense = (scenario.passivePenaltyExpense * passivePenalty) + (scenario.passiveLoanInterest * gm.lastRoundLiabilities) ;
            }
            // The loss panel shows only the penalty part of the charge; the interest part gets its
            // own panel below.
            if((scenario.passivePenaltyExpense * passivePenalty) > 0){
                passiveExpenseAmt.text = "-" + (scenario.passivePenaltyExpense * passivePenalty).ToString();
                globalUI.passiveLoss.SetActive(true);
            }
            if((scenario.passiveLoanInterest * gm.lastRoundLiabilities) > 0 && liability){
                passiveInterestAmt.text = "-" + (scenario.passiveLoanInterest * gm.lastRoundLiabilities).ToString();
                globalUI.passiveInterest.SetActive(true);
            }
            // Charges only a positive total, so a zero penalty with no liabilities changes no
            // coins.
            if(scenario.passiveFixedExpense > 0){
                gm.coins -= scenario.passiveFixedExpense;
                round.outflow += scenario.passiveFixedExpense;
                globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + scenario.passiveFixedExpense.ToString();
                updateMoneys();
            }
        }
        // The null test lets this run before Start has found the scenario; in that case both
        // panels are simply hidden.
        if(scenario == null || (scenario.passivePenaltyExpense * passivePenalty) <= 0){
            globalUI.passiveLoss.SetActive(false);
        }
        if(scenario == null || (scenario.passiveLoanInterest * gm.lastRoundLiabilities) <= 0){
            globalUI.passiveInterest.SetActive(false);
        }
    }

    /// <summary>
    /// d indexes both the cost array and the coin animators. There is no paid flag, so the same
    /// item can be bought repeatedly.
    /// </summary>
    public void DiscretionarySpend(int d){
        if (gm.coins - discretionaries[d] >= 0){
            globalUI.discretionaryExpenseCoin[d].SetTrigger("twinkleFast");
            gm.coins -= discretionaries[d];
            round.outflow += discretionaries[d];
            globalUI.moneyChange.gameObject.GetComponent<TextMeshProUGUI>().text = "-" + discretionaries[d].ToString();
            updateMoneys();
        } else if (scenario.allLiabilities.Length > 1 && scenario.creditLimit - GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().getCreditBalance() >= discretionaries[d]){
            Debug.Log("Get Credit");
            GameObject warning2 = Instantiate(Resources.Load("WarningCreditOpt"), globalUI.canvas) as GameObject;
            warning2.GetComponent<warningPopup>().header.text = "Warning!";
            warning2.GetComponent<warningPopup>().message.text = "You currently don't have enough.  \n\n Would you like to put " + discretionaries[d].ToString() + " coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.";
            GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().currentExpense = discretionaries[d];
            payOnCredit = true;
            // Saved as text so useCredit can parse it back into the index.
            recall = d.ToString();
        } else {
            Debug.Log("No Money");
            GameObject warning = Instantiate(Resources.Load("Warning"), globalUI.canvas) as GameObject;
            warning.GetComponent<warningPopup>().header.text = "Warning!";
            warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.";
        }
    }

    /// <summary>
    /// Applies any pending penalty charge first, then sets each coin animator: "reset" for expenses
    /// still unpaid and "end" for those settled.
    /// </summary>
    public void PassivePenaltyCoinAnim(){
        PassivePenaltySpend();
        foreach(Animator i in globalUI.discretionaryExpenseCoin){
            i.SetTrigger("reset");
        }
        if(!weeklyExpensesPaid){
            globalUI.essentialExpenseCoin.SetTrigger("reset");
        } else{
            globalUI.essentialExpenseCoin.SetTrigger("end");
        }

        if(!emergencyPaid){
            globalUI.emergencyCoin.SetTrigger("reset");
        } else{
            globalUI.emergencyCoin.SetTrigger("end");
        }
            
        // For an unpaid month, extra coins reset only up to the penalty count. Example:
        // passivePenalty 2 resets coins 1 to 3 and ends coin 4.
        if(!monthlyExpensesPaid){
            globalUI.monthlyExpenseCoin.SetTrigger("reset");
            if(passivePenalty >= 1){
                globalUI.monthlyExpenseCoin2.SetTrigger("reset");
            } else {
                globalUI.monthlyExpenseCoin2.SetTrigger("end");
            }
            if(passivePenalty >= 2){
                globalUI.monthlyExpenseCoin3.SetTrigger("reset");
            } else {
                globalUI.monthlyExpenseCoin3.SetTrigger("end");
            }
            if(passivePenalty >= 3){
                globalUI.monthlyExpenseCoin4.SetTrigger("reset");
            } else {
                globalUI.monthlyExpenseCoin4.SetTrigger("end");
            }
        } else {
            globalUI.monthlyExpenseCoin.SetTrigger("end");
            globalUI.monthlyExpenseCoin2.SetTrigger("end");
            globalUI.monthlyExpenseCoin3.SetTrigger("end");
            globalUI.monthlyExpenseCoin4.SetTrigger("end");
        }

        // The twinkle plays once after a charge because the flag is consumed here.
        if (passiveCoinAnim){
            passiveCoinAnim = false;
            globalUI.passiveExpenseCoin.SetTrigger("twinkle");
        } else {
            globalUI.passiveExpenseCoin.SetTrigger("end");
        }
        
        if (interestCoinAnim){
            interestCoinAnim = false;
            globalUI.passiveInterestCoin.SetTrigger("twinkle");
        } else {
            globalUI.passiveInterestCoin.SetTrigger("end");
        }
    }

    /// <summary>
    /// Every paying path sets the moneyChange text before calling this, so the fade shows the
    /// amount just spent.
    /// </summary>
    private void updateMoneys(){
        globalUI.topBarMoney.text = gm.coins.ToString();
        globalUI.coinUp.SetTrigger("fadeOut");
        globalUI.moneyChange.SetTrigger("fadeOut");
    }
}
