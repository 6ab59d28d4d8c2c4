/// <summary>
/// Holds the native 1280x1024 layout size that GUI scaling divides by.
/// </summary>
public class GUIGlobals  {
	
	public static float nativeHorizontalResolution = 1280f;
	public static float nativeVerticalResolution = 1024f;
}
