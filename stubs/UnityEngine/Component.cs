// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Of MonoBehaviour's coroutine and Invoke members only these exist here; Unity also has
	/// StopCoroutine, IsInvoking and StartCoroutine by method name.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal bool awoken, enableSent, started;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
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
