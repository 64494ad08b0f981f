/*
 * Keeps a local cache of the more-games list and its images under the persistent data folder. On
 * the first run it copies the bundled list and images from Resources. On later runs it downloads
 * the list, and only if it differs from the cached copy does it download every image. Save then
 * writes the images and games.json, sets the first-run flag and destroys this object; a failed
 * step destroys the object without writing. The static GetJSON and GetTexture read this cache and
 * need path to be set by Awake first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

public class MoreGamesService : MonoBehaviour {
	
	//constants
	private const string IS_FIRST_TIME = "FirstTimeMoreGames";

	//variables
	private string json = string.Empty;

	/// <summary>
	/// Parallel lists: entry i of the byte list belongs to entry i of the name list, and Save walks
	/// them together.
	/// </summary>
	private List<byte[]> imageByteList = new List<byte[]>();
	private List<string> imageNameList = new List<string>();

	/// <summary>
	/// Static so that the static readers can use it; it stays unset until an instance has run
	/// Awake.
	/// </summary>
	static string path;

	//methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	void Awake()
	{
		InitPath();
	}

	void Start()
	{
		UpdateJSON();
	}

	private void UpdateJSON()
	{
		if(IsFirstTimeUserOpened())
		{
			GetJSONFromResources(delegate(bool isDone) {
				if(isDone) {
					GetImagesFromResources(delegate(bool isUpdated) {
						Save();
					});
				} else {
					Destroy(this.gameObject);
				}
			});
		}
		else
		{
			GetJSONFromRemote(delegate(bool isDone) {
				if(isDone) {

					GetImagesFromRemote(delegate(bool isUpdated) {
						if(isUpdated) {
							Save();
						} else {
							Destroy(this.gameObject);
						}
					});

				} else {
					Destroy(this.gameObject);
				}
			});
		}
	}

	public static string GetJSON ()
	{
		return File.ReadAllText(path + "_MoreGames/games.json");
	}

	private void GetJSONFromResources(System.Action<bool> isDone) {
		try {
			// Calling ToString on the loaded TextAsset yields the file's text.
			json = Resources.Load("_MoreGames/games").ToString();
			isDone(true);
		} catch {
		}
	}

	private void GetImagesFromResources(System.Action<bool> isUpdated) {
		JSONNode moreGames = JSON.Parse(json);
		moreGames = moreGames["moreGames"];

		int imageProgress = 0;
		for (int i=0; i < moreGames.Count; i++) {

			GetTextureFromResources((string)moreGames[i][2], delegate(bool done) {

				imageProgress++;
				// Each texture loads synchronously, so the count is reached inside the loop; with
				// zero entries isUpdated is never called.
				if (imageProgress == moreGames.Count)
				{
					isUpdated(true);
				}
			});
		}
	}

	private void GetTextureFromResources(string imageName, System.Action<bool> done) {

		Texture2D tex = (Texture2D)Resources.Load("_MoreGames/_ActiveDir/" + imageName);
		byte[] bytes = tex.EncodeToPNG();
		imageByteList.Add(bytes);
		imageNameList.Add(imageName);	
		done(true);
	}

	private void GetJSONFromRemote(System.Action<bool> isDone)
	{
		StartCoroutine(GettingJSONFromRemote(delegate(string jsonData) {
			if(jsonData != string.Empty)
			{
				json = jsonData;
				// The result is true only when the downloaded list differs from the cached
				// games.json, so an unchanged list skips the image downloads.
				isDone(IsAlreadyUpdated() == false ? true : false);
			}
			else
			{
				isDone(false);
			}
		}));
	}

	private IEnumerator GettingJSONFromRemote(System.Action<string> jsonData)
	{
		WWW www = new WWW(APIUrl.MORE_GAMES_URL);
		www.threadPriority = ThreadPriority.Low;

		yield return www;
		
		if (www.error == null)
		{
			jsonData(www.text);
		}
		else
		{
			jsonData(string.Empty);
		}
	}

	private bool IsAlreadyUpdated()
	{
		string jsonWhole = string.Empty;
		// With no cache folder, jsonWhole stays empty and no downloaded list matches it; an
		// unreadable file also counts as not updated.
		if(Directory.Exists(path + "_MoreGames/")) {
			try {
				jsonWhole = File.ReadAllText(path + "_MoreGames/games.json");
			} catch {
				return false;
			}
		}

		return jsonWhole.Equals(json);
	}

	private void GetImagesFromRemote(System.Action<bool> isUpdated)
	{
		StartCoroutine(DownloadImage(JSON.Parse(json)["moreGames"], delegate(bool isDone) {
			isUpdated(isDone);
		}));
	}

	private IEnumerator DownloadImage (JSONNode jsonNode, System.Action<bool> isDone)
	{	
		int i = 0;
		bool isCompleted = true;
		// Images download one at a time, and the loop stops at the first error and reports false;
		// images fetched before the error stay in the lists, but Save is not reached.
		while ( i < jsonNode.Count) {

			string imageName = (string)jsonNode[i][2];
			WWW www = new WWW(APIUrl.MORE_GAMES_IMAGE_URL + imageName + ".png");
			www.threadPriority = ThreadPriority.Low;
			
			yield return www;
			
			if (www.error == null)
			{
				imageByteList.Add(www.bytes);
				imageNameList.Add(imageName);
			}
			else
			{
				isCompleted = false;
				break;
			}

			i++;
			yield return null;
		}

		if (isCompleted)
		{
			isDone(true);
		}
		else
		{
			isDone(false);
		}
	}
	
	private void Save()
	{
		for (int i = 0; i < imageByteList.Count; i++)
		{
			Save(imageByteList[i], imageNameList[i]);
		}
		
		// games.json is written after all the images, and the first-run flag is set only once both
		// writes have returned.
		Save("games.json", json);
		SetFlagToFirstTimeUserOpened();

		Destroy(this.gameObject);
	}

	private void Save(byte[] bytes, string fileName)
	{
		if (!Directory.Exists(path + "_MoreGames/"))
		{
			Directory.CreateDirectory(path + "_MoreGames");
			Directory.CreateDirectory(path + "_MoreGames/_ActiveDir");
		}
		else if(!Directory.Exists(path + "_MoreGames/_ActiveDir/"))
		{
			Directory.CreateDirectory(path + "_MoreGames/_ActiveDir");
		}
		// The .png suffix is added here, so GetTexture callers must append .png themselves.
		string filePath = path + "_MoreGames/_ActiveDir/" + fileName + ".png";
		if (!IsInsideFolder(filePath, path + "_MoreGames/_ActiveDir/"))
		{
			return;
		}
		File.WriteAllBytes(filePath, bytes);
	}

	private static bool IsInsideFolder(string filePath, string folder)
	{
		// Both paths are made absolute, so a name with ../ segments that resolves outside the
		// folder fails the prefix test and nothing is written.
		string fullPath = Path.GetFullPath(filePath);
		string fullFolder = Path.GetFullPath(folder);
		// The trailing separator stops a sibling folder such as _ActiveDir2 from passing a prefix
		// test against _ActiveDir.
		if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			fullFolder += Path.DirectorySeparatorChar;
		}
		return fullPath.StartsWith(fullFolder, System.StringComparison.Ordinal);
	}

	private void Save(string fileName, string contents)
	{
		if (!Directory.Exists(path + "_MoreGames"))
		{
			Directory.CreateDirectory(path + "_MoreGames");
		}
		File.WriteAllText(path + "_MoreGames/" + fileName, contents);
	}

	//Check
	private bool IsFirstTimeUserOpened()
	{
		// GetInt returns 0 for a missing key, so a fresh install counts as the first run until
		// Save stores 1.
		return PlayerPrefs.GetInt(IS_FIRST_TIME) == 0;
	}

	private void SetFlagToFirstTimeUserOpened()
	{
		PlayerPrefs.SetInt(IS_FIRST_TIME, 1);
	}

	public static string GetURL (JSONNode jsonNode)
	{
		return (string)jsonNode[3];
	}

	public static Texture2D GetTexture (string imageName)
	{
		string filePath = path + "_MoreGames/_ActiveDir/" + imageName;
		if (!IsInsideFolder(filePath, path + "_MoreGames/_ActiveDir/"))
		{
			// A name that resolves outside the cache folder gets a blank 1x1 texture and no file
			// is read.
			return new Texture2D(1, 1);
		}
		byte[] bytes = File.ReadAllBytes(filePath);
		Texture2D tex = new Texture2D(1, 1);
		tex.LoadImage(bytes);
		return tex;
	}

	public void InitPath()
	{
		path = Application.persistentDataPath + "/";
	}
}
