// Stand-in for the game engine (UnityEngine): Camera, with screen mapping for a camera looking straight down; not the engine's code.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
				float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1; } }

		/// <summary>
		/// Always maps orthographically and ignores any tilt of the camera; Unity also handles
		/// perspective cameras, which are its default.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 up = transform.up;
			up.y = 0;
			if (up.sqrMagnitude < 1e-6f)
			{
				up = transform.forward;
				up.y = 0;
			}
			if (up.sqrMagnitude < 1e-6f)
			{
				up = Vector3.forward;
			}
			up.Normalize();
			Vector3 right = Vector3.Cross(up, Vector3.down);
			Vector3 d = position - transform.position;
			Rect p = pixelRect;
			float halfHeight = orthographicSize;
			float halfWidth = orthographicSize * aspect;
			float sx = p.x + (Vector3.Dot(d, right) / halfWidth + 1) * 0.5f * p.width;
			float sy = p.y + (Vector3.Dot(d, up) / halfHeight + 1) * 0.5f * p.height;
			return new Vector3(sx, sy, -d.y);
		}
	}
}
