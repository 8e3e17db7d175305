/// <summary>
/// Lists item kinds, with NULL first so it is the default value zero.
/// </summary>
public enum ItemType {
    NULL,
    Internet,
    Desktop,
    Laptop,
    Firewall,
    IDS,
    WiredRouter,
    WirelessRouter,
    AntiVirus,
    DataBackup,
    Adblock,
    Encryption,
    Tap,
    Sniffer
}
