using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Row button for one asset; used on both the buy list and the owned list, where the value shown
/// differs per list.
/// </summary>
public class assetButton : MonoBehaviour
{
    public TextMeshProUGUI assetName;
    public TextMeshProUGUI assetType;
    public TextMeshProUGUI assetValue;
    public TextMeshProUGUI assetsOwned;

    public GameObject diamond;
    public GameObject square;

    public int selectedOwned;
    public int selectedTotalVal;
    public int selectedCurrentValue;

    //Initialize the buy asset button with generic information about the asset name, the asset type, its current value, and the amount of this asset owned
    public void initialAssets(string aName, string aType, int aValue, int aAmount = 0)
    {
        assetName.text = aName;
        assetType.text = aType;
        assetValue.text = aValue.ToString();
        assetsOwned.text = aAmount.ToString();

        selectedOwned = aAmount;
        selectedCurrentValue = aValue;
        // Only the value field is used for the total, so on the owned list (where the value passed
        // in is already a total) this multiplies twice.
        selectedTotalVal = aValue * aAmount;

        // Exactly one of the two icons stays visible: any type other than "Static" hides the
        // square.
        if(aType == "Static") diamond.SetActive(false);
        else square.SetActive(false);

    }

    //Open sell or buy popup for the selected asset
    public void assetSelected()
    {
        GameObject manager = GameObject.FindGameObjectWithTag("AssetManager");
      
        // Passes the displayed text, so the asset is looked up by name; names must be unique
        // across assets.
        manager.GetComponent<assetManager>().BuyOrSellSelectedAsset(assetName.text, assetType.text, this.gameObject);
    }
}
