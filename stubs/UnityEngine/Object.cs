// Stand-in for the game engine (UnityEngine): Object (identity, liveness, Destroy, Instantiate, finding); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		string objectName = "";
		public bool IsDestroyed;

		/// <summary>
		/// Reading or writing name on a destroyed object still works here, whereas Unity throws
		/// MissingReferenceException.
		/// </summary>
		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && IsDestroyed);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool Gone(Object o)
		{
			return ReferenceEquals(o, null) || o.IsDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (Gone(a) || Gone(b))
				return Gone(a) && Gone(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !Gone(o);
		}

		internal GameObject OwnerObject
		{
			get { return this is GameObject go ? go : (this as Component)?.gameObject; }
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (Gone(obj))
				return;
			Peer peer = obj.OwnerObject?.peer ?? Peer.Current;
			// With no peer the object is destroyed at once and t is ignored, while Unity always
			// defers destruction to the end of the frame or until t seconds have passed.
			if (peer == null)
				Peer.DestroyNow(null, obj);
			else
				peer.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!Gone(obj))
				Peer.DestroyNow(obj.OwnerObject?.peer, obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target?.OwnerObject;
			if (go != null)
				go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			Peer peer = Peer.Current;
			if (peer == null)
				return new Object[0];
			List<Object> found = new List<Object>();
			foreach (GameObject go in peer.SceneObjects)
			{
				if (!go.active)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (!c.IsDestroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
		{
			return Clone(original, position, rotation, beforeAwake);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation, null);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake)
		{
			if (Gone(original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original.OwnerObject;
			if (source == null)
			{
				// An object that belongs to no GameObject gets only a shallow copy here, so its
				// arrays, lists and other references stay shared with the original; Unity copies
				// its serialized data instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			Vector3 worldPosition = position ?? source.transform.position;
			Quaternion worldRotation = rotation ?? source.transform.rotation;
			Vector3 worldScale = source.transform.lossyScale;
			GameObject root = CopyObjects(source, null, map, made);
			root.name = source.name + "(Clone)";
			root.transform.localScale = worldScale;
			root.transform.localPosition = worldPosition;
			root.transform.localRotation = worldRotation;
			Dictionary<object, object> memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				if (pair.Key is MonoBehaviour)
					CopyScriptFields(pair.Key, pair.Value, map, memo);
				else if (pair.Key is Component && !(pair.Key is Transform))
					RemapFields(pair.Value, typeof(Component), map, memo);
			}
			beforeAwake?.Invoke(root);
			Peer peer = root.peer;
			// Scripts on every copied object get Awake here, inactive objects included, and none
			// get it from this call while the peer's BuildingLevel is set; Unity holds back Awake
			// on inactive objects until they are activated.
			if (peer == null || !peer.BuildingLevel)
				foreach (GameObject go in made)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour script)
							Peer.AwakeScript(script);
			return map.TryGetValue(original, out object result) ? (Object)result : root;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject copy = new GameObject(source.name);
			made.Add(copy);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeFlag = source.activeFlag;
			Transform from = source.transform, to = copy.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (parent != null)
				to.AttachTo(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.IsDestroyed)
					continue;
				Component made1;
				if (c is MonoBehaviour)
					made1 = (Component)Activator.CreateInstance(c.GetType(), true);
				else
				{
					made1 = (Component)c.MemberwiseClone();
					made1.instanceId = ++nextId;
				}
				map[c] = made1;
				copy.Attach(made1);
			}
			foreach (Transform child in from.children.ToArray())
				if (!child.IsDestroyed)
					CopyObjects(child.gameObject, to, map, made);
			return copy;
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static IEnumerable<FieldInfo> FieldsBelow(Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsLiteral)
						yield return f;
		}

		static void CopyScriptFields(object from, object to, Dictionary<object, object> map, Dictionary<object, object> memo)
		{
			((Behaviour)to).enabled = ((Behaviour)from).enabled;
			foreach (FieldInfo f in FieldsBelow(from.GetType(), typeof(MonoBehaviour)))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
					continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					continue;
				if (!Serializable(f.FieldType))
					continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, memo, true));
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t == typeof(Peer))
				return false;
			return t.Assembly == typeof(Object).Assembly || UserSerializable(t);
		}

		static bool UserSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static void RemapFields(object target, Type stop, Dictionary<object, object> map, Dictionary<object, object> memo)
		{
			foreach (FieldInfo f in FieldsBelow(target.GetType(), stop))
			{
				object value = f.GetValue(target);
				if (value == null || value.GetType().IsPrimitive || value is string || value is Enum)
					continue;
				object copy = CopyValue(value, map, memo, false);
				if (!ReferenceEquals(copy, value) || copy.GetType().IsValueType)
					f.SetValue(target, copy);
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map, Dictionary<object, object> memo, bool serialised)
		{
			if (value == null)
				return null;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || value is Peer || value is Type)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : value;
			if (memo.TryGetValue(value, out object done))
				return done;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				memo[value] = copy;
				if (array.Rank == 1)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i), map, memo, serialised), i);
				return copy;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				if (serialised && t.GetGenericTypeDefinition() != typeof(List<>))
					return value;
				object copy = Activator.CreateInstance(t);
				memo[value] = copy;
				if (value is IList list)
					foreach (object item in list)
						((IList)copy).Add(CopyValue(item, map, memo, serialised));
				else
					foreach (DictionaryEntry entry in (IDictionary)value)
						((IDictionary)copy).Add(CopyValue(entry.Key, map, memo, serialised), CopyValue(entry.Value, map, memo, serialised));
				return copy;
			}
			if (t.IsValueType || t.Assembly == typeof(Object).Assembly || (serialised && UserSerializable(t)))
			{
				object copy = memberwiseClone.Invoke(value, null);
				if (!t.IsValueType)
					memo[value] = copy;
				RemapFields(copy, null, map, memo);
				return copy;
			}
			return value;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
