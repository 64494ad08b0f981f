// Stand-in for the Unity engine: Time, advanced by EngineHost.RunFrame by a fixed 1/60 s step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			deltaTime = time = 0;
			frameCount = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}
}
