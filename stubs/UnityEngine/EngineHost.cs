// Stand-in for the Unity engine: the host's handle on the engine (not engine API): frames, scene loading, input,
// and the object lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) behind it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Unity's player loop is imitated only in part: each RunFrame sends Start and Update but
	/// neither FixedUpdate nor LateUpdate, and runs coroutines, invokes and Physics.Step after
	/// Update.
	/// </summary>
	public static class EngineHost
	{
		/// <summary>
		/// Every frame advances by exactly 1/60 s times Time.timeScale rather than by measured
		/// frame time as in Unity; at timeScale 0.5, deltaTime is 1/120 s.
		/// </summary>
		const float Step = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static Action<int> sceneLoader;
		static int deferDepth;   // > 0 while the scene loader or Instantiate builds objects: messages wait
		static int? pendingLoad;
		static readonly List<Object> pendingDestroy = new List<Object>();
		static string dataPath;

		public static bool QuitRequested { get; internal set; }
		public static int ExceptionCount;
		internal static event Action FrameTick;

		internal static string PersistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					// Unlike Unity's per-platform folder, the path comes from an environment
					// variable, or else a folder under the user profile, and is created on first
					// read.
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath))
						dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "stairs-game");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		public static void RegisterSceneLoader(Action<int> loader) { sceneLoader = loader; }

		// Destroys every object not kept by DontDestroyOnLoad, builds the scene with messages deferred,
		// then Awake and OnEnable for the new objects and OnLevelWasLoaded for all.
		public static void LoadScene(int index)
		{
			pendingLoad = null;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			deferDepth++;
			try { sceneLoader?.Invoke(index); }
			catch (Exception e) { LogException(e); }
			finally { deferDepth--; }
			var mbs = AllBehaviours();
			foreach (var mb in mbs)
				if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) { mb.awoken = true; MessageSender.Send(mb, "Awake"); }
			foreach (var mb in mbs) Wake(mb);
			FlushDestroys();
			foreach (var mb in AllBehaviours())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) MessageSender.Send(mb, "OnLevelWasLoaded", index, true);
		}

		internal static void RequestLoad(int index) { pendingLoad = index; }

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			foreach (var mb in AllBehaviours())
				if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; MessageSender.Send(mb, "Start"); }
			foreach (var mb in AllBehaviours())
				if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) MessageSender.Send(mb, "Update");
			Coroutines.Resume(false);
			Coroutines.RunInvokes();
			// Physics.Step runs once per frame, after Update and coroutines; Unity's physics runs
			// with FixedUpdate before Update, at a fixed rate that can give several steps or none
			// in a frame.
			Physics.Step();
			if (FrameTick != null)
				foreach (Action a in FrameTick.GetInvocationList())
					try { a(); } catch (Exception e) { LogException(e); }
			Coroutines.Resume(true);
			FlushDestroys();
			if (pendingLoad is int level) LoadScene(level);
		}

		public static void SetMouse(Vector3 position, bool down, bool up) => Input.SetMouse(position, down, up);
		public static void SetKeyUp(KeyCode key) => Input.SetKeyUp(key);

		public static void SendApplicationPause(bool paused)
		{
			foreach (var mb in AllBehaviours())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) MessageSender.Send(mb, "OnApplicationPause", paused, true);
		}

		public static List<T> FindAll<T>() where T : Component
		{
			var list = new List<T>();
			foreach (var go in objects)
				if (go.activeInHierarchy)
					foreach (var c in go.components) if (c is T t) list.Add(t);
			return list;
		}

		// Tests: a fresh engine and device.
		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear();
			pendingDestroy.Clear();
			pendingLoad = null;
			deferDepth = 0;
			sceneLoader = null;
			Coroutines.Clear();
			FrameTick = null;
			Physics.Clear();
			Time.Reset();
			Input.SetMouse(Vector3.zero, false, false);
			Input.NextFrame();
			QuitRequested = false;
			ExceptionCount = 0;
			dataPath = null;
			PlayerPrefs.Reload();
			OutsideServices.Reset();
		}

		internal static void LogError(string message) => Console.Error.WriteLine("[error] " + message);
		internal static void LogException(Exception e)
		{
			ExceptionCount++;
			Console.Error.WriteLine("[error] " + e);
		}

		// ---- lifecycle ----

		static List<MonoBehaviour> AllBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects)
				foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static List<MonoBehaviour> Subtree(GameObject go, List<MonoBehaviour> list = null)
		{
			list ??= new List<MonoBehaviour>();
			foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (var child in go.transform.children) Subtree(child.gameObject, list);
			return list;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; MessageSender.Send(mb, "Awake"); }
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enableSent = true; MessageSender.Send(mb, "OnEnable"); }
		}

		static void Disable(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb.enableSent) { mb.enableSent = false; MessageSender.Send(mb, "OnDisable"); }
		}

		internal static void Added(Component c)
		{
			if (deferDepth == 0 && c is MonoBehaviour mb) Wake(mb);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was) return;
			if (!now) foreach (var mb in Subtree(go)) Disable(mb);
			else if (deferDepth == 0) foreach (var mb in Subtree(go)) Wake(mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.enabled) { if (mb.enableSent) { mb.enableSent = false; MessageSender.Send(mb, "OnDisable"); } }
			else if (deferDepth == 0 && mb.awoken) Wake(mb);
		}

		internal static void BeginDefer() => deferDepth++;
		internal static void EndDefer() => deferDepth--;

		internal static void Destroy(Object obj)
		{
			if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		static void FlushDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var mbs = Subtree(go);
				if (go.activeInHierarchy) foreach (var mb in mbs) Disable(mb);
				foreach (var mb in mbs)
					if (mb.awoken && !mb.destroyed) MessageSender.Send(mb, "OnDestroy");
				MarkDestroyed(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is ignored silently here; Unity refuses it too but logs
				// an error.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					Coroutines.CancelInvoke(mb, null);
					if (mb.awoken) MessageSender.Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (var c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Coroutines.CancelInvoke(mb, null); }
			}
			foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
		}
	}
}
