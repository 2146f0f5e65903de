using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.TextCore;

/// <summary>
/// Picks a scenario and loads its scene. When Firebase is used it survives scene loads, so
/// scenarioData in the next scene can find it by tag and copy its fields.
/// </summary>
public class scenarioLoader : MonoBehaviour
{
    public bool useFirebase; //this is bool used to turn off Firebase path use through the editor

    public int scenario_level; //which scenario does this represent
    public int scenario_rounds; //total rounds to complete
    public int round_inflow_fixed; //fixed income per round
    public int round_outflow_monthly; //outflow that has to be paid monthly
    public int round_outflow_weekly; //outflow that has to be paerd weekly
    public assetObj[] scenario_assets;
    public liabilityObj[] scenario_liabilities;

    firebase setupDB;
    bool useLocalSave;

    public GameObject savePopup;
    string scenarioFileName;
    int pickedScenario;

    public int passivePenaltyExpense; //monthly penalty of missing a monthly expense
    public int passiveLoanInterest; //loan interest to monthly pament
    public int passiveIncome;

    private int w, h; 

    void Awake(){
        // The window is 85% of screen height at a 9:16 portrait width. For example, a height of
        // 1080 gives h = 918 and w = 516, since 516.375 is truncated.
        h = (int)(Screen.currentResolution.height * 0.85f);

        w = (int)(h * 9/16f);

        Screen.SetResolution(w,h, false);
        Screen.fullScreen = false;
    }

     // Start is called before the first frame update
    void Start()
    {
        // The flag on the FirebaseSetup object overrides the inspector value. Without that object
        // the inspector value stands.
        if(GameObject.FindGameObjectWithTag("FirebaseSetup")!= null){
            setupDB = GameObject.FindGameObjectWithTag("FirebaseSetup").GetComponent<firebase>();
            useFirebase = setupDB.useFirebase;
        }
        
        if(useFirebase){
            DontDestroyOnLoad(gameObject);
        }
      
    }

    public void pickScenario(int n){
        // The Firebase query ends after Start, so its flag is read again when a scenario is picked.
        if(setupDB != null) useFirebase = setupDB.useFirebase;
        if(useFirebase) DontDestroyOnLoad(gameObject);
        // This must match the name SummaryData writes, "/Scenario" + number + "History.json", or
        // saves are not detected.
        scenarioFileName= "/Scenario"+ n + "History.json";
        useLocalSave = false;

        if(System.IO.File.Exists(Application.persistentDataPath + scenarioFileName)){
           //LOAD FROM LOCAL
           useLocalSave = true;
        }
        
        //Now using the Firebase Database Settings based on selected Scenario
        if(!useFirebase){
        if(useLocalSave){
                savePopup.SetActive(true);
                pickedScenario = n;
            }else{
                // n is used directly as the scene build index.
                SceneManager.LoadScene(n);
            }
        }else{
            foreach(scenarioLoader scenario in setupDB.scenarios){
                //Tutorial Run
                if(scenario.scenario_level == 0){
                    scenario_level = scenario.scenario_level; 
                    scenario_rounds = scenario.scenario_rounds;
                    round_inflow_fixed = scenario.round_inflow_fixed;
                    round_outflow_weekly = scenario.round_outflow_weekly;
                    round_outflow_monthly = scenario.round_outflow_monthly;
                
                    // LoadScene takes effect at the end of the frame, so the loop keeps running
                    // and a later entry matching n still overwrites these fields.
                    SceneManager.LoadScene(5); //5 for tutorial mode when loading through scenario select
                }
                if(scenario.scenario_level == n){
                    //database setup for scenarios
                    scenario_level = scenario.scenario_level; 
                    scenario_rounds = scenario.scenario_rounds;
                    round_inflow_fixed = scenario.round_inflow_fixed;
                    round_outflow_weekly = scenario.round_outflow_weekly;
                    round_outflow_monthly = scenario.round_outflow_monthly;
            
                }
            }
        }
    }

    public void continueSave(){
        SceneManager.LoadScene(pickedScenario);
    }

    public void startOver(){
        // Deleting the save first makes the reloaded scene start from round one.
        System.IO.File.Delete(Application.persistentDataPath + scenarioFileName);
        SceneManager.LoadScene(pickedScenario);
    }

}
