/// <summary>
/// A mutable pair of ints, x and y, set by the constructor.
/// </summary>
public class IntPair
{
	public int x;
	public int y;

	public IntPair(int _x, int _y)
	{
		x = _x;
		y = _y;
	}
}
