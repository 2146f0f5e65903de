using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Firebase.Firestore;

//Retrieve information from Firebase and add to scenario select screen
public class firebase : MonoBehaviour
{
    //***USER PARAMS
    //Scenarios at or above specified level
    [Tooltip("Scenario 0 is template")]
    public int minScenario;

    //UI References
    public GameObject sLoader;
    public GameObject premadeScenarios;
    public GameObject firebaseScenarios;

    //Scenarios
    public scenarioLoader[] scenarios;

    //Scroll View
    public Transform scrollView;

    //Bool for easier checking; volatile, as the query's thread sets it after filling scenarios
    public volatile bool useFirebase = false;

    int w;
    int h;

    //Adjust screen for any given monitor
    private void Awake()
    {
        // Window is 85% of screen height at a 9:16 ratio, e.g. 1080 high gives 918 by 516.
        h = (int)(Screen.currentResolution.height * 0.85f);
        w = (int)(h * 9 / 16f);

        Screen.SetResolution(w, h, false);
        Screen.fullScreen = false;

    }

    void Start()
    {
        call();
    }

    //Once scenarios are loaded, show them in the scroll view
    void Update()
    {
        // Runs once: sLoader is enabled here, so later frames skip this block.
        if (useFirebase && !sLoader.activeInHierarchy)
        {
            
            sLoader.SetActive(true);
            premadeScenarios.SetActive(false);
            //Add Firebase scenarios to scroll view
            foreach (scenarioLoader S in scenarios)
            {
                GameObject scenarioButton = Instantiate(Resources.Load("ScenarioButton"), scrollView) as GameObject;
                // useFirebase is set on a background thread, so the scenarios are built only here
                // on the main thread.
                scenarioButton.GetComponent<scenarioButton>().initialScenBtn("test",S.scenario_rounds, S.scenario_level);
            }
        }

    }

    //Retrieve information from Firebase
    void call()
    {
        FirebaseFirestore db = FirebaseFirestore.DefaultInstance;
        // Greater than min - 1 matches integer levels at or above minScenario.
        Query query = db.Collection("scenario").WhereGreaterThan("scenario_level", minScenario-1);

        //Stores in async
        query.GetSnapshotAsync().ContinueWith((task) =>
        {
            // ContinueWith runs off Unity's main thread; a failed query is logged and leaves the
            // built-in scenarios.
            if (task.IsFaulted)
            {
                Debug.Log("Scenarios not loaded: " + task.Exception.GetBaseException().Message);
                return;
            }
            QuerySnapshot querySnapshot = task.Result;
            scenarios = new scenarioLoader[querySnapshot.Count];

            //Derive information from documents
            int counter = 0;
            foreach (DocumentSnapshot documentSnapshot in querySnapshot.Documents)
            {
                // scenarioLoader is a MonoBehaviour made with new, so it is used only as a plain
                // data holder.
                scenarios[counter] = new scenarioLoader();
                scenarios[counter].scenario_level = documentSnapshot.GetValue<int>("scenario_level");
                scenarios[counter].scenario_rounds = documentSnapshot.GetValue<int>("scenario_rounds");

                //These options aren't always set in all scenarios.  Check if they exist before assigning.  Set to standard rule if they are not included in scenario
                if (documentSnapshot.ContainsField("round_inflow_fixed") && documentSnapshot.GetValue<List<System.Object>>("round_inflow_fixed").Count > 0)
                {
                    scenarios[counter].round_inflow_fixed = int.Parse(documentSnapshot.GetValue<List<System.Object>>("round_inflow_fixed")[0].ToString());
                }
                else
                {
                    scenarios[counter].round_inflow_fixed = 30;
                }

                if (documentSnapshot.ContainsField("round_outflow_weekly") && documentSnapshot.GetValue<List<System.Object>>("round_outflow_weekly").Count > 0)
                {
                    scenarios[counter].round_outflow_weekly = int.Parse(documentSnapshot.GetValue<List<System.Object>>("round_outflow_weekly")[0].ToString());

                }
                else
                {
                    scenarios[counter].round_outflow_weekly = 20;
                }

                if (documentSnapshot.ContainsField("round_outflow_monthly") && documentSnapshot.GetValue<List<System.Object>>("round_outflow_monthly").Count > 0)
                {
                    scenarios[counter].round_outflow_monthly = int.Parse(documentSnapshot.GetValue<List<System.Object>>("round_outflow_monthly")[0].ToString());
                }
                else
                {
                    scenarios[counter].round_outflow_monthly = 10;
                }
                counter++;
            }

            Debug.Log("Scenarios loaded: " + querySnapshot.Count);
            if(scenarios.Length != 0){
                Debug.Log("Scenarios 1: " + scenarios[0].round_inflow_fixed);
                useFirebase = true;
            }
       });

    }
}
