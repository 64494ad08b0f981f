// Stand-in for the Unity engine: Object, the base of every engine object (the engine's null, Destroy, Instantiate, Find).
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) => EngineHost.Destroy(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			// This sets keep on the object's GameObject even when it has a parent, whereas Unity
			// applies DontDestroyOnLoad only to root GameObjects.
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
		public static Object Instantiate(Object original) => Cloner.Instantiate(original);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in EngineHost.objects)
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}
}
