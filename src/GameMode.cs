/// <summary>
/// The three selectable modes come first, so a button index 0 to 2 casts straight to one of them;
/// None is not the zero value.
/// </summary>
public enum GameMode
{
	FPS,
	Racer,
	Puzzle,
	None
}
