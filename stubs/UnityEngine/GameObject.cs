// Stand-in for the Unity engine: GameObject (components, active state, tag, layer, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Any string can be assigned to tag here, unlike Unity, which throws for a tag that is not
	/// defined in the project.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active || destroyed) return;
			bool was = activeInHierarchy;
			active = value;
			EngineHost.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(transform)) transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Serialization.FillDefaults(c);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }

		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var go in EngineHost.objects)
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					received |= MessageSender.Send(mb, methodName, value, true);
			if (!received) EngineHost.LogError($"SendMessage {methodName} has no receiver!");
		}
	}
}
