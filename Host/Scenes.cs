// Part of the Host, which plays Unity's part: the three scenes, as Unity scene files would hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Build;

public static class Scenes
{
    public static readonly string[] Names = { "Splash", "MainMenu", "Level1" };

    public static void Register()
    {
        EngineHost.RegisterScene("Splash", Splash);
        EngineHost.RegisterScene("MainMenu", MainMenu);
        EngineHost.RegisterScene("Level1", Level1);
    }

    /// <summary>
    /// Set by Common for the scene being built, so Splash can hand the same camera to its video
    /// player.
    /// </summary>
    static Camera camera;

    // Every scene holds its own camera. Settings and SoundController, the persistent objects, come with the
    // splash; another scene makes them only when none is kept, as when it is started by name.
    static Settings Common(bool splash = false)
    {
        camera = Add<Camera>("Main Camera", null);
        Settings settings = Settings.instance;
        // The splash always makes new ones, even when instances are already kept.
        if (splash || settings == null)
        {
            settings = Add<Settings>("Settings", null);
        }
        if (splash || SoundController.instance == null)
        {
            Add<SoundController>("SoundController", null);
        }
        return settings;
    }

    static void Splash()
    {
        Common(true);
        SceneController_Splash splash = Add<SceneController_Splash>("SplashController", null);
        splash.nextScene = "MainMenu";
        splash.player = Add<VideoPlayer>("Video", null);
        splash.player.targetCamera = camera;
        // The video counts as playing for two seconds of game time.
        splash.player.length = 2;
        splash.Logo_PRIRAVEX = SpriteLoader.GetSpriteFromName("logoA");
        splash.Logo_ObbeNo = SpriteLoader.GetSpriteFromName("logoB");
    }

    static void MainMenu()
    {
        Settings settings = Common();
        MainMenuManager menu = Add<MainMenuManager>("MainMenu", null);
        // Added before the Play button, so the title is listed first on the screen.
        menu.titleText = Add<Text>("titleText", menu.gameObject);
        Button play = Btn("Play", menu.gameObject, "Play");
        play.onClick.AddListener(menu.PlayGame);
        menu.playText = play.GetComponentInChildren<Text>();
        Fill(menu);
        Btn("English", menu.gameObject, "English").onClick.AddListener(settings.SetLanguageAsEnglish);
        Btn("Spanish", menu.gameObject, "Español").onClick.AddListener(settings.SetLanguageAsSpanish);
    }

    static void Level1()
    {
        Settings settings = Common();

        // Prefabs: active objects under an inactive holder, so copies come out active as from assets.
        GameObject prefabs = Obj("Prefabs", null, false);
        // The item button template is itself inactive: only the buttons of the chosen category show.
        ItemButton itemButton = Add<ItemButton>("ItemButton", prefabs, false);
        // The image sits on the button's own object; label and icon are children.
        itemButton.image = itemButton.gameObject.AddComponent<Image>();
        itemButton.label = Add<Text>("label", itemButton.gameObject);
        itemButton.icon = Add<Image>("icon", itemButton.gameObject);
        Statistic statistic = Add<Statistic>("Statistic", prefabs);
        statistic.icon = Add<Image>("icon", statistic.gameObject);
        statistic.nameText = Add<Text>("name", statistic.gameObject);
        statistic.quantityText = Add<Text>("quantity", statistic.gameObject);
        statistic.attemptsText = Add<Text>("attempts", statistic.gameObject);
        statistic.successesText = Add<Text>("successes", statistic.gameObject);
        statistic.percentageText = Add<Text>("percentage", statistic.gameObject);
        statistic.valueText = Add<Text>("value", statistic.gameObject);
        Alert alert = Add<Alert>("Alert", prefabs);
        alert.background = alert.gameObject.AddComponent<Image>();
        Fill(alert);
        // An empty label makes HostScreen show copies of this button by their object name.
        Button scenarioButton = Btn("ScenarioButton", prefabs, "");
        SpriteRenderer internet = Add<SpriteRenderer>("Internet", prefabs);
        internet.sprite = SpriteLoader.GetSpriteFromName("Internet");
        GameObject sparks = Add<ParticleSystem>("Sparks", prefabs).gameObject;
        GameObject bronzeCoins = Add<ParticleSystem>("BronzeCoins", prefabs).gameObject;
        GameObject silverCoins = Add<ParticleSystem>("SilverCoins", prefabs).gameObject;
        GameObject goldCoins = Add<ParticleSystem>("GoldCoins", prefabs).gameObject;

        // Shop: Purchasing's own object is hidden during a day, so it holds only shop things.
        Purchasing purchasing = Obj("Shop").AddComponent<Purchasing>();
        GameObject shop = purchasing.gameObject;
        ToggleGroup tabs = Add<ToggleGroup>("Tabs", shop);
        // With switch-off allowed, every tab can be off, so no category has to be open.
        tabs.allowSwitchOff = true;
        ShopButton computers = ShopTab("Computers", tabs, ShopType.Computer);
        ShopButton networking = ShopTab("Networking", tabs, ShopType.Networking);
        ShopButton software = ShopTab("Software", tabs, ShopType.Software);
        ToggleGroup items = Add<ToggleGroup>("Items", shop);
        items.allowSwitchOff = true;
        SelectionManager details = Selection("ItemDetails", shop, "incrementButton=+", "decrementButton=-");
        // The shop's details panel offers only + and -.
        details.destroyButton.gameObject.SetActive(false);
        details.infoButton.gameObject.SetActive(false);
        GameObject tipWindow = Obj("TipWindow", shop);
        Add<Text>("tip", tipWindow);
        // These references point at objects under the shop, so hiding the shop's object hides them
        // all.
        purchasing.itemButtonContainerWindow = items.gameObject;
        purchasing.itemButtonPrefab = itemButton.gameObject;
        purchasing.itemDetailsWindow = details.gameObject;
        purchasing.tipWindow = tipWindow;
        purchasing.buttonConfirm = Btn("Ready", shop, "Ready!");
        purchasing.shopComputers = computers;
        purchasing.shopNetworking = networking;
        purchasing.shopSoftware = software;

        // The game manager's object, after the shop: GameManager.Start resets the shop that
        // Purchasing.Start set up (the item buttons of that first set stay hidden).
        GameObject manager = Obj("GameManager");
        // Components run in the order added here, so moving any of them can change what Start
        // sees.
        GameManager gm = manager.AddComponent<GameManager>();
        ScenarioManager scenarios = manager.AddComponent<ScenarioManager>();
        manager.AddComponent<Timer>();
        manager.AddComponent<InputController>();
        PlayingField field = manager.AddComponent<PlayingField>();
        ParticleSystemManager particles = manager.AddComponent<ParticleSystemManager>();

        // HUD
        GameObject hud = Obj("HUD");
        ReactiveText balance = Add<ReactiveText>("balance", hud);
        ReactiveText balanceDelta = Add<ReactiveText>("balanceDelta", hud);
        ReactiveText cycles = Add<ReactiveText>("cycles", hud);
        ReactiveText cyclesDelta = Add<ReactiveText>("cyclesDelta", hud);
        Text day = Add<Text>("day", hud);
        Button menuButton = Btn("Menu", hud, "Menu");
        Button helpButton = Btn("Tips", hud, "Tips");

        // Tutorial: description texts and the two tip windows.
        Tutorial tutorial = Obj("Tutorial").AddComponent<Tutorial>();
        tutorial.canvas = Obj("canvas", tutorial.gameObject);
        tutorial.cyclesText = Add<Text>("cyclesText", tutorial.canvas);
        tutorial.daysText = Add<Text>("daysText", tutorial.canvas);
        tutorial.balanceText = Add<Text>("balanceText", tutorial.canvas);
        tutorial.fieldText = Add<Text>("fieldText", tutorial.canvas);
        tutorial.tipWindow = Obj("tipWindow", tutorial.gameObject, false);
        // Only the first tip window's text is handed to the tutorial; the second keeps its fixed
        // text.
        tutorial.tipText = Label("tipText", tutorial.tipWindow, "Tip: open Computers; buy a desktop and a laptop.");
        tutorial.tipWindow2 = Obj("tipWindow2", tutorial.gameObject, false);
        Label("tipText2", tutorial.tipWindow2, "Tip: open Networking; buy a router for each.");
        tutorial.shopComputersButton = computers;
        tutorial.shopNetworkingButton = networking;
        tutorial.shopSoftwareButton = software;

        // The panel for a clicked device or packet.
        SelectionManager selection = Selection("ItemSelection", null, "destroyButton=Destroy!");
        // Destroy, + and - all start hidden on the device panel.
        selection.destroyButton.gameObject.SetActive(false);
        selection.incrementButton.gameObject.SetActive(false);
        selection.decrementButton.gameObject.SetActive(false);

        // Day and overall results; active at load, the first purchasing state hides them.
        StatisticsManager statsOneDay = Stats("DaySummary", statistic.gameObject);
        StatisticsManager statsAllTime = Stats("OverallSummary", statistic.gameObject);

        // Pause menu and options.
        PausePanel pause = Add<PausePanel>("PauseMenu", null, false);
        Button resume = Btn("Resume", pause.gameObject, "Resume Game");
        Button options = Btn("Options", pause.gameObject, "Options");
        Button endGame = Btn("EndGame", pause.gameObject, "End Game");
        GameObject optionsPanel = Obj("OptionsPanel", pause.gameObject, false);
        Btn("English", optionsPanel, "English").onClick.AddListener(settings.SetLanguageAsEnglish);
        Btn("Spanish", optionsPanel, "Español").onClick.AddListener(settings.SetLanguageAsSpanish);
        // Volume sets the value to 1 before the listener is added, so that first value never
        // reaches Settings.
        Volume("Music", optionsPanel).onValueChanged.AddListener(settings.SetMusicVolume);
        Volume("Effects", optionsPanel).onValueChanged.AddListener(settings.SetSFXVolume);
        Button optionsHide = Btn("Back", optionsPanel, "Back");

        // Tips panel: its close button is helpHide and also hides the panel.
        ObjectInfoPanel objectInfo = Add<ObjectInfoPanel>("ObjectInfoPanel", null, false);
        objectInfo.title = Add<Text>("title", objectInfo.gameObject);
        // Each entry must match a member of the panel, and so must entry + "Description"; a
        // misspelled entry breaks the wiring.
        foreach (string entry in new[] { "cryptocurrency", "desktops", "laptops", "routers", "networkTap", "wifiSniffer", "trojan", "worm",
            "ransomware", "adware", "hacker", "firewall", "IDS", "antivirus", "dataBackup", "adblocker" })
        {
            // One row per entry: its name and its description.
            GameObject row = Obj(entry, objectInfo.gameObject);
            Set(objectInfo, entry, Add<Text>("name", row));
            Set(objectInfo, entry + "Description", Add<Text>("description", row));
        }
        // Runs after the rows are added, so the close button comes after them.
        Fill(objectInfo, "closeButton=Hide");
        objectInfo.closeButton.onClick.AddListener(() => objectInfo.gameObject.SetActive(false));

        // Info pages under their parent container.
        GameObject infoContainer = Obj("InfoPages", null, false);
        Info info = Add<Info>("Info", infoContainer);
        Fill(info, "prevPageButton=Previous", "nextPageButton=Next", "confirmButton=Got it!");

        AlertManager alerts = Add<AlertManager>("Alerts", null);
        alerts.alertPrefab = alert.gameObject;
        alerts.alertContainer = Obj("container", alerts.gameObject);
        // Alerts stay for three seconds.
        alerts.alertDuration = 3f;

        GameObject scenarioPanel = Obj("ScenarioPanel", null, false);

        // Game over: the panel and its leaderboard group start hidden; the game shows them.
        GameObject gameOver = Obj("GameOverPanel", null, false);
        Text gameOverMessage = Add<Text>("message", gameOver);
        Text gameOverTotal = Add<Text>("total", gameOver);
        Text gameOverHint = Add<Text>("hint", gameOver);
        StarAwardDisplay gameOverStars = Stars(gameOver);
        GameObject leaderboard = Obj("Leaderboard", gameOver, false);
        Label("prompt", leaderboard, "New high score! Enter your name:");
        Text leaderboardMessage = Add<Text>("limit", leaderboard);
        // Names are limited to 10 characters.
        InputField nameField = Add<InputField>("name", leaderboard);
        nameField.characterLimit = 10;
        Button leaderboardConfirm = Btn("Confirm", leaderboard, "Done!");

        scenarios.scenarioPanel = scenarioPanel;
        scenarios.titleText = Add<Text>("title", scenarioPanel);
        scenarios.bodyText = Add<Text>("body", scenarioPanel);
        scenarios.buttonContainer = Obj("buttons", scenarioPanel);
        scenarios.nextButton = Btn("Next", scenarioPanel, "Next");
        scenarios.buttonPrefab = scenarioButton.gameObject;

        field.internetPrefab = internet.gameObject;
        // Only sparks are shown when a packet is destroyed.
        particles.particlesOnPacketDestroyed = new List<GameObject> { sparks };
        particles.bronzeCoinParticles = bronzeCoins;
        particles.silverCoinParticles = silverCoins;
        particles.goldCoinParticles = goldCoins;

        // Must match a name registered in Register.
        gm.levelName = "Level1";
        gm.purchasing = purchasing;
        Set(gm, "statsOneDay", statsOneDay);
        Set(gm, "statsAllTime", statsAllTime);
        Set(gm, "info", info);
        gm.playerBalanceText = balance;
        gm.balanceDeltaText = balanceDelta;
        gm.currentCyclesText = cycles;
        gm.cyclesDeltaText = cyclesDelta;
        gm.currentDayText = day;
        gm.gameOverPanel = gameOver;
        gm.alertPanel = alerts.alertContainer;
        gm.itemSelectionPanel = selection.gameObject;
        gm.gameOverStars = gameOverStars;
        gm.gameOverTotal = gameOverTotal;
        gm.gameOverHint = gameOverHint;
        gm.gameOverMessage = gameOverMessage;
        gm.gameOverLeaderboardInputMessage = leaderboardMessage;
        gm.leaderboardInputGroup = leaderboard;
        gm.leaderboardInputField = nameField;
        gm.leaderboardConfirmButton = leaderboardConfirm;
        gm.helpButton = helpButton;
        // The help panel's close button doubles as helpHide, so a click both hides the panel and
        // reaches the game manager.
        gm.helpHide = objectInfo.closeButton;
        gm.menuButton = menuButton;
        gm.resumeGame = resume;
        gm.options = options;
        gm.optionsHide = optionsHide;
        gm.endGame = endGame;
        gm.menuPanel = pause;
        gm.optionsPanel = optionsPanel;
        gm.objectInfoPanel = objectInfo;
        gm.alertManager = alerts;
        Fill(gm);
        Fill(scenarios);
        Fill(purchasing);
        Fill(tutorial);
    }

    /// <summary>
    /// Each tab is a ShopButton under the group's own object, labelled with its name and joined to
    /// the group.
    /// </summary>
    static ShopButton ShopTab(string label, ToggleGroup group, ShopType type)
    {
        ShopButton b = Control<ShopButton>(label, group.gameObject, label);
        b.shopType = type;
        b.group = group;
        return b;
    }

    // An inactive details panel: name and description first, then the rest.
    static SelectionManager Selection(string name, GameObject parent, params string[] labels)
    {
        SelectionManager s = Add<SelectionManager>(name, parent, false);
        s.textName = Add<Text>("textName", s.gameObject);
        s.textDescription = Add<Text>("textDescription", s.gameObject);
        Fill(s, labels);
        return s;
    }

    static Slider Volume(string name, GameObject parent)
    {
        Slider s = Add<Slider>(name, parent);
        // Sliders start at full volume.
        s.value = 1f;
        return s;
    }

    /// <summary>
    /// Both summaries copy rows from the same statistic prefab.
    /// </summary>
    static StatisticsManager Stats(string name, GameObject statisticPrefab)
    {
        StatisticsManager s = Add<StatisticsManager>(name, null);
        GameObject p = s.gameObject;
        s.statisticPrefab = statisticPrefab;
        s.headerText = Add<Text>("header", p);
        s.resultSummaryText = Add<Text>("summary", p);
        s.starsContainer = Stars(p);
        s.currencyStatsContainer = Obj("currency", p);
        s.currencyHeader = Add<Text>("currencyHeader", s.currencyStatsContainer);
        GameObject columns = Obj("columns", s.currencyStatsContainer);
        s.iconCurrency = Add<Text>("icon", columns);
        s.nameTextCurrency = Add<Text>("name", columns);
        s.quantityCurrency = Add<Text>("quantity", columns);
        s.valueCurrency = Add<Text>("value", columns);
        s.malwareStatsContainer = Obj("malware", p);
        s.malwareHeader = Add<Text>("malwareHeader", s.malwareStatsContainer);
        columns = Obj("columns", s.malwareStatsContainer);
        s.iconMalware = Add<Text>("icon", columns);
        s.nameTextMalware = Add<Text>("name", columns);
        // Starts inactive, so the malware table shows no quantity column unless the game turns it
        // on.
        s.quantityMalware = Add<Text>("quantity", columns, false);
        s.attempts = Add<Text>("attempts", columns);
        s.successes = Add<Text>("successes", columns);
        s.successRate = Add<Text>("successRate", columns);
        s.valueMalware = Add<Text>("value", columns);
        // The label names the other view, which this button switches to.
        s.switchMode = Btn("Switch", p, "Overall Stats");
        s.confirmButton = Btn("Confirm", p, "Done!");
        Fill(s);
        return s;
    }
}
