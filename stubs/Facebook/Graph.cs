// Stand-in for the Facebook Graph API server, not the server: an in-memory graph that FB.API answers
// from, seeded from the JSON file named by the environment variable FB_GRAPH (comments and trailing
// commas allowed). Without FB_GRAPH the graph holds only the player {"id":"1","name":"Player"}.
//
// FB_GRAPH file format (every part optional; ids are strings):
// {
//   "me":       {"id": "10", "name": "Pat Doe", "first_name": "Pat", "score": 120},
//   "friends":  [{"id": "11", "name": "Ann Lee", "score": 40}, {"id": "12", "name": "Bo Chan"}],
//   "requests": [{"id": "r1", "from": {"id": "11", "name": "Ann Lee"}, "message": "25 rubies",
//                 "data": "gift", "object": {"id": "1392415254105513", "type": "gift", "title": "Star"}}],
//   "invitable_friends": [{"id": "AVk1", "name": "Cy Ode"}]
// }
// - "me": the signed-in player. Of "name" and "first_name" one is enough (first_name defaults to the
//   first word of name). No "score": the player has posted no score yet.
// - "friends": friends who play the game; no "score": none posted.
// - "requests": app requests (gifts, challenges) sent to the player; "to" is set to the player.
// - "invitable_friends": friends who don't play the game.
//
// Answers. Paths may start with '/' or not; "fields=a,b" picks those fields (and id), "limit=n" cuts lists.
//   GET /me                    the player: {"id","name"} or the fields asked for
//   GET /me/friends            {"data":[{"id","name"}...]}
//   GET /me/invitable_friends  {"data":[{"id","name"}...]}
//   GET /app/scores            {"data":[{"user":{"id","name"},"score":n}...]}, player and friends with a
//                              score, highest first
//   GET /me/scores             the same for the player alone ({"data":[]} before a first score)
//   POST /me/scores score=n    keeps n as the player's score (needs publish_actions): {"success":true}
//   GET /me/apprequests        {"data":[request...]}
//   GET /{request id}          the request; DELETE /{request id} removes it: {"success":true}
//   GET /{user id}/picture     a blank texture, width x height from the query (50 x 50 without)
// POST and DELETE calls are printed with their form data.
// Anything else, and every call while signed out, answers a Graph error:
//   {"error":{"message":..., "type":..., "code":...}} with Error set to the message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class Graph
    {
        private static Dictionary<string, object> me;
        private static List<object> friends, requests, invitable;

        internal static Dictionary<string, object> Me
        {
            get { Load(); return me; }
        }

        internal static void Load()
        {
            if (me != null)
            {
                return;
            }
            string file = Environment.GetEnvironmentVariable("FB_GRAPH");
            var graph = string.IsNullOrEmpty(file)
                ? new Dictionary<string, object>()
                : (Dictionary<string, object>)Parse(File.ReadAllText(file));
            object value;
            me = graph.TryGetValue("me", out value) ? (Dictionary<string, object>)value
                : new Dictionary<string, object> { { "id", "1" }, { "name", "Player" } };
            friends = graph.TryGetValue("friends", out value) ? (List<object>)value : new List<object>();
            requests = graph.TryGetValue("requests", out value) ? (List<object>)value : new List<object>();
            invitable = graph.TryGetValue("invitable_friends", out value) ? (List<object>)value : new List<object>();
            foreach (Dictionary<string, object> user in new object[] { me }.Concat(friends).Concat(invitable))
            {
                if (!user.ContainsKey("name"))
                {
                    user["name"] = user["first_name"];
                }
                if (!user.ContainsKey("first_name"))
                {
                    user["first_name"] = ((string)user["name"]).Split(' ')[0];
                }
            }
            foreach (Dictionary<string, object> request in requests)
            {
                request["to"] = Pick(me, "name");
            }
        }

        /// <summary>Ids of the friends who play the game, or of those who don't (the request dialog's choice).</summary>
        internal static IEnumerable<string> FriendIds(bool appUsers)
        {
            return (appUsers ? friends : invitable).Cast<Dictionary<string, object>>().Select(u => (string)u["id"]);
        }

        internal static Result Answer(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            Load();
            if (AccessToken.CurrentAccessToken == null)
            {
                return Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }
            string[] parts = query.TrimStart('/').Split('?');
            string path = parts[0];
            if (method != HttpMethod.GET)
            {
                Debug.Log("Facebook Graph: " + method + " /" + path
                    + (formData == null ? "" : " " + string.Join("&", formData.Select(p => p.Key + "=" + p.Value))));
            }
            var args = new Dictionary<string, string>();
            foreach (string arg in parts.Length > 1 ? parts[1].Split('&') : new string[0])
            {
                string[] pair = arg.Split('=', 2);
                args[pair[0]] = pair.Length > 1 ? pair[1] : "";
            }
            string fields, limit;
            args.TryGetValue("fields", out fields);
            int max = args.TryGetValue("limit", out limit) ? int.Parse(limit) : int.MaxValue;
            var scored = new[] { me }.Concat(friends.Cast<Dictionary<string, object>>()).Where(u => u.ContainsKey("score"));

            object answer = null;
            switch (method + " " + path)
            {
                case "GET me":
                    answer = Pick(me, fields ?? "name");
                    break;
                case "GET me/friends":
                    answer = Data(friends.Cast<Dictionary<string, object>>().Select(u => Pick(u, fields ?? "name")), max);
                    break;
                case "GET me/invitable_friends":
                    answer = Data(invitable.Cast<Dictionary<string, object>>().Select(u => Pick(u, fields ?? "name")), max);
                    break;
                case "GET app/scores":
                    answer = Data(scored.OrderByDescending(u => Convert.ToInt64(u["score"])).Select(Score), max);
                    break;
                case "GET me/scores":
                    answer = Data(scored.Where(u => u == me).Select(Score), max);
                    break;
                case "POST me/scores":
                    if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
                    {
                        return Error("(#200) Requires extended permission: publish_actions", "OAuthException", 200);
                    }
                    me["score"] = long.Parse(formData["score"]);
                    answer = new { success = true };
                    break;
                case "GET me/apprequests":
                    answer = Data(requests.Cast<Dictionary<string, object>>().Select(r => Pick(r, fields)), max);
                    break;
                default:
                    string[] segments = path.Split('/');
                    var request = requests.Cast<Dictionary<string, object>>().FirstOrDefault(r => (string)r["id"] == path);
                    if (method == HttpMethod.GET && segments.Length == 2 && segments[1] == "picture"
                        && Users().Any(u => (string)u["id"] == segments[0]))
                    {
                        string width, height;
                        int w = args.TryGetValue("width", out width) ? int.Parse(width) : 50;
                        int h = args.TryGetValue("height", out height) ? int.Parse(height) : 50;
                        Result picture = Result.Of(new Dictionary<string, object>());
                        picture.Texture = new Texture2D(w, h);
                        return picture;
                    }
                    if (request != null && method == HttpMethod.GET)
                    {
                        answer = Pick(request, fields);
                    }
                    else if (request != null && method == HttpMethod.DELETE)
                    {
                        requests.Remove(request);
                        answer = new { success = true };
                    }
                    break;
            }
            if (answer == null)
            {
                return Error("Unsupported " + method.ToString().ToLower() + " request. Object with ID '" + path
                    + "' does not exist, cannot be loaded due to missing permissions, or does not support this operation",
                    "GraphMethodException", 100);
            }
            return Result.Of(answer);
        }

        internal static Result Error(string message, string type, int code)
        {
            Result result = Result.Of(new { error = new { message = message, type = type, code = code } });
            result.Error = message;
            return result;
        }

        /// <summary>JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
        internal static object Parse(string json)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                return ToObject(doc.RootElement);
            }
        }

        private static object ToObject(JsonElement e)
        {
            long number;
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out number) ? number : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        private static IEnumerable<Dictionary<string, object>> Users()
        {
            return new object[] { me }.Concat(friends).Concat(invitable)
                .Concat(requests.Cast<Dictionary<string, object>>().Select(r => r["from"]))
                .Cast<Dictionary<string, object>>();
        }

        /// <summary>The id and the fields asked for ("picture.width(128)" asks for picture); all with no fields.</summary>
        private static Dictionary<string, object> Pick(Dictionary<string, object> node, string fields)
        {
            if (fields == null)
            {
                return node;
            }
            var picked = new Dictionary<string, object> { { "id", node["id"] } };
            foreach (string field in fields.Split(','))
            {
                string key = field.Split('.', '(')[0];
                if (node.ContainsKey(key))
                {
                    picked[key] = node[key];
                }
            }
            return picked;
        }

        private static object Score(Dictionary<string, object> user)
        {
            return new Dictionary<string, object> { { "user", Pick(user, "name") }, { "score", user["score"] } };
        }

        private static object Data(IEnumerable<object> items, int max)
        {
            return new { data = items.Take(max).ToList() };
        }
    }
}
