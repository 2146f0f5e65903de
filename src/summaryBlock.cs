/*
 * One row of the round summary. SetValues labels the row "Round n: " and writes each figure's
 * plain ToString into its text field.
 */
using UnityEngine;
using TMPro;

public class summaryBlock : MonoBehaviour
{
    public TextMeshProUGUI roundNum;
    public TextMeshProUGUI coin;
    public TextMeshProUGUI asset;
    public TextMeshProUGUI liab;
    public TextMeshProUGUI netIncome;
    public TextMeshProUGUI netW;

    
    public void SetValues(int round, int coins, int assets, int liabils, int netIn, int netWorth)
    {
        roundNum.text = "Round " + round + ": ";
        coin.text = coins.ToString();
        asset.text = assets.ToString();
        liab.text = liabils.ToString();
        netIncome.text = netIn.ToString();
        netW.text = netWorth.ToString();
    }
}
