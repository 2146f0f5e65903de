/*
 * Handles borrowing and repaying two kinds of liability. Static loans are bought in whole units of
 * a fixed value, and a Dynamic credit line has a balance that grows with interest. Start creates a
 * button for each scenario liability and restores the saved loan count and credit balance.
 * DetailsPage records the selection, and the count controls or the slider set an amount.
 * confirmLiabilityTransaction turns that amount into a signed borrowAmt, and confirmed then calls
 * getLiabilities or returnLiabilities. Both methods move cash through inflows or outflows, update
 * GameManager's totals, and refresh or remove the owned-list button, which is found by GameObject
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class liabilitiesManager : MonoBehaviour
{
    public GameManager gm;
    public outflows outflow;
    public inflows inflow;
    scenarioData scenario;
    public uiManager globalUI;

    /// <summary>
    /// Maximum number of Static loan units. GameManager compares totalLiabilitiesCount with it to
    /// choose between the loan screen and game over.
    /// </summary>
    public int loanLimit;
    public int currentExpense;

    public Transform scrollView;
    public Transform ownedScrollView;
    public GameObject getLiability;
    public GameObject getDynamicLiability;
    public GameObject confirmPopup;
    public TextMeshProUGUI getLiabilityName;
    public TextMeshProUGUI getLiabilityOwned;
    public TextMeshProUGUI getLiabilityAmountOwned;
    public TextMeshProUGUI getDynamicLiabilityName;
    public TextMeshProUGUI getDynamicLiabilityOwned;
    public TextMeshProUGUI getDynamicLiabilityLimit;
    public TextMeshProUGUI getDynamicLiabilityTransaction;
    public GameObject dynamicLiabilityMakePaymentText;
    public TextMeshProUGUI getLiabilityCount;
    public TextMeshProUGUI getDynamicLiabilityCount;
    public GameObject getBtn;
    public GameObject payOffBtn;
    public GameObject getDynamicBtn;
    public GameObject payOffDynamicBtn;
    public Slider payBackSlider;
    public Transform canvas;

    /// <summary>
    /// DetailsPage fills the selected* fields, and the count, confirm and transaction methods read
    /// them, so DetailsPage has to run before those methods.
    /// </summary>
    public int selectedValue;
    public string selectedType;
    public string selectedName;
    public liabilityObj selectedLiability;
    /// <summary>
    /// True while the owned list is shown. In that state, counts mean repayment and
    /// confirmLiabilityTransaction negates them.
    /// </summary>
    public bool ownedPage = false;

    /// <summary>
    /// The scenario liability of type Dynamic. If there are several, the last one in allLiabilities
    /// is kept; if there are none, it stays null.
    /// </summary>
    liabilityObj myCreditCard;
    /// <summary>
    /// Signed amount from the last confirmLiabilityTransaction. A positive value borrows, a
    /// negative value repays, and zero makes confirmed do nothing.
    /// </summary>
    int borrowAmt;
    int creditLimit;
    int creditInterest;
    /// <summary>
    /// Credit moved since the last updateDynamicLiabilities, which resets it to 0. It is shown on
    /// the Dynamic details panel.
    /// </summary>
    int currentCreditTransaction;
    public int creditBalance;

    /// <summary>
    /// Set when a save is loaded, so that the first checkCreditBalance call rebuilds the owned loan
    /// button. That call clears it afterwards.
    /// </summary>
    public bool firstSavedOpen;
    int loanCount;

    void Start()
    {
        scenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();

        // When a save is restored, the loan count is read from SummaryData and copied into
        // GameManager's liability count.
        if(GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().loadFromSave)
        {
            firstSavedOpen = true;
            loanCount = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().getLoanCount();
            gm.totalLiabilitiesCount = loanCount;
        }

        foreach (liabilityObj a in scenario.allLiabilities)
        {
            GameObject currentLiabilityButton = Instantiate(Resources.Load("LiabilityButton"), scrollView) as GameObject;
            if(a.liabilityType == "Static")
            {
                // Each Static liability takes the saved loan count, which stays 0 in a new game.
                a.liabilityOwnedAmount = loanCount;
            }
            currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(a.liabilityName, a.liabilityType, a.liabilityValue, 0);
            if (a.liabilityType == "Dynamic")
            {
                myCreditCard = a;
            }
        }
        creditInterest = scenario.creditInterest;
        creditLimit = scenario.creditLimit;
        // The credit balance is restored only after the loop above has found myCreditCard, because
        // setSavedCredit does nothing while it is null.
        if (firstSavedOpen)
        {
            setSavedCredit(GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().getCreditBalance());
        }       
    }

    /// <summary>
    /// Applies one step of credit interest, rounded: balance * creditInterest / creditLimit. For
    /// example, a balance of 400 with interest 10 and limit 1000 gives 4, which is added to both
    /// the balance and GameManager.totalLiabilities. It then resets the transaction counter and
    /// copies the balance into creditBalance.
    /// </summary>
    public void updateDynamicLiabilities()
    {
        if (myCreditCard != null)
        {
            gm.totalLiabilities = gm.totalLiabilities + (Mathf.RoundToInt(((float)myCreditCard.liabilityOwnedAmount * creditInterest) / creditLimit));
            myCreditCard.liabilityOwnedAmount = myCreditCard.liabilityOwnedAmount + (Mathf.RoundToInt(((float)myCreditCard.liabilityOwnedAmount * creditInterest) / creditLimit));
            currentCreditTransaction = 0;
            creditBalance = myCreditCard.liabilityOwnedAmount;
        }
    }

    public void setSavedCredit(int creditUsed)
    {
        if (myCreditCard != null)
        {
            myCreditCard.liabilityOwnedAmount = creditUsed;
        }
    }


    public void countIncrease()
    {
        // Dynamic selections are ignored here, because the slider sets their amount. On the
        // available page, the count stops at loanLimit minus the units already owned; for example,
        // a limit of 5 with 2 owned allows up to 3. On the owned page, it stops at the number of
        // owned units.
        if(selectedType == "Static")
        {
            if((!ownedPage && int.Parse(getLiabilityCount.text) < loanLimit - selectedLiability.liabilityOwnedAmount) || (ownedPage && int.Parse(getLiabilityCount.text) < selectedLiability.liabilityOwnedAmount))
            {
                getLiabilityCount.text = (int.Parse(getLiabilityCount.text) + 1).ToString();
            }
        }
    }

    public void countDecrease()
    {
        if (selectedType == "Static")
        {
            if(int.Parse(getLiabilityCount.text) > 0)
            {
                getLiabilityCount.text = (int.Parse(getLiabilityCount.text) - 1).ToString();
            }
        }
    }

    public void changePayBack()
    {
        getDynamicLiabilityCount.text = payBackSlider.value.ToString();
    }


    /// <summary>
    /// Switches between the available and owned pages by swapping which borrow and pay-off buttons
    /// are visible. getLiabilities and returnLiabilities call it twice so that they finish on the
    /// page where they started.
    /// </summary>
    public void togglePage()
    {
        ownedPage = !ownedPage;
        if (ownedPage)
        {
            //hide get
            getBtn.SetActive(false);
            payOffBtn.SetActive(true);
            getDynamicBtn.SetActive(false);
            payOffDynamicBtn.SetActive(true);
        }
        else
        {
            //show get
            getBtn.SetActive(true);
            payOffBtn.SetActive(false);
            getDynamicBtn.SetActive(true);
            payOffDynamicBtn.SetActive(false);
        }
    }

    public void openFirst()
    {
        if (ownedPage)
        {
            togglePage();
        }
    }

    public void checkCreditBalance()
    {
        // Only on the first call after loading a save, one owned button is added for the item
        // named Loan. It shows the unit value times the saved count.
        if(firstSavedOpen)
        {
            loanCount = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>().getLoanCount();
            if(loanCount > 0)
            {
                foreach (liabilityObj a in scenario.allLiabilities)
                {
                    if (a.liabilityName == "Loan")
                    {
                        GameObject currentLiabilityButton = Instantiate(Resources.Load("LiabilityButton"), ownedScrollView) as GameObject;
                        a.liabilityOwnedAmount = loanCount;
                        currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(a.liabilityName, a.liabilityType, a.liabilityValue * loanCount, 0);
                        currentLiabilityButton.name = a.liabilityName;
                    }
                }
            }
            firstSavedOpen = false;
        }
        // Any positive credit balance gets an owned-list button. A button found by the card's name
        // is reused, so repeated calls refresh it instead of adding another.
        if (myCreditCard != null && myCreditCard.liabilityOwnedAmount > 0)
        {
            GameObject currentLiabilityButton;
            if (GameObject.Find(myCreditCard.liabilityName))
            {
                currentLiabilityButton = GameObject.Find(myCreditCard.liabilityName);
            }
            else
            {
                currentLiabilityButton = Instantiate(Resources.Load("LiabilityButton"), ownedScrollView) as GameObject;
            }
            currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(myCreditCard.liabilityName, myCreditCard.liabilityType, myCreditCard.liabilityOwnedAmount, 0);
            currentLiabilityButton.name = myCreditCard.liabilityName;
        }
    }

    /// <summary>
    /// Returns 0 when there is no Dynamic liability or nothing is owed. In every case the result is
    /// also stored in creditBalance.
    /// </summary>
    public int getCreditBalance()
    {
        int balance = 0;
        if(myCreditCard != null && myCreditCard.liabilityOwnedAmount > 0)
        {
            balance = myCreditCard.liabilityOwnedAmount;
        }

        creditBalance = balance;

        return balance;

    }

    public void confirmLiabilityTransaction()
    {
        // Reset first so that a zero count, or a type that is neither Static nor Dynamic, leaves
        // confirmed with nothing to do.
        borrowAmt = 0;
        if(selectedType == "Static")
        {
            // On the owned page the count is negated. For example, a count of 2 gives a borrowAmt
            // of -2 and a Pay Back popup priced at 2 * liabilityValue.
            borrowAmt = int.Parse(getLiabilityCount.text);
            if (ownedPage)
            {
                borrowAmt = -borrowAmt;
            }
            if (borrowAmt > 0)
            {
                confirmPopup.GetComponent<warningPopup>().header.text = "Borrow";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to borrow " + borrowAmt + " loan for " + borrowAmt * selectedLiability.liabilityValue;
                confirmPopup.SetActive(true);
            }
            else if (borrowAmt < 0)
            {
                confirmPopup.GetComponent<warningPopup>().header.text = "Pay Back";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to pay back " + (-borrowAmt) + " loan for " + (-borrowAmt * selectedLiability.liabilityValue);
                confirmPopup.SetActive(true);
            }
        }
        if(selectedType == "Dynamic")
        {
            borrowAmt = int.Parse(getDynamicLiabilityCount.text);
            if (ownedPage)
            {
                borrowAmt = -borrowAmt;
            }
            if (borrowAmt > 0)
            {
                confirmPopup.GetComponent<warningPopup>().header.text = "Borrow";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to borrow " + borrowAmt + " on credit?";
                confirmPopup.SetActive(true);
            }
            else if (borrowAmt < 0)
            {
                confirmPopup.GetComponent<warningPopup>().header.text = "Pay Back";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to pay back " + (-borrowAmt) + " towards credit balance?";
                confirmPopup.SetActive(true);
            }
        }
    }

    public void confirmed()
    {
        if(borrowAmt > 0)
        {
            getLiabilities();
        }
        if (borrowAmt < 0)
        {
            returnLiabilities();
        }
        confirmPopup.SetActive(false);
    }

    public void DetailsPage(string lName, int val, string lType)
    {
        getLiabilityCount.text = "0";
        getDynamicLiabilityCount.text = "0";
        payBackSlider.value = 0;
        getLiabilityName.text = lName;
        selectedType = lType; //Static or "Dynamic";
        selectedName = lName; //TMPro value.
        // Looks up the scenario liability by its display name. If names repeat, the last match is
        // kept.
        foreach(liabilityObj l in scenario.allLiabilities)
        {
            if(l.liabilityName == selectedName)
            {
                selectedLiability = l;
            }
        }
        selectedValue = selectedLiability.liabilityValue;
        //Details Dynamic or static, populate.
        if (selectedType == "Static")
        {
            getLiabilityName.text = selectedName;
            getLiabilityOwned.text = selectedLiability.liabilityOwnedAmount.ToString();
            getLiabilityAmountOwned.text = "" + (selectedLiability.liabilityOwnedAmount * selectedLiability.liabilityValue);
            getLiability.SetActive(true);
        }
        if (selectedType == "Dynamic")
        {
            if (ownedPage)
            {
                dynamicLiabilityMakePaymentText.SetActive(true);
            }
            else
            {
                dynamicLiabilityMakePaymentText.SetActive(false);
            }
            getDynamicLiabilityName.text = selectedName;
            getDynamicLiabilityOwned.text = selectedLiability.liabilityOwnedAmount.ToString();
            getDynamicLiabilityLimit.text = selectedLiability.liabilityValue.ToString();
            getDynamicLiabilityTransaction.text = currentCreditTransaction.ToString();
            // The slider's range is the owed balance when paying back, and the remaining limit
            // (liabilityValue minus balance) when borrowing. For example, a limit of 1000 with 300
            // owed allows up to 700.
            if (ownedPage)
            {
                payBackSlider.maxValue = selectedLiability.liabilityOwnedAmount;
            }
            else
            {
                payBackSlider.maxValue = selectedLiability.liabilityValue - selectedLiability.liabilityOwnedAmount;
            }
            // A balance above the limit, which the interest from updateDynamicLiabilities can
            // produce, would give a negative range, so the range is clamped to 0.
            if (payBackSlider.maxValue < 0)
            {
                payBackSlider.maxValue = 0;
            }
            getDynamicLiability.SetActive(true);
        }
    }

    public void getLiabilities()
    {
        bool switched = false;
        int ammount = borrowAmt;
        if (ammount > 0)
        {
            //End if on owned page
            if (ownedPage)
            {
                // Borrowing is always done from the available page, so the page is switched there
                // for now and switched back at the end.
                togglePage();
                switched = true;
            }
            //Static/non owned page
            if (selectedType == "Static")
            {
                // A Static loan pays out the unit value times the count. For example, 3 units of
                // 500 adds 1500 to both coins and totalLiabilities, and adds 3 to the loan count.
                inflow.GetLiab(selectedValue * ammount);
                gm.totalLiabilities = gm.totalLiabilities + (ammount * selectedValue);
                gm.totalLiabilitiesCount = gm.totalLiabilitiesCount + ammount;
                selectedLiability.liabilityOwnedAmount = selectedLiability.liabilityOwnedAmount + ammount;
                GameObject currentLiabilityButton;
                // Reuses the owned button if one with this name exists in the scene, and otherwise
                // creates it. The name is then set so that later lookups find it.
                if (GameObject.Find(selectedName))
                {
                    currentLiabilityButton = GameObject.Find(selectedName);
                }
                else
                {
                    currentLiabilityButton = Instantiate(Resources.Load("LiabilityButton"), ownedScrollView) as GameObject;
                }
                currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(selectedName, selectedType, selectedValue, selectedLiability.liabilityOwnedAmount);
                currentLiabilityButton.name = selectedName;

            }
            //Dynamic
            if(selectedType == "Dynamic")
            {
                GameObject currentLiabilityButton;
                if (GameObject.Find(selectedName))
                {
                    currentLiabilityButton = GameObject.Find(selectedName);
                }
                else
                {
                    currentLiabilityButton = Instantiate(Resources.Load("LiabilityButton"), ownedScrollView) as GameObject;
                }
                // Credit borrows the exact amount, which also adds to the transaction total shown
                // on the details panel.
                inflow.GetLiab(ammount);
                gm.totalLiabilities = gm.totalLiabilities + ammount;
                selectedLiability.liabilityOwnedAmount = selectedLiability.liabilityOwnedAmount + ammount;
                currentCreditTransaction = currentCreditTransaction + ammount;
                currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(selectedName, selectedType, selectedLiability.liabilityOwnedAmount, 0);
                currentLiabilityButton.name = selectedName;
            }
            getLiabilityCount.text = "0";
            getDynamicLiabilityCount.text = "0";
            payBackSlider.value = 0;

            if (switched)
            {
                togglePage();
            }

            getLiability.SetActive(false);
            getDynamicLiability.SetActive(false);
        }
    }

    public void returnLiabilities()
    {
        bool switched = false;
        int ammount = borrowAmt;
        if (ammount < 0)
        {
            // Repaying requires enough coins. Static costs the unit value times the units, and
            // Dynamic costs the amount itself. For example, repaying 2 units of 500 with 800 coins
            // fails and shows the warning instead.
            if ((selectedType == "Static" && gm.coins - (selectedValue * -ammount) >= 0) || (selectedType == "Dynamic" && gm.coins + ammount >= 0))
            {
                
                //End if on owned page
                if (ownedPage)
                {
                    togglePage();
                    switched = true;
                }
                //If Static
                if (selectedType == "Static")
                {
                    // Static repayment reverses borrowing: coins go out through
                    // outflows.SpendOnLiab, and the totals, the count and the owned units drop by
                    // the same amounts.
                    outflow.SpendOnLiab(selectedValue * -1 * ammount);
                    gm.totalLiabilities = gm.totalLiabilities - (-ammount * selectedValue);
                    gm.totalLiabilitiesCount = gm.totalLiabilitiesCount - (-ammount);
                    selectedLiability.liabilityOwnedAmount = selectedLiability.liabilityOwnedAmount  - (-ammount);
                    GameObject currentLiabilityButton = GameObject.Find(selectedName);
                    currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(selectedName, selectedType, selectedValue, selectedLiability.liabilityOwnedAmount);
                    // The owned button is removed once nothing is left of this liability.
                    if(selectedLiability.liabilityOwnedAmount <= 0)
                    {
                        Destroy(currentLiabilityButton);
                    }
                }
                //If Dynamic
                if (selectedType == "Dynamic")
                {
                    outflow.SpendOnLiab(-1 * ammount);
                    gm.totalLiabilities = gm.totalLiabilities  - (-ammount);
                    selectedLiability.liabilityOwnedAmount = selectedLiability.liabilityOwnedAmount - (-ammount);
                    currentCreditTransaction = currentCreditTransaction - (-ammount);
                    GameObject currentLiabilityButton = GameObject.Find(selectedName);
                    currentLiabilityButton.GetComponent<liabilityButton>().initialLiabilities(selectedName, selectedType, selectedLiability.liabilityOwnedAmount, 0);
                    if (selectedLiability.liabilityOwnedAmount <= 0)
                    {
                        Destroy(currentLiabilityButton);
                    }
                }

                getLiabilityCount.text = "0";
                getDynamicLiabilityCount.text = "0";
                payBackSlider.value = 0;
            
                if (switched)
                {
                    togglePage();
                }

                getLiability.SetActive(false);
                getDynamicLiability.SetActive(false);
            }
            else
            {
                // When there are not enough coins, nothing changes except a warning and cleared
                // inputs, and the detail panels stay open.
                GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                warning.GetComponent<warningPopup>().header.text = "Warning!";
                warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.  Remember to keep an eye on your current cash.";
                getLiabilityCount.text = "0";
                getDynamicLiabilityCount.text = "0";
                payBackSlider.value = 0;
            }
        }
    }

    public void PayWithCredit()
    {
        // Charges currentExpense to credit only if the new balance stays within creditLimit. For
        // example, 900 owed plus 150 against a limit of 1000 is refused. An accepted charge is
        // paid to the player as coins through GetLiab.
        if(myCreditCard.liabilityOwnedAmount + currentExpense <= creditLimit)
        {
            gm.totalLiabilities = gm.totalLiabilities + currentExpense;
            myCreditCard.liabilityOwnedAmount = myCreditCard.liabilityOwnedAmount + currentExpense;
            currentCreditTransaction = currentCreditTransaction + currentExpense;
            inflow.GetLiab(currentExpense);

        }
    }
}
