using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;


#if UNITY_IOS
#endif

/**
 *  Handles all game services that are not related to billing
 */
public class GameServices : MonoBehaviour {
	private static GameServices Instance;

	/**
	 * Singleton
	 */
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(transform.gameObject); 
		}
		else
		{
			Destroy(transform.gameObject);
		}
	}
}
