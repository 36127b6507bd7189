/// <summary>
/// Eight values; Scenes.TutorialWorld builds one track piece for each, in this order.
/// </summary>
public enum TutorialType {
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
	Tap,
	TextInfo,
	End,
	Finished,
}
