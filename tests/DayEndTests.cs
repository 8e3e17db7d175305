/*
 * Plays whole days through the game's own screens and checks what the end of a day shows: the day
 * and overall summaries, the scenarios that open between days, and the game-over screen with its
 * leaderboard save. Each test calls StartLevel and buys its equipment before any day runs. It then
 * measures a day's earnings as the change in Player.balance across PlayDay and compares that with
 * the screen text built by TotalText. Some steps jump the calendar by setting Timer.instance.day
 * directly before Done or TransitionToPurchasing, so the day-specific screens open without playing
 * every day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DayEndTests : GameTest
{
    [Fact]
    public void SummaryTotalsDayAndOverallThenDoneOpensNextDay()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        // Taken after the purchases, so the summary total is compared with what the day itself
        // earned, not with the money spent in the shop.
        int before = Player.balance;
        PlayDay();
        int day1 = Player.balance - before;
        Assert.Contains("Day 1 Summary | " + TotalText(day1), Screen);

        Click("Done!");
        Assert.Equal(State.Purchasing, GameManager.instance.gameState);
        Assert.Contains("| Day 2 |", Screen);
        Assert.Contains("[Ready!]\n", Screen);

        before = Player.balance;
        PlayDay();
        int day2 = Player.balance - before;
        Assert.Contains("Day 2 Summary | " + TotalText(day2), Screen);
        // Switch flips the summary from the day's figures to the running total of all days, so the
        // overall figure is day1 + day2; a second Switch goes back to the day.
        Click("Switch");
        Assert.Contains("Overall Summary | " + TotalText(day1 + day2), Screen);
        Click("Switch");
        Assert.Contains("Day 2 Summary", Screen);
    }

    [Fact]
    public void ScenariosOpenOnTheirDaysApplyEffectsAndShowResponses()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");

        // Done on the day before each level day opens that level's scenario.
        Timer.instance.day = Settings.instance.dayLevel2StuffAvailable - 1;
        Timer.instance.TransitionToPurchasing();
        Assert.Contains("Network Taps and Wi-Fi Sniffers", Screen);
        Click("Next");
        Assert.Contains("network taps may appear on your wired network, and Wi-Fi sniffers", Screen);
        Click("OK");
        Assert.DoesNotContain("Wi-Fi Sniffers", Screen);
        Timer.instance.day = Settings.instance.dayLevel3StuffAvailable - 1;
        Timer.instance.TransitionToPurchasing();
        Assert.Contains("More Taps and Sniffers", Screen);
        Click("Next");
        Click("OK");

        // Random ones: $100 a desktop on the balance, 2 more packets on the cycles, each then answered.
        ScenarioManager.instance.LoadScenario((int)ScenarioType.DesktopRebate);
        Click("Claim it");
        // One desktop was bought, so the rebate adds $100, and the balance label is expected to
        // read $1,600 in en-US currency format.
        Assert.Equal("$1,600", GameManager.instance.playerBalanceText.text);
        Assert.Contains("The rebate has been added to your balance.", Screen);
        Click("OK");
        int cycles = Timer.instance.cycles;
        ScenarioManager.instance.LoadScenario((int)ScenarioType.BandwidthBoost);
        Click("Accept");
        Assert.Equal((cycles + 2).ToString(), GameManager.instance.currentCyclesText.text);
        Assert.Contains("Your network can handle 2 more packets today.", Screen);
        Click("OK");
        Assert.False(ScenarioManager.instance.scenarioPanel.activeSelf);
    }

    [Fact]
    public void GameOverShowsTotalAndStarsAndSavesNameToLeaderboard()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Buy("Networking", "Firewall");
        int before = Player.balance;
        // Six hackers stopped by the firewall make six points: a bronze star, whatever the day's coins.
        for (int i = 0; i < 6; i++)
        {
            SendPacket(PacketType.HACKER);
        }
        PlayDay();
        int total = Player.balance - before;
        // With the day set to the last one, the next Done ends the game instead of opening another
        // purchasing day.
        Timer.instance.day = Settings.instance.totalNumberOfDays;
        Click("Done!");

        string screen = Screen;
        Assert.Contains("Game Over | " + TotalText(total), screen);
        Assert.Contains("(bronze star)", screen);
        Assert.DoesNotContain("(silver star)", screen);
        Assert.Contains("Great job!", screen);
        // The name field keeps the 10 characters its label allows.
        Assert.True(HostInput.Type("Alicexxxxxxxx"));
        Assert.Contains("<input: Alicexxxxx>", Screen);
        Click("Done!");

        List<LeaderboardEntryData> board = XML.ParseXML();
        LeaderboardEntryData entry = board.Single(e => e.name == "Alicexxxxx");
        Assert.Equal(total, entry.earnings);
        Assert.Equal(StarLevel.BRONZE, entry.starLevel);
        // Saved among the six built-in entries, after those that earned as much or more.
        Assert.Equal(7, board.Count);
        // The rank counts each other entry that earned at least as much, so a tie places the new
        // entry below the existing one; with two such entries the rank is 3.
        Assert.Equal(1 + board.Count(e => e != entry && e.earnings >= total), entry.rank);

        Wait(3.5f);
        Assert.StartsWith("== MainMenu", Screen);
    }

    // Starts the day and runs it until the summary shows.
    static void PlayDay()
    {
        Click("Ready");
        // At most 60 one-second steps, so a day that never reaches the summary fails the assertion
        // below instead of looping forever.
        for (int i = 0; i < 60 && GameManager.instance.gameState != State.Summary; i++)
        {
            Wait(1);
        }
        Assert.Equal(State.Summary, GameManager.instance.gameState);
    }

    static string TotalText(int amount)
    {
        // C0 uses the en-US culture that GameTest sets: 250 gives "Total profit: $250", -40 gives
        // "Total loss: $40" (Abs keeps the sign out of the currency text), and 0 gives the
        // breakeven line.
        return amount > 0 ? "Total profit: " + amount.ToString("C0")
            : amount < 0 ? "Total loss: " + Math.Abs(amount).ToString("C0") : "Breakeven -- no profit or loss";
    }
}
