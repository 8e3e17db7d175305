/// <summary>
/// The scenario IDs of Resources/Data/scenarios.xml and scenariosSpanish.xml. Introduction,
/// JackSniffer and SnifferTap are loaded by name; the rest are only picked at random.
/// </summary>
public enum ScenarioType
{
	Introduction = 0,
	JackSniffer = 1,
	SnifferTap = 2,
	BandwidthBoost = 3,
	DesktopRebate = 4,
	LaptopBatteries = 5,
	AntivirusRefund = 6,
	AdblockSavings = 7,
	SnifferBounty = 8,
	TapBounty = 9
}
