/// <summary>
/// Ranks run NULL, BRONZE, SILVER, GOLD as 0 to 3, so numeric comparisons follow that order.
/// </summary>
public enum StarLevel {
    NULL,
    BRONZE,
    SILVER,
    GOLD
};
