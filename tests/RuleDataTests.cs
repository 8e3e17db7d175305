// Rules of scores, the leaderboard file, the scenario data and the info pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Containers;
using Xunit;

public class RuleDataTests : GameTest
{
    [Fact]
    public void StarsFollowPoints()
    {
        StartLevel();
        // A zero total earns no star.
        Assert.Equal(StarLevel.NULL, Stars(0));
        // 1 for profit and 4 doublings from $2,000 make 5; the fifth doubling makes 6.
        Assert.Equal(StarLevel.NULL, Stars(31999));
        Assert.Equal(StarLevel.BRONZE, Stars(32000));
        // Five blocked hackers with no profit stay below bronze; adding $1 of profit earns the
        // profit point and reaches it, matching the six points of the doubling case above.
        Assert.Equal(StarLevel.NULL, Stars(0, (PacketType.HACKER, 5, 0)));
        Assert.Equal(StarLevel.BRONZE, Stars(1, (PacketType.HACKER, 5, 0)));
        // With 5 of 9 hacker attempts succeeding, even the $1 profit does not reach bronze, so
        // successful attempts do not lift the score here.
        Assert.Equal(StarLevel.NULL, Stars(1, (PacketType.HACKER, 9, 5)));
        // At most 10 blocked count per type.
        Assert.Equal(StarLevel.BRONZE, Stars(0, (PacketType.HACKER, 30, 0)));
        // Ten blocked hackers plus five blocked worms stay bronze without profit.
        Assert.Equal(StarLevel.BRONZE, Stars(0, (PacketType.HACKER, 10, 0), (PacketType.WORM, 5, 0)));
        // One dollar of profit is what lifts the same blocked packets from bronze to silver.
        Assert.Equal(StarLevel.SILVER, Stars(1, (PacketType.HACKER, 10, 0), (PacketType.WORM, 5, 0)));
        Assert.Equal(StarLevel.SILVER, Stars(0, (PacketType.HACKER, 10, 0), (PacketType.WORM, 10, 0), (PacketType.TROJAN, 5, 0)));
        // A single blocked ransomware attempt on top of the previous silver case reaches gold.
        Assert.Equal(StarLevel.GOLD, Stars(0, (PacketType.HACKER, 10, 0), (PacketType.WORM, 10, 0), (PacketType.TROJAN, 5, 0), (PacketType.RANSOMWARE, 1, 0)));
    }

    [Fact]
    public void LeaderboardRankCountsTiesAndTopTen()
    {
        StartLevel();
        // No file: the built-in table 2400, 2000, 1600, 1200, 256, 0.
        Assert.Equal(0, Rank(3000));
        // A tie ranks below the equal score: 2000 matches the entry at index 1 and gets rank 2.
        Assert.Equal(2, Rank(2000));
        // A negative total falls below the last entry, 0, and gets rank 6, one past the six
        // built-in entries.
        Assert.Equal(6, Rank(-50));
        // Writes a full top ten through the game's own XML writer, which the following ranks are
        // read against.
        Save(1000, 900, 800, 800, 800, 500, 400, 300, 200, 100);
        Assert.Equal(0, Rank(1001));
        // 800 goes after all three saved 800s, at index 5.
        Assert.Equal(5, Rank(800));
        // 150 goes after 200 at index 8, so it ranks 9.
        Assert.Equal(9, Rank(150));
        // Tying the tenth score places it after that entry, outside the ten, which is returned as
        // -1.
        Assert.Equal(-1, Rank(100));
        Assert.Equal(-1, Rank(50));
        Save(1000, 900, 800, 700, 600, 500, 400, 300, 200, 200);
        // Two 200s fill ninth and tenth place, so an equal score going after both must fall
        // outside the top ten.
        int rank = Rank(200);
        // GameOver asks for a name only for ranks 0 to 9.
        Assert.False(rank >= 0 && rank < 10, "a tie with the ninth and tenth places at " + rank);
    }

    [Fact]
    public void ScenarioXmlMapsEffectsAndResponses()
    {
        StartLevel();
        // Parses the scenario files into a map keyed by ID; exactly the IDs 0 to 9 are expected,
        // compared after sorting.
        Dictionary<int, Scenario> scenarios = XML.ParseScenarioXML();
        Assert.Equal(Enumerable.Range(0, 10), scenarios.Keys.OrderBy(k => k));
        Assert.Equal("Welcome", scenarios[0].titleEnglish);
        Assert.Equal(3, scenarios[0].pagesEnglish.Count);
        Assert.Equal("Yes: ModifyPlayerBalance 2500, InitializePhase 0 | No: ModifyPlayerBalance 2500, InitializePhase -1", Buttons(scenarios[0].buttonsEnglish));
        Assert.Equal("Sí: ModifyPlayerBalance 2500, InitializePhase 0 | No: ModifyPlayerBalance 2500, InitializePhase -1", Buttons(scenarios[0].buttonsSpanish));
        // Each effect is a delegate bound to the object that carries it out: the balance change
        // runs on GameManager, the phase change on Tutorial.
        Assert.Same(Tutorial.instance, scenarios[0].buttonsEnglish[0].effects.Keys.Last().Target);
        Assert.Same(GameManager.instance, scenarios[0].buttonsEnglish[0].effects.Keys.First().Target);
        // A button with neither effects nor a response prints as its text followed by a colon and
        // a space.
        Assert.Equal("OK: ", Buttons(scenarios[1].buttonsEnglish));
        Assert.Equal("Accept: ModifyBonusCycles 2 -> Your network can handle 2 more packets today. [OK]", Buttons(scenarios[3].buttonsEnglish));
        Assert.Equal("Replace them: ModifyPlayerBalanceBasedOnLaptops -50 -> Your laptops have new batteries. [OK]"
            + " | Wait: ModifyBonusCycles -1 -> Your laptops shut down now and then: your network handles 1 packet less today. [OK]",
            Buttons(scenarios[5].buttonsEnglish));
        string[] perItem = { "Desktops 100", "Laptops -50", "Antivirus 50", "Adblock 25", "Sniffers 200", "Taps 200" };
        // Scenarios 4 to 9 each have one effect on their first button; cutting the
        // ModifyPlayerBalanceBasedOn prefix from its method name leaves the item and the amount,
        // for example Desktops 100.
        Assert.Equal(perItem, new[] { 4, 5, 6, 7, 8, 9 }.Select(id => scenarios[id].buttonsEnglish[0].effects
            .Select(e => e.Key.Method.Name.Replace("ModifyPlayerBalanceBasedOn", "") + " " + e.Value).Single()));
    }

    [Fact]
    public void ScenarioXmlKeepsResponsesPerButtonAndToleratesMissingFiles()
    {
        StartLevel();
        string data = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Data");
        string english = System.IO.Path.Combine(data, "scenarios.xml");
        string spanish = System.IO.Path.Combine(data, "scenariosSpanish.xml");
        // Another extension, so the loader does not reuse the file it read before.
        string custom = System.IO.Path.Combine(data, "scenarios.txt");
        try
        {
            // The standard files are renamed rather than deleted, so the finally block can put
            // them back.
            File.Move(english, english + ".off");
            File.Move(spanish, spanish + ".off");
            // With neither file present the parser returns an empty map instead of throwing.
            Assert.Empty(XML.ParseScenarioXML());

            // Scenario 7 has one button with an empty Effects element and its own response, and
            // one with an unknown effect type and no response.
            File.WriteAllText(custom, "<Scenarios><Scenario><ID>7</ID><Title>T</Title><Page>P</Page>"
                + "<Button><ButtonText>A</ButtonText><Effects /><ResponseText>Own</ResponseText><ResponseButtonText>OK</ResponseButtonText></Button>"
                + "<Button><ButtonText>B</ButtonText><Effects><Effect><EffectType>Unknown</EffectType><EffectValue>5</EffectValue></Effect></Effects></Button>"
                + "</Scenario></Scenarios>");
            Scenario scenario = XML.ParseScenarioXML()[7];
            // The unknown effect is dropped, so B prints with no effects, while A keeps its own
            // response text and button.
            Assert.Equal("A:  -> Own [OK] | B: ", Buttons(scenario.buttonsEnglish));
            // No Spanish data is found, so the Spanish title stays null.
            Assert.Null(scenario.titleSpanish);
        }
        finally
        {
            // Runs even after a failed assertion: it deletes the custom file and moves back only
            // the files that were renamed, so later tests read the normal data.
            File.Delete(custom);
            foreach (string file in new[] { english, spanish })
            {
                if (File.Exists(file + ".off"))
                {
                    File.Move(file + ".off", file);
                }
            }
        }
    }

    [Fact]
    public void InfoPagesStayInRange()
    {
        StartLevel();
        // Info is a private GameManager field, read through reflection so the panel can be driven
        // directly.
        Info info = (Info)typeof(GameManager).GetField("info", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.instance);
        Dictionary<int, InfoEntry> pages = new Dictionary<int, InfoEntry>();
        for (int i = 0; i < 3; i++)
        {
            pages.Add(i, new InfoEntry("Page " + i, "", "", "", "", ""));
        }
        // Three pages keyed 0 to 2; Paging reports the title and which of the previous, next and
        // confirm buttons are visible.
        info.LoadPages(pages);
        Wait(0.1f); // Info starts (adds its listeners) on the frame after it first shows
        Assert.Equal("Page 0 next", Paging(info));
        Click("Next");
        Assert.Equal("Page 1 prev next", Paging(info));
        Click("Next");
        Assert.Equal("Page 2 prev confirm", Paging(info));
        // An index past the end, and below it a negative one, leave the last shown page in place.
        info.Display(3);
        Assert.Equal("Page 2 prev confirm", Paging(info));
        info.Display(-1);
        Assert.Equal("Page 2 prev confirm", Paging(info));
        // Loading pages again returns to the first page.
        info.LoadPages(pages);
        Assert.Equal("Page 0 next", Paging(info));
        // A single page shows confirm alone; its title comes from the entry, which here is Page 1.
        info.LoadPages(new Dictionary<int, InfoEntry> { { 0, pages[1] } });
        Assert.Equal("Page 1 confirm", Paging(info));
        Click("Got it!");
        // Got it! hides the panel's parent object, not only the Info component.
        Assert.False(info.transform.parent.gameObject.activeSelf);
    }

    /// <summary>
    /// The all-time statistics are private too and reached the same way.
    /// </summary>
    static StatisticsManager AllTime => (StatisticsManager)typeof(GameManager)
        .GetField("statsAllTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.instance);

    // The overall stats hold a profit of total and these malware attempts and successes.
    static StatisticsManager Totals(int total, params (PacketType type, int attempts, int successes)[] malware)
    {
        StatisticsManager stats = AllTime;
        // Initialize comes first so the returned figures hold only what this call adds.
        stats.Initialize();
        // A single packet typed CURRENCY_BRONZE, built with total among its arguments, records the
        // profit in one update.
        Packet coin = new Packet("coin", "", null, null, 1f, null, 0, total, 1, "", "", false) { type = PacketType.CURRENCY_BRONZE };
        stats.UpdateStatistic(coin, 1);
        foreach ((PacketType type, int attempts, int successes) in malware)
        {
            // Each malware entry copies the generator's prototype for its type and records its
            // attempts and successes in one call.
            Packet threat = new Packet(null, null, PacketGenerator.instance.packetPrototypes[type]) { type = type };
            stats.UpdateStatistic(threat, attempts, successes);
        }
        return stats;
    }

    static StarLevel Stars(int total, params (PacketType, int, int)[] malware)
    {
        // The same total feeds both the statistics and the star check for Level1.
        return Totals(total, malware).DetermineStarsForLevel("Level1", total);
    }

    static int Rank(int total)
    {
        // IsNewLeaderboardEntry takes no score, so the statistics are rebuilt with this total
        // before it is asked.
        Totals(total);
        return GameManager.instance.IsNewLeaderboardEntry();
    }

    static void Save(params int[] earnings)
    {
        Dictionary<int, LeaderboardEntryData> entries = new Dictionary<int, LeaderboardEntryData>();
        for (int i = 0; i < earnings.Length; i++)
        {
            // Entries are keyed from 1 in the order given, named P0, P1 and so on, and carry no
            // stars.
            entries.Add(i + 1, new LeaderboardEntryData(i + 1, "P" + i, earnings[i], StarLevel.NULL));
        }
        XML.WriteToXML(entries);
    }

    static string Buttons(List<ScenarioButton> buttons)
    {
        // Each button prints as its text, then its effects as method name and value, then an arrow
        // with the response text and its button in brackets when a response exists; buttons are
        // joined by a bar.
        return string.Join(" | ", buttons.Select(b => b.text + ": " + string.Join(", ", b.effects.Select(e => e.Key.Method.Name + " " + e.Value))
            + (b.response == null ? "" : " -> " + b.response.text + " [" + b.response.buttonText + "]")));
    }

    static string Paging(Info info)
    {
        // Lists the title, then prev, next and confirm for each of those buttons that is active.
        return info.title.text + (info.prevPageButton.gameObject.activeSelf ? " prev" : "")
            + (info.nextPageButton.gameObject.activeSelf ? " next" : "") + (info.confirmButton.gameObject.activeSelf ? " confirm" : "");
    }
}
