/*
 * Button handlers for a warning popup. Each one finds the managers it needs by tag at click time,
 * then destroys the popup. CreditPayment flags a credit charge on the round manager before the
 * liability and outflow managers act.
 */
using UnityEngine;
using TMPro;

public class warningPopup : MonoBehaviour
{
    public TextMeshProUGUI header;
    public TextMeshProUGUI message;

    public void gotit(){
        GameObject.FindGameObjectWithTag("UIManager").GetComponent<uiManager>().gotIt();
        Destroy(this.gameObject);
    }

    public void CreditPayment(){
        GameObject.FindGameObjectWithTag("RoundManager").GetComponent<roundManager>().creditCharge = true;
        GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().PayWithCredit();
        GameObject.FindGameObjectWithTag("OutflowManager").GetComponent<outflows>().useCredit();
        Destroy(this.gameObject);
    }

    public void CreditCancel(){
        GameObject.FindGameObjectWithTag("OutflowManager").GetComponent<outflows>().resetCredit();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The gotIt call here fades the tint and restarts the asset graph if setReturnGraph(true) was
    /// called earlier.
    /// </summary>
    public void PayAgain(){
        GameObject.FindGameObjectWithTag("OutflowManager").GetComponent<outflows>().PayAgain();
        GameObject.FindGameObjectWithTag("OutflowManager").GetComponent<outflows>().MonthlySpend(0);
        GameObject.FindGameObjectWithTag("UIManager").GetComponent<uiManager>().gotIt();
        Destroy(this.gameObject);
    }
}
