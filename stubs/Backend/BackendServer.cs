// Stand-in for the game's backend server (a game's server, not rebuilt): a plain loopback HTTP server
// answering the six URLs that src/BrasariaApi.cs calls, from what was posted to it, kept in memory.
// Written from the client's calls (GET query strings, POST forms url-encoded or multipart).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace BackendStandIn
{
    public sealed class BackendServer : IDisposable
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = null };

        private readonly WebApplication app;
        private int disposed;

        public string BaseUrl { get; }
        public BackendStore Store { get; }

        private BackendServer(WebApplication app, BackendStore store, string baseUrl)
        {
            this.app = app;
            Store = store;
            BaseUrl = baseUrl;
        }

        // url: "http://127.0.0.1:PORT" (PORT 0 picks a free port). Returns once listening.
        public static BackendServer Start(string url)
        {
            Uri uri;
            if (url == null || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) || uri.Scheme != "http")
                throw new ArgumentException("expected http://127.0.0.1:PORT, got: " + url, "url");
            if (uri.Host != "127.0.0.1")
                throw new ArgumentException("the backend stand-in binds only to 127.0.0.1, got: " + url, "url");

            // (WebApplicationOptions has init-only setters, out of reach of C# 7.3: host settings go as args.)
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new[]
            {
                "--contentRoot", AppContext.BaseDirectory, "--environment", "Production",
            });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, InProcessLifetime>(); // no process signal hooks
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, uri.Port));

            WebApplication app = builder.Build();
            BackendStore store = new BackendStore();
            Handlers h = new Handlers(store);

            app.Use(new Func<HttpContext, RequestDelegate, Task>(LogRequest));
            app.MapGet("/api/data.php", new RequestDelegate(h.Data));
            app.MapGet("/api/leaderboard.php", new RequestDelegate(h.Leaderboard));
            app.MapPost("/api/leaderboard_post.php", new RequestDelegate(h.LeaderboardPost));
            app.MapGet("/api/game_state.php", new RequestDelegate(h.GameState));
            app.MapPost("/api/game_state_post.php", new RequestDelegate(h.GameStatePost));
            app.MapPost("/api/invitation_post.php", new RequestDelegate(h.InvitationPost));

            try
            {
                Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
                string bound = app.Urls.FirstOrDefault(u => u.StartsWith("http://127.0.0.1:", StringComparison.Ordinal));
                if (bound == null)
                    throw new InvalidOperationException("backend stand-in: no bound address found (" + string.Join(", ", app.Urls) + ")");
                return new BackendServer(app, store, bound.TrimEnd('/'));
            }
            catch
            {
                Stop(app); // e.g. port in use: release what was built, then report
                throw;
            }
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref disposed, 1) != 0) return;
            Stop(app);
        }

        private static void Stop(WebApplication app)
        {
            Task.Run(async () =>
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }).GetAwaiter().GetResult();
        }

        // One console line per request: method, path and query, status, time.
        private static async Task LogRequest(HttpContext ctx, RequestDelegate next)
        {
            Stopwatch sw = Stopwatch.StartNew();
            string error = null;
            try
            {
                await next(ctx);
            }
            catch (Exception e)
            {
                error = e.GetType().Name + ": " + e.Message;
                if (!ctx.Response.HasStarted)
                    await WriteJson(ctx, 500, new { error_message = "server error" });
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "backend: {0} {1}{2}{3} -> {4} ({5:0.0} ms){6}",
                ctx.Request.Method, ctx.Request.Path, ctx.Request.QueryString, FormSummary(ctx), ctx.Response.StatusCode,
                sw.Elapsed.TotalMilliseconds, error == null ? "" : " " + error));
        }

        // The posted fields (if the form was read), long values shortened to their length.
        private static string FormSummary(HttpContext ctx)
        {
            IFormFeature feature = ctx.Features.Get<IFormFeature>();
            IFormCollection form = feature == null ? null : feature.Form;
            if (form == null || form.Count == 0) return "";
            return " [" + string.Join(" ", form.Select(kv =>
            {
                string v = kv.Value.ToString();
                return kv.Key + "=" + (v.Length > 40 ? "(" + v.Length + " chars)" : v);
            })) + "]";
        }

        internal static Task WriteJson(HttpContext ctx, int status, object body)
        {
            return WriteText(ctx, status, JsonSerializer.Serialize(body, Json));
        }

        internal static Task WriteText(HttpContext ctx, int status, string text)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(text);
        }

        private sealed class InProcessLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
            public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
        }

        private sealed class Handlers
        {
            private readonly BackendStore store;

            public Handlers(BackendStore store) { this.store = store; }

            // GET /api/data.php -> {"ads_fullscreen_time": N}  (BrasariaApiData)
            public Task Data(HttpContext ctx)
            {
                return WriteJson(ctx, 200, new { ads_fullscreen_time = store.AdsFullscreenTime });
            }

            // GET /api/leaderboard.php?method=global|user&app_bundle_id=&app_instance_id=&app_version=&fb_user_id=
            public Task Leaderboard(HttpContext ctx)
            {
                IQueryCollection q = ctx.Request.Query;
                string method = q["method"].ToString();
                if (method == "global")
                {
                    IList<ScoreEntry> rows = store.Scores;
                    return WriteJson(ctx, 200, new { leaderboard = rows.Select((e, i) => Row(e, i + 1)).ToList() });
                }
                if (method == "user")
                {
                    int rank;
                    ScoreEntry e = store.FindScore(q["fb_user_id"].ToString(), q["app_instance_id"].ToString(), out rank);
                    if (e == null) return WriteJson(ctx, 200, new { error_message = "not found" });
                    return WriteJson(ctx, 200, Row(e, rank));
                }
                return WriteJson(ctx, 400, new { error_message = "unknown method: " + method });
            }

            // POST form: score, app_bundle_id, fb_user_id, app_instance_id, app_version, platform, system_language
            public async Task LeaderboardPost(HttpContext ctx)
            {
                IFormCollection f = await ReadForm(ctx);
                if (f == null) return;
                float score;
                if (!TryParseScore(f["score"].ToString(), out score))
                {
                    await WriteJson(ctx, 400, new { error_message = "bad score" });
                    return;
                }
                ScoreEntry entry = new ScoreEntry(score, f["app_bundle_id"].ToString(), f["fb_user_id"].ToString(),
                    f["app_instance_id"].ToString(), f["app_version"].ToString(), f["platform"].ToString(),
                    f["system_language"].ToString());
                if (entry.FbUserId.Length == 0 && entry.AppInstanceId.Length == 0)
                {
                    await WriteJson(ctx, 400, new { error_message = "missing fb_user_id or app_instance_id" });
                    return;
                }
                store.SubmitScore(entry);
                await WriteJson(ctx, 200, new { ok = true });
            }

            // GET /api/game_state.php?app_bundle_id=&app_version=&fb_user_id= -> the state text as posted (GameState JSON)
            public Task GameState(HttpContext ctx)
            {
                string state = store.GetState(ctx.Request.Query["fb_user_id"].ToString());
                if (state == null) return WriteJson(ctx, 404, new { error_message = "not found" });
                return WriteText(ctx, 200, state);
            }

            // POST form: state, app_bundle_id, fb_user_id, app_version, platform, system_language
            public async Task GameStatePost(HttpContext ctx)
            {
                IFormCollection f = await ReadForm(ctx);
                if (f == null) return;
                string fb = f["fb_user_id"].ToString();
                if (fb.Length == 0 || !f.ContainsKey("state"))
                {
                    await WriteJson(ctx, 400, new { error_message = "missing fb_user_id or state" });
                    return;
                }
                store.SaveState(fb, f["state"].ToString());
                await WriteJson(ctx, 200, new { ok = true });
            }

            // POST form: data, app_bundle_id, from_fb_user_id, to_fb_user_id (ids joined by commas), app_version, platform, system_language
            public async Task InvitationPost(HttpContext ctx)
            {
                IFormCollection f = await ReadForm(ctx);
                if (f == null) return;
                string from = f["from_fb_user_id"].ToString();
                string[] to = f["to_fb_user_id"].ToString()
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                if (from.Length == 0 || to.Length == 0)
                {
                    await WriteJson(ctx, 400, new { error_message = "missing from_fb_user_id or to_fb_user_id" });
                    return;
                }
                store.AddInvitation(new InvitationEntry(from, to, f["data"].ToString(), f["app_bundle_id"].ToString(),
                    f["app_version"].ToString(), f["platform"].ToString(), f["system_language"].ToString()));
                await WriteJson(ctx, 200, new { ok = true });
            }

            private static object Row(ScoreEntry e, int rowNumber)
            {
                // The fields BrasariaApiLeaderboardItem reads.
                return new
                {
                    score = e.Score,
                    app_bundle_id = e.AppBundleId,
                    app_instance_id = e.AppInstanceId,
                    app_version = e.AppVersion,
                    fb_user_id = e.FbUserId,
                    error_message = "",
                    row_number = rowNumber,
                };
            }

            // Both encodings WWWForm may send: application/x-www-form-urlencoded and multipart/form-data.
            private static async Task<IFormCollection> ReadForm(HttpContext ctx)
            {
                if (!ctx.Request.HasFormContentType)
                {
                    await WriteJson(ctx, 415, new { error_message = "expected a form (x-www-form-urlencoded or multipart/form-data)" });
                    return null;
                }
                return await ctx.Request.ReadFormAsync();
            }

            // The client sends float.ToString() in its own culture: accept "12.5" and "12,5".
            private static bool TryParseScore(string text, out float score)
            {
                text = (text ?? "").Trim();
                bool ok = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out score)
                    || float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out score);
                return ok && !float.IsNaN(score) && !float.IsInfinity(score);
            }
        }
    }

    // What the stand-in keeps, in memory; thread-safe. Readable (and seedable) by tests.
    public sealed class BackendStore
    {
        public const float DefaultAdsFullscreenTime = 30f;

        private readonly object gate = new object();
        private readonly Dictionary<string, ScoreEntry> scores = new Dictionary<string, ScoreEntry>(StringComparer.Ordinal);
        private readonly Dictionary<string, string> states = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly List<InvitationEntry> invitations = new List<InvitationEntry>();
        private long sequence;
        private float adsFullscreenTime;

        public BackendStore()
        {
            float t;
            string env = Environment.GetEnvironmentVariable("BACKEND_ADS_FULLSCREEN_TIME");
            adsFullscreenTime = !string.IsNullOrWhiteSpace(env)
                && float.TryParse(env.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out t)
                && !float.IsNaN(t) && !float.IsInfinity(t) ? t : DefaultAdsFullscreenTime;
        }

        // Served by /api/data.php; from BACKEND_ADS_FULLSCREEN_TIME (default 30) until set here.
        public float AdsFullscreenTime
        {
            get { lock (gate) return adsFullscreenTime; }
            set { lock (gate) adsFullscreenTime = value; }
        }

        // Best score of each player, ranked: score descending, then who reached it first. Row number = index + 1.
        public IList<ScoreEntry> Scores
        {
            get { lock (gate) return Ranked().AsReadOnly(); }
        }

        // fb_user_id -> the state text last posted.
        public IDictionary<string, string> States
        {
            get { lock (gate) return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>(states)); }
        }

        public IList<InvitationEntry> Invitations
        {
            get { lock (gate) return invitations.ToList().AsReadOnly(); }
        }

        // Keeps the entry if it beats that player's best (player key: fb_user_id, else app_instance_id). True if kept.
        public bool SubmitScore(ScoreEntry entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            string key = Key(entry.FbUserId, entry.AppInstanceId);
            lock (gate)
            {
                ScoreEntry best;
                if (scores.TryGetValue(key, out best) && best.Score >= entry.Score) return false;
                entry.Sequence = ++sequence;
                scores[key] = entry;
                return true;
            }
        }

        // The player's best (by fb_user_id when given, else app_instance_id) and its rank from 1; null if none.
        public ScoreEntry FindScore(string fbUserId, string appInstanceId, out int rank)
        {
            rank = 0;
            string key = Key(fbUserId ?? "", appInstanceId ?? "");
            lock (gate)
            {
                ScoreEntry e;
                if (!scores.TryGetValue(key, out e)) return null;
                rank = Ranked().IndexOf(e) + 1;
                return e;
            }
        }

        public void SaveState(string fbUserId, string state)
        {
            lock (gate) states[fbUserId] = state ?? "";
        }

        // The state text as posted, or null.
        public string GetState(string fbUserId)
        {
            string s;
            lock (gate) return states.TryGetValue(fbUserId ?? "", out s) ? s : null;
        }

        public void AddInvitation(InvitationEntry invitation)
        {
            if (invitation == null) throw new ArgumentNullException("invitation");
            lock (gate) invitations.Add(invitation);
        }

        public void Clear()
        {
            lock (gate) { scores.Clear(); states.Clear(); invitations.Clear(); }
        }

        private List<ScoreEntry> Ranked()
        {
            return scores.Values.OrderByDescending(e => e.Score).ThenBy(e => e.Sequence).ToList();
        }

        private static string Key(string fbUserId, string appInstanceId)
        {
            return fbUserId.Length > 0 ? "fb:" + fbUserId : "instance:" + appInstanceId;
        }
    }

    // One posted score (the best of its player once kept).
    public sealed class ScoreEntry
    {
        public ScoreEntry(float score, string appBundleId, string fbUserId, string appInstanceId,
            string appVersion, string platform, string systemLanguage)
        {
            Score = score;
            AppBundleId = appBundleId ?? "";
            FbUserId = fbUserId ?? "";
            AppInstanceId = appInstanceId ?? "";
            AppVersion = appVersion ?? "";
            Platform = platform ?? "";
            SystemLanguage = systemLanguage ?? "";
        }

        public float Score { get; }
        public string AppBundleId { get; }
        public string FbUserId { get; }
        public string AppInstanceId { get; }
        public string AppVersion { get; }
        public string Platform { get; }
        public string SystemLanguage { get; }
        internal long Sequence { get; set; }
    }

    // One posted invitation; To holds the ids of to_fb_user_id split at commas.
    public sealed class InvitationEntry
    {
        public InvitationEntry(string from, IList<string> to, string data, string appBundleId,
            string appVersion, string platform, string systemLanguage)
        {
            From = from ?? "";
            To = new ReadOnlyCollection<string>((to ?? new string[0]).ToList());
            Data = data ?? "";
            AppBundleId = appBundleId ?? "";
            AppVersion = appVersion ?? "";
            Platform = platform ?? "";
            SystemLanguage = systemLanguage ?? "";
        }

        public string From { get; }
        public IList<string> To { get; }
        public string Data { get; }
        public string AppBundleId { get; }
        public string AppVersion { get; }
        public string Platform { get; }
        public string SystemLanguage { get; }
    }
}
