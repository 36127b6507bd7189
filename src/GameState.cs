/// <summary>
/// Five states; Begin is first, so it is the default zero.
/// </summary>
public enum GameState {
	Begin,
	Run,
	Pause,
	GameOver,
	GameWin,
}
