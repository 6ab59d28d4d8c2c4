// Stand-in for the game engine (UnityEngine): Component and Behaviour; not the engine's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner?.transform; }
		}

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set
			{
				if (owner != null)
					owner.name = value;
				else
					base.name = value;
			}
		}

		/// <summary>
		/// Any string is simply compared here; Unity raises an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return owner.tag == tag;
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			owner.SendMessageUpwards(methodName);
		}

		public void BroadcastMessage(string methodName)
		{
			owner.BroadcastMessage(methodName);
		}

		public NetworkView networkView
		{
			get { return owner.networkView; }
		}

		public Rigidbody rigidbody
		{
			get { return owner.rigidbody; }
		}

		public Collider collider
		{
			get { return owner.collider; }
		}

		public Renderer renderer
		{
			get { return owner.renderer; }
		}

		public Animation animation
		{
			get { return owner.animation; }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}
}
