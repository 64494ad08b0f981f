// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal bool awoken, enableSent, started;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName, null);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
		public void StopAllCoroutines() => Coroutines.StopAll(this);
		public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Coroutines.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
	}
}
