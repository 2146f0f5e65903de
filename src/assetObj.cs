using UnityEngine;

public class assetObj : MonoBehaviour
{
    public string assetName;
    public string assetType;
    public int assetValue;
    public int amountOwned;
    public float totalInvested;
    public float gainLoss;

    public int roundBuySell;
    public int[] roundVals;

    //Perform if the asset is Dynamic - can change the value of what you buy from the bank.  Examines confirmed buys and adds them to amount owned
    public void roundEnd()
    {
        gainLoss = 0;

        //Update total value
        if (roundBuySell > 0)
            totalInvested += (roundBuySell * assetValue);
        else
        {
            // Sales take out cost at the average paid per unit, before amountOwned is reduced.
            totalInvested += (roundBuySell * (totalInvested / amountOwned));
        }
        amountOwned += roundBuySell;

        //Ensure that there are no instances where total invested is 0 while amount owned is greater than 0 (might be rounding error)
        if (amountOwned <= 0){
            amountOwned = 0;
            totalInvested = 0;
        }
        if (totalInvested < 0)
            totalInvested = 0;


        //Reset round information
        roundBuySell = 0;
    }

    //Returns the average amount invested per unit owned, rounded to two decimal places
    public float averageInvested()
    {
        float totAve = 0;
        if (amountOwned > 0)
        {
            totAve = totalInvested / amountOwned;
        }
        // Two-decimal rounding, e.g. 10 / 3 = 3.333… becomes 3.33; returns 0 when nothing is
        // owned.
        totAve *= 100;
        totAve = Mathf.Round(totAve);
        totAve /= 100;
        return totAve;
    }

    //Calculates the gain or loss of selected asset.  Used after an asset is sold
    public void gains()
    {
        //If it is a sell, calculate gain according to current value and average invested
        if (roundBuySell < 0)
        {
            // roundBuySell is negative on a sale, so -1 × roundBuySell is units sold. Selling 2 at
            // 5 with an average of 3 gives a gain of 4.
            gainLoss = (assetValue - averageInvested()) * -1 * roundBuySell;
        }
        else
        {
            gainLoss = 0;
        }
    }

    //Adds to the total invested of an asset and returns it, called on purchase confirmation
    public float updatedInvesteted(int add)
    {
        totalInvested += add;
        return totalInvested;
    }

    public int totalValue()
    {
        return (assetValue * amountOwned);
    }


}
