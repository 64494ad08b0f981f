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
			var dict = DeserializeJSONRequest (response);
			object data;
			if (dict != null && dict.TryGetValue ("data", out data) && data is List<object>)
				return (List<object>)data;
			return new List<object> ();
		}

		public static string GetPictureURL (string facebookID, int width, int height)
		{
			return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
		}
	}
}
