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
        Wait(12);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Contains("Main Menu | Language | [English] | [Español]", Screen);
    }

    [Fact]
    public void MainMenuLabelsFollowLanguage()
    {
        HostInput.Load("MainMenu");
        Click("Español");
        Assert.Contains("Menú principal | Idioma", Screen);
        Assert.False(Settings.instance.languageIsEnglish);
        Click("English");
        Assert.Contains("Main Menu | Language", Screen);
        Assert.True(Settings.instance.languageIsEnglish);
    }
}
