/*
 * Builds the more-games screen from the cached list that MoreGamesService writes. On start it
 * reports the scene to analytics and parses that list. For each entry whose id differs from
 * BUILD_ID, it clones the cell template under parent and gives the clone the entry's link and its
 * cached PNG image. The clones are kept in gamesList.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MoreGames : MonoBehaviour {

	// Constants
	public const string BUILD_ID = "com.ralvetro.tunnel";

	// Variables
	public GameObject parent;
	public GameObject cell;

	private List<GameObject> gamesList = new List<GameObject>();

	// Unity functions
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	void Start ()
	{
		AnalyticsService.Report(AnalyticsService.MORE_GAME_SCENE);
		ParseJSON(MoreGamesService.GetJSON(), delegate(bool success) {
		
		});
	}

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	private void ParseJSON(string jsonString, System.Action<bool> success)
	{
		JSONNode moreGames = JSON.Parse(jsonString); // Parse the jsonstring
		moreGames = moreGames["moreGames"];

		for (int i = 0; i < moreGames.Count; i++)
		{
			// Entries are arrays: index 1 holds the game id, index 2 the image name, and index 3,
			// read by GetURL, the link.
			string id = (string)moreGames[i][1];
			if(id != BUILD_ID)
			{
				CreateItem(MoreGamesService.GetURL(moreGames[i]), (string)moreGames[i][2]);
			}

			// The callback fires only after the last entry, so it never fires when the list is
			// empty.
			if (i == moreGames.Count - 1)
			{
				success(true);
			}
		}

	}

	private void CreateItem(string url, string imageName)
	{
		GameObject tmp = Instantiate(cell) as GameObject;
		tmp.transform.parent = parent.transform;
		tmp.transform.localPosition = Vector3.zero;
		tmp.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		tmp.GetComponent<GamesCell>().url = url;
		// The cache stores images with a .png suffix, so the suffix is added here before the
		// lookup.
		tmp.GetComponent<GamesCell>().image.texture = MoreGamesService.GetTexture(imageName + ".png");

		tmp.gameObject.SetActive(true);

		gamesList.Add(tmp);
	}

}
