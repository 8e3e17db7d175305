// Test base: each test starts the game afresh at a scene and plays it through Host's input, as a player types.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected static readonly string DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static GameTest()
    {
        CultureInfo us = new CultureInfo("en-US");
        CultureInfo.DefaultThreadCurrentCulture = us;
        Directory.CreateDirectory(DataFolder);
        Application.persistentDataPath = DataFolder;
        Scenes.Register();
    }

    // A fresh program: nothing left from an earlier test's objects, inventory, balance observers or leaderboard.
    protected GameTest()
    {
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        EngineHost.Shutdown();
        Inventory.Reset();
        Player.UnregisterAllBalanceObservers();
        Player.bonusCycles = 0;
        File.Delete(System.IO.Path.Combine(DataFolder, "leaderboard.xml"));
    }

    public void Dispose()
    {
        EngineHost.Shutdown();
    }

    protected static string Screen => HostInput.Look();

    protected static void Click(string label)
    {
        Assert.True(HostInput.Click(label), "nothing visible to click named '" + label + "'\n" + Screen);
    }

    protected static void Wait(float seconds) => HostInput.Wait(seconds);

    // Level1 on day 1, past the introduction: "Yes" starts the tutorial, "No" declines it.
    protected static void StartLevel(string answer = "No")
    {
        HostInput.Load("Level1");
        Click("Next");
        Click("Next");
        Click(answer);
    }

    // Opens the shop category, selects the item and clicks buy.
    protected static void Buy(string category, string item)
    {
        if (!GameManager.instance.purchasing.shopComputers.isOn && category == "Computers"
            || !GameManager.instance.purchasing.shopNetworking.isOn && category == "Networking"
            || !GameManager.instance.purchasing.shopSoftware.isOn && category == "Software")
        {
            Click(category);
        }
        ItemButton button = Array.Find(GameManager.instance.purchasing.itemButtons[ShopTypeOf(category)].ToArray(), b => b.itemData.name == item);
        if (!button.isOn)
        {
            Click(item);
        }
        Click("+");
    }

    // Sends a packet of that type from the Internet node to a computer of that kind, on the game's own path; returns it.
    protected static Packet SendPacket(PacketType type, ItemType computer = ItemType.Desktop)
    {
        MethodInfo preparePath = typeof(Timer).GetMethod("PreparePath", BindingFlags.Instance | BindingFlags.NonPublic);
        PacketGenerator.instance.GeneratePacket((global::Path)preparePath.Invoke(Timer.instance, new object[] { computer }), PlayingField.internetPosition, type);
        return (Packet)GameManager.updatableObjects[GameManager.updatableObjects.Count - 1];
    }

    static ShopType ShopTypeOf(string category)
    {
        return category == "Computers" ? ShopType.Computer : category == "Networking" ? ShopType.Networking : ShopType.Software;
    }
}
