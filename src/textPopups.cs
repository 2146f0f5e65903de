/*
 * Each roundPopup call shows the next roundText entry with its matching roundCost entry. It does
 * nothing once roundText is used up, and roundCost needs at least as many entries.
 */
using UnityEngine;
using TMPro;



public class textPopups : MonoBehaviour
{
    public string[] texts;
    public string[] roundText;
    public string[] roundCost;
    public string[] proTip;
    public TextMeshProUGUI roundDialog;
    public TextMeshProUGUI proTipDialog;
   
   int roundCounter;
    
    public void roundPopup(){
        
        if(roundCounter < roundText.Length){
            roundDialog.text = roundText[roundCounter] + "\n\n" + roundCost[roundCounter];
            roundCounter++;
        }
    }
}
