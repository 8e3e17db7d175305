// Rules the shop, the packets and the days rest on, set up through the game's own calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void PurchaseLimitsAreSharedByType()
    {
        StartLevel();
        // Day 6 opens every tier of items, and the large balance keeps money from being what stops
        // a purchase.
        Timer.instance.day = 6;
        Player.balance = 100000;
        // The shared details panel shows whichever item was clicked last.
        SelectionManager details = GameManager.instance.purchasing.details;
        Buy("Computers", "Desktop Computer");
        Buy("Computers", "Desktop Computer");
        Buy("Computers", "Desktop Computer Pro");
        Buy("Computers", "Desktop Computer Pro");
        Buy("Computers", "Desktop Computer Pro");
        // 2 of this name and 3 other desktops: 8 - 3
        Assert.Equal(5, GameManager.instance.purchasing.GetPurchaseLimit("Desktop Computer"));
        Buy("Computers", "Desktop Computer");
        Buy("Computers", "Desktop Computer Extreme");
        Buy("Computers", "Desktop Computer Extreme");
        // Eight desktops under three names fill the shared desktop limit, so each name then reads
        // MAX with + hidden.
        Assert.Equal(8, Inventory.GetInventoryTypeCount(ItemType.Desktop));
        foreach (string name in new[] { "Desktop Computer Extreme", "Desktop Computer", "Desktop Computer Pro" })
        {
            Click(name);
            Assert.Equal("MAX", details.textInventoryCount.text);
            Assert.False(details.incrementButton.gameObject.activeSelf, name + " can still be bought");
        }
        // Laptops are another type.
        Buy("Computers", "Laptop Computer");
        Assert.Equal(1, Inventory.GetInventoryTypeCount(ItemType.Laptop));

        // One wired router already reads MAX, yet the wireless router shows 0 and can be bought,
        // so routers are not limited as a shared type the way desktops are.
        Buy("Networking", "Wired Router");
        Assert.Equal("MAX", details.textInventoryCount.text);
        Assert.False(details.incrementButton.gameObject.activeSelf);
        Click("Wireless Router");
        Assert.Equal("0", details.textInventoryCount.text);
        Assert.True(details.incrementButton.gameObject.activeSelf);
    }

    [Fact]
    public void ItemsUnlockByDayTier()
    {
        StartLevel();
        string[] early = { "Desktop Computer", "Laptop Computer", "Wired Router", "Wireless Router", "Firewall", "Anti-Virus" };
        string[] middle = early.Concat(new[] { "Desktop Computer Pro", "Laptop Computer Pro", "Adblocker" }).ToArray();
        string[] all = middle.Concat(new[] { "Desktop Computer Extreme", "Laptop Computer Extreme", "Intrusion Detection System", "Data Backup" }).ToArray();
        // Offered lists are compared as ordinally sorted names, so button order does not matter;
        // the offer changes between days 2 and 3 and between days 5 and 6.
        Assert.Equal(Sorted(early), Offered(1));
        Assert.Equal(Sorted(early), Offered(2));
        Assert.Equal(Sorted(middle), Offered(3));
        Assert.Equal(Sorted(middle), Offered(5));
        Assert.Equal(Sorted(all), Offered(6));
        Assert.Equal(Sorted(all), Offered(10));
    }

    [Fact]
    public void BandwidthAddsBaseBonusAndComputers()
    {
        StartLevel();
        Player.balance = 10000;
        // A new level starts with 5 cycles; a desktop adds 4 and a laptop 3.
        Assert.Equal(5, Timer.instance.cycles);
        Buy("Computers", "Desktop Computer");
        Buy("Computers", "Laptop Computer");
        Assert.Equal(5 + 4 + 3, Timer.instance.cycles);
        GameManager.instance.ModifyBonusCycles(2);
        // Bonus cycles add on top: 12 + 2 = 14.
        Assert.Equal(14, Timer.instance.cycles);
        Buy("Computers", "Desktop Computer");
        // A second desktop adds another 4, giving 18.
        Assert.Equal(5 + 2 + 4 + 3 + 4, Timer.instance.cycles);
        // Returning that desktop takes its 4 cycles back: 18 - 4 = 14.
        Click("-");
        Assert.Equal(14, Timer.instance.cycles);
        // A change that would leave no cycles is refused whole.
        GameManager.instance.ModifyCycles(-14);
        Assert.Equal(14, Timer.instance.cycles);
        GameManager.instance.ModifyCycles(-13);
        // Taking 13 of 14 leaves 1, which is allowed.
        Assert.Equal(1, Timer.instance.cycles);
        GameManager.instance.ModifyBonusCycles(-1);
        // Removing 1 bonus cycle from 1 would leave none, so it is refused as well.
        Assert.Equal(1, Timer.instance.cycles);
        // The next day drops the bonus.
        Timer.instance.TransitionToPurchasing();
        // 5 base plus the desktop's 4 and the laptop's 3; neither the bonus nor the -13 change
        // carries into the new day.
        Assert.Equal(5 + 4 + 3, Timer.instance.cycles);
    }

    [Fact]
    public void ReturnButtonHidesOnlyWhenNearlyBroke()
    {
        StartLevel();
        SelectionManager details = GameManager.instance.purchasing.details;
        // Right after buying, the details panel shows the laptop and its - button.
        Buy("Computers", "Laptop Computer");
        Assert.True(details.decrementButton.gameObject.activeSelf);
        Player.balance = 100; // $850 with the laptop
        Assert.False(details.decrementButton.gameObject.activeSelf);
        Player.balance = 200; // $950
        Assert.True(details.decrementButton.gameObject.activeSelf);
        Player.balance = 2500;
        Buy("Computers", "Laptop Computer");
        Player.balance = -1000; // $500, but two computers
        Assert.True(details.decrementButton.gameObject.activeSelf);
        Click("-");
        // The return refunds 750: -1000 + 750 = -250.
        Assert.Equal(-250, Player.balance);
        // With one computer left and $500 in all, - is hidden again.
        Assert.False(details.decrementButton.gameObject.activeSelf);
        Player.balance = 1000;
        Buy("Networking", "Wired Router");
        Buy("Networking", "Wireless Router");
        Player.balance = -1000; // $150, but two routers
        Assert.True(details.decrementButton.gameObject.activeSelf);
    }

    [Fact]
    public void PacketCoversBreakByClicks()
    {
        StartLevel();
        // Hidden forces the cover and a click multiplier; with multiplier 1, two clicks break
        // through to the hacker sprite.
        Packet hacker = Hidden(PacketType.HACKER, 1);
        Assert.Equal("packetCover1", SpriteOf(hacker));
        hacker.HandleClick();
        Assert.Equal("packetCover2", SpriteOf(hacker));
        hacker.HandleClick();
        Assert.Equal("hacker", SpriteOf(hacker));
        Assert.False(hacker.isObfuscated);
        // Details open only on a click after it is open.
        Assert.False(GameManager.instance.itemSelectionPanel.activeSelf);
        // A third click, now on an open packet, shows its details with the hacker's -$500.
        hacker.HandleClick();
        Assert.Contains("Hacker", Screen);
        Assert.Contains("-$500", Screen);

        Packet trojan = Hidden(PacketType.TROJAN, 2);
        List<string> covers = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            trojan.HandleClick();
            covers.Add(SpriteOf(trojan));
        }
        // With multiplier 2 the second cover holds for two clicks and the trojan appears on the
        // fourth.
        Assert.Equal(new[] { "packetCover1", "packetCover2", "packetCover2", "trojan" }, covers);

        Packet worm = Hidden(PacketType.WORM, 0);
        Assert.Equal("Worm", SpriteOf(worm));
        Assert.False(worm.isObfuscated);
    }

    [Fact]
    public void PacketsAreHiddenFromDaySix()
    {
        StartLevel();
        Timer.instance.day = 5;
        // Up to day 5 new packets come uncovered; from day 6 they start under the first cover.
        Assert.False(NewPacket(PacketType.HACKER).isObfuscated);
        Timer.instance.day = 6;
        Packet hidden = NewPacket(PacketType.HACKER);
        Assert.True(hidden.isObfuscated, "a day-6 packet is shown open");
        Assert.Equal("packetCover1", SpriteOf(hidden));
        // The neverHidePackets setting overrides the day rule.
        Settings.instance.neverHidePackets = true;
        Assert.False(NewPacket(PacketType.HACKER).isObfuscated);
    }

    [Fact]
    public void TapAndSnifferCorruptCoinsOnly()
    {
        StartLevel();
        // With no malware devices, a bronze coin stays a $50 Cryptocoin at the tap node.
        Assert.Equal("CURRENCY_BRONZE $50 Cryptocoin 50 currency_bronze", AtNode(PlayingField.tapPosition, PacketType.CURRENCY_BRONZE));
        ObjectFactory.CreateMalwareObject(ItemType.Tap);
        ObjectFactory.CreateMalwareObject(ItemType.Sniffer);
        // Once a tap and a sniffer are placed, a coin at the tap node becomes a malware coin worth
        // -50 named Malcoin.
        Assert.Equal("CURRENCY_MALWARE $50 Malcoin -50 currency_mal", AtNode(PlayingField.tapPosition, PacketType.CURRENCY_BRONZE));
        // At the sniffer node a silver coin becomes a malware coin worth -100 but keeps its
        // Cryptocoin name.
        Assert.Equal("CURRENCY_MALWARE $100 Cryptocoin -100 currency_mal", AtNode(PlayingField.snifferPosition, PacketType.CURRENCY_SILVER));
        // Hackers and worms pass both nodes unchanged.
        Assert.Equal("HACKER Hacker -500 hacker", AtNode(PlayingField.tapPosition, PacketType.HACKER));
        Assert.Equal("WORM Worm -75 Worm", AtNode(PlayingField.snifferPosition, PacketType.WORM));
    }

    [Fact]
    public void RollRangesFollowDayTiers()
    {
        StartLevel();
        PacketGenerator generator = PacketGenerator.instance;
        // The roll table has 38 slots: 28 for a coin of no set type and two for each of five
        // malware types.
        Assert.Equal(38, generator.maxRollPower);
        IEnumerable<string> slots = Enumerable.Repeat("CURRENCY_NULL", 28)
            .Concat(new[] { "WORM", "WORM", "TROJAN", "TROJAN", "HACKER", "HACKER", "ADWARE", "ADWARE", "RANSOMWARE", "RANSOMWARE" });
        Assert.Equal(slots, Enumerable.Range(0, 38).Select(i => generator.packetGenerationLookup[i].ToString()));
        Assert.Equal(38, generator.packetGenerationLookup.Count);

        // Coins for a bronze desktop are all bronze; 400 rolls reach every slot in range.
        string early = "CURRENCY_BRONZE HACKER TROJAN WORM";
        Assert.Equal(early, Rolled(1, PacketType.NULL, "Desktop Computer"));
        Assert.Equal(early, Rolled(2, PacketType.NULL, "Desktop Computer"));
        // Adware joins from day 3 and ransomware from day 6, the same days the shop's offer
        // changes.
        Assert.Equal("ADWARE " + early, Rolled(3, PacketType.NULL, "Desktop Computer"));
        Assert.Equal("ADWARE " + early, Rolled(5, PacketType.NULL, "Desktop Computer"));
        Assert.Equal("ADWARE CURRENCY_BRONZE HACKER RANSOMWARE TROJAN WORM", Rolled(6, PacketType.NULL, "Desktop Computer"));
        // Asking for CURRENCY_NULL gives coins only; a Pro desktop adds silver, and an Extreme
        // laptop adds gold as well.
        Assert.Equal("CURRENCY_BRONZE CURRENCY_SILVER", Rolled(6, PacketType.CURRENCY_NULL, "Desktop Computer Pro"));
        Assert.Equal("CURRENCY_BRONZE CURRENCY_GOLD CURRENCY_SILVER", Rolled(6, PacketType.CURRENCY_NULL, "Laptop Computer Extreme"));
    }

    [Fact]
    public void DaysAdvanceToGameOverAfterTheLast()
    {
        StartLevel();
        // Each call ends the current day and opens the shop of the next.
        Timer.instance.TransitionToPurchasing();
        Assert.Equal(2, Timer.instance.day);
        Assert.Contains("Day 2", Screen);
        Timer.instance.TransitionToPurchasing();
        // Reaching day 3 brings text about Wi-Fi Sniffers onto the screen.
        Assert.Contains("Wi-Fi Sniffers", Screen);
        Timer.instance.day = 9;
        Timer.instance.TransitionToPurchasing();
        // From day 9 one call gives day 10, still a shopping day; the call after day 10 ends the
        // game.
        Assert.Equal(10, Timer.instance.day);
        Assert.Equal(State.Purchasing, GameManager.instance.gameState);
        Timer.instance.TransitionToPurchasing();
        Assert.Equal(State.GameOver, GameManager.instance.gameState);
        Assert.Contains("Game Over", Screen);
    }

    [Fact]
    public void DayEndsOnlyOnceThePacketsAreGone()
    {
        StartLevel();
        // No cycles while shopping does not end a day.
        Timer.instance.cycles = 0;
        Wait(3);
        Assert.Equal(State.Purchasing, GameManager.instance.gameState);
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Click("Ready!");
        // PreparePath is private and is invoked through reflection for a path to the desktop,
        // which the coin then follows.
        Path path = (Path)typeof(Timer).GetMethod("PreparePath", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Timer.instance, new object[] { ItemType.Desktop });
        NewPacket(PacketType.CURRENCY_BRONZE, PlayingField.internetPosition, path);
        // Zero cycles while a packet is still on the field keeps the simulation going.
        Timer.instance.cycles = 0;
        Wait(4);
        Assert.Equal(State.Simulation, GameManager.instance.gameState);
        // Four seconds in the coin is still updating, so the day has not ended.
        Assert.Equal(1, GameManager.instance.GetUpdatableObjectCount());
        Wait(12);
        // Twelve seconds later the coin is gone and the summary opens.
        Assert.Equal(State.Summary, GameManager.instance.gameState);
        // $2,500 at the start, minus $1,000 for the desktop and $200 for the router, plus the $50
        // coin.
        Assert.Equal(2500 - 1200 + 50, Player.balance);
        Assert.Contains("Day 1 Summary", Screen);
    }

    /// <summary>
    /// Ordinal comparison keeps the sort independent of culture.
    /// </summary>
    static string[] Sorted(IEnumerable<string> names) => names.OrderBy(n => n, StringComparer.Ordinal).ToArray();

    // What the shop offers on that day, over its three categories.
    static string[] Offered(int day)
    {
        // The day is set directly; clicking each category then collects the item buttons left
        // active.
        Timer.instance.day = day;
        List<string> names = new List<string>();
        foreach (string category in new[] { "Networking", "Software", "Computers" })
        {
            Click(category);
            names.AddRange(GameManager.instance.purchasing.itemButtons.Values.SelectMany(list => list)
                .Where(b => b.gameObject.activeSelf).Select(b => b.itemData.name));
        }
        return Sorted(names);
    }

    static Packet NewPacket(PacketType type, Vector3 at = default, Path path = null)
    {
        PacketGenerator.instance.GeneratePacket(path, at, type);
        // The last updatable object is taken as the new packet, which relies on GeneratePacket
        // appending it.
        return (Packet)GameManager.updatableObjects[GameManager.updatableObjects.Count - 1];
    }

    static Packet Hidden(PacketType type, int clickMultiplier)
    {
        Packet packet = NewPacket(type);
        packet.clickMultiplier = clickMultiplier;
        packet.isObfuscated = true;
        // The sprite is set from the breakage level that the multiplier gives.
        packet.SetSpriteState(packet.DetermineBreakageLevel(), true);
        return packet;
    }

    static string SpriteOf(Packet packet) => packet.gameObject.GetComponent<SpriteRenderer>().sprite.name;

    // A packet of that type one frame after it reaches the node, read as type, name, value and sprite.
    static string AtNode(Vector3 node, PacketType type)
    {
        // The path starts at the node and leads 5 units right of it, so the first 0.05 s update
        // happens at the node.
        Queue<Vector3> points = new Queue<Vector3>(new[] { node, new Vector3(node.x + 5, node.y, 0) });
        Packet packet = NewPacket(type, node, new Path(points, null));
        packet.Update(0.05f);
        return packet.type + " " + packet.displayName + " " + packet.currencyValue + (packet.icon == null ? "" : " " + packet.icon.name);
    }

    // The packet types 400 generated packets take on that day, on their way to that computer.
    static string Rolled(int day, PacketType type, string computer)
    {
        Timer.instance.day = day;
        // No points, with the named computer's prototype as the target; which coin tiers can
        // appear depends on that computer.
        Path path = new Path(null, GameManager.instance.purchasing.itemPrototypes[computer]);
        // Ordinal sorting lists each type once in a fixed order for the string compare.
        SortedSet<string> types = new SortedSet<string>(StringComparer.Ordinal);
        for (int i = 0; i < 400; i++)
        {
            types.Add(NewPacket(type, Vector3.zero, path).type.ToString());
        }
        return string.Join(" ", types);
    }
}
