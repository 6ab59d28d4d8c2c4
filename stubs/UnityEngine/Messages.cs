// Stand-in for the game engine (UnityEngine): Messages, calling script methods by name as the engine does; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Messages
	{
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> found = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> named = new Dictionary<(Type, string), List<MethodInfo>>();

		public static MethodInfo Find(Type t, string method, int argCount)
		{
			MethodInfo m;
			if (found.TryGetValue((t, method, argCount), out m))
				return m;
			for (Type c = t; c != null && m == null; c = c.BaseType)
				m = c.GetMethods(Methods).FirstOrDefault(x => x.Name == method && !x.IsGenericMethodDefinition && x.GetParameters().Length == argCount);
			found[(t, method, argCount)] = m;
			return m;
		}

		static MethodInfo Choose(Type t, string method, object[] args)
		{
			List<MethodInfo> candidates;
			if (!named.TryGetValue((t, method), out candidates))
			{
				candidates = new List<MethodInfo>();
				for (Type c = t; c != null; c = c.BaseType)
					candidates.AddRange(c.GetMethods(Methods).Where(m => m.Name == method && !m.IsGenericMethodDefinition));
				named[(t, method)] = candidates;
			}
			foreach (MethodInfo m in candidates)
				if (Fits(m.GetParameters(), args))
					return m;
			return args.Length == 1 ? candidates.FirstOrDefault(m => m.GetParameters().Length == 0) : null;
		}

		static bool Fits(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length)
				return false;
			for (int i = 0; i < args.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				if (args[i] == null ? p.IsValueType && Nullable.GetUnderlyingType(p) == null : !p.IsInstanceOfType(args[i]))
					return false;
			}
			return true;
		}

		public static bool Call(object target, string method, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = Choose(target.GetType(), method, args);
			if (m == null)
				return false;
			Invoke(target, m, m.GetParameters().Length == 0 ? new object[0] : args);
			return true;
		}

		public static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(target, m.Name, e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Report(target, m.Name, e);
			}
			return null;
		}

		internal static bool Step(object target, IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				string name = routine.GetType().Name;
				int open = name.IndexOf('<'), close = name.IndexOf('>');
				Report(target, open >= 0 && close > open ? name.Substring(open + 1, close - open - 1) : name, e);
				return false;
			}
		}

		static void Report(object target, string method, Exception e)
		{
			string text = "error: " + e.Message + " (" + e.GetType().Name + ") in " + target.GetType().Name + "." + method;
			Peer peer = (target as Component)?.gameObject?.peer ?? Peer.Current;
			if (peer != null)
				peer.Log(text);
			else
				Console.WriteLine(text);
		}

		internal static void Send(IEnumerable<GameObject> objects, string method, object[] args, SendMessageOptions options)
		{
			bool received = false;
			GameObject first = null;
			foreach (GameObject go in objects)
			{
				first = first ?? go;
				// Only destroyed objects are skipped, so inactive objects still get the call,
				// whereas Unity sends no messages to inactive objects.
				if (go.IsDestroyed)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.IsDestroyed && Call(c, method, args))
						received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!" + (first != null ? " (" + first.name + ")" : ""));
		}
	}
}
