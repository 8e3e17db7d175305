/*
 * Drives a tutorial level through purchases and a return, checking that each phase's completion
 * flag, its on-screen tip and the highlighted button follow what has been bought. The steps depend
 * on order: the first phase completes only after both computers, and the return reopens it.
 */
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void PhasesCompleteOnPurchaseAndUncompleteOnReturn()
    {
        StartLevel("Yes");
        Tutorial tutorial = Tutorial.instance;
        Assert.Contains("Tip: open Computers", Screen);
        Assert.True(tutorial.shopComputersButton.displayHighlight);

        Buy("Computers", "Desktop Computer");
        // One computer alone is not enough to complete the first phase.
        Assert.False(tutorial.tutorialPhases[0].completed);
        Buy("Computers", "Laptop Computer");
        Assert.True(tutorial.tutorialPhases[0].completed);
        Assert.DoesNotContain("Tip: open Computers", Screen);
        Assert.Contains("Tip: open Networking", Screen);
        Assert.True(tutorial.shopNetworkingButton.displayHighlight);

        // Returning the laptop reopens the first phase, its tip and the highlight on buying.
        Click("-");
        Assert.False(tutorial.tutorialPhases[0].completed);
        Assert.Contains("Tip: open Computers", Screen);
        Assert.DoesNotContain("Tip: open Networking", Screen);
        Assert.False(tutorial.shopNetworkingButton.displayHighlight);
        Assert.True(GameManager.instance.purchasing.details.incrementButton.displayHighlight);

        // The last phase done, no tip is left.
        Click("+");
        Buy("Networking", "Wired Router");
        Buy("Networking", "Wireless Router");
        Assert.True(tutorial.tutorialPhases[1].completed);
        // Matching only the shared prefix checks that neither phase's tip remains.
        Assert.DoesNotContain("Tip: open", Screen);
    }
}
