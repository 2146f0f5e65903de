using System.Collections.Generic;
using UnityEngine;
using TMPro;

//Manages the class objects of all assets in scenario
//Communicates information between asset popups and graph
//Calculates incoming and outgoing information about asset to be communicated to the outflow and inflow scripts respectively
public class assetManager : MonoBehaviour
{
    //Initialize references to user's overall game objects
    public GameManager gm;
    public outflows outflow;
    public inflows inflow;
    private scenarioData scenario;
    public uiManager globalUI;
    public roundManager round;

    //Initialize reference to asset line graph display for an asset
    public assetGraph aGraph;

    //Intialize reference to objects in the scene
    public Transform scrollView;
    public Transform ownedScrollView;
    public GameObject buyAssets;
    public GameObject buyDynamicAssets;
    public GameObject AssetsPage;
    public GameObject OwnedAssetsPage;

    public GameObject confirmPopup;
    public GameObject confirmPopupStatic;

    public Transform canvas;

    //Initialize text objects that are displayed on buying and selling asset popups
    //Static
    public TextMeshProUGUI buyAssetsNameTMP;
    public TextMeshProUGUI buyAssetsOwnedTMPnum;
    public TextMeshProUGUI buyAssetsTotInvestTMPnum;
    public TextMeshProUGUI buyAssetsCount;
    public TextMeshProUGUI buyAssetsCurrentValue;
    
    //Dynamic
    public TextMeshProUGUI buyDynamicAssetsNameTMP;
    public TextMeshProUGUI buyDynamicAssetsOwnedTMPnum;
    public TextMeshProUGUI buyDynamicAssetsTotValTMPnum;
    public TextMeshProUGUI buyDynamicAssetsTotInvestTMPnum;
    public TextMeshProUGUI buyDynamicAssetsAveInvTMPnum;
    public TextMeshProUGUI buyDynamicAssetsGainTMPnum;
    public TextMeshProUGUI buyDynamicAssetsCount;
    public TextMeshProUGUI buyDynamicAssetsCurrentValue;

    //Initialize buy/sell buttons
    public GameObject buyBtn;
    public GameObject sellBtn;
    public GameObject buyDynamicBtn;
    public GameObject sellDynamicBtn;

    public int selectedMarketValue;

    public string selectedType;
    public string selectedName;
    private float selectedAveInvested;
    private float selectedTotalInvested;
    private assetObj selectedAsset;  //asset selected while popup is open
    private int selectedOwnedAmount;  //asset's current amount owned

    public bool ownedPage;  //Is the asset popup's current window reflecting the owned page

    //List of all asset objects from scenario.  These are updated with amount owned and total invested
    public assetObj[] myAssets;
    private GameObject selectedBuyBtn;  //asset button popup that opened asset buy popup
    private int buysellAmt;  //amt to buy/sell when buy/sell button is pressed
    private bool firstOpen = true;  //While loading when first opening game, this variable will turn false after first open
    


    // Start is called before the first frame update
    void Start()
    {
        //Set reference to scenario
        scenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();

        //Add all buttons to asset scroll view
        foreach(assetObj obj in scenario.allAssets)
        {
            // The "_buy" suffix keeps buy-list buttons apart from owned-list buttons, which are
            // named by the bare asset name and found with GameObject.Find.
            GameObject buttonObj = Instantiate(Resources.Load("AssetButton"), scrollView) as GameObject;
            buttonObj.GetComponent<assetButton>().initialAssets(obj.assetName, obj.assetType, obj.assetValue);
            buttonObj.name = obj.assetName + "_buy";
        }
        
        //Initialize the manager's list of asset objects.  This array will be updated with current amounts each round, whie scenario.allAssets will be reference to beginning asset information
        myAssets = (assetObj[])scenario.allAssets.Clone();
    }

    //Call each gameround to update what user owns and the value of what the user currently owns
    public void calculateAssetValue()
    {
        //Update the top bar display
        gm.currentAssets = 0;
        foreach (assetObj obj in myAssets)
        {
            gm.currentAssets += obj.totalValue();
            globalUI.topBarAssets.text = gm.currentAssets.ToString();
        }
    }

    //Update the dynamic assets according to scenario information.  Goes through scenario list of rounds for value change
    public void dynamicAssetUpdates(int rnd)
    {
        //Retrieve all displayed asset buttons in both the asset scroll view and owned asset scroll view
        assetButton[] aScroll = scrollView.GetComponentsInChildren<assetButton>();
        assetButton[] aOScroll = ownedScrollView.GetComponentsInChildren<assetButton>();

        //Loop through dynamics of scenario
        foreach (assetObj obj in scenario.allAssets)
        {
            // Static assets keep their scenario value for the whole game.
            if (obj.assetType == "Dynamic")
            {
                //Set the amount of values is within normal bounds.  Not enough information for random walk
                if (rnd < obj.roundVals.Length){
                    obj.assetValue = obj.roundVals[rnd] ;
                }

                //Set random walk - too many rounds
                else{
                    // Past the scripted rounds the value is drawn from 2 to 19; the int overload
                    // of Random.Range excludes the upper bound.
                    obj.assetValue = Random.Range(2, 20);
                }

                //Set the asset value of the dynamic in the asset button
                foreach (assetButton b in aScroll)
                {
                    if (b.assetName.text == obj.assetName)
                    {
                        b.assetValue.text = obj.assetValue.ToString();
                    }
                }

                //Set the value of the total value of the owned asset
                foreach (assetObj own in myAssets)
                {
                    if (own.assetName == obj.assetName)
                    {
                        foreach (assetButton b in aOScroll)
                        {
                            if (b.assetName.text == own.assetName)
                            {
                                // The owned list shows total value (value times amount owned), not
                                // the unit price.
                                b.assetValue.text = own.totalValue().ToString();
                            }
                        }
                    }
                }
            }
        }
    }

    //Called when the current window should change from owned to all
    public void togglePage()
    {
        //Change window to owned assets window
        ownedPage = !ownedPage;
        if (ownedPage)
        {
            OwnedAssetsPage.SetActive(true);
            AssetsPage.SetActive(false);
            buyDynamicBtn.SetActive(false);
            sellDynamicBtn.SetActive(true);
            buyBtn.SetActive(false);
            sellBtn.SetActive(true);
        }
        else
        {
            //Reset buy window to all assets
            OwnedAssetsPage.SetActive(false);
            AssetsPage.SetActive(true);

            //Reset asset scroll view
            resetScroll();

            //Change buy/sell buttons
            buyDynamicBtn.SetActive(true);
            sellDynamicBtn.SetActive(false);
            buyBtn.SetActive(true);
            sellBtn.SetActive(false);
        }
    }

    //Called on asset popup open to make sure the first window is buy assets
    public void openFirst()
    {
        
        //If owned window currently toggled, change to all assets window
        if (ownedPage)
        {
            // The popup always opens on the all-assets window.
            togglePage();
        }
        //On first open only (read from game summary)
        if (firstOpen)
        {
            SummaryData S = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<SummaryData>();
            //Load information based on game summary
            if (S.loadFromSave) {
                // Saved counts are read by array position, so the save must list assets in the
                // same order as scenario.allAssets.
                for (int i = 0; i < myAssets.Length; i++) {
                    myAssets[i].amountOwned = S.getAssetCountAtPos(i);
                    myAssets[i].totalInvested = S.getAssetInvestAtPos(i);
                    if (myAssets[i].amountOwned > 0) {
                        GameObject buttonObj = Instantiate(Resources.Load("AssetButton"), ownedScrollView) as GameObject;
                        // Value passed is already the total value, which initialAssets shows as
                        // is.
                        buttonObj.GetComponent<assetButton>().initialAssets(myAssets[i].assetName, myAssets[i].assetType, myAssets[i].assetValue * myAssets[i].amountOwned, myAssets[i].amountOwned);  //Buttons for owned page
                        buttonObj.name = myAssets[i].assetName;
                        // Relies on the buy-list button named asset name plus "_buy" created in
                        // Start.
                        GameObject.Find(myAssets[i].assetName + "_buy").GetComponent<assetButton>().initialAssets(myAssets[i].assetName, myAssets[i].assetType, myAssets[i].assetValue, myAssets[i].amountOwned);  // Update current values for this asset on the buy popup
                    }
                }
                // The round counter is one ahead of the roundVals index, so prices are replayed
                // for the last completed round.
                dynamicAssetUpdates(round.roundCounter - 1);
                // Folds any loaded roundBuySell into amountOwned and resets it.
                updateAssets();
            }
            firstOpen = false;
        }
    }

    //Reset the scroll value of all asset scroll view
    public void resetScroll()
    {
        Vector3 resetPos = scrollView.GetComponent<RectTransform>().position;
        resetPos.y = 0;
        scrollView.GetComponent<RectTransform>().position = resetPos;  
    }


    //Buy/sell buttons amount changing
    public void countIncrease(bool buy)
    {
        if (selectedType == "Static")
        {
            // On the owned page a sale cannot exceed units owned; buying has no upper limit here.
            if ((ownedPage && (int.Parse(buyAssetsCount.text) + 1 <= selectedAsset.amountOwned)) || (!ownedPage))
                buyAssetsCount.text = (int.Parse(buyAssetsCount.text) + 1).ToString();
        }

        if (selectedType == "Dynamic")
        {
            // Dynamic holdings include this round's pending buys and sells, so the cap adds
            // roundBuySell.
            if ((ownedPage && (int.Parse(buyDynamicAssetsCount.text) + 1 <= selectedAsset.amountOwned + selectedAsset.roundBuySell)) || (!ownedPage))
                buyDynamicAssetsCount.text = (int.Parse(buyDynamicAssetsCount.text) + 1).ToString();
        }
    }

    /// <summary>
    /// Counts never go below 0; the buy parameter is not read.
    /// </summary>
    public void countDecrease(bool buy)
    {
        if (selectedType == "Static" && (int.Parse(buyAssetsCount.text) > 0))
        {
            buyAssetsCount.text = (int.Parse(buyAssetsCount.text) - 1).ToString();
        }
        if (selectedType == "Dynamic" && (int.Parse(buyDynamicAssetsCount.text) > 0))
        {
            buyDynamicAssetsCount.text = (int.Parse(buyDynamicAssetsCount.text) - 1).ToString();
        }
    }

    public void gainReset()
    {
        foreach (assetObj obj in myAssets)
        {
            obj.gainLoss = 0;
        }  
    }


    //Initialize a buy/sell popup for a generic asset
    //Assetbutton initiates this script call for info that is derived from the unique button
    public void BuyOrSellSelectedAsset(string aName, string aType, GameObject btn)
    {
        //Reset buy/sell counts
        buyAssetsCount.text = "0";
        // Both counters reset because the popup type is only known below.
        buyDynamicAssetsCount.text = "0";

        //Set database of asset
        this.selectedName = aName;
        
        //Set asset object to asset from myAssets
        foreach(assetObj obj in myAssets)
        {
            // No break: if names repeat, the last match wins; if none match, selectedAsset keeps
            // the previous asset.
            if (obj.assetName == selectedName){
                selectedAsset = obj;
                selectedOwnedAmount = obj.amountOwned;
                selectedMarketValue = obj.assetValue;
                
            }
        }

        //Set selected button (button popup that initiated this popup) - needed for info updating
        selectedBuyBtn = btn;

        //Set up popup based on static or dynamic assets
        if (aType == "Static")
        {
            //Asset information
            buyAssetsNameTMP.text = aName;
            buyAssetsCurrentValue.text = selectedAsset.assetValue.ToString();
            buyAssetsOwnedTMPnum.text = selectedAsset.amountOwned.ToString();
            buyAssetsTotInvestTMPnum.text = selectedAsset.totalInvested.ToString();
            
            buyAssets.SetActive(true);
        }

        //Set up dynamic popup window
        else if (aType == "Dynamic")
        {
            buyDynamicAssetsNameTMP.text = aName;
            // Dynamic trades stay pending in roundBuySell until round end, so figures shown add
            // them at the current price.
            buyDynamicAssetsTotValTMPnum.text = (selectedAsset.totalValue() + (selectedAsset.roundBuySell * selectedAsset.assetValue)).ToString();
            buyDynamicAssetsCurrentValue.text = selectedAsset.assetValue.ToString();
            buyDynamicAssetsOwnedTMPnum.text = (selectedAsset.amountOwned + selectedAsset.roundBuySell).ToString();
   
            //Calculate current total invested buy/sell
            selectedTotalInvested = 0;
            // Buys add cost at the current price; sells take out cost at the average paid.
            // Example: 10 invested over 4 units (2.5 each), selling 2 leaves 10 + (-2 × 2.5) = 5.
            if(selectedAsset.roundBuySell > 0){
                selectedTotalInvested = selectedAsset.totalInvested + (selectedAsset.roundBuySell * selectedAsset.assetValue);
            } else{
                selectedTotalInvested = selectedAsset.totalInvested +(selectedAsset.roundBuySell * selectedAsset.averageInvested());
            }
            // Round to two decimal places, e.g. 12.345 becomes 1234.5, which rounds to 1234
            // (Mathf.Round rounds halves to even), giving 12.34.
            selectedTotalInvested = Mathf.Round(selectedTotalInvested * 100f);
            selectedTotalInvested /= 100;

            buyDynamicAssetsTotInvestTMPnum.text = selectedTotalInvested.ToString();

            //Calulate gains
            selectedAsset.gains();
            buyDynamicAssetsGainTMPnum.text = selectedAsset.gainLoss.ToString();

            //Calculate ave invested
            selectedAveInvested = 0;
            // Guards against division by zero when every held unit is being sold this round.
            if (selectedOwnedAmount + selectedAsset.roundBuySell > 0)
            {
                if(selectedAsset.roundBuySell > 0){
                    selectedAveInvested = (selectedAsset.totalInvested + (selectedAsset.roundBuySell * selectedAsset.assetValue)) / (selectedAsset.amountOwned + selectedAsset.roundBuySell);
                }
                else{
                    selectedAveInvested = (selectedAsset.totalInvested + (selectedAsset.roundBuySell * selectedAsset.averageInvested())) / (selectedAsset.amountOwned + selectedAsset.roundBuySell);
                }
                
            }
            else
            {
                selectedAveInvested = 0;
            }
            selectedAveInvested = Mathf.Round(selectedAveInvested * 100f); // round to two decimal places
            selectedAveInvested = selectedAveInvested / 100;


            buyDynamicAssetsAveInvTMPnum.text = selectedAveInvested.ToString();
            buyDynamicAssets.SetActive(true);

            //set graph
            //Initialize graph
            assetGraph aGT = GameObject.Find("AssetLine").GetComponent<assetGraph>();
            // The graph shows only rounds played so far, up to the last scripted value; later
            // random-walk values are not kept.
            aGT.vals = new int[Mathf.Min(round.roundCounter, selectedAsset.roundVals.Length)];
            for (int i = 0; i < aGT.vals.Length; i++)
            {
                aGT.vals[i] = selectedAsset.roundVals[i];
            }
            aGT.StartGraph();
        }

        // Set last, so the count buttons act on the previous type until this point.
        selectedType = aType;
    }

    //User selects confirm on buy/sell of an asset - open up popup based on type of buySell
    public void confirmBuySell()
    {
        //Retrieve amount to buy or sell, based on window
        buysellAmt = 0;

        if (selectedType == "Static") {
            buysellAmt = int.Parse(buyAssetsCount.text);
        }
        if (selectedType == "Dynamic"){
            buysellAmt = int.Parse(buyDynamicAssetsCount.text);
        }

        if (ownedPage)
        {
            // Negative amount means sell; the sign drives confirmed().
            buysellAmt = -buysellAmt;
        }


        //Open up popup based on buy/sell
        if (selectedType == "Dynamic")
        {
            //Buy popup
            if (buysellAmt > 0) {
                confirmPopup.GetComponent<warningPopup>().header.text = "Purchase";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to buy " + buysellAmt + " units of this asset for " + (buysellAmt * selectedAsset.assetValue);
                confirmPopup.SetActive(true);
                aGraph.graphOff();

            }
            //Sell popup
            else if (buysellAmt < 0)
            {
                confirmPopup.GetComponent<warningPopup>().header.text = "Sale";
                confirmPopup.GetComponent<warningPopup>().message.text = "Do you want to sell " + (-buysellAmt) + " units of this asset for " + (-buysellAmt * selectedAsset.assetValue);
                confirmPopup.SetActive(true);
                aGraph.graphOff();
            }
        }

        if (selectedType == "Static")
        {
            if (buysellAmt > 0)
            {
                confirmPopupStatic.GetComponent<warningPopup>().header.text = "Purchase";
                confirmPopupStatic.GetComponent<warningPopup>().message.text = "Do you want to buy " + buysellAmt + " units of this asset for " + (buysellAmt * selectedAsset.assetValue);
                confirmPopupStatic.SetActive(true);
                aGraph.graphOff();
            }
            else if (buysellAmt < 0)
            {
                confirmPopupStatic.GetComponent<warningPopup>().header.text = "Sale";
                confirmPopupStatic.GetComponent<warningPopup>().message.text = "Do you want to sell " + (-buysellAmt) + " units of this asset for " + (-buysellAmt * selectedAsset.assetValue);
                confirmPopupStatic.SetActive(true);
                aGraph.graphOff();
            }
        }
    }

    //Called in popups when buy or sell has been confirmed 
    public void confirmed()
    {
        if(buysellAmt > 0)
        {
            purchase();
        }
        else if(buysellAmt < 0)
        {
            sell();
        }
    }

    //Buys the selected amount of the asset, or offers credit / warns when the user doesn't have enough coin
    public void purchase()
    {
        //Calculate amount to purchase, based on window
        bool toggled = false;
        if (ownedPage)
        {  //Reset page
            togglePage();
            toggled = true;
        }
        int num2B = buysellAmt;
        
        //Check if user has enough coin
        if(num2B > 0) {
            // Cost is price times units, e.g. 3 units at 7 costs 21; the purchase must leave coins
            // at 0 or above.
            if (gm.coins - (selectedMarketValue * num2B) >= 0)
            {
                //Pop window closes
                confirmPopup.SetActive(false);
                confirmPopupStatic.SetActive(false);

                //Spend the coin
                outflow.SpendOnAsset((selectedMarketValue * num2B));
                //Update total asset value of user
                gm.currentAssets += (selectedMarketValue * num2B);

                //Count static assets (except the car) toward the user's asset count
                if (selectedType == "Static")
                {
                    if(selectedAsset.assetName != "Car")
					    gm.currentAssetsCount += num2B;
                }

                //Update ui about current value
                globalUI.topBarAssets.text = (gm.currentAssets).ToString();

                //Loop through list of asset object in user's possession and find the current asset
                foreach (assetObj obj in myAssets)
                {
                    //If assset exists in possession, proceed
                    if(obj.assetName == selectedName)
                    {
                        //Create a new asset button in the owned buttons scroll view
                        //Create new button initialize as first buy
                        if (obj.amountOwned + selectedAsset.roundBuySell == 0)
                        {
                            GameObject buttonObj = Instantiate(Resources.Load("AssetButton"), ownedScrollView) as GameObject;
                            buttonObj.name = selectedName;
                        }
                        //If dynamic add to buy list else add to amount owned
                        if(obj.assetType == "Dynamic")
                        {
                            // Dynamic buys stay pending and are not added to totalInvested until
                            // roundEnd.
                            selectedAsset.roundBuySell += num2B;
                        }
                        if(obj.assetType == "Static")
                        {
                            selectedAsset.amountOwned += num2B;
                            //Update total invested
                            obj.updatedInvesteted((selectedMarketValue * num2B));
                        }
                        
                        //Index the buy asset button currently showing on window and add information
                        selectedBuyBtn.GetComponent<assetButton>().assetsOwned.text = (obj.amountOwned + selectedAsset.roundBuySell).ToString();                        
                        // Finds the owned button by asset name; the buy-list button is not matched
                        // because it carries the "_buy" suffix.
                        GameObject.Find(selectedName).GetComponent<assetButton>().initialAssets(selectedName, selectedType, selectedAsset.assetValue * (selectedAsset.amountOwned + selectedAsset.roundBuySell), (obj.amountOwned + selectedAsset.roundBuySell));

                        //Update the buy electors of owned asset in Buy Assets for updated purchase amount
                        //Index buttons and fined corresponding asset to update owned
                        assetButton[] buyScroll = scrollView.GetComponentsInChildren<assetButton>();
                        foreach (assetButton b in buyScroll)
                        {
                            if (b.assetName.text == selectedName)
                            {
                                b.assetsOwned.text = (obj.amountOwned + selectedAsset.roundBuySell).ToString();
                            }
                        }
                    }
                }

                //Reset count selector on popup to 0 for next transaction
                buyAssetsCount.text = "0";
                buyDynamicAssetsCount.text = "0";

                //Restore owned page
                if (toggled)
                {
                    togglePage();
                }

                //Reopen asset popup with updated information
                BuyOrSellSelectedAsset(selectedName, selectedType, selectedBuyBtn);
            }
            //If user does not have enough coin
            else
            {
                GameObject loanOption;
                // Credit is offered only when more than one liability exists and the remaining
                // limit covers the full cost.
                if(scenario.allLiabilities.Length > 1 && (scenario.creditLimit - GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().getCreditBalance()) >= (selectedMarketValue * num2B))
                {
                    loanOption = Instantiate(Resources.Load("WarningCreditOpt"), canvas) as GameObject;
                    loanOption.GetComponent<warningPopup>().header.text = "Warning!";
                    loanOption.GetComponent<warningPopup>().message.text = "You currently don't have enough.  \n\n Would you like to put " + (selectedMarketValue * num2B) + " coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.";
                    // Cost is stored on the liability manager for the credit popup to charge.
                    GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().currentExpense = (selectedMarketValue * num2B);
                    
                }
                else {

                    //Open up warning asset
                    GameObject warning = Instantiate(Resources.Load("Warning"), canvas) as GameObject;
                    warning.GetComponent<warningPopup>().header.text = "Warning!";
                    warning.GetComponent<warningPopup>().message.text = "You currently don't have enough.";


                    //Close popup to reset
                    confirmPopup.SetActive(false);
                    confirmPopupStatic.SetActive(false);

                    //Reset count selector on popup to 0 for next transaction
                    buyAssetsCount.text = "0";
                    buyDynamicAssetsCount.text = "0";
                }

            }
        }

    }

    //Sells the selected amount of the asset and removes its owned button when sold out
    public void sell()
    {
        //Calculate amount to sell, based on window
        bool toggled = false;
        // buysellAmt is negative for a sale, so num2B is the positive number of units sold.
        int num2B = -buysellAmt;


        if(num2B != 0){
            confirmPopup.SetActive(false);
            confirmPopupStatic.SetActive(false);
            if (ownedPage) { //Reset page
                toggled = true;
                togglePage();
            }

            //Update asset value, send coin to inflow
            inflow.SellFor((selectedMarketValue * num2B));
            gm.currentAssets -= selectedMarketValue * num2B;

            //Generally, no negative assets
            if (gm.currentAssets < 0)
                gm.currentAssets = 0;
         
            //Remove from assets
            if (selectedType == "Static" && selectedAsset.assetName != "Car")
                gm.currentAssetsCount -= num2B;

            //Update ui about current value
            globalUI.topBarAssets.text = (gm.currentAssets).ToString();
            //Find the asset in the owned window buttons
            GameObject ownedAssetObj = GameObject.Find(selectedName);

            //Loop through list of asset object in user's possession and find the current asset
            foreach (assetObj obj in myAssets)
            {
                //If assset exists in possession, proceed
                if (obj.assetName == selectedName)
                {
                    //Update amount owned or buy/sells
                    if (selectedType == "Static"){
                        // Removes cost at the average price paid, e.g. 4 units costing 10 in total
                        // at 2.5 each: selling 1 leaves 7.5.
                        obj.totalInvested -= obj.averageInvested() * num2B;
                        if (obj.totalInvested < 0)
                            obj.totalInvested = 0;
                        obj.amountOwned -= num2B;                     
                    }
                    if (selectedAsset.assetType == "Dynamic")
                    {
                        selectedAsset.roundBuySell -= num2B;
                        
                    }

                    //Index the buy asset button currently showing on window and retrieve information (needed if asset disappears) - switch from total owned to amount owned
                    selectedBuyBtn.GetComponent<assetButton>().assetsOwned.text = (obj.amountOwned + selectedAsset.roundBuySell).ToString();

                    //Change the information of the currently selected asset in the owned asset scroll
                    ownedAssetObj.GetComponent<assetButton>().initialAssets(selectedName, selectedType, selectedAsset.assetValue * (selectedAsset.amountOwned + selectedAsset.roundBuySell), (obj.amountOwned + selectedAsset.roundBuySell));

                    //If user sold out, delete gameobject in owned window buttons
                    if ((obj.amountOwned + selectedAsset.roundBuySell) == 0)
                    {
                        // Destroy takes effect at the end of the frame, so the button still exists
                        // for the rest of this loop.
                        Destroy(ownedAssetObj);

                        //Ensure the user has no other assets that produce fixed income
                        if (gm.currentAssetsCount <= 0)
                        {
                            inflow.PassiveFixedIncomeOn(false);
                        }
                    }
                    //Update the buy electors of selected asset in Buy Assets for updated purchase amount
                    //Index buttons and fined corresponding asset to update owned
                    assetButton[] buyScroll = scrollView.GetComponentsInChildren<assetButton>();
                    foreach (assetButton b in buyScroll)
                    {
                        if (b.assetName.text == obj.assetName)
                        {
                            b.assetsOwned.text = (obj.amountOwned + selectedAsset.roundBuySell).ToString();
                        }
                    }
                } 
            }


            //Restore owned page
            if (toggled)
            {
                togglePage();
            }
        }
        // Runs even when nothing was sold, so the counters always return to 0.
        buyAssetsCount.text = "0";
        buyDynamicAssetsCount.text = "0";
        //Refresh popup with updated information
        BuyOrSellSelectedAsset(selectedName, selectedType, selectedBuyBtn);
    }

    //At end of round - set dynamic values to static and update average
    public void updateAssets()
    {
        foreach (assetObj obj in myAssets)
        {
            if (obj.assetType == "Dynamic")
            {
                obj.roundEnd();
            }
        }
    }

}
