/*
 * Shows one liability as a list button with its name, type and value. When owned is positive, the
 * value becomes the unit value times the owned units; for example, 500 with 3 owned shows 1500.
 */
using UnityEngine;
using TMPro;

public class liabilityButton : MonoBehaviour
{
    public TextMeshProUGUI liabilityName;
    public TextMeshProUGUI liabilityType;
    public TextMeshProUGUI liabilityValue;
    public GameObject diamond;
    public GameObject square;


    public void initialLiabilities(string lName, string lType, int lValue, int owned = 0)
    {
        liabilityName.text = lName;
        liabilityType.text = lType;
        liabilityValue.text = lValue.ToString();
        if(owned > 0)
        {
            liabilityValue.text = "" + (lValue * owned);
        }
        // Static buttons hide the diamond. Any other type hides the square and the parent object
        // of the value.
        if(lType == "Static")
        {
            diamond.SetActive(false);
        }
        else
        {
            square.SetActive(false);
            liabilityValue.transform.parent.gameObject.SetActive(false);
        }
    }

    public void liabilitySelected()
    {
        GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().DetailsPage(liabilityName.text, int.Parse(liabilityValue.text), liabilityType.text);
    }
}
