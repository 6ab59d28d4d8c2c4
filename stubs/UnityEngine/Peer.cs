// Stand-in for the game engine (UnityEngine): Peer, one player's engine (scene, stepping, levels, prefabs, input, log); not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Peer
	{
		public static Peer Current;
		public static readonly List<Peer> All = new List<Peer>();
		public static double NetworkTime;
		/// <summary>
		/// Each Step advances Time by this fixed amount and calls FixedUpdate and Update once each,
		/// unlike Unity, where frame time varies and FixedUpdate can run zero or several times in
		/// one frame.
		/// </summary>
		public const float DeltaTime = 0.02f;
		public static Action<Peer, string> Output = (peer, text) => Console.WriteLine("[" + peer.Name + "] " + text);
		public static readonly Dictionary<int, Action> LevelBuilders = new Dictionary<int, Action>();
		public string Name;
		public float Time;
		public int LoadedLevel = -1;
		public bool BuildingLevel;
		public readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
		internal int StepCount;

		public readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		public Vector3 MousePosition;
		public bool MouseButton0;
		public Vector2? PendingClick;
		public int ScreenWidth = 1280, ScreenHeight = 1024;
		public bool ShowCursor = true, LockCursor;

		readonly List<GameObject> objects = new List<GameObject>();
		readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		readonly List<Invocation> invokes = new List<Invocation>();
		readonly List<Coroutine> coroutines = new List<Coroutine>();
		readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		int? pendingLevel;
		const float Epsilon = 0.0001f;

		class Invocation
		{
			public MonoBehaviour script;
			public string method;
			public float due;
		}

		partial void NetworkReceive();
		partial void PhysicsStep();
		partial void NetworkSerialize();
		partial void GuiStep();
		partial void ObjectRemoved(GameObject go);

		public Peer(string name)
		{
			Name = name;
			All.Add(this);
		}

		public void Log(string text)
		{
			Output(this, text);
		}

		internal static void LogCurrent(string text)
		{
			if (Current != null)
				Current.Log(text);
			else
				Console.WriteLine(text);
		}

		public T Run<T>(Func<T> f)
		{
			Peer previous = Current;
			Current = this;
			try
			{
				return f();
			}
			finally
			{
				Current = previous;
			}
		}

		public void Run(Action a)
		{
			Run(() =>
			{
				a();
				return 0;
			});
		}

		public IEnumerable<GameObject> SceneObjects
		{
			get { return objects.Where(go => !go.IsDestroyed).ToArray(); }
		}

		public IEnumerable<MonoBehaviour> ActiveScripts
		{
			get { return scripts.Where(IsActive).ToArray(); }
		}

		static bool IsActive(MonoBehaviour s)
		{
			return !s.IsDestroyed && s.enabled && s.gameObject.active;
		}

		public void SendToAll(string method, params object[] args)
		{
			Run(() =>
			{
				foreach (MonoBehaviour s in ActiveScripts)
					if (!s.IsDestroyed)
						Messages.Call(s, method, args);
			});
		}

		internal void AddObject(GameObject go)
		{
			objects.Add(go);
		}

		internal void AddScript(MonoBehaviour script)
		{
			scripts.Add(script);
		}

		public GameObject RegisterPrefab(GameObject root)
		{
			root.transform.parent = null;
			foreach (GameObject go in root.Hierarchy().ToArray())
			{
				go.isPrefab = true;
				objects.Remove(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour s)
					{
						scripts.Remove(s);
						Forget(s);
					}
				ObjectRemoved(go);
			}
			Prefabs[root.name] = root;
			return root;
		}

		public static void StepAll()
		{
			NetworkTime += DeltaTime;
			foreach (Peer peer in All.ToArray())
				peer.Step();
		}

		public void Step()
		{
			Run(() =>
			{
				NetworkReceive();
				foreach (MonoBehaviour s in scripts.ToArray())
					if (!s.awoken)
						AwakeScript(s);
				foreach (MonoBehaviour s in scripts.ToArray())
					if (!s.started && IsActive(s) && s.awoken)
					{
						s.started = true;
						CallStart(s);
					}
				CallAll("FixedUpdate");
				PhysicsStep();
				CallAll("Update");
				RunInvokes();
				RunCoroutines();
				CallAll("LateUpdate");
				NetworkSerialize();
				GuiStep();
				RunDestroys();
				if (pendingLevel.HasValue)
				{
					int level = pendingLevel.Value;
					pendingLevel = null;
					LoadLevel(level);
				}
				PendingClick = null;
				MouseButton0 = false;
				// Pressed keys, the mouse button and a pending click are cleared at the end of
				// every step, so a key given to PressKey counts as held for one step only, unlike
				// Unity, where a key stays down until it is released.
				keys.Clear();
				StepCount++;
				Time += DeltaTime;
			});
		}

		void CallAll(string method)
		{
			foreach (MonoBehaviour s in scripts.ToArray())
				if (s.started && IsActive(s))
				{
					var m = Messages.Find(s.GetType(), method, 0);
					if (m != null)
						Messages.Invoke(s, m, new object[0]);
				}
		}

		static void CallStart(MonoBehaviour s)
		{
			var m = Messages.Find(s.GetType(), "Start", 0);
			if (m != null && Messages.Invoke(s, m, new object[0]) is System.Collections.IEnumerator routine)
				s.StartCoroutine(routine);
		}

		internal static void AwakeScript(MonoBehaviour s)
		{
			if (s.awoken || s.IsDestroyed || s.gameObject == null || !s.gameObject.active || s.gameObject.isPrefab)
				return;
			s.awoken = true;
			var m = Messages.Find(s.GetType(), "Awake", 0);
			if (m != null)
				Messages.Invoke(s, m, new object[0]);
		}

		public void LoadLevel(int index)
		{
			Action builder;
			if (!LevelBuilders.TryGetValue(index, out builder))
			{
				Log("error: Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Run(() =>
			{
				foreach (GameObject go in SceneObjects)
				{
					if (go.IsDestroyed || Kept(go))
						continue;
					Transform keptChild = go.transform.children.FirstOrDefault(c => Kept(c.gameObject));
					while (keptChild != null)
					{
						keptChild.parent = null;
						keptChild = go.transform.children.FirstOrDefault(c => Kept(c.gameObject));
					}
					DestroyNow(this, go);
				}
				destroys.RemoveAll(d => d.Key.IsDestroyed);
				LoadedLevel = index;
				BuildingLevel = true;
				try
				{
					builder();
				}
				finally
				{
					BuildingLevel = false;
				}
				foreach (MonoBehaviour s in scripts.ToArray())
					AwakeScript(s);
				foreach (MonoBehaviour s in scripts.ToArray())
					if (!s.IsDestroyed && s.gameObject.active)
						Messages.Call(s, "OnLevelWasLoaded", new object[] { index });
			});
		}

		static bool Kept(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.keepOnLoad)
					return true;
			return false;
		}

		internal void QueueLevel(int index)
		{
			pendingLevel = index;
		}

		internal void QueueDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time + delay));
		}

		void RunDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time + Epsilon)
				{
					destroys.Remove(d);
					if (!d.Key.IsDestroyed)
						DestroyNow(this, d.Key);
				}
		}

		internal static void DestroyNow(Peer peer, Object obj)
		{
			if (obj is GameObject go)
			{
				go.transform.AttachTo(null);
				foreach (GameObject part in go.Hierarchy().ToArray())
				{
					part.IsDestroyed = true;
					foreach (Component c in part.components)
						RemoveComponent(peer, c);
					peer?.objects.Remove(part);
					peer?.ObjectRemoved(part);
				}
			}
			else if (obj is Transform)
				LogCurrent("error: Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				RemoveComponent(peer, c);
				c.gameObject?.components.Remove(c);
			}
			else
				obj.IsDestroyed = true;
		}

		static void RemoveComponent(Peer peer, Component c)
		{
			c.IsDestroyed = true;
			if (c is MonoBehaviour s && peer != null)
			{
				peer.scripts.Remove(s);
				peer.Forget(s);
			}
		}

		void Forget(MonoBehaviour s)
		{
			invokes.RemoveAll(i => i.script == s);
			StopCoroutines(s);
		}

		internal void AddInvoke(MonoBehaviour script, string method, float delay)
		{
			invokes.Add(new Invocation { script = script, method = method, due = Time + delay });
		}

		void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > Time + Epsilon || !invokes.Remove(i))
					continue;
				if (i.script.IsDestroyed)
					continue;
				var m = Messages.Find(i.script.GetType(), i.method, 0);
				if (m == null)
					Log("error: Trying to Invoke method: " + i.script.GetType().Name + "." + i.method + " couldn't be called.");
				else
					Messages.Invoke(i.script, m, new object[0]);
			}
		}

		internal void StartCoroutine(Coroutine c)
		{
			coroutines.Add(c);
			c.Advance();
			if (c.done)
				coroutines.Remove(c);
		}

		internal void StopCoroutines(MonoBehaviour s)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == s)
					c.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		internal void StopCoroutines(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour s)
					StopCoroutines(s);
		}

		void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.waitingFor != null || c.resumeStep > StepCount || c.resumeAt > Time + Epsilon)
					continue;
				if (c.owner.IsDestroyed)
					c.done = true;
				else
					c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		public void PressKey(KeyCode key)
		{
			keys.Add(key);
		}

		internal bool KeyHeld(KeyCode key)
		{
			return keys.Contains(key);
		}

		internal float Axis(string name)
		{
			float value;
			return Axes.TryGetValue(name, out value) ? value : 0f;
		}

		public void Click(float x, float y)
		{
			MousePosition = new Vector3(x, ScreenHeight - y, 0f);
			MouseButton0 = true;
			PendingClick = new Vector2(x, y);
		}
	}
}
