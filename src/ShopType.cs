/// <summary>
/// Names shop categories, with NULL as the enum's default value zero.
/// </summary>
public enum ShopType {
    NULL,
    Computer,
    Networking,
    Software,
    Training,
    Update,
    Email
}
