/*
 * Plays short levels through clicks and taps to check the panels inside a level. It covers the
 * alert a firewall raises for a stopped hacker and its timed removal, and the tips and pause menus
 * and how they stop and restart the day's cycle countdown. It also covers the paged info view that
 * a revealed packet opens, and Spanish labels reaching the HUD, shop, device panel and tips. Each
 * test starts from StartLevel or a scene load, then reads the shared Screen text after every step.
 */
using UnityEngine;
using Xunit;

public class PanelTests : GameTest
{
    [Fact]
    public void StoppedHackerAlertAppearsThenLeaves()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Buy("Networking", "Firewall");
        Click("Ready");
        SendPacket(PacketType.HACKER);
        Transform alerts = GameManager.instance.alertManager.alertContainer.transform;
        // Polls in 0.1 s steps, for up to 10 s, until the first alert exists in the container,
        // instead of guessing how long the hacker takes to reach the firewall.
        for (int i = 0; i < 100 && alerts.childCount == 0; i++)
        {
            Wait(0.1f);
        }
        Assert.Contains("Firewall | Stopped a hacker!", Screen);
        GameObject alert = alerts.GetChild(0).gameObject;
        // The alert is held before waiting out its duration plus a 0.1 s margin. A destroyed Unity
        // object then compares equal to null through UnityEngine.Object's overloaded equality.
        Wait(GameManager.instance.alertManager.alertDuration + 0.1f);
        Assert.True(alert == null, "the alert is still there");
    }

    [Fact]
    public void TipsPauseMenuOptionsAndEndGame()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Click("Ready");
        Click("Tips");
        Assert.Contains("Equipment, Packets, and Threats", Screen);
        Assert.True(GameManager.instance.isPaused);
        Click("Hide");
        Assert.DoesNotContain("Equipment, Packets, and Threats", Screen);
        Assert.False(GameManager.instance.isPaused);

        // The menu stops the day until Resume.
        Click("Menu");
        // The count is read while the menu is open; three seconds later it must be unchanged.
        int cycles = Timer.instance.cycles;
        Wait(3);
        Assert.Equal(cycles, Timer.instance.cycles);
        Click("Options");
        Assert.Contains("[English] | [Español] | Music: 1 | Effects: 1 | [Back]", Screen);
        Click("Back");
        Assert.DoesNotContain("Music:", Screen);
        Click("Resume");
        Assert.DoesNotContain("[Resume Game]", Screen);
        Wait(3);
        // Cycles count down while the day runs, so a smaller value after Resume shows that time
        // moved again.
        Assert.True(Timer.instance.cycles < cycles, "the day did not go on after Resume");

        Click("Menu");
        Click("End Game");
        Assert.StartsWith("== MainMenu", Screen);
        // Ending the game clears the inventory, so the following Play is checked for zero desktops
        // and a zero balance.
        Assert.Equal(0, Inventory.GetInventoryTypeCount(ItemType.Desktop));

        // Play starts a new game on an empty field.
        Click("Play");
        // The balance stays 0 until the welcome scenario is answered; Next, Next, No below gets
        // past it before buying.
        Assert.Equal(0, Player.balance);
        Assert.Contains("| Day 1 |", Screen);
        Assert.DoesNotContain("Desktop Computer (desktop)", Screen);
        Click("Next");
        Click("Next");
        Click("No");
        Buy("Computers", "Desktop Computer");
        Assert.Equal(1, Inventory.GetInventoryTypeCount(ItemType.Desktop));
    }

    // A revealed packet's Info button opens its pages; closing them lets the day go on.
    [Fact]
    public void InfoPagesOfTappedPacketPageAndCloseAndDayGoesOn()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Click("Ready");
        Packet worm = SendPacket(PacketType.WORM);
        // Each type has one page; a second one, removed at the end, gives the pages something to turn.
        GameManager.AddInfoEntry("WORM", new InfoEntry("Worm, page 2", "", "More about worms.", "", "", ""));
        try
        {
            // Gives the new worm a moment on the field before its current position is tapped.
            Wait(0.3f);
            Vector3 at = worm.gameObject.transform.position;
            HostInput.Tap(at.x, at.y);
            Click("Info");
            Assert.Contains("WORM | Duplicator", Screen);
            Assert.Contains("[Next]", Screen);
            Assert.DoesNotContain("[Got it!]", Screen);
            at = worm.gameObject.transform.position;
            Wait(1);
            // While the info pages are open the worm must not move, so its position is sampled and
            // compared again after a full second.
            Assert.Equal(at, worm.gameObject.transform.position);

            Click("Next");
            Assert.Contains("Worm, page 2", Screen);
            Assert.DoesNotContain("[Next]", Screen);
            Click("Previous");
            Assert.Contains("WORM | Duplicator", Screen);
            Click("Next");
            Click("Got it!");
            Assert.DoesNotContain("Worm, page 2", Screen);
            Wait(0.3f);
            // After Got it! the day goes on, so the worm has moved 0.3 s later.
            Assert.NotEqual(at, worm.gameObject.transform.position);

            // Devices have no info pages.
            HostInput.Tap(3, 4);
            Assert.Contains("Desktop Computer\n", Screen);
            Assert.DoesNotContain("[Info]", Screen);
        }
        finally
        {
            // Runs even when an assertion fails and removes the added page at key 1, so later
            // tests see WORM with its single page.
            GameManager.objectInfo["WORM"].Remove(1);
        }
    }

    [Fact]
    public void SpanishReachesHudShopPanelsAndTutorial()
    {
        // Chosen in the main menu, the language holds in the level.
        HostInput.Load("MainMenu");
        Click("Español");
        Click("Jugar");
        Click("Siguiente");
        Click("Siguiente");
        Click("No");
        Click("Computadoras");
        Click("Computadora de escritorio");
        Click("+");
        // Read once into a local, so the five checks below look at one snapshot of the screen.
        string screen = Screen;
        Assert.Contains("[Computadoras] (on) | [Redes] | [Software]", screen);
        Assert.Contains("Computadora de escritorio\nUna computadora básica", screen);
        Assert.Contains("[¡Listo!]", screen);
        Assert.Contains("| Día 1 | [Menú] | [Consejos]", screen);
        Assert.Contains("# de paquetes disponibles", screen);

        // The device's own panel, then the tips panel.
        HostInput.Tap(3, 4);
        Assert.Contains("[Ocultar]", Screen);
        Click("Consejos");
        Assert.Contains("Equipo, paquetes y amenazas", Screen);
    }
}
