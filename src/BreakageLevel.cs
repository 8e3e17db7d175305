/// <summary>
/// How far a packet's cover is broken, from whole to open; Packet casts these to int.
/// </summary>
public enum BreakageLevel {
	ROOT,
	HALF,
	NEAR,
	COMPLETE
}
