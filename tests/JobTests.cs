/*
 * Plays each feature of the game end to end from scenario selection, mostly in scenario 1, which
 * starts with 50 coins and earns 60 a round. A test picks a scenario, scripts clicks through the
 * base class helpers and then checks coins, assets, liabilities, shown objects, popup texts or
 * trigger lines printed to the screen. Some tests set fields such as coins or the penalty directly
 * to reach a case quickly. FirebaseJobTests runs the same way with the sample Firestore data
 * loaded.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played from scene 0 through the player's scenes.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void ScenarioSelectSizesTheWindowAndStartsTheBuiltInButtons()
    {
        // After 1.2 seconds the selection scene has started; with no Firestore data only the
        // built-in buttons are started and the Firebase list is absent.
        Play("wait 1.2");
        Assert.Equal((516, 918), (UnityEngine.Screen.width, UnityEngine.Screen.height));
        Assert.Contains("premadeScenarios trigger start", Screen());
        Assert.Null(Shown("firebaseScenarios"));
    }

    [Fact]
    public void PickingAScenarioPlaysItsSceneAndASaveOffersContinueOrStartOver()
    {
        Pick(2);
        Assert.Equal(2, Data.scenarioNum);
        PlainRound();
        // Picking the same scenario again finds the save written by the finished round, so the
        // popup asks first; continuing resumes at round 2, while starting over resets to round 1
        // and deletes the save file.
        Play("GameManager restart", "ScenarioLoader pickScenario 2");
        Assert.NotNull(Shown("savePopup"));
        Play("ScenarioLoader continueSave");
        Assert.Equal(2, Round.roundCounter);
        Play("GameManager restart", "ScenarioLoader pickScenario 2", "ScenarioLoader startOver");
        Assert.Equal(1, Round.roundCounter);
        Assert.False(File.Exists(SavePath(2)));
    }

    [Fact]
    public void ScenarioPanelRoleAndCardsShowTheScenariosNumbers()
    {
        Pick(1);
        Assert.Equal(new[] { "8", "60", "20", "40", "10", "50", "5", "100", "5", "200", "20" }, Data.scenarioDisplay.Select(t => t.text));
        Assert.Equal("Student", Data.scenarioRole.text);
        Assert.Equal(("+60", "-20", "-30", "-10"), (Data.fixedIncomeText.text, Data.weeklyText.text, Data.emergencyText.text, Data.penaltyText.text));
        Assert.All(Data.monthlyText, t => Assert.Equal("-40", t.text));
    }

    [Fact]
    public void IncomeIsCollectedAndOwnedAssetsPayPassiveIncomeInLaterRounds()
    {
        Pick(1);
        Play("InflowManager Collect");
        Assert.Equal(110, Gm.coins);
        Buy("Bond", 2);
        Play("OutflowManager WeeklySpend", "RoundManager nextRound", "RoundManager roundProceed", "InflowManager PassivePlayTwinkle");
        // Expected coins: 110 after collecting, minus 40 for two bonds at 20 each and 20 for the
        // weekly expense, plus 5 passive income from each bond in round 2, which gives 60.
        Assert.Equal(110 - 40 - 20 + 2 * 5, Gm.coins);
        Play("InflowManager PassivePlayTwinkle");
        // A second twinkle in the same round leaves coins at 60, so passive income is paid once
        // per round.
        Assert.Equal(60, Gm.coins);
    }

    [Fact]
    public void ExpensesArePaidAndTheCoinAnimationsEndOrReset()
    {
        Pick(1);
        Play("InflowManager Collect", "OutflowManager WeeklySpend", "OutflowManager DiscretionarySpend 1", "OutflowManager EmergencySpend",
            "OutflowManager MonthlySpend 0", "OutflowManager MonthlySpend 0");
        // 110 after collecting, less 20 weekly, 10 discretionary, 30 emergency and 40 monthly,
        // leaves 10; the second MonthlySpend 0 charges nothing more.
        Assert.Equal((110 - 20 - 10 - 30 - 40, 1), (Gm.coins, Data.emergencyCount));
        Gm.coins = 100;
        // PayAgain on the confirmation takes another 40 from the reset 100.
        Play("Confirmation(Clone) PayAgain");
        Assert.Equal(60, Gm.coins);
        // Clears the screen so that only the triggers from the penalty animation are checked
        // below.
        Screen();
        Play("OutflowManager PassivePenaltyCoinAnim");
        string shown = Screen();
        Assert.Contains("essentialExpenseCoin trigger end", shown);
        Assert.Contains("discretionaryExpenseCoin1 trigger reset", shown);
        Assert.Contains("monthlyExpenseCoin trigger end", shown);
    }

    [Fact]
    public void WhenCashIsShortCreditIsOfferedAndCanBeUsedOrCancelled()
    {
        Pick(1);
        Play("OutflowManager WeeklySpend", "OutflowManager WeeklySpend", "OutflowManager WeeklySpend");
        // From 50 coins two weekly payments of 20 leave 10, so the third cannot be paid and the
        // credit option appears.
        Assert.Equal(10, Gm.coins);
        Assert.NotNull(Shown("WarningCreditOpt(Clone)"));
        Play("WarningCreditOpt(Clone) CreditPayment");
        // Paying by credit moves the 20 to the card and leaves cash at 10.
        Assert.Equal((10, 20), (Gm.coins, Liabilities.getCreditBalance()));
        Play("OutflowManager DiscretionarySpend 1", "OutflowManager DiscretionarySpend 0", "WarningCreditOpt(Clone) CreditCancel");
        // Discretionary 1 spends the last 10, the next spend raises the credit offer again, and
        // cancelling leaves cash at 0 and the card at 20.
        Assert.Equal((0, 20), (Gm.coins, Liabilities.getCreditBalance()));
        Assert.Null(Shown("WarningCreditOpt(Clone)"));
    }

    [Fact]
    public void AssetsAreCountedBoughtSoldAndGraphed()
    {
        Pick(1);
        Play("Bond_buy assetSelected", "AssetManager countIncrease true", "AssetManager countIncrease true", "AssetManager countDecrease true",
            "AssetManager confirmBuySell", "AssetManager confirmed");
        // Two increments and one decrement buy one bond for 20 of the 50 coins, and the bond
        // counts in current assets at once.
        Assert.Equal((1, 30, 20), (Asset("Bond").amountOwned, Gm.coins, Gm.currentAssets));
        // Holding the plus button for 0.4 seconds repeats the increment, here to two units, which
        // are held in roundBuySell.
        Play("Stocks_buy assetSelected", "plusDynamic OnPointerDown", "wait 0.4", "plusDynamic OnPointerUp", "AssetManager confirmBuySell", "AssetManager confirmed");
        Assert.Equal(2, Asset("Stocks").roundBuySell);
        Assert.Single(Assets.aGraph.vals);
        Assert.Contains("AssetLine line of 1 points", Screen());
        Play("AssetManager togglePage", "Stocks assetSelected", "AssetManager countIncrease true", "AssetManager countIncrease true",
            "AssetManager countIncrease true", "AssetManager confirmBuySell", "AssetManager confirmed");
        // On the toggled page, three increments on the Stocks row bring roundBuySell back to 0
        // with cash still 30, and the row disappears.
        Assert.Equal((0, 30), (Asset("Stocks").roundBuySell, Gm.coins));
        Assert.Null(Shown("Stocks"));
        Play("AssetManager togglePage", "Car_buy assetSelected", "AssetManager countIncrease true", "AssetManager confirmBuySell", "AssetManager confirmed");
        // A car cannot be bought with the 30 coins held, so the purchase ends in the credit offer
        // instead of completing.
        Assert.Equal("You currently don't have enough.  \n\n Would you like to put 80 coins on your Credit Card?\n\n This transaction will add to your Credit Card balance.",
            Shown("WarningCreditOpt(Clone)").GetComponent<warningPopup>().message.text);
        Asset("Bond").gainLoss = 5;
        Assets.gainReset();
        // gainReset clears a gain that was set by hand back to 0.
        Assert.Equal(0, Asset("Bond").gainLoss);
    }

    [Fact]
    public void LoansAndCreditAreBorrowedAndRepaid()
    {
        Pick(1);
        Borrow(2);
        // Two loans take cash from 50 to 250 and liabilities to 200, 100 for each loan.
        Assert.Equal((250, 200, 2), (Gm.coins, Gm.totalLiabilities, Gm.totalLiabilitiesCount));
        Play("LiabilityButton(Clone)#2 liabilitySelected", "payBackSlider value 500", "LiabilityManager changePayBack",
            "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed");
        // The second liability button with the slider at 500 added 200 to both cash and
        // liabilities.
        Assert.Equal((450, 400), (Gm.coins, Gm.totalLiabilities));
        Play("LiabilityManager togglePage", "LiabilityManager checkCreditBalance", "Loan liabilitySelected", "LiabilityManager countIncrease",
            "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed",
            "Credit liabilitySelected", "payBackSlider value 50", "LiabilityManager changePayBack",
            "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed");
        // From 450 cash and 400 owed, repaying one loan of 100 and 50 of credit leaves 300 cash,
        // 250 owed, one loan and 150 on the card.
        Assert.Equal((300, 250, 1, 150), (Gm.coins, Gm.totalLiabilities, Gm.totalLiabilitiesCount, Liabilities.getCreditBalance()));
        Assert.Equal("100", Shown("Loan").GetComponent<liabilityButton>().liabilityValue.text);
        // With only 10 coins, the 50 repayment fails with the plain warning rather than a credit
        // offer.
        Gm.coins = 10;
        Play("Credit liabilitySelected", "payBackSlider value 50", "LiabilityManager changePayBack",
            "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed");
        Assert.Equal("You currently don't have enough.  Remember to keep an eye on your current cash.",
            Shown("Warning(Clone)").GetComponent<warningPopup>().message.text);
    }

    [Fact]
    public void EndingARoundShowsTheSummaryThenMovesOnWithNewPricesAndInterest()
    {
        Pick(1);
        Play("InflowManager Collect", "OutflowManager WeeklySpend", "LiabilityButton(Clone)#2 liabilitySelected", "payBackSlider value 30",
            "LiabilityManager changePayBack", "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed", "RoundManager nextRound");
        // Net income is 60 in less 20 out; net worth 90 is cash of 120 (50 + 60 − 20 + 30 drawn on
        // credit) less the 30 owed.
        Assert.Equal(("60", "20", "+40", "90", "-30"), (Gm.globalUI.inflow.text, Gm.globalUI.outflow.text, Gm.globalUI.netIncome.text,
            Gm.globalUI.netWorth.text, Gm.globalUI.totLiabilities.text));
        Play("RoundManager roundProceed");
        // Proceeding to round 2 reprices Stocks to 12 and adds interest, taking the card from 30
        // to 33.
        Assert.Equal(("Round 2", 12, 33), (Gm.globalUI.roundTop.text, Asset("Stocks").assetValue, Liabilities.getCreditBalance()));
    }

    [Fact]
    public void EveryRoundIsSavedAndTheScenarioResumesFromIt()
    {
        Pick(1);
        Borrow(1);
        Buy("Bond", 1);
        PlainRound("LiabilityButton(Clone)#2 liabilitySelected", "payBackSlider value 40", "LiabilityManager changePayBack",
            "LiabilityManager confirmLiabilityTransaction", "LiabilityManager confirmed");
        PlainRound("OutflowManager PassivePenaltyCoinAnim");
        // The save file exists after two completed rounds.
        Assert.True(File.Exists(SavePath(1)));
        int coins = Gm.coins;
        // A penalty set just before the third round checks that the value is written to the save
        // and read back.
        Out.passivePenalty = 1;
        PlainRound("OutflowManager EmergencySpend");
        Play("GameManager restart", "ScenarioLoader pickScenario 1", "ScenarioLoader continueSave", "AssetManager openFirst", "LiabilityManager checkCreditBalance");
        // Continuing resumes at round 4, with cash equal to the value before the third round plus
        // 60 income, less the 20 weekly and 30 emergency paid in it.
        Assert.Equal((4, coins + 60 - 20 - 30), (Round.roundCounter, Gm.coins));
        // The owned bond, the loan, the card balance and the penalty are all restored from the
        // save.
        Assert.Equal((1, 1, 53, 1), (Asset("Bond").amountOwned, Gm.totalLiabilitiesCount, Liabilities.getCreditBalance(), Out.passivePenalty));
        Assert.NotNull(Shown("Bond"));
        Assert.NotNull(Shown("Loan"));
    }

    [Fact]
    public void TheLastRoundShowsTheFinalSummaryAndGraphThenHomeShowsTheEndPopup()
    {
        Pick(5);
        PlainRound();
        PlainRound("OutflowManager EmergencySpend");
        PlainRound();
        PlainRound("OutflowManager MonthlySpend 0");
        // Scenario 5 ends after four rounds, so the summary holds one block per round and the
        // final graph uses the summary's Networth series.
        Assert.Equal(4, Get<GameSummary>("GameSummary").summaryScroll.GetComponentsInChildren<summaryBlock>().Length);
        Assert.Equal(Get<GameSummary>("GameSummary").summary["Networth"], Get<GameSummary>("GameSummary").lineManager.vals);
        Assert.Contains("NetWorthLine line of 4 points", Screen());
        Play("GameManager HomeBtn");
        Assert.NotNull(Shown("gameEndPopup"));
    }

    [Fact]
    public void OutOfMoneyOpensTheLoanScreenOrEndsTheGameAtTheLoanLimit()
    {
        Pick(1);
        Borrow(2);
        Gm.coins = -1;
        // Negative cash is noticed after a short wait; with two loans taken, borrowing is still
        // allowed, so the loan screen opens.
        Play("wait 0.05");
        Assert.NotNull(Shown("loanScreen"));
        Assert.Equal("Out of Money", Shown("loanScreen").GetComponentsInChildren<warningPopup>().Single().header.text);
        Borrow(1);
        Play("loanScreen SetActive false");
        Gm.coins = -1;
        Play("wait 0.05");
        // After the third loan, cash going negative again ends the game with the lose screen
        // instead.
        Assert.NotNull(Shown("loseScreen"));
        Play("GameManager restart");
        Assert.NotNull(Shown("ScenarioLoader"));
    }

    [Fact]
    public void QuittingAsksOnceThenQuits()
    {
        Pick(1);
        // The first quit attempt is refused and shows the warning; after CloseGame a quit is
        // requested and allowed.
        Assert.False(Engine.Quit());
        Assert.NotNull(Shown("quitWarning"));
        Play("GameManager CloseGame");
        Assert.True(Engine.QuitRequested);
        Assert.True(Engine.Quit());
    }

    [Fact]
    public void HelpOverlayMenusAndTheTutorialDialog()
    {
        Pick(5);
        Play("Gold_buy assetSelected", "AssetManager countIncrease true", "AssetManager confirmBuySell");
        Assert.False(Assets.aGraph.graphOn);
        Play("UIManager setReturnGraph true", "UIManager gotIt");
        // The asset graph stays off after confirmBuySell until setReturnGraph true and gotIt,
        // which turn it on and fade out the tint.
        Assert.True(Assets.aGraph.graphOn);
        Assert.Contains("tint trigger fadeOut", Screen());
        Play("UIManager gotIt", "inflowsMenu SetActive true");
        Assert.NotNull(Shown("inflowsMenu"));
        Play("GameManager HomeBtn", "Tutorial roundPopup");
        // Going home closes the open inflows menu.
        Assert.Null(Shown("inflowsMenu"));
        // Scenario 5's dialog for round 1 includes its weekly expense of 15.
        Assert.Equal("Round 1: collect your income and pay your weekly expense.\n\nWeekly: 15", Shown("Tutorial").GetComponent<textPopups>().roundDialog.text);
    }
}

/// <summary>
/// Runs with the sample Firestore data, so the selection scene lists the Firebase scenarios instead
/// of the built-in ones.
/// </summary>
public class FirebaseJobTests : GameTest
{
    public FirebaseJobTests() : base(SampleData) { }

    [Fact]
    public void FirebaseScenariosAreListedAndPlayTheTutorialSceneWithTheirNumbers()
    {
        Play("wait 1.2");
        Assert.NotNull(Shown("firebaseScenarios"));
        Assert.Null(Shown("premadeScenarios"));
        Play("ScenarioButton(Clone)#2 sceneBtnSelected");
        // The second button loads level 1 with the numbers from the data and plays the Tutorial
        // scene.
        Assert.Equal((1, 8, 70, 25, 35), (Data.scenarioNum, Data.totalRounds, Data.fixedIncome, Data.weekly, Data.monthly));
        Assert.NotNull(Shown("Tutorial"));

        // Level 2 has 14 rounds, more than the 12 scripted prices: a save from round 12 resumes and graphs.
        Play("GameManager restart", "wait 1.2", "ScenarioButton(Clone)#3 sceneBtnSelected");
        PlainRound();
        var saved = JsonUtility.FromJson<HistoryData>(File.ReadAllText(SavePath(2)));
        saved.totalRounds = 12;
        saved.coinHist = saved.assetsHist = saved.liabilitiesHist = saved.netInHist = saved.netWorthHist = Enumerable.Repeat(50, 12).ToList();
        // The rewritten save claims 12 rounds played, with flat histories and one unit of the
        // third asset.
        saved.ownedAssets[2] = 1;
        File.WriteAllText(SavePath(2), JsonUtility.ToJson(saved));
        Play("GameManager restart", "wait 1.2", "ScenarioButton(Clone)#3 sceneBtnSelected");
        // The resume lands on round 13, and current assets equal that one asset's value.
        Assert.Equal((13, Data.allAssets[2].assetValue), (Round.roundCounter, Gm.currentAssets));
        Play("Stocks_buy assetSelected");
        // The asset graph holds the 12 saved values.
        Assert.Equal(12, Assets.aGraph.vals.Length);
    }
}
