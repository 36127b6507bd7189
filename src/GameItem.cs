/// <summary>
/// Seven item values; None is first, so it is the default zero.
/// </summary>
public enum GameItem {
	None,
	Magnet,
	Multiplier,
	JetPack,
	MagicShoe,
	SurfBoard,
	Swing,
}
