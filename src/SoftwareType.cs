/// <summary>
/// Every kind except NULL also appears in ItemType, but the numeric values differ, so a cast
/// between them will not match names.
/// </summary>
public enum SoftwareType {
	NULL,
	AntiVirus,
	DataBackup,
	Adblock,
	Encryption
};
