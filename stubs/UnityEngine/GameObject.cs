// Stand-in for the game engine (UnityEngine): GameObject (components, messages, activity, finding); not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public Peer peer;
		public bool isPrefab;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal readonly List<Component> components = new List<Component>();
		Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			peer = Peer.Current;
			ownTransform = new Transform();
			Attach(ownTransform);
			peer?.AddObject(this);
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool active
		{
			get { return activeFlag; }
			set
			{
				if (activeFlag && !value)
					peer?.StopCoroutines(this);
				activeFlag = value;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour script && peer != null && !isPrefab)
				peer.AddScript(script);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent need in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type t in new[] { need.m_Type0, need.m_Type1, need.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			// Awake runs from this call even when the object is inactive, and does not run from it
			// for a prefab or while the peer's BuildingLevel is set; Unity calls Awake inside
			// AddComponent only on an active object.
			if (c is MonoBehaviour script && !isPrefab && (peer == null || !peer.BuildingLevel))
				Peer.AwakeScript(script);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.IsDestroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.IsDestroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (activeFlag)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in transform.children)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (activeFlag || includeInactive)
				found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.Hierarchy())
					yield return go;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(new[] { this }, methodName, new object[0], options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(new[] { this }, methodName, new[] { value }, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Messages.Send(Ancestors(), methodName, new object[0], options);
		}

		IEnumerable<GameObject> Ancestors()
		{
			for (Transform t = transform; t != null; t = t.parent)
				yield return t.gameObject;
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(Hierarchy().ToArray(), methodName, new object[0], options);
		}

		public NetworkView networkView
		{
			get { return GetComponent<NetworkView>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		static IEnumerable<GameObject> Live()
		{
			return Peer.Current == null ? Enumerable.Empty<GameObject>() : Peer.Current.SceneObjects.Where(go => go.activeFlag);
		}

		public static GameObject Find(string name)
		{
			if (name.StartsWith("/"))
				name = name.Substring(1);
			int slash = name.IndexOf('/');
			if (slash < 0)
				return Live().FirstOrDefault(go => go.name == name);
			string first = name.Substring(0, slash), rest = name.Substring(slash + 1);
			foreach (GameObject go in Live())
			{
				if (go.name != first)
					continue;
				Transform found = go.transform.Find(rest);
				if (found != null && found.gameObject.activeFlag)
					return found.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return Live().FirstOrDefault(go => go.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Live().Where(go => go.tag == tag).ToArray();
		}
	}
}
