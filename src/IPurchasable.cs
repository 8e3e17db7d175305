using System.Collections.Generic;
using UnityEngine;

public enum AlertType
{
    WARNING, NEUTRAL, SUCCESS
}

public enum AudioType
{
    COINS_GAINED, COINS_LOST, PURCHASE, MALWARE, BGM_SKIFF_ALL_OF_US, BGM_SKIFF_WERE_THE_RESISTORS,
    BGM_SKIFF_ARPANAUTS, BGM_BENSOUND_FUNKYSUSPENSE, BGM_BENSOUND_STRAIGHT, STOPPED_MALWARE,
    BREAK1, BREAK2, BREAK3, MOVE1, MOVE2, MOVE3, BUTTON1, BUTTON2, BUTTON3,
    SPAWN_COMPUTER, SPAWN_ROUTER, SPAWN_SOFTWARE
}

public enum BandwidthType
{
    Basic, Fast, Extreme
}

/// <summary>
/// Declared in order, BRONZE = 0 through DIAMOND = 3.
/// </summary>
public enum CurrencyLevel { NULL = -1, BRONZE, SILVER, GOLD, DIAMOND }

public interface IPurchasable : IModelable
{
    ItemType type { get; set; }
    string name { get; set; }
    string description { get; set; }
    int cost { get; set; }
    int instanceID { get; set; }
    Sprite icon { get; set; }
    GameObject gameObject { get; set; }
    bool isStackable { get; set; }
    int purchaseLimit { get; set; }

    // used for both consumables and devices
    bool isInternetConnected { get; set; }

    // devices only
    string spanishName { get; set; }
    string spanishDescription { get; set; }

    GameObject statusIconObj { get; set; }
    SpriteRenderer statusIconRenderer { get; set; }

    /// <summary> the single line going from an IPurchasable object, if there is one </summary>
    Connection inboundConnection { get; set; }
    /// <summary> more than 1 line going to another IPurchasable object or objects, if there are any </summary>
    Dictionary<IPurchasable, Connection> outboundConnections { get; set; }

    /// <summary> software programs installed on this device. ignored for non-devices like routers and soft programs </summary>
    Dictionary<SoftwareType, IPurchasable> installedSoftware { get; set; }

    // change whether packets will go through this device or not
    void UpdateInternetConnectionStatus(bool isConnected);

    /// <summary>
    /// Called with the item that changed the inventory.
    /// </summary>
    void HandleInventoryChanged(IPurchasable newItem);

    /// <summary>
    /// The refund flag chooses whether the cost is returned when the item is removed.
    /// </summary>
    void Destroy(bool refund);

    /// <summary>
    /// Keyed by SoftwareType, so a device holds at most one program of each type.
    /// </summary>
    void AddSoftware(SoftwareType type, IPurchasable software);

    void RemoveSoftware(SoftwareType type);
}
