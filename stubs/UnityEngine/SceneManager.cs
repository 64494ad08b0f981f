// Stand-in for the Unity engine: SceneManager; the load happens at the end of the frame through EngineHost's loader.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex);
	}
}
