using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void BuyingADesktopAndRouterEnablesReady()
    {
        StartLevel();
        Buy("Computers", "Desktop Computer");
        Buy("Networking", "Wired Router");
        Assert.Contains("Desktop Computer (desktop) @ 3,4", Screen);
        Assert.DoesNotContain("[Ready!] (disabled)", Screen);
    }
}
