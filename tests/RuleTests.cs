/*
 * Checks the rules under the features one at a time: when a round end loses the game, how
 * penalties and emergencies are charged, the credit limit and interest rounding, asset averages
 * and gains, when purchases count, and what the save file holds. Most tests call component methods
 * or set fields directly to reach a case, and they check values after each step.
 * FirestoreRuleTests runs the Firestore query by reflection against the sample data. SampleTests
 * checks the TextMesh Pro sample validators and the dropdown sample without starting a game.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, played in scenario 1 unless said otherwise.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void RoundEndLossRules()
    {
        Pick(1);
        PlainRound();
        Play("RoundManager roundProceed");
        // Proceeding a second time in round 2 without paying the weekly expense loses the game and
        // deletes the save.
        Assert.Equal("You did not pay your weekly expense, you must start over.", Gm.globalUI.loseText.text);
        Assert.False(File.Exists(SavePath(1)));

        Play("GameManager restart", "ScenarioLoader pickScenario 5");
        PlainRound();
        PlainRound("OutflowManager EmergencySpend");
        PlainRound();
        PlainRound();
        // In scenario 5, four rounds that never pay the monthly expense lose with the general
        // message on round 4.
        Assert.Equal("You did not pay your expenses, you must start over.", Gm.globalUI.loseText.text);
        Assert.Equal(4, Round.roundCounter);
    }

    [Fact]
    public void MissedMonthsAddAPenaltyChargedOncePerRoundAndPaidDownFirst()
    {
        Pick(1);
        PlainRound();
        PlainRound();
        PlainRound("OutflowManager EmergencySpend");
        PlainRound();
        Assert.Equal(1, Out.passivePenalty);
        Assert.NotNull(Shown("monthly2"));
        // Four rounds without a monthly payment set the penalty to 1 and show the second monthly
        // marker with its warning.
        Assert.Equal("You have missed a monthly payment, a penalty will be applied until you are paid in full", Gm.globalUI.warningText.text);
        Out.passivePenalty = 2;
        int coins = Gm.coins;
        Play("OutflowManager PassivePenaltyCoinAnim", "OutflowManager PassivePenaltyCoinAnim");
        // With the penalty at 2, the first animation charges 2 × 10 and the second in the same
        // round charges nothing.
        Assert.Equal(coins - 2 * 10, Gm.coins);
        Play("OutflowManager MonthlySpend 1", "OutflowManager MonthlySpend 2");
        Assert.False(Out.monthlyExpensesPaid);
        Play("OutflowManager MonthlySpend 0");
        Assert.True(Out.monthlyExpensesPaid);
        // Paying months 1 and 2 is not enough; paying month 0 as well completes the monthly
        // expenses and clears the penalty.
        Assert.Equal(0, Out.passivePenalty);
        PlainRound("OutflowManager EmergencySpend");
        Assert.Null(Shown("monthly2"));
    }

    [Fact]
    public void EmergenciesAreWarnedARoundAheadChargedInTurnAndLoseWhenUnpaid()
    {
        Pick(1);
        PlainRound();
        Assert.Null(Shown("emergency"));
        PlainRound();
        // The emergency marker is absent after round 1 and appears after round 2, together with
        // its warning.
        Assert.NotNull(Shown("emergency"));
        Assert.Equal("An emergency has happened, visit the Outlfows to pay for it this round", Shown("Warning(Clone)").GetComponent<warningPopup>().message.text);
        int coins = Gm.coins;
        Play("OutflowManager EmergencySpend");
        Assert.Equal(coins - 30, Gm.coins);
        PlainRound();
        // Once the first emergency is paid, the next one is priced at 40.
        Assert.Equal("-40", Data.emergencyText.text);
        Assert.Null(Shown("emergency"));
        Play("GameManager restart", "ScenarioLoader pickScenario 1", "ScenarioLoader startOver");
        PlainRound();
        PlainRound();
        PlainRound();
        // After starting over, three rounds without paying the emergency end in the emergency
        // loss.
        Assert.Equal("You did not pay your emergency expense, you must start over.", Gm.globalUI.loseText.text);
    }

    [Fact]
    public void CreditIsOfferedOnlyWithinItsLimitAndItsInterestRoundsHalfToEven()
    {
        Pick(1);
        Liabilities.currentExpense = 195;
        Liabilities.PayWithCredit();
        Liabilities.currentExpense = 10;
        Liabilities.PayWithCredit();
        // 195 goes on the card, but adding another 10 would pass the limit, so that charge is
        // refused and the balance stays 195.
        Assert.Equal(195, Liabilities.getCreditBalance());
        Gm.coins = 0;
        Play("OutflowManager WeeklySpend");
        Assert.Null(Shown("WarningCreditOpt(Clone)"));
        // With no cash and the card near its limit, the weekly expense brings the plain warning
        // with no credit offer.
        Assert.Equal("You currently don't have enough.", Shown("Warning(Clone)").GetComponent<warningPopup>().message.text);

        Liabilities.setSavedCredit(5);
        Liabilities.updateDynamicLiabilities();
        Assert.Equal(5, Liabilities.getCreditBalance());
        Liabilities.setSavedCredit(15);
        Liabilities.updateDynamicLiabilities();
        // A balance of 5 gains no interest and one of 15 becomes 17, as half-to-even rounding
        // takes a half unit down to 0 and one and a half up to 2.
        Assert.Equal(17, Liabilities.getCreditBalance());
    }

    [Fact]
    public void AssetAveragesGainsAndTwoDecimalRounding()
    {
        Pick(1);
        assetObj stocks = Asset("Stocks");
        stocks.amountOwned = 3;
        stocks.totalInvested = 10;
        // 10 invested over 3 units averages 3.333…, kept to two decimals as 3.33.
        Assert.Equal(3.33f, stocks.averageInvested());
        stocks.roundBuySell = -1;
        stocks.gains();
        // With one unit pending sale, the gain is (10 − 3.33) × 1, checked to three decimals.
        Assert.Equal((10 - 3.33f) * 1, stocks.gainLoss, 3);
        Play("Stocks_buy assetSelected");
        Assert.Equal("6.67", Assets.buyDynamicAssetsTotInvestTMPnum.text);
        // The buy panel shows 6.67 invested for the two units left, and an average of 3.34, which
        // is 3.335 from halving the rounded 6.67 and then rounding up.
        Assert.Equal("3.34", Assets.buyDynamicAssetsAveInvTMPnum.text);
        stocks.roundEnd();
        Assert.Equal(2, stocks.amountOwned);
        // roundEnd applies the pending sale: 2 units with 20/3 invested.
        Assert.Equal(20f / 3, stocks.totalInvested, 3);
        stocks.roundBuySell = -2;
        stocks.roundEnd();
        // Selling the last two units clears both the count and the amount invested.
        Assert.Equal((0, 0f), (stocks.amountOwned, stocks.totalInvested));
    }

    [Fact]
    public void StaticBuysCountAtOnceAndDynamicOnesAtRoundEnd()
    {
        Pick(1);
        Gm.coins = 500;
        Buy("Car", 1);
        Buy("Bond", 1);
        Buy("Gold", 2);
        // The car and the bond count as owned at once, while the two gold units wait in
        // roundBuySell.
        Assert.Equal((1, 1, 0, 2), (Asset("Car").amountOwned, Gm.currentAssetsCount, Asset("Gold").amountOwned, Asset("Gold").roundBuySell));
        // The car and the bond together record 100 invested.
        Assert.Equal(100f, Asset("Car").totalInvested + Asset("Bond").totalInvested);
        Play("OutflowManager WeeklySpend", "RoundManager nextRound", "RoundManager roundProceed");
        Assert.Equal((2, 0, 10f), (Asset("Gold").amountOwned, Asset("Gold").roundBuySell, Asset("Gold").totalInvested));
        // After the round the gold is owned, and current assets are 80 + 20 + 2 × 6, with gold now
        // at 6 a unit.
        Assert.Equal(80 + 20 + 2 * 6, Gm.currentAssets);
        Play("AssetManager togglePage", "Car assetSelected", "AssetManager countIncrease true", "AssetManager countIncrease true",
            "AssetManager confirmBuySell", "AssetManager confirmed");
        // Selling the car removes it from the count and clears what was invested in it.
        Assert.Equal((0, 0f, 1), (Asset("Car").amountOwned, Asset("Car").totalInvested, Gm.currentAssetsCount));
    }

    [Fact]
    public void TheSaveFileHoldsEachRoundAndASaveFromPastTheLastRoundShowsTheGraph()
    {
        Pick(5);
        Buy("Bond", 1);
        PlainRound();
        var saved = JsonUtility.FromJson<HistoryData>(File.ReadAllText(SavePath(5)));
        Assert.Equal((5, 1, 1), (saved.scenarioNum, saved.totalRounds, saved.coinHist.Count));
        // ownedAssets keeps one slot per asset in list order, so the bond is at index 1.
        Assert.Equal(new[] { 0, 1, 0, 0 }, saved.ownedAssets);
        Assert.Equal(20f, saved.assetInvestments[1]);
        saved.totalRounds = 4;
        // The save is rewritten as a finished game of four rounds, scenario 5's last.
        saved.coinHist = saved.assetsHist = saved.liabilitiesHist = saved.netInHist = saved.netWorthHist = new() { 1, 2, 3, 4 };
        File.WriteAllText(SavePath(5), JsonUtility.ToJson(saved));
        Play("GameManager restart", "ScenarioLoader pickScenario 5", "ScenarioLoader continueSave");
        Assert.NotNull(Shown("networthDisplay"));
        Assert.Null(Shown("loginCanvas"));
        // Continuing a finished save opens the net-worth display instead of the login canvas and
        // graphs the saved history.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Get<GameSummary>("GameSummary").lineManager.vals);
    }
}

public class FirestoreRuleTests : GameTest
{
    public FirestoreRuleTests() : base(SampleData) { }

    [Fact]
    public void TheQueryKeepsLevelsFromTheMinimumAndEmptyFieldsTakeTheDefaults()
    {
        var fire = Get<firebase>("FirebaseSetup");
        Play("wait 1.2");
        fire.useFirebase = false;
        fire.minScenario = 1;
        typeof(firebase).GetMethod("call", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fire, null);
        // useFirebase is cleared before call is invoked by reflection, and the loop polls every 10
        // ms, up to 2 seconds in all, for the query to set it again.
        for (int i = 0; i < 200 && !fire.useFirebase; i++) System.Threading.Thread.Sleep(10);
        Assert.Equal(new[] { 1, 2 }, fire.scenarios.Select(s => s.scenario_level));
        scenarioLoader empty = fire.scenarios[1];
        // The level whose fields are empty in the data takes the defaults of 14 rounds, 30 inflow,
        // 20 weekly and 10 monthly.
        Assert.Equal((14, 30, 20, 10), (empty.scenario_rounds, empty.round_inflow_fixed, empty.round_outflow_weekly, empty.round_outflow_monthly));
    }
}

public class SampleTests
{
    [Fact]
    public void DigitValidatorTakesDigitsOnly()
    {
        string text = "4";
        int pos = 1;
        var validator = new TMP_DigitValidator();
        Assert.Equal('7', validator.Validate(ref text, ref pos, '7'));
        Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'x'));
        // A digit is returned and inserted at the caret, while a non-digit returns char 0 and
        // leaves text and caret alone.
        Assert.Equal(("47", 2), (text, pos));
    }

    [Fact]
    public void PhoneNumberValidatorFormatsTypedDigits()
    {
        string text = "";
        int pos = 0;
        var validator = new TMP_PhoneNumberValidator();
        foreach (char c in "555a1234567") validator.Validate(ref text, ref pos, c);
        // The letter is dropped and the ten digits are formatted as a phone number, with the caret
        // left at the end.
        Assert.Equal(("(555) 123-4567", 14), (text, pos));
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionOrAsksForOne()
    {
        var sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
        TextMeshProUGUI text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        var plain = sample.gameObject.AddComponent<TMP_Dropdown>();
        var withPlaceholder = new GameObject("placeholder").AddComponent<TMP_Dropdown>();
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder) })
            typeof(DropdownSample).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sample, value);
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        // A value of -1 on the dropdown with a placeholder counts as no selection.
        Assert.Equal("Error: Please make a selection", text.text);
        plain.value = 2;
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }
}
