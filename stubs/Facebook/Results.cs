// Stand-in for the Facebook SDK (Facebook.Unity): the result types handed to callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND, ASKFOR, TURN }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface IAppLinkResult : IResult { string Url { get; } }

    // One result class for every call: an answer (a JSON object), a texture, an error or a cancel.
    internal class FBResult : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult, IAppLinkResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public Texture2D Texture { get; private set; }
        public string Url { get; private set; }

        public FBResult(Dictionary<string, object> answer, Texture2D texture = null, string url = null)
        {
            ResultDictionary = answer;
            RawResult = MiniJSON.Json.Serialize(answer);
            Texture = texture;
            Url = url;
        }

        public static FBResult Failed(string error) =>
            new FBResult(new Dictionary<string, object> { ["error"] = error }) { Error = error };

        public static FBResult Cancel() =>
            new FBResult(new Dictionary<string, object> { ["cancelled"] = true }) { Cancelled = true };
    }
}
