/// <summary>
/// Names currency tiers and other packet kinds, with NULL as the zero default, separate from
/// CURRENCY_NULL.
/// </summary>
public enum PacketType {
    NULL, 
    CURRENCY_NULL,
    CURRENCY_BRONZE,
    CURRENCY_SILVER,
    CURRENCY_GOLD,
    CURRENCY_DIAMOND,
    CURRENCY_MALWARE,
    TROJAN,
    HACKER,
    WORM,
    RANSOMWARE,
    ADWARE
};
