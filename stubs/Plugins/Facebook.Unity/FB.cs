// Stand-in for the Facebook SDK's FB class: a sign-in service, not rebuilt. The signed-in user and
// friends come from the JSON file named by FB_USER_FILE; scores and posts from what this run sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private sealed class Person { public string Id; public string Name; }

        private static bool initialized;
        private static bool appActivated;
        private static Person user;
        private static List<Person> friends = new List<Person>();
        private static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        private static int lastId;

        static FB() { EngineHost.Host.Resetting += Reset; }

        private static void Reset()
        {
            initialized = false;
            appActivated = false;
            scores.Clear();
            lastId = 0;
            LogOut();
        }

        public static bool IsInitialized { get { return initialized; } }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Initialisation happens at once and onInitComplete is called within this call.
        /// onHideUnity is never called and no app id is read, unlike the SDK, which initialises
        /// asynchronously from the app's Facebook settings.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            initialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// This only sets a flag that nothing here reads, while the SDK reports an app activation
        /// to Facebook.
        /// </summary>
        public static void ActivateApp() { appActivated = true; }

        /// <summary>
        /// The event is written to the Unity log instead of being sent to Facebook.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            string text = "FB: app event " + logEvent;
            if (valueToSum.HasValue) text += " value " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
            if (parameters != null) text += " " + JsonSerializer.Serialize(parameters);
            Debug.Log(text);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            user = null;
            friends = new List<Person>();
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Answer(callback, Graph(query, method, null));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Answer(callback, Graph(query, method, formData));
        }

        /// <summary>
        /// The WWWForm is dropped, so a score posted this way gets the "no score posted" error,
        /// whereas the SDK sends the form.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Answer(callback, Graph(query, method, null));
        }

        /// <summary>
        /// No dialog is shown. When no recipients are given in to, the friends from the user file
        /// who are not excluded are picked, up to maxRecipients. The message, filters, data and
        /// title are ignored.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            FBResult result;
            if (!IsLoggedIn)
            {
                result = new FBResult(null, null, true);
            }
            else
            {
                List<string> chosen = new List<string>();
                if (to != null)
                {
                    chosen.AddRange(to);
                }
                else
                {
                    HashSet<string> excluded = new HashSet<string>(excludeIds ?? new string[0]);
                    foreach (Person f in friends)
                        if (!excluded.Contains(f.Id) && (!maxRecipients.HasValue || chosen.Count < maxRecipients.Value))
                            chosen.Add(f.Id);
                }
                string id = NextId();
                result = new FBResult(new Dictionary<string, object> { { "request", id }, { "to", string.Join(",", chosen) } });
                result.RequestID = id;
            }
            Answer(callback, result);
        }

        /// <summary>
        /// A counter-made post id comes back at once, with no share dialog, even when no one is
        /// logged in. The link, title, description and photo are ignored.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            FacebookDelegate<IShareResult> callback)
        {
            string id = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId + "_" + NextId() : NextId();
            FBResult result = new FBResult(new Dictionary<string, object> { { "postId", id } });
            result.PostId = id;
            Answer(callback, result);
        }

        public static class Mobile
        {
            /// <summary>
            /// Completion is reported at once, with no invite dialog.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Dictionary<string, object> dict = new Dictionary<string, object> { { "didComplete", true } };
                if (appLinkUrl != null) dict.Add("appLinkUrl", appLinkUrl.ToString());
                if (previewImageUrl != null) dict.Add("previewImageUrl", previewImageUrl.ToString());
                Answer(callback, new FBResult(dict));
            }
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null) callback(result);
        }

        private static string NextId()
        {
            return (++lastId).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// No login dialog is shown. The user comes from FB_USER_FILE, and a missing file gives a
        /// cancelled result with no error. Permissions are granted as asked, added to those the
        /// same user already holds.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!initialized)
            {
                Answer(callback, new FBResult(null, "FB.Init has not been called"));
                return;
            }
            string error;
            List<Person> fileFriends;
            Person me = ReadUserFile(out fileFriends, out error);
            if (me == null)
            {
                Answer(callback, new FBResult(null, error, error == null));
                return;
            }
            List<string> granted = new List<string>();
            AccessToken current = AccessToken.CurrentAccessToken;
            if (current != null && current.UserId == me.Id) granted.AddRange(current.Permissions);
            foreach (string p in permissions ?? new string[0])
                if (!granted.Contains(p)) granted.Add(p);
            user = me;
            friends = fileFriends;
            AccessToken.CurrentAccessToken = new AccessToken(me.Id, granted);
            Answer(callback, new FBResult(new Dictionary<string, object> {
                { "user_id", me.Id }, { "granted_permissions", new List<object>(granted) } }));
        }

        private static Person ReadUserFile(out List<Person> fileFriends, out string error)
        {
            fileFriends = new List<Person>();
            error = null;
            string path = Environment.GetEnvironmentVariable("FB_USER_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement list;
                    if (doc.RootElement.TryGetProperty("friends", out list))
                        foreach (JsonElement f in list.EnumerateArray()) fileFriends.Add(ReadPerson(f));
                    return ReadPerson(doc.RootElement.GetProperty("user"));
                }
            }
            catch (Exception e)
            {
                error = "FB_USER_FILE " + path + ": " + e.Message;
                return null;
            }
        }

        private static Person ReadPerson(JsonElement e)
        {
            JsonElement id = e.GetProperty("id");
            JsonElement name;
            Person p = new Person();
            p.Id = id.ValueKind == JsonValueKind.String ? id.GetString() : id.GetRawText();
            p.Name = e.TryGetProperty("name", out name) ? name.GetString() : "";
            if (string.IsNullOrEmpty(p.Id)) throw new FormatException("a person without id");
            return p;
        }

        private static Dictionary<string, object> PersonDict(Person p)
        {
            return new Dictionary<string, object> { { "id", p.Id }, { "name", p.Name } };
        }

        // The Graph queries that the game's scripts make, answered from the user file and this run.
        private static FBResult Graph(string query, HttpMethod method, IDictionary<string, string> form)
        {
            if (!IsLoggedIn) return new FBResult(null, "not logged in");
            query = query ?? "";
            int q = query.IndexOf('?');
            string path = (q < 0 ? query : query.Substring(0, q)).Trim('/');
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string pair in query.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            string[] seg = path.Split('/');
            string value;

            if (path == "" && args.TryGetValue("id", out value) && method == HttpMethod.GET)
            {
                Person p = value == user.Id ? user : friends.Find(f => f.Id == value);
                return p != null ? new FBResult(PersonDict(p)) : new FBResult(null, "unknown id " + value);
            }
            if (path == "me/scores" && method == HttpMethod.GET)
            {
                List<object> data = new List<object>();
                int score;
                if (scores.TryGetValue(user.Id, out score))
                    data.Add(new Dictionary<string, object> { { "score", score }, { "user", PersonDict(user) } });
                return new FBResult(new Dictionary<string, object> { { "data", data } });
            }
            if (path == "me/scores" && method == HttpMethod.POST)
            {
                int score;
                if (form == null || !form.TryGetValue("score", out value)
                    || !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
                    return new FBResult(null, "no score posted");
                scores[user.Id] = score;
                return new FBResult(new Dictionary<string, object> { { "success", true } });
            }
            if (path == "me/invitable_friends" && method == HttpMethod.GET)
            {
                int limit;
                if (!args.TryGetValue("limit", out value) || !int.TryParse(value, out limit)) limit = friends.Count;
                string fields;
                args.TryGetValue("fields", out fields);
                int w = SizeIn(fields, @"width\((\d+)\)"), h = SizeIn(fields, @"height\((\d+)\)");
                List<object> data = new List<object>();
                for (int i = 0; i < friends.Count && i < limit; i++)
                {
                    Dictionary<string, object> row = PersonDict(friends[i]);
                    string url = "https://graph.facebook.com/" + Uri.EscapeDataString(friends[i].Id)
                        + "/picture?width=" + w + "&height=" + h;
                    row.Add("picture", new Dictionary<string, object> {
                        { "data", new Dictionary<string, object> { { "url", url } } } });
                    data.Add(row);
                }
                return new FBResult(new Dictionary<string, object> { { "data", data } });
            }
            if (seg.Length == 2 && seg[1] == "picture" && seg[0] != "" && method == HttpMethod.GET)
            {
                int w, h;
                if (!args.TryGetValue("width", out value) || !int.TryParse(value, out w) || w <= 0) w = 128;
                if (!args.TryGetValue("height", out value) || !int.TryParse(value, out h) || h <= 0) h = 128;
                FBResult picture = new FBResult(new Dictionary<string, object> {
                    { "id", seg[0] == "me" ? user.Id : seg[0] }, { "width", w }, { "height", h } });
                // This gives a blank texture of the asked size, 128 by 128 by default, rather than
                // the user's downloaded picture.
                picture.Texture = new Texture2D(w, h);
                return picture;
            }
            if (path == "me/photos" && method == HttpMethod.POST)
            {
                return new FBResult(new Dictionary<string, object> { { "id", NextId() } });
            }
            return new FBResult(null, "unsupported request: " + method + " " + query);
        }

        private static int SizeIn(string fields, string pattern)
        {
            Match m = fields == null ? Match.Empty : Regex.Match(fields, pattern);
            int size;
            return m.Success && int.TryParse(m.Groups[1].Value, out size) && size > 0 ? size : 128;
        }
    }
}
