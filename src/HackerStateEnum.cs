/// <summary>
/// Six named states of a hacker, numbered zero to five in order.
/// </summary>
public enum HackerStateEnum
{
	Harvesting,
	LoggedOut,
	UnderFire,
	HFighting,
	Booted,
	Leveling
}
