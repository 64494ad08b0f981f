// Stand-in for the Unity engine: messages sent to scripts by name (public or private, with or without their parameter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class MessageSender
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (cache.TryGetValue((type, name, withArg), out var found)) return found;
			MethodInfo best = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.IsGenericMethodDefinition) continue;
					if (best == null || n == (withArg ? 1 : 0)) best = m;
				}
			return cache[(type, name, withArg)] = best;
		}

		internal static bool Send(MonoBehaviour mb, string name) => Send(mb, name, null, false);

		// Calls the method if the script has it; false if it has none. Exceptions are logged, as the engine does.
		internal static bool Send(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			var m = Find(mb.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException ?? e); }
			catch (Exception e) { EngineHost.LogException(e); }
			return true;
		}
	}
}
