// Stand-in for the Unity engine: the serializer's part (default values of serialized fields) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A serialized field holding something Unity's serializer does not store, such as a Dictionary
	/// or an instance of a class without [Serializable], is copied by CopyValue as the same
	/// reference, so clone and original share it; Unity instead leaves such a field as the clone's
	/// own constructor set it.
	/// </summary>
	internal static class Serialization
	{
		internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

		// Serialized fields of the game's own classes (stand-in classes initialize their own fields).
		internal static IEnumerable<FieldInfo> GameFields(Type type)
		{
			for (var t = type; t != null && t.Assembly != engine; t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsSerializableClass(Type t) =>
			t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

		// Null serialized fields get what the engine's serializer gives them.
		internal static void FillDefaults(object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in GameFields(o.GetType()))
			{
				// A null string field stays null here, while Unity's serializer gives it an empty
				// string.
				if (f.GetValue(o) != null) continue;
				var ft = f.FieldType;
				object v = null;
				if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (IsSerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					v = Activator.CreateInstance(ft);
					FillDefaults(v, depth + 1);
				}
				if (v != null) f.SetValue(o, v);
			}
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static object ShallowCopy(object o) => memberwiseClone.Invoke(o, null);

		// Fields copied by Instantiate: the game's serialized ones, and all of a stand-in's own.
		internal static void CopyFields(object from, object to, Type stopAt, Dictionary<object, object> map, int depth)
		{
			for (var t = from.GetType(); t != null && t != stopAt && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (t.Assembly == engine || IsSerialized(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		// References into the cloned hierarchy point at the clones; lists, arrays and serializable classes are copied.
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return v;
			if (v is Array a && a.Rank == 1)
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) nl.Add(CopyValue(item, map, depth + 1));
				return nl;
			}
			if (IsSerializableClass(t))
			{
				var c = ShallowCopy(v);
				CopyFields(v, c, null, map, depth + 1);
				return c;
			}
			return v;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Other objects are copied memberwise, so their reference-type fields stay shared
				// with the original, unlike Unity, which clones their serialized data.
				var copy = (Object)Serialization.ShallowCopy(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			EngineHost.BeginDefer();
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
				clone.name = source.name + "(Clone)";
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component c && !(c is Transform))
					{
						Serialization.CopyFields(c, pair.Value, typeof(MonoBehaviour), map, 0);
						if (c is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
					}
			}
			finally { EngineHost.EndDefer(); }
			EngineHost.ActiveChanged(clone, false);
			return original is Component oc ? (Object)map[oc] : clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
			go.SetActive(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform sr && t is RectTransform tr) { tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.sizeDelta = sr.sizeDelta; }
			if (parent != null) t.SetParent(parent, false);
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}
	}
}
