// Stand-in for the Unity engine: Application (data folder, URLs, quitting, level loading) and Screen.
namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath => EngineHost.PersistentDataPath;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) => System.Console.WriteLine("[app] open URL " + url);
		public static void Quit() => EngineHost.QuitRequested = true;
		public static void LoadLevel(int index) => EngineHost.RequestLoad(index);
	}

	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}
}
