/*
 * Drives the splash and main menu scenes through input and checks the text the screen shows. The
 * splash hands over to the main menu after its timed sequence, and the language buttons switch
 * both the menu labels and the settings flag. Play then loads the first level, with the splash's
 * music still playing.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SplashPlaysThenLoadsMainMenu()
    {
        HostInput.Load("Splash");
        Assert.Contains("(video playing)", Screen);
        // After the 2 s video the first logo fades in.
        Wait(4);
        Assert.Contains("logoA (logoA)", Screen);
        // Twelve more seconds, sixteen since the load, are allowed before MainMenu must be the
        // active scene.
        Wait(12);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("Main Menu | [Play] | Language | [English] | [Español]", Screen);
        // The splash's music goes on through the menu and into the level.
        Assert.Contains("(sound skiff-all_of_us 0.2)", Screen);
        Click("Play");
        Assert.StartsWith("== Level1", Screen);
        Assert.Contains("(sound skiff-all_of_us 0.2)", Screen);
    }

    [Fact]
    public void MainMenuLabelsFollowLanguage()
    {
        HostInput.Load("MainMenu");
        Click("Español");
        Assert.Contains("Menú principal | [Jugar] | Idioma", Screen);
        Assert.False(Settings.instance.languageIsEnglish);
        Click("English");
        Assert.Contains("Main Menu | [Play] | Language", Screen);
        Assert.True(Settings.instance.languageIsEnglish);
        Click("Play");
        Assert.Contains("Welcome | Welcome! You run a small network", Screen);
    }
}
