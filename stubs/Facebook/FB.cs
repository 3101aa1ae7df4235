// Stand-in for the Facebook SDK (Facebook.Unity; the service is not available here).
// Init succeeds at once; ShareLink reports a successful post and is recorded in FB.LastShare.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IShareResult : IResult { string PostId { get; } }

    public class ShareRecord
    {
        public Uri ContentURL, PhotoURL;
        public string ContentTitle, ContentDescription;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>Times ActivateApp was called (for tests).</summary>
        public static int ActivateAppCount { get; private set; }
        /// <summary>The last ShareLink request (for tests); null if none.</summary>
        public static ShareRecord LastShare { get; private set; }
        static int posts;

        // A fresh scene (EngineLoop.Reset) starts uninitialized with nothing recorded.
        static FB() { UnityEngine.EngineLoop.OnReset += () => { IsInitialized = false; ActivateAppCount = 0; LastShare = null; }; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => ActivateAppCount++;

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            LastShare = new ShareRecord { ContentURL = contentURL, ContentTitle = contentTitle, ContentDescription = contentDescription, PhotoURL = photoURL };
            callback?.Invoke(new ShareResult { PostId = "local-post-" + (++posts) });
        }

        class ShareResult : IShareResult
        {
            public bool Cancelled => false;
            public string Error => null;
            public string PostId { get; set; }
        }
    }
}
