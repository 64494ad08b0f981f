/*
 * Helpers for Facebook Graph replies: MiniJSON parsing into a dictionary, the "data" list of a
 * scores reply, and the relative Graph path to a profile picture.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace FBIntegration
{
	public static class Util
	{
		public static Dictionary<string, object> DeserializeJSONRequest (string response)
		{
			return Json.Deserialize (response) as Dictionary<string, object>;
		}

		public static List<object> DeserializeScores (string response)
		{
			return (List<object>)DeserializeJSONRequest (response) ["data"];
		}

		public static string GetPictureURL (string facebookID, int width, int height)
		{
			return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
		}
	}
}
