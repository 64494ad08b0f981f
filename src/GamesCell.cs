/*
 * A more-games list cell that holds a link and an image; Open launches that link.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamesCell : MonoBehaviour {

	// Variables
	public string url;
	public RawImage image;

//Methods
// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	public void Open()
	{
		Application.OpenURL (url);
	}
}
