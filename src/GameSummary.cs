/*
 * Records five per-round statistics in fixed-size arrays keyed by name and turns them into an
 * end-of-game report. Start sizes each array to the scenario's round count. Rounds are 1-based, so
 * round N is stored at index N-1. AddRoundData fills a slot and, unless it is importing saved
 * data, also passes the values to SummaryData on the same object. FinalSummary adds one row per
 * finished round and then shows the net-worth graph.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSummary : MonoBehaviour
{
    GameObject scenario;
    public Dictionary<string, int[]> summary = new Dictionary<string, int[]>();

    int totalRounds;
    /// <summary>
    /// r is the next round to render. It keeps its value between FinalSummary calls, so rows that
    /// were already added are not added twice when the summary is reopened.
    /// </summary>
    int r = 1;
    int currentRound;

    roundManager roundMGR;

    public Transform summaryScroll;
    public GameObject summaryDisplay;
    public GameObject networthDisplay;

    public assetGraph lineManager;
    public GameObject netButton;

    private void Start()
    {
        scenario = GameObject.FindGameObjectWithTag("Scenario");
        roundMGR = GameObject.FindGameObjectWithTag("RoundManager").GetComponent<roundManager>();
        totalRounds = scenario.GetComponent<scenarioData>().totalRounds;
        summary.Add("Coins", new int[totalRounds]);
        summary.Add("Assets", new int[totalRounds]);
        summary.Add("Liabilities", new int[totalRounds]);
        summary.Add("NetIncome", new int[totalRounds]);
        summary.Add("Networth", new int[totalRounds]);
    }

    public void AddRoundData(int round, int coins, int assets, int liabils, int netIn, int networth, bool importing = false)
    {
        summary["Coins"][round - 1] = coins;
        summary["Assets"][round - 1] = assets;
        summary["Liabilities"][round - 1] = liabils;
        summary["NetIncome"][round - 1] = netIn;
        summary["Networth"][round - 1] = networth;

        if (!importing)
        {
            GetComponent<SummaryData>().addRound( round,  coins,  assets,  liabils,  netIn,  networth);
        }

    }

    public void FinalSummary()
    {
        currentRound = roundMGR.roundCounter;

        // Only rounds before the current one are listed. For example, a roundCounter of 4 gives
        // rows for rounds 1 to 3.
        while (r < currentRound)
        {
            GameObject summaryBlock = Instantiate(Resources.Load("SummaryBlock"), summaryScroll) as GameObject;
            summaryBlock.GetComponent<summaryBlock>().SetValues(r, summary["Coins"][r - 1], summary["Assets"][r - 1], summary["Liabilities"][r - 1], summary["NetIncome"][r - 1], summary["Networth"][r - 1]);
            r++;
        }

        if(currentRound <= 1)
        {
            netButton.SetActive(false);
        }
        else
        {
            netButton.SetActive(true);
        }
        summaryDisplay.SetActive(true);
        NetGraph();
    }

    public void NetGraph()
    {
        lineManager.vals = summary["Networth"];
        networthDisplay.SetActive(true);
        lineManager.StartGraph();
        lineManager.gameObject.SetActive(true);
    }
}
