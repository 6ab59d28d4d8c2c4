/// <summary>
/// A screen rectangle in native GUI pixels that can move (Shift) and resize (Scale) over time.
/// Its owner calls Update every frame; the animations advance there and the On* callbacks fire
/// when they finish.
/// </summary>
public class GuiObject
{
	protected string name;
	protected GuiState state;

	private int posX;
	private int posY;
	private int width;
	private int height;

	private bool isShifting;
	private double shiftTime;
	private double shiftElapsed;
	private int shiftFromX;
	private int shiftFromY;
	private int shiftToX;
	private int shiftToY;

	private bool isScaling;
	private double scaleTime;
	private double scaleElapsed;
	private int scaleFromWidth;
	private int scaleFromHeight;
	private int scaleToWidth;
	private int scaleToHeight;

	// Frame times are floats, so five frames of 0.02 s can add up to just under 0.1 s.
	private const double finishTolerance = 0.0001;

	public GuiObject(string _name, int _posX, int _posY, int _width, int _height)
	{
		name = _name;
		posX = _posX;
		posY = _posY;
		width = _width;
		height = _height;
		state = GuiState.Normal;
	}

	public int GetPosX()
	{
		return posX;
	}

	public int GetPosY()
	{
		return posY;
	}

	public int GetWidth()
	{
		return width;
	}

	public int GetHeight()
	{
		return height;
	}

	/// <summary>
	/// A time of zero or less puts the object at the end at once; OnShiftFinished still waits for
	/// the next Update. A new shift replaces one still running.
	/// </summary>
	public void Shift(double time, int fromX, int fromY, int toX, int toY)
	{
		shiftTime = time;
		shiftElapsed = 0;
		shiftFromX = fromX;
		shiftFromY = fromY;
		shiftToX = toX;
		shiftToY = toY;
		isShifting = true;

		if(time <= 0)
		{
			posX = toX;
			posY = toY;
		}
		else
		{
			posX = fromX;
			posY = fromY;
		}

		OnShiftStart();
	}

	/// <summary>
	/// Works like Shift on the width and height; a time of zero resizes at once. Only the size of
	/// the time counts: the score board passes a negative one when its bar shrinks.
	/// </summary>
	public void Scale(double time, int fromWidth, int fromHeight, int toWidth, int toHeight)
	{
		time = System.Math.Abs(time);
		scaleTime = time;
		scaleElapsed = 0;
		scaleFromWidth = fromWidth;
		scaleFromHeight = fromHeight;
		scaleToWidth = toWidth;
		scaleToHeight = toHeight;
		isScaling = true;

		if(time <= 0)
		{
			width = toWidth;
			height = toHeight;
		}
		else
		{
			width = fromWidth;
			height = fromHeight;
		}
	}

	/// <summary>
	/// Mouse coordinates are GUI pixels from the top left.
	/// </summary>
	public void Update(int mouseX, int mouseY, bool mouseDown, float deltaTime)
	{
		if(mouseX >= posX && mouseX < posX + width && mouseY >= posY && mouseY < posY + height)
		{
			if(mouseDown)
			{
				state = GuiState.Pressed;
			}
			else
			{
				state = GuiState.Hover;
			}
		}
		else
		{
			state = GuiState.Normal;
		}

		if(isShifting)
		{
			shiftElapsed += deltaTime;

			if(shiftElapsed + finishTolerance >= shiftTime)
			{
				posX = shiftToX;
				posY = shiftToY;
				isShifting = false;
				OnShiftFinished();
			}
			else
			{
				double t = shiftElapsed / shiftTime;
				posX = Interpolate(shiftFromX, shiftToX, t);
				posY = Interpolate(shiftFromY, shiftToY, t);
			}
		}

		if(isScaling)
		{
			scaleElapsed += deltaTime;

			if(scaleElapsed + finishTolerance >= scaleTime)
			{
				width = scaleToWidth;
				height = scaleToHeight;
				isScaling = false;
				OnScaleFinished();
			}
			else
			{
				double t = scaleElapsed / scaleTime;
				width = Interpolate(scaleFromWidth, scaleToWidth, t);
				height = Interpolate(scaleFromHeight, scaleToHeight, t);
			}
		}
	}

	private static int Interpolate(int from, int to, double t)
	{
		return (int)System.Math.Round(from + (to - from) * t);
	}

	public virtual void OnShiftStart()
	{

	}

	public virtual void OnShiftFinished()
	{

	}

	public virtual void OnScaleFinished()
	{

	}
}
