using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DayTests : GameTest
{
    [Fact]
    public void DayDeliversCoinsAndEndsInSummary()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        // Kept so the finally block restores the real table even when an assertion fails.
        Dictionary<int, PacketType> rolls = PacketGenerator.instance.packetGenerationLookup;
        try
        {
            // Every roll gives a coin; a basic desktop's coins are bronze ($50).
            PacketGenerator.instance.packetGenerationLookup = new Dictionary<int, PacketType>();
            // The same roll keys are reused, so each roll that produced a packet now produces a
            // coin.
            foreach (int roll in rolls.Keys)
            {
                PacketGenerator.instance.packetGenerationLookup[roll] = PacketType.CURRENCY_NULL;
            }
            Click("Ready!");
            // Once the day starts, the shop tabs are no longer on screen.
            Assert.DoesNotContain("[Computers]", Screen);
            Wait(3);
            Assert.Contains("CURRENCY_BRONZE (currency_bronze)", Screen);
            Wait(22);
        }
        finally
        {
            PacketGenerator.instance.packetGenerationLookup = rolls;
        }
        Assert.Equal(State.Summary, GameManager.instance.gameState);
        // Nine bronze coins reach the desktop in the 25 seconds waited: 9 × 50 = 450, which the
        // summary also reports as profit.
        Assert.Equal(1300 + 9 * 50, Player.balance);
        Assert.Contains("Day 1 Summary | Total profit: $450", Screen);
        Assert.Contains("[Done!]", Screen);
    }

    [Fact]
    public void DefencesStopThreatsAndUnprotectedOnesDebit()
    {
        StartLevel();
        // Extra money, and a day on which level 3 items are for sale, so every defence can be
        // bought.
        GameManager.instance.ModifyPlayerBalance(5000);
        Timer.instance.day = Settings.instance.dayLevel3StuffAvailable;
        Buy("Computers", "Desktop Computer");
        Buy("Computers", "Laptop Computer");
        Buy("Networking", "Wired Router");
        Buy("Networking", "Wireless Router");
        StartDay();
        // With no defences yet, each Deliver returns what one threat costs.
        Assert.Equal(-500, Deliver(PacketType.HACKER));
        Assert.Equal(-250, Deliver(PacketType.TROJAN));
        Assert.Equal(-1000, Deliver(PacketType.RANSOMWARE));
        Assert.Equal(-300, Deliver(PacketType.ADWARE));
        // The worm also takes $75 from the laptop it spreads to.
        Assert.Equal(-150, Deliver(PacketType.WORM));

        Timer.instance.TransitionToPurchasing();
        Buy("Networking", "Firewall");
        Buy("Networking", "Intrusion Detection System");
        Buy("Software", "Anti-Virus");
        Buy("Software", "Data Backup");
        Buy("Software", "Adblocker");
        StartDay();
        // The second argument must show on screen at some point while the packet is travelling.
        Assert.Equal(0, Deliver(PacketType.HACKER, "Stopped a hacker!"));
        Assert.Equal(0, Deliver(PacketType.TROJAN, "Stopped a trojan!"));
        Assert.Equal(0, Deliver(PacketType.RANSOMWARE, "Made ransomware ineffective!"));
        Assert.Equal(0, Deliver(PacketType.ADWARE, "Stopped adware!"));
        Assert.Equal(0, Deliver(PacketType.WORM, "Stopped a worm!"));

        // A hidden packet shows itself at the IDS.
        Packet packet = Hide(Send(PacketType.TROJAN));
        Assert.Contains("TROJAN (packetCover1)", Screen);
        // Two seconds bring the trojan to the Intrusion Detection System, which uncovers it.
        Wait(2);
        Assert.False(packet.isObfuscated);
        Assert.Contains("TROJAN (trojan)", Screen);
    }

    [Fact]
    public void TapCorruptsCoinsAndIsDestroyedFromItsPanel()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        ObjectFactory.CreateMalwareObject(ItemType.Tap);
        Assert.Contains("Network Tap (tap) @ 1,3", Screen);
        StartDay();
        // A trojan is corrupted too, reaches the computer first and costs its own value.
        Send(PacketType.TROJAN);
        Packet coin = Send(PacketType.CURRENCY_BRONZE);
        // Past the tap at (1,3), 14 units from the Internet.
        Wait(7.2f);
        Assert.Contains("CURRENCY_BRONZE (currency_mal)", Screen);
        // The corrupted trojan costs 250 and the corrupted bronze coin 50, giving -300.
        Assert.Equal(-300, Finish());
        Assert.Equal(PacketType.CURRENCY_MALWARE, coin.type);
        Assert.Equal(-50, coin.currencyValue);
        Send(PacketType.CURRENCY_SILVER);
        // A silver coin corrupted by the tap costs 100.
        Assert.Equal(-100, Finish());

        // Tapping the tap's grid position opens its panel.
        HostInput.Tap(1, 3);
        Assert.Contains("Network Tap\nA physical device that listens to network traffic.", Screen);
        Click("Destroy!");
        Assert.Equal(0, Inventory.GetInventoryTypeCount(ItemType.Tap));
        Assert.DoesNotContain("Network Tap", Screen);

        // The summary counts each corrupted packet at its own value, under one name.
        GameManager.instance.gameState = State.Summary;
        // Three packets are counted: 250 + 50 + 100 = 400.
        Assert.Contains("Corrupted cryptocurrency | 3 | $400", Screen);
        Assert.Contains("Day 1 Summary | Total loss: $400", Screen);
        Settings.instance.SetLanguageAsSpanish();
        // Entering Summary again makes it redraw in the new language.
        GameManager.instance.gameState = State.Summary;
        Assert.Contains("Criptodivisa corrompida | 3 | $400", Screen);
    }

    [Fact]
    public void ClicksBreakPacketsOpenAndShowDetails()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        StartDay();
        HostInput.Tap(3, 4);
        Assert.Contains("Desktop Computer\nA basic computer with minimal cryptocurrency", Screen);
        // The panel that has just opened closes on the first click.
        Click("Close");
        Assert.DoesNotContain("Desktop Computer\n", Screen);

        Packet packet = Hide(Send(PacketType.HACKER));
        Assert.Contains("HACKER (packetCover1)", Screen);
        // Half a second moves the packet off the Internet node; it is then tapped where it stands.
        Wait(0.5f);
        Vector3 at = packet.gameObject.transform.position;
        HostInput.Tap(at.x, at.y);
        // Each tap breaks one cover: packetCover1, then packetCover2, then the real sprite, and
        // only the next tap opens the details.
        Assert.Contains("HACKER (packetCover2)", Screen);
        HostInput.Tap(at.x, at.y);
        Assert.Contains("HACKER (hacker)", Screen);
        Assert.DoesNotContain("Hacker\n", Screen);
        HostInput.Tap(at.x, at.y);
        Assert.Contains("Hacker\nSome hackers work to help improve network security", Screen);
        Assert.Contains("-$500", Screen);
    }

    // Simulation without the day's own packets: the timer stops ticking.
    static void StartDay()
    {
        Click("Ready!");
        // isTicking is private, so it is switched off through reflection.
        typeof(Timer).GetField("isTicking", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Timer.instance, false);
    }

    // Hidden, as the day's packets are from the level 3 day.
    static Packet Hide(Packet packet)
    {
        packet.isObfuscated = true;
        // Redraws the sprite to match the covered state at its breakage level.
        packet.SetSpriteState(packet.DetermineBreakageLevel(), true);
        return packet;
    }

    // A packet of that type from the Internet to the (only) desktop.
    static Packet Send(PacketType type)
    {
        MethodInfo preparePath = typeof(Timer).GetMethod("PreparePath", BindingFlags.NonPublic | BindingFlags.Instance);
        // PreparePath is private and returns a path to a computer of the given item type.
        Path path = (Path)preparePath.Invoke(Timer.instance, new object[] { ItemType.Desktop });
        // A worm from the day's rolls carries one offspring.
        PacketGenerator.instance.GeneratePacket(path, PlayingField.internetPosition, type, type == PacketType.WORM ? 1 : 0);
        // The packet just generated is the last updatable object.
        return (Packet)GameManager.updatableObjects[GameManager.updatableObjects.Count - 1];
    }

    static int Deliver(PacketType type, string alert = null)
    {
        Send(type);
        return Finish(alert);
    }

    // Runs until every packet (and any it spawns) is gone, checking the alert on the way; returns the balance change.
    static int Finish(string alert = null)
    {
        int before = Player.balance;
        bool alerted = alert == null;
        // 900 steps of 1/30 s cap the run at 30 simulated seconds.
        for (int i = 0; i < 30 * 30 && GameManager.instance.GetUpdatableObjectCount() > 0; i++)
        {
            Wait(1f / 30);
            // The alert is checked at every step because it may be gone before the last packet is.
            alerted = alerted || Screen.Contains(alert);
        }
        // Fails if packets are still travelling when the cap is reached.
        Assert.Equal(0, GameManager.instance.GetUpdatableObjectCount());
        Assert.True(alerted, "no alert '" + alert + "'");
        return Player.balance - before;
    }
}
