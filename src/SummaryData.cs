/*
 * Records each round's figures for the active scenario and saves them as JSON under
 * Application.persistentDataPath, so the scenario can be resumed later. Start must run first,
 * because it builds the file name from the Scenario object's number and finds the managers. To
 * resume, a caller runs getSavedRound, which reads the file and sets the round counters. The
 * getters and UpdateSummaries then read the loaded entry at index 0. During play, addRound appends
 * one round to the scenario's entry and rewrites the file with that entry alone.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.TextCore;

/// <summary>
/// Serializable so that JsonUtility can convert it. Each of the five history lists gains one value
/// per recorded round. The other fields hold only the latest round's values.
/// </summary>
[System.Serializable]
public class HistoryData{

    public int scenarioNum;
    public int totalRounds;
    public List<int> coinHist;
    public List<int> assetsHist;
    public List<int> liabilitiesHist;
    public List<int> netInHist;
    public List<int> netWorthHist;
    public int creditBalance;
    public int totalLoansOwned;
    public int missedMonthlys;
    public List<int> ownedAssets;
    public List<float> assetInvestments;

}

public class SummaryData : MonoBehaviour
{

    public bool disableSaving;
    /// <summary>
    /// Set to true by getSavedRound when a saved entry for this scenario is found. Nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool loadFromSave;
    string scenarioFileName;
    int scenarioN;
    scenarioData currentScenario;
    int resumeRound;
    GameSummary gs;
    GameManager gm;
    assetManager am;

    
    /// <summary>
    /// ReadFromJson replaces this whole list with the single entry read from the file, which is why
    /// the getters read index 0.
    /// </summary>
    [SerializeField] private List<HistoryData> _HistoryData = new List<HistoryData>();

    /// <summary>
    /// Index of the current scenario's entry. It is -1 until addRound finds or creates the entry,
    /// and SaveIntoJson writes only this entry.
    /// </summary>
    private int pos = -1;
    /// <summary>
    /// Length of the loaded coin history. The getters subtract one from it to read the last saved
    /// round.
    /// </summary>
    private int savedRounds;


    // Start is called before the first frame update
    void Start()
    {   
        currentScenario = GameObject.FindGameObjectWithTag("Scenario").GetComponent<scenarioData>();
        scenarioFileName= "/Scenario"+ currentScenario.scenarioNum + "History.json";
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        am = GameObject.FindGameObjectWithTag("AssetManager").GetComponent<assetManager>();

    }

    /// <summary>
    /// Reads the file, then scans the entries for the current scenario number; the last match wins.
    /// For example, a saved entry with totalRounds 4 and four coin values returns 4 and sets
    /// savedRounds to 4. If no entry matches, it returns 0.
    /// </summary>
    public int getSavedRound(){
        
        scenarioN = currentScenario.scenarioNum;
        ReadFromJson();
        int sRound = 0;
        Debug.Log("Histories " + _HistoryData.Count);
        if(_HistoryData.Count > 0){
            for(int i = 0; i < _HistoryData.Count; i ++){
                Debug.Log("scenario " + _HistoryData[i].scenarioNum);
                
                if(_HistoryData[i].scenarioNum == scenarioN){
                    sRound = _HistoryData[i].totalRounds;
                    savedRounds = _HistoryData[i].coinHist.Count;
                    loadFromSave = true;
                    // Marks the liability manager so that it treats this opening as a resumed
                    // save.
                    GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().firstSavedOpen = true;

                }
            }
        }
        
        resumeRound = sRound;
        return sRound;
    }


    public void deleteSaveFile(){
        if(System.IO.File.Exists(Application.persistentDataPath + scenarioFileName)){
            System.IO.File.Delete(Application.persistentDataPath + scenarioFileName);
            Debug.Log("deleted " + Application.persistentDataPath + scenarioFileName);
        }
    }

    /// <summary>
    /// Requires getSavedRound to have found a match, so that savedRounds is at least 1. With
    /// savedRounds 4, this reads coinHist[3].
    /// </summary>
    public int getCoins(){
        return _HistoryData[0].coinHist[savedRounds-1];
    }

    public int getAssets(){
        
        return _HistoryData[0].assetsHist[savedRounds-1];
    }

    public int getLiabils(){
        return _HistoryData[0].liabilitiesHist[savedRounds-1];
    }

    public int getNetIns(){
        return _HistoryData[0].netInHist[savedRounds-1];
    }

    public int getNetWorths(){
        return _HistoryData[0].netWorthHist[savedRounds-1];
    }

    public int getCreditBalance(){
        return _HistoryData[0].creditBalance;
    }

    public int getLoanCount(){
        return _HistoryData[0].totalLoansOwned;
    }

    public int getAssetCountAtPos(int p){
        return _HistoryData[0].ownedAssets[p];
    }

    public float getAssetInvestAtPos(int p){
        return _HistoryData[0].assetInvestments[p];
    }

    public int getOwnedAssetCount(){
        return _HistoryData[0].ownedAssets.Count;
    }

    public int getMissedMonthly(){
        return _HistoryData[0].missedMonthlys;
    }

    /// <summary>
    /// Replays rounds 1 through resumeRound into GameSummary, passing round x+1 with the values at
    /// index x. Each history list must hold at least resumeRound values.
    /// </summary>
    public void UpdateSummaries(){
        gs = GameObject.FindGameObjectWithTag("GameSummary").GetComponent<GameSummary>();
        for(int x = 0; x< resumeRound;x++){
            gs.AddRoundData(x + 1, _HistoryData[0].coinHist[x], _HistoryData[0].assetsHist[x], _HistoryData[0].liabilitiesHist[x], _HistoryData[0].netInHist[x], _HistoryData[0].netWorthHist[x], true);


        }

    }


    //function to save historical data
    public void addRound(int round, int coins,int assets, int liabils,int netIn, int networth){
        // When disableSaving is set, the round is neither recorded nor written to the file.
        if(!disableSaving){

        scenarioN = currentScenario.scenarioNum;

        for(int i = 0; i < _HistoryData.Count; i ++){
            if(_HistoryData[i].scenarioNum == scenarioN){
                pos = i;
            }
        }

        //does not exist yet, create and set arrays
        if(pos == -1){
            // The new entry goes at the end with empty history lists. ownedAssets and
            // assetInvestments are built further down.
            _HistoryData.Add(new HistoryData()); 
            pos = _HistoryData.Count -1;
            _HistoryData[pos].coinHist = new List<int>();
            _HistoryData[pos].assetsHist = new List<int>();
            _HistoryData[pos].liabilitiesHist = new List<int>();
            _HistoryData[pos].netInHist = new List<int>();
            _HistoryData[pos].netWorthHist = new List<int>();
           
        }    
        
        _HistoryData[pos].scenarioNum = scenarioN;

        // totalRounds takes the round number passed in, while each list grows by one per call. So
        // calling twice for round 3 leaves totalRounds at 3 with two new values in every list.
        _HistoryData[pos].totalRounds = round;

        //add to history
        _HistoryData[pos].coinHist.Add(coins);
        _HistoryData[pos].assetsHist.Add(assets);
        _HistoryData[pos].liabilitiesHist.Add(liabils);
        _HistoryData[pos].netInHist.Add(netIn);
        _HistoryData[pos].netWorthHist.Add(networth);
        _HistoryData[pos].creditBalance = GameObject.FindGameObjectWithTag("LiabilityManager").GetComponent<liabilitiesManager>().creditBalance;
        _HistoryData[pos].totalLoansOwned = gm.totalLiabilitiesCount;
        _HistoryData[pos].missedMonthlys = GameObject.FindGameObjectWithTag("OutflowManager").GetComponent<outflows>().passivePenalty;

        // Rebuilt on every call as a snapshot, one item per myAssets entry in the same order.
        _HistoryData[pos].ownedAssets = new List<int>();
        _HistoryData[pos].assetInvestments = new List<float>();
        for(int j= 0; j < am.myAssets.Length; j++){
            _HistoryData[pos].ownedAssets.Add(am.myAssets[j].amountOwned);
            _HistoryData[pos].assetInvestments.Add(am.myAssets[j].totalInvested);
        }

        //save to json
        
        SaveIntoJson();
        }
    }


    /// <summary>
    /// Serializes only the entry at pos, not the whole list, and overwrites the file. pos must
    /// already point at a valid entry.
    /// </summary>
    public void SaveIntoJson(){
        string jsonData = JsonUtility.ToJson(_HistoryData[pos]);

        Debug.Log(jsonData);
        
        System.IO.File.WriteAllText(Application.persistentDataPath + scenarioFileName, jsonData);
        Debug.Log("saved to " + Application.persistentDataPath + scenarioFileName);
    }

    public void ReadFromJson(){
        // A missing file or empty text leaves _HistoryData unchanged. Otherwise the list is
        // replaced by one entry parsed from the file.
        if(System.IO.File.Exists(Application.persistentDataPath + scenarioFileName)){
           //LOAD FROM LOCAL
            string read_File = System.IO.File.ReadAllText(Application.persistentDataPath + scenarioFileName);
            if(read_File != ""){
                _HistoryData = new List<HistoryData>();
                _HistoryData.Add(new HistoryData());
                
                _HistoryData[0] = JsonUtility.FromJson<HistoryData>(read_File);
            }
        }
        
    }

}
