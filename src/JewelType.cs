/// <summary>
/// Indexes Bejeweled.jewelImages. Null must stay last: the board draws its random types from the
/// values before it.
/// </summary>
public enum JewelType
{
	Red,
	Orange,
	Yellow,
	Green,
	Blue,
	Purple,
	White,
	Null
}
