/// <summary>
/// Three visual states of a GUI control: normal, hovered and pressed.
/// </summary>
public enum GuiState
{
	Normal,
	Hover,
	Pressed
}
