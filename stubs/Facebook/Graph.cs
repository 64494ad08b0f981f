// Stand-in for the Facebook Graph server: an in-memory Graph seeded from graph.json (embedded in Stubs.dll)
// that answers the Graph queries a game sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    internal class Graph
    {
        public readonly string Me;
        readonly Dictionary<string, object> users;
        readonly List<object> friends;
        readonly List<object> invitableFriends;
        readonly List<object> requests;

        /// <summary>
        /// Each Graph reads the embedded seed again, so a new one starts from the same data, and
        /// posted scores or deleted requests last only as long as this object, unlike the Graph
        /// server, which keeps them.
        /// </summary>
        public Graph()
        {
            using (Stream stream = typeof(Graph).Assembly.GetManifestResourceStream("Facebook.graph.json"))
            using (var reader = new StreamReader(stream))
            {
                var seed = (Dictionary<string, object>)MiniJSON.Json.Deserialize(reader.ReadToEnd());
                Me = (string)seed["me"];
                users = (Dictionary<string, object>)seed["users"];
                friends = (List<object>)seed["friends"];
                invitableFriends = (List<object>)seed["invitable_friends"];
                requests = (List<object>)seed["apprequests"];
            }
        }

        Dictionary<string, object> User(string id) => users.TryGetValue(id, out object user) ? (Dictionary<string, object>)user : null;

        public string Name(string id) => (string)(User(id) ?? invitableFriends.Cast<Dictionary<string, object>>()
            .FirstOrDefault(f => (string)f["id"] == id))?["name"] ?? id;

        public IEnumerable<string> Friends => friends.Cast<string>();
        public IEnumerable<string> InvitableFriends => invitableFriends.Select(f => (string)((Dictionary<string, object>)f)["id"]);

        Dictionary<string, object> UserRef(string id) => new Dictionary<string, object> { ["id"] = id, ["name"] = Name(id) };

        Dictionary<string, object> Profile(string id)
        {
            var profile = new Dictionary<string, object> { ["id"] = id };
            foreach (var pair in User(id))
                if (pair.Key != "score") profile[pair.Key] = pair.Value;
            return profile;
        }

        Dictionary<string, object> Score(string id) =>
            new Dictionary<string, object> { ["score"] = User(id)["score"], ["user"] = UserRef(id) };

        Dictionary<string, object> Request(Dictionary<string, object> stored)
        {
            var request = new Dictionary<string, object>(stored);
            request["from"] = UserRef((string)stored["from"]);
            request["to"] = UserRef((string)stored["to"]);
            return request;
        }

        Dictionary<string, object> FindRequest(string id) =>
            requests.Cast<Dictionary<string, object>>().FirstOrDefault(r => (string)r["id"] == id);

        static Dictionary<string, object> Data(IEnumerable<Dictionary<string, object>> items) =>
            new Dictionary<string, object> { ["data"] = items.Cast<object>().ToList() };

        static Dictionary<string, object> Success() => new Dictionary<string, object> { ["success"] = true };

        // Keeps the asked fields (and the id); without a fields parameter, id and name.
        static Dictionary<string, object> Fields(Dictionary<string, object> node, Dictionary<string, string> query)
        {
            string[] asked = query.TryGetValue("fields", out string fields) ? fields.Split(',') : new[] { "id", "name" };
            return node.Where(p => p.Key == "id" || asked.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
        }

        // Answers one query. Returns the error text, or null with the answer (or the picture) set.
        public string Answer(string query, HttpMethod method, IDictionary<string, string> form,
            out Dictionary<string, object> answer, out Texture2D picture)
        {
            answer = null;
            picture = null;
            string[] parts = query.Split(new[] { '?' }, 2);
            var args = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    if (kv.Length == 2) args[kv[0]] = Uri.UnescapeDataString(kv[1]);
                }
            string[] path = parts[0].Trim('/').Split('/').Select(p => p == "me" ? Me : p).ToArray();
            string node = path[0];
            string edge = path.Length > 1 ? path[1] : null;

            if (edge == null && User(node) != null && method == HttpMethod.GET)
                answer = Fields(Profile(node), args);
            else if (edge == null && FindRequest(node) != null)
            {
                if (method == HttpMethod.DELETE)
                {
                    requests.Remove(FindRequest(node));
                    answer = Success();
                }
                else
                    answer = Fields(Request(FindRequest(node)), args);
            }
            else if (node == "app" && edge == "scores" && method == HttpMethod.GET)
                answer = Data(new[] { Me }.Concat(Friends).Where(id => User(id)?.ContainsKey("score") == true)
                    .OrderByDescending(id => Convert.ToInt64(User(id)["score"])).Select(Score));
            else if (User(node) == null || path.Length != 2)
                return "(#803) Some of the aliases you requested do not exist: " + parts[0];
            else if (edge == "scores" && method == HttpMethod.POST)
            {
                if (node != Me)
                    return "(#200) Requires extended permission: publish_actions";
                if (form == null || !form.TryGetValue("score", out string text) || !long.TryParse(text, out long score))
                    return "(#100) The parameter score is required";
                User(Me)["score"] = score;
                answer = Success();
            }
            else if (method != HttpMethod.GET)
                return "(#100) Unsupported method " + method + " on " + parts[0];
            else if (edge == "scores")
                answer = Data(User(node).ContainsKey("score") ? new[] { Score(node) } : new Dictionary<string, object>[0]);
            else if (edge == "friends" && node == Me)
            {
                answer = Data(Friends.Select(id => Fields(Profile(id), args)));
                answer["summary"] = new Dictionary<string, object> { ["total_count"] = friends.Count };
            }
            else if (edge == "invitable_friends" && node == Me)
                answer = Data(invitableFriends.Cast<Dictionary<string, object>>().Select(f => Fields(f, args)));
            else if (edge == "apprequests" && node == Me)
                answer = Data(requests.Cast<Dictionary<string, object>>().Where(r => (string)r["to"] == Me)
                    .Select(r => Fields(Request(r), args)));
            else if (edge == "picture")
            {
                // The picture is a new texture of the asked size, 128 by 128 unless width and
                // height are given as integers, not the user's photo that the Graph API sends, and
                // its answer is an empty dictionary.
                int width = args.TryGetValue("width", out string w) && int.TryParse(w, out int wi) ? wi : 128;
                int height = args.TryGetValue("height", out string h) && int.TryParse(h, out int hi) ? hi : 128;
                picture = new Texture2D(width, height);
                answer = new Dictionary<string, object>();
            }
            else
                return "(#100) Unknown edge " + edge + " on " + node;
            return null;
        }
    }
}
