/*
 * Base for the game tests: each instance sets GAME_DATA_DIR to its own temp folder and
 * FIRESTORE_DATA to the given file, captures console output as the screen, destroys every root
 * object and starts the player for a fresh game. Tests then script clicks as text lines through
 * Play, which runs a frame after each line, and read game state back through components found by
 * tag. Environment variables, the console and the scene are shared by the whole process, which is
 * why test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the player's scenes, with saves in a temp folder and the screen captured.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter screen = new StringWriter();
    /// <summary>
    /// A new GUID folder for each instance keeps one test's save files apart from another's.
    /// </summary>
    readonly string saves = Path.Combine(Path.GetTempPath(), "money-game-tests", Guid.NewGuid().ToString("N"));
    protected static readonly string SampleData = Path.Combine(AppContext.BaseDirectory, "firestore.json");

    /// <summary>
    /// A null firestore removes FIRESTORE_DATA, so only the subclasses that pass SampleData see
    /// Firestore scenarios.
    /// </summary>
    protected GameTest(string firestore = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", saves);
        Environment.SetEnvironmentVariable("FIRESTORE_DATA", firestore);
        Console.SetOut(screen);
        // Roots are copied to a list before they are destroyed, and a frame runs before
        // Player.Begin, so the previous test's objects are gone first.
        foreach (GameObject root in Engine.Active().Where(g => g.transform.parent == null).ToList()) UnityEngine.Object.Destroy(root);
        Engine.Frame();
        Player.Begin();
        Player.Frame();
    }

    /// <summary>
    /// Points the console back at standard output, so later writes no longer land in this test's
    /// screen.
    /// </summary>
    public void Dispose() => Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

    /// <summary>The screen printed so far, then cleared.</summary>
    protected string Screen()
    {
        string shown = screen.ToString();
        screen.GetStringBuilder().Clear();
        return shown;
    }

    /// <summary>Each line a click (or "wait s") followed by its frame.</summary>
    protected void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            // A "wait s" line advances time by s seconds; any other line is a click, run inside
            // its own frame.
            if (line.StartsWith("wait ")) Player.Wait(double.Parse(line.Substring(5)));
            else Player.Frame(() => Player.Do(line));
        }
        Player.Frame();
    }

    /// <summary>Picks a built-in scenario from scene 0.</summary>
    protected void Pick(int scenario) => Play("ScenarioLoader pickScenario " + scenario);

    protected static T Get<T>(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
    protected static GameManager Gm => Get<GameManager>("GameManager");
    protected static roundManager Round => Get<roundManager>("RoundManager");
    protected static outflows Out => Get<outflows>("OutflowManager");
    protected static assetManager Assets => Get<assetManager>("AssetManager");
    protected static liabilitiesManager Liabilities => Get<liabilitiesManager>("LiabilityManager");
    protected static scenarioData Data => Get<scenarioData>("Scenario");
    protected static GameObject Shown(string name) => GameObject.Find(name);
    /// <summary>
    /// Single throws unless exactly one entry in myAssets has that name.
    /// </summary>
    protected static assetObj Asset(string name) => Assets.myAssets.Single(a => a.assetName == name);
    protected string SavePath(int scenario) => Path.Combine(saves, "Scenario" + scenario + "History.json");

    /// <summary>Collects, pays the weekly expense and ends the round.</summary>
    protected void PlainRound(params string[] more) =>
        Play(new[] { "InflowManager Collect", "OutflowManager WeeklySpend" }.Concat(more).Concat(new[] { "RoundManager nextRound", "RoundManager roundProceed" }).ToArray());

    protected void Buy(string asset, int units)
    {
        Play(asset + "_buy assetSelected");
        for (int i = 0; i < units; i++) Play("AssetManager countIncrease true");
        Play("AssetManager confirmBuySell", "AssetManager confirmed");
    }

    protected void Borrow(int loans)
    {
        Play("LiabilityButton(Clone) liabilitySelected");
        for (int i = 0; i < loans; i++) Play("LiabilityManager countIncrease");
        Play("LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed");
    }
}
