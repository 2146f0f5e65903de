/*
 * Shows a scenario's role, round count and number on a button. On selection it passes the number,
 * read back from its own label, to scenarioLoader and loads build scene 5.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class scenarioButton : MonoBehaviour
{
    public TextMeshProUGUI role;
    public TextMeshProUGUI rounds;
    public TextMeshProUGUI scenNum;

    public void initialScenBtn(string roleT, int roundNum, int sNum){
        role.text = roleT;
        rounds.text = "Rounds: " + roundNum.ToString();
        scenNum.text = sNum.ToString();
    }

    public void sceneBtnSelected(){
        GameObject.FindGameObjectWithTag("ScenarioLoader").GetComponent<scenarioLoader>().pickScenario(int.Parse(scenNum.text));
        SceneManager.LoadScene(5);
    }
}
