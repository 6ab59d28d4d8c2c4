// Stand-in for the game engine (UnityEngine): Collider, a box aligned with the world axes; not the engine's code.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// Computed here even when the collider is disabled or its object inactive; Unity gives an
		/// empty box in those cases.
		/// </summary>
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
					{
						return body;
					}
				}
				return null;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		internal virtual Bounds WorldBounds()
		{
			return Box(Vector3.zero, Vector3.one, true);
		}

		internal Bounds Box(Vector3 localCenter, Vector3 localSize, bool rotate)
		{
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
			{
				scale = Vector3.Scale(scale, t.localScale);
			}
			Vector3 half = Vector3.Scale(localSize, scale) * 0.5f;
			half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
			if (rotate)
			{
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(half.x, 0, 0);
				Vector3 ay = r * new Vector3(0, half.y, 0);
				Vector3 az = r * new Vector3(0, 0, half.z);
				half = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			}
			return new Bounds(transform.TransformPoint(localCenter), half * 2f);
		}

		internal Component Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
					{
						return body;
					}
					CharacterController controller = t.GetComponent<CharacterController>();
					if (controller)
					{
						return controller;
					}
				}
				return null;
			}
		}

		internal bool TakesPart
		{
			get
			{
				GameObject go = IsDestroyed ? null : gameObject;
				return enabled && go != null && !go.IsDestroyed && go.active;
			}
		}
	}
}
