// Builds scene 0 (scenario select), the game scenes 1 to 5 and the prefabs out of the game's own
// components, with the inspector values that the engine's scene files would hold.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Index is both the build index the row's scene is registered under and the scenarioNum it
    /// gets; index 5 alone also gets the tutorial. Emergency and EmergencyRounds have the same
    /// length in every row. The length of Discretionaries sets how many discretionary coin
    /// animators the scene gets, two in every row.
    /// </summary>
    record Scenario(int Index, string Role, int Rounds, int Weekly, int Monthly, int Income, int Penalty, int LoanInterest,
        int Loan, int CreditInterest, int CreditLimit, int PassiveIncome, int Savings, int LoanLimit,
        int[] Emergency, int[] EmergencyRounds, int[] Discretionaries);

    // One line a scenario: build index, role, rounds, weekly, monthly, income, penalty, loan interest, loan,
    // credit interest, credit limit, passive income, savings, loan limit, emergencies, their rounds, discretionaries.
    static readonly Scenario[] table =
    {
        new Scenario(1, "Student", 8, 20, 40, 60, 10, 5, 100, 20, 200, 5, 50, 3, new[] { 30, 40 }, new[] { 3, 6 }, new[] { 5, 10 }),
        new Scenario(2, "Waiter", 8, 30, 60, 90, 15, 10, 150, 30, 300, 10, 80, 3, new[] { 50 }, new[] { 4 }, new[] { 10, 20 }),
        new Scenario(3, "Nurse", 12, 40, 80, 130, 20, 10, 200, 40, 400, 15, 120, 4, new[] { 60, 90 }, new[] { 5, 9 }, new[] { 15, 30 }),
        new Scenario(4, "Engineer", 12, 60, 120, 200, 30, 15, 300, 50, 600, 20, 200, 4, new[] { 100, 150 }, new[] { 3, 10 }, new[] { 25, 50 }),
        new Scenario(5, "Tutorial", 4, 15, 25, 40, 5, 5, 50, 10, 100, 5, 20, 2, new[] { 20 }, new[] { 2 }, new[] { 5, 10 }),
    };

    // The assets of every scenario: name, type, value, and the price of each round for a Dynamic one.
    static readonly (string name, string type, int value, int[] vals)[] assets =
    {
        ("Car", "Static", 80, null),
        ("Bond", "Static", 20, null),
        ("Stocks", "Dynamic", 10, new[] { 10, 12, 9, 14, 15, 11, 13, 16, 18, 17, 20, 19 }),
        ("Gold", "Dynamic", 5, new[] { 5, 6, 7, 6, 8, 9, 8, 10, 11, 12, 11, 13 }),
    };

    /// <summary>
    /// Only stores builders here; Engine.LoadScene runs one when its scene loads, so each load of
    /// an index builds a fresh scene from the same row. Each lambda captures its own s, since the
    /// foreach variable is new on each pass.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = Select;
        foreach (Scenario s in table) Engine.Scenes[s.Index] = () => Game(s);
        // The three popup prefabs are built alike and differ only in name.
        foreach (string name in new[] { "Warning", "WarningCreditOpt", "Confirmation" }) Prefab(name, g => Fill(g.AddComponent<warningPopup>()));
        Prefab("AssetButton", g => Fill(g.AddComponent<assetButton>()));
        Prefab("LiabilityButton", g =>
        {
            var button = g.AddComponent<liabilityButton>();
            // The value text sits under a valuePanel child and is set before Fill, which leaves
            // references that are already set alone.
            button.liabilityValue = Text("liabilityValue", Obj("valuePanel", g));
            Fill(button);
        });
        Prefab("SummaryBlock", g => Fill(g.AddComponent<summaryBlock>()));
        Prefab("ScenarioButton", g => Fill(g.AddComponent<scenarioButton>()));
    }

    static void Prefab(string name, Action<GameObject> build)
    {
        // Built while no scene is loading, so Awake runs on its components at once. Resources.Add
        // then takes it out of the roots and out of the engine's component list, so the prefab
        // itself never starts or updates; only its Instantiate copies do.
        var prefab = new GameObject(name);
        build(prefab);
        Resources.Add(name, prefab);
    }

    /// <summary>
    /// Scene 0, the scenario picker: the loader is a root object and the rest sits under Canvas.
    /// </summary>
    static void Select()
    {
        GameObject canvas = Obj("Canvas", null);
        // The tag lets FindGameObjectWithTag find the object, which it does only while the object
        // is active.
        var loader = Obj("ScenarioLoader", null, tag: "ScenarioLoader").AddComponent<scenarioLoader>();
        var fire = Obj("FirebaseSetup", canvas, tag: "FirebaseSetup").AddComponent<firebase>();
        fire.premadeScenarios = Obj("premadeScenarios", canvas);
        // The online list and sLoader start hidden, while premadeScenarios starts shown.
        fire.firebaseScenarios = Obj("firebaseScenarios", canvas, false);
        fire.scrollView = Obj("scrollView", fire.firebaseScenarios).transform;
        fire.sLoader = Obj("sLoader", canvas, false);
        // The loader is filled only after the FirebaseSetup object exists, so a loader field of
        // one of the game's behaviour types can find it in the scene. savePopup starts hidden.
        Fill(loader, "savePopup");
        var loading = Obj("LoadingScreen", canvas).AddComponent<loadingAnim>();
        loading.loading = Obj("loading", loading.gameObject);
        // The animator sits on premadeScenarios itself rather than on a child.
        loading.scenarioBtns = fire.premadeScenarios.AddComponent<Animator>();
        loading.firebaseScenarios = fire.firebaseScenarios;
        // The loading animation's end event.
        Player.After(1, () => { if (loading) loading.done(); });
    }

    /// <summary>
    /// Each game scene hangs under one root Canvas. Everything is built first and every Fill runs
    /// at the end, once all the behaviours it might point to exist. Nothing prints while the scene
    /// builds, and Awake runs on all its components only afterwards.
    /// </summary>
    static void Game(Scenario s)
    {
        GameObject canvas = Obj("Canvas", null);

        // Copies the row into scenarioData field by field; Rounds goes to totalRounds and Savings
        // to savingsAmt.
        var data = Obj("Scenario", canvas, tag: "Scenario").AddComponent<scenarioData>();
        data.scenarioNum = s.Index;
        data.totalRounds = s.Rounds;
        data.weekly = s.Weekly;
        data.monthly = s.Monthly;
        data.fixedIncome = s.Income;
        data.passivePenaltyExpense = s.Penalty;
        data.passiveLoanInterest = s.LoanInterest;
        data.loanAmt = s.Loan;
        data.creditInterest = s.CreditInterest;
        data.creditLimit = s.CreditLimit;
        data.passiveIncome = s.PassiveIncome;
        data.savingsAmt = s.Savings;
        data.emergency = s.Emergency;
        data.emergencyRounds = s.EmergencyRounds;
        data.scenarioRoleText = s.Role;
        // The four assets are the same in every scene, each a child of the Scenario object. A
        // Dynamic one has 12 round prices, as many as the longest scenario has rounds.
        data.allAssets = assets.Select(a =>
        {
            var asset = Obj("asset " + a.name, data.gameObject).AddComponent<assetObj>();
            asset.assetName = a.name;
            asset.assetType = a.type;
            asset.assetValue = a.value;
            asset.roundVals = a.vals;
            return asset;
        }).ToArray();
        // Two liabilities: a Static Loan worth the row's loan and a Dynamic Credit worth its
        // credit limit, 100 and 200 for Student.
        data.allLiabilities = new[] { ("Loan", "Static", s.Loan), ("Credit", "Dynamic", s.CreditLimit) }.Select(l =>
        {
            var liability = Obj("liability " + l.Item1, data.gameObject).AddComponent<liabilityObj>();
            liability.liabilityName = l.Item1;
            liability.liabilityType = l.Item2;
            liability.liabilityValue = l.Item3;
            return liability;
        }).ToArray();
        // Eleven display texts numbered 0 to 10 and four monthly texts numbered 1 to 4, all
        // starting empty.
        data.scenarioDisplay = Enumerable.Range(0, 11).Select(i => Text("scenarioDisplay" + i, data.gameObject)).ToArray();
        data.monthlyText = Enumerable.Range(1, 4).Select(i => Text("monthlyText" + i, data.gameObject)).ToArray();

        var gm = Obj("GameManager", canvas, tag: "GameManager").AddComponent<GameManager>();
        // The coin count and the top bar both start at the row's savings, 50 for Student.
        gm.coins = s.Savings;

        var ui = Obj("UIManager", canvas, tag: "UIManager").AddComponent<uiManager>();
        ui.canvas = canvas.transform;
        ui.topBarMoney = Text("topBarMoney", ui.gameObject, s.Savings.ToString());
        ui.topBarAssets = Text("topBarAssets", ui.gameObject, "0");
        ui.moneyChange = Obj("moneyChange", ui.gameObject).AddComponent<Animator>();
        // The animated money change also carries a text.
        ui.moneyChange.gameObject.AddComponent<TextMeshProUGUI>();
        ui.emergency = Obj("emergency", ui.gameObject, false);
        ui.emergency.AddComponent<Button>();
        // Button order is collect, weekly, monthly.
        ui.inoutButtons = new[] { "collectButton", "weeklyButton", "monthlyButton" }.Select(n => Obj(n, ui.gameObject).AddComponent<Button>()).ToArray();
        ui.incomeAlerts = new[] { Obj("incomeAlert", ui.gameObject) };
        ui.expenseAlerts = new[] { Obj("expenseAlert", ui.gameObject) };
        foreach (GameObject alert in ui.incomeAlerts.Concat(ui.expenseAlerts)) alert.AddComponent<Image>();
        // One coin animator per discretionary cost, numbered from 0: Student's 5 and 10 give
        // discretionaryExpenseCoin0 and discretionaryExpenseCoin1.
        ui.discretionaryExpenseCoin = s.Discretionaries.Select((d, i) => Obj("discretionaryExpenseCoin" + i, ui.gameObject).AddComponent<Animator>()).ToArray();
        // The five menus start hidden, in this order.
        ui.menus = new[] { "inflowsMenu", "outflowsMenu", "assetsMenu", "liabilitiesMenu", "helpMenu" }.Select(n => Obj(n, ui.gameObject, false)).ToArray();

        GameObject summaryObj = Obj("GameSummary", canvas, tag: "GameSummary");
        var summary = summaryObj.AddComponent<GameSummary>();
        summaryObj.AddComponent<SummaryData>();
        // The summary and net worth panels start hidden, and the net worth line lives inside the
        // latter.
        summary.summaryDisplay = Obj("summaryDisplay", summaryObj, false);
        summary.summaryScroll = Obj("summaryScroll", summary.summaryDisplay).transform;
        summary.networthDisplay = Obj("networthDisplay", summaryObj, false);
        summary.lineManager = Graph("NetWorthLine", summary.networthDisplay);

        var inflow = Obj("InflowManager", canvas).AddComponent<inflows>();
        var outflow = Obj("OutflowManager", canvas, tag: "OutflowManager").AddComponent<outflows>();
        outflow.discretionaries = s.Discretionaries;

        var assetMgr = Obj("AssetManager", canvas, tag: "AssetManager").AddComponent<assetManager>();
        assetMgr.canvas = canvas.transform;
        assetMgr.buyAssets = Obj("buyAssets", assetMgr.gameObject, false);
        assetMgr.buyDynamicAssets = Obj("buyDynamicAssets", assetMgr.gameObject, false);
        assetMgr.buyAssetsCount = Text("buyAssetsCount", assetMgr.buyAssets, "0");
        assetMgr.buyDynamicAssetsCount = Text("buyDynamicAssetsCount", assetMgr.buyDynamicAssets, "0");
        // One asset graph, inside the dynamic buy popup, serves both the asset manager and the UI
        // manager.
        assetMgr.aGraph = ui.aGraph = Graph("AssetLine", assetMgr.buyDynamicAssets);
        assetMgr.confirmPopup = Popup("confirmPopup", assetMgr.gameObject);
        assetMgr.confirmPopupStatic = Popup("confirmPopupStatic", assetMgr.gameObject);
        // Each buy popup gets a plus and a minus button, named plus, minus, plusDynamic and
        // minusDynamic. Each is told its direction and the manager directly, so Fill leaves them
        // alone.
        foreach (var (popup, kind) in new[] { (assetMgr.buyAssets, ""), (assetMgr.buyDynamicAssets, "Dynamic") })
        {
            foreach (bool plus in new[] { true, false })
            {
                var button = Obj((plus ? "plus" : "minus") + kind, popup).AddComponent<plusminus>();
                button.plus = plus;
                button.assetMgr = assetMgr;
            }
        }

        var round = Obj("RoundManager", canvas, tag: "RoundManager").AddComponent<roundManager>();
        round.canvas = canvas.transform;

        var liabilities = Obj("LiabilityManager", canvas, tag: "LiabilityManager").AddComponent<liabilitiesManager>();
        // The row's loan limit goes to the liability manager, not to scenarioData.
        liabilities.loanLimit = s.LoanLimit;
        liabilities.canvas = canvas.transform;
        liabilities.getLiability = Obj("getLiability", liabilities.gameObject, false);
        liabilities.getDynamicLiability = Obj("getDynamicLiability", liabilities.gameObject, false);
        liabilities.getLiabilityCount = Text("getLiabilityCount", liabilities.getLiability, "0");
        liabilities.getDynamicLiabilityCount = Text("getDynamicLiabilityCount", liabilities.getDynamicLiability, "0");
        // The pay-back slider sits in the dynamic liability popup.
        liabilities.payBackSlider = Obj("payBackSlider", liabilities.getDynamicLiability).AddComponent<Slider>();
        liabilities.confirmPopup = Popup("liabilityConfirmPopup", liabilities.gameObject);

        // Only the Tutorial row gets step texts: four, one per round of its 4 rounds. The costs
        // come from the row, so they read Weekly: 15, Emergency: 20, Stocks: 10 and Monthly: 25.
        if (s.Index == 5)
        {
            var tutorial = Obj("Tutorial", canvas).AddComponent<textPopups>();
            tutorial.roundText = new[] { "Round 1: collect your income and pay your weekly expense.", "Round 2: an emergency has come up, pay it in Outflows.",
                "Round 3: try buying an asset.", "Round 4: pay your monthly expense before the round ends." };
            tutorial.roundCost = new[] { "Weekly: " + s.Weekly, "Emergency: " + s.Emergency[0], "Stocks: 10", "Monthly: " + s.Monthly };
            Fill(tutorial);
        }

        // The names after each component are fields that Fill makes hidden; every other GameObject
        // it fills starts shown.
        Fill(data);
        Fill(gm, "quitWarning", "gameEndPopup");
        Fill(ui, "loseScreen", "loanScreen", "loanScreenPopup", "warningPopup", "passiveLoss", "passiveInterest", "passiveGain", "monthly2", "monthly3", "monthly4");
        Fill(summary, "netButton");
        Fill(inflow);
        Fill(outflow);
        Fill(assetMgr, "OwnedAssetsPage", "sellBtn", "sellDynamicBtn");
        Fill(round);
        Fill(liabilities, "payOffBtn", "payOffDynamicBtn", "dynamicLiabilityMakePaymentText");
    }

    /// <summary>
    /// The graph object holds a LineRenderer beside the assetGraph, a hidden connector child and
    /// the menu it is drawn in.
    /// </summary>
    static assetGraph Graph(string name, GameObject menu)
    {
        GameObject line = Obj(name, menu);
        line.AddComponent<LineRenderer>();
        var graph = line.AddComponent<assetGraph>();
        graph.connector = Obj("connector", line, false).transform;
        graph.dynamicAssetMenu = menu;
        Fill(graph);
        return graph;
    }

    /// <summary>
    /// A hidden object carrying its own warningPopup.
    /// </summary>
    static GameObject Popup(string name, GameObject parent)
    {
        GameObject popup = Obj(name, parent, false);
        Fill(popup.AddComponent<warningPopup>());
        return popup;
    }

    /// <summary>
    /// A new object begins as a root, and SetParent moves it under the parent. Hiding it prints
    /// nothing while a scene is being built, since Show stays quiet then.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool shown = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(shown);
        return g;
    }

    /// <summary>
    /// A shown child with a TextMeshProUGUI holding the given text, empty by default.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Gives each reference the component left unset a blank placeholder object named after its
    /// field (hidden when named in hidden), or, for one of the game's behaviours, the scene's one.
    /// </summary>
    static void Fill(Component c, params string[] hidden)
    {
        // Only fields declared on the component's own class are looked at; inherited ones are left
        // as they are.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            Type t = f.FieldType;
            // Private fields without SerializeField are skipped, as are references already set; a
            // destroyed object counts as unset.
            if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || (f.GetValue(c) is UnityEngine.Object set && set)) continue;
            // A GameObject field gets a child named after it, hidden if listed, and a Transform
            // field gets a shown child's transform. A component type from GameObject's own
            // assembly is added to a new child. Any other component type gets the first such
            // component on an active object of the scene, or null when there is none.
            if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.gameObject, !hidden.Contains(f.Name)));
            else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.gameObject).transform);
            else if (t.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(t))
                f.SetValue(c, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(Obj(f.Name, c.gameObject), null));
            else if (typeof(Component).IsAssignableFrom(t))
                f.SetValue(c, Engine.Active().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(t.IsInstanceOfType));
        }
    }
}
