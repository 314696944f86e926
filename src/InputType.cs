/// <summary>
/// Three input gestures: tap, drag and release, and drag.
/// </summary>
public enum InputType{
	Tap,
	DragAndRelease,
	Drag
}
