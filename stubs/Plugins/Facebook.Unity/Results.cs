// Stand-in for the Facebook SDK's result types and delegates: a sign-in service, not rebuilt;
// every answer is built by FB from the signed-in user's file and from what this run posted.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { string RequestID { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppInviteResult : IResult { }

    // One answer of any kind; RawResult is the JSON of ResultDictionary.
    internal sealed class FBResult : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult
    {
        private static readonly System.Text.Json.JsonSerializerOptions Json = new System.Text.Json.JsonSerializerOptions {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public string RequestID { get; set; }
        public string PostId { get; set; }

        internal FBResult(Dictionary<string, object> dict, string error = null, bool cancelled = false)
        {
            ResultDictionary = dict ?? new Dictionary<string, object>();
            RawResult = System.Text.Json.JsonSerializer.Serialize(ResultDictionary, Json);
            Error = error;
            Cancelled = cancelled;
        }
    }
}
