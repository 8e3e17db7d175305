/*
 * Drives the first level's shop by clicking categories, items and the + and - buttons, checking
 * the balance, inventory counts, cycle count and screen text after each step. It covers the
 * welcome scenario that grants the starting $2,500 and starts or skips the tutorial, and the items
 * each category shows on day 1. It also covers purchases refused for money, limits or a missing
 * computer, and refunds when items are returned. Most tests start from StartLevel; the theory
 * loads the Level1 scene to step through the welcome pages.
 */
using System.Linq;
using Xunit;

public class ShopTests : GameTest
{
    [Theory]
    [InlineData("Yes", true)]
    [InlineData("No", false)]
    public void IntroductionGrantsFundsAndAnswersTutorial(string answer, bool tutorial)
    {
        // The scene is loaded directly so the welcome pages can be stepped through.
        HostInput.Load("Level1");
        Assert.Equal(1, Timer.instance.day);
        Assert.Contains("Day 1", Screen);
        Assert.Contains("Welcome | Welcome! You run a small network", Screen);
        Click("Next");
        Click("Next");
        Assert.Contains("Would you like a short tutorial?", Screen);
        Click(answer);
        // Both answers grant the same $2,500; only the tutorial state differs.
        Assert.Equal(2500, Player.balance);
        Assert.Contains("$2,500", Screen);
        Assert.DoesNotContain("Welcome", Screen);
        Assert.Equal(tutorial, Tutorial.instance.isTutorialActive);
        Assert.Equal(tutorial, Screen.Contains("Tip: open Computers"));
        // A Yes highlights the Computers shop button along with the first tip.
        Assert.Equal(tutorial, GameManager.instance.purchasing.shopComputers.displayHighlight);
    }

    [Fact]
    public void ShopShowsCategoriesDetailsAndLocksLaterItems()
    {
        StartLevel();
        // The game's reset builds the shop again; only the new buttons stay.
        Purchasing shop = GameManager.instance.purchasing;
        Assert.Equal(shop.itemButtons.Values.Sum(buttons => buttons.Count), shop.itemButtonContainerWindow.GetComponentsInChildren<ItemButton>(true).Length);
        Click("Computers");
        Assert.Contains("[Desktop Computer] | [Laptop Computer]", Screen);
        Assert.DoesNotContain("Pro", Screen);
        Click("Networking");
        Assert.Contains("[Wired Router] | [Wireless Router] | [Firewall]", Screen);
        Assert.DoesNotContain("Desktop Computer", Screen);
        Assert.DoesNotContain("Intrusion Detection System", Screen);
        Click("Software");
        Assert.Contains("[Anti-Virus]", Screen);
        Assert.DoesNotContain("Adblocker", Screen);
        Click("Anti-Virus");
        Assert.Contains("Anti-Virus\nSoftware designed to detect and prevent malware", Screen);
        // An item not yet bought shows its price, a count of 0, Close and +.
        Assert.Contains("$100 | 0 | [Close] | [+]", Screen);
    }

    [Fact]
    public void BuyingChecksFundsLimitsAndComputers()
    {
        StartLevel();
        Buy("Software", "Anti-Virus");
        // With no computer the anti-virus is refused and no money is taken.
        Assert.Equal(0, Inventory.GetInventoryTypeCount(ItemType.AntiVirus));
        Assert.Equal(2500, Player.balance);

        Buy("Computers", "Desktop Computer");
        // A desktop costs $1,000 and adds 4 cycles; until a router links it, it is marked
        // disconnected and Ready! stays disabled.
        Assert.Equal(1500, Player.balance);
        Assert.Contains("Desktop Computer (desktop) @ 3,4\n  Status (disconnected) @ 3,4", Screen);
        Assert.Equal(5 + 4, Timer.instance.cycles);
        Assert.Contains("[Ready!] (disabled)", Screen);

        Buy("Networking", "Wired Router");
        Assert.Equal(1300, Player.balance);
        Assert.Contains("Wired Router (wiredRouter) @ 1,1", Screen);
        Assert.DoesNotContain("(disconnected)", Screen);
        Assert.Contains("Looks like you're connected to the internet!", Screen);
        Assert.DoesNotContain("[Ready!] (disabled)", Screen);
        // Past the limit of one router: the count reads MAX, + is gone and its handler refuses.
        Assert.Contains("$200 | MAX | [Close] | [-]", Screen);
        // Invoking the + handler directly checks that the refusal lives in code and not only in
        // the hidden button.
        GameManager.instance.purchasing.details.incrementButton.onClick.Invoke();
        Assert.Equal(1, Inventory.GetInventoryTypeCount(ItemType.WiredRouter));
        Assert.Equal(1300, Player.balance);

        Buy("Computers", "Desktop Computer");
        // A second desktop leaves $300, less than the $1,000 a third would need.
        Assert.Equal(300, Player.balance);
        // Without the money for a third desktop.
        Assert.DoesNotContain("[+]", Screen);
        GameManager.instance.purchasing.details.incrementButton.onClick.Invoke();
        Assert.Equal(2, Inventory.GetInventoryTypeCount(ItemType.Desktop));
        Assert.Equal(300, Player.balance);

        // One anti-virus per computer.
        Buy("Software", "Anti-Virus");
        Buy("Software", "Anti-Virus");
        // A third anti-virus is tried with +, but two computers allow only two: $300 - 2 × $100 =
        // $100.
        Click("+");
        Assert.Equal(2, Inventory.GetInventoryTypeCount(ItemType.AntiVirus));
        Assert.Equal(100, Player.balance);
        // Each computer now holds an anti-virus, so none is found without one.
        Assert.Null(Inventory.GetComputerWithoutSoftware(SoftwareType.AntiVirus));
    }

    [Fact]
    public void ReturningRefundsAndClears()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Buy("Software", "Anti-Virus");
        // $2,500 - $1,000 - $200 - $100.
        Assert.Equal(1200, Player.balance);

        // The details panel still shows the anti-virus bought last, so - returns it for $100.
        Click("-");
        Assert.Equal(1300, Player.balance);
        Assert.Equal(0, Inventory.GetInventoryTypeCount(ItemType.AntiVirus));
        Assert.Null(Inventory.GetComputerWithSoftware(SoftwareType.AntiVirus, null));

        Click("Networking");
        Click("Wired Router");
        Click("-");
        // The router's $200 comes back and the desktop is disconnected again.
        Assert.Equal(1500, Player.balance);
        Assert.DoesNotContain("Wired Router (wiredRouter)", Screen);
        Assert.Contains("Status (disconnected)", Screen);
        Assert.Contains("[Ready!] (disabled)", Screen);

        // A returned firewall takes its line with it.
        Buy("Networking", "Firewall");
        // The firewall's line is found by its endpoint text.
        Assert.Contains("(-3.2,1)\n", Screen);
        Click("-");
        Assert.DoesNotContain("(-3.2,1)\n", Screen);

        Click("Computers");
        Click("Desktop Computer");
        Click("-");
        // With everything returned, the balance and cycles are back to $2,500 and 5.
        Assert.Equal(2500, Player.balance);
        Assert.Equal(5, Timer.instance.cycles);
        Assert.DoesNotContain("Desktop Computer (desktop)", Screen);
        // No line of any kind remains once the desktop is gone.
        Assert.DoesNotContain("line ", Screen);
    }

    [Fact]
    public void ReturnedComputerLeavesNoSoftwareBehind()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Software", "Anti-Virus");
        Click("Computers");
        Click("Desktop Computer");
        Click("-");
        // A new desktop takes an anti-virus as the first one did.
        Buy("Computers", "Desktop Computer");
        Buy("Software", "Anti-Virus");
        Assert.NotNull(Inventory.GetComputerWithSoftware(SoftwareType.AntiVirus, null));
    }
}
