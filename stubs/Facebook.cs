// Stand-in for the Facebook sign-in and share SDK, a service that is not rebuilt here. Its dialogs
// cover the game through the hide-Unity delegate, sign a local user in and post on that user's behalf.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult { }

    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string PostId { get; }
    }

    class Result : ILoginResult, IShareResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken;
        public string UserId;
        public IEnumerable<string> Permissions;
    }

    public static class FB
    {
        static Action<bool> onHideUnity;

        /// <summary>Only a test sets it: the next share answers cancelled.</summary>
        public static bool CancelNextShare;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Completes at once and calls onInitComplete before returning, whereas the real SDK
        /// finishes initialising asynchronously.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            FB.onHideUnity = onHideUnity;
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() => Debug.Log("FB: app activated");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) => LogIn(permissions, callback);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) => LogIn(permissions, callback);

        /// <summary>
        /// Grants every requested permission at once without asking the user, adding them to any
        /// already held; the real SDK lets the user decline.
        /// </summary>
        static void LogIn(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            Dialog("sign-in", () =>
            {
                var granted = AccessToken.CurrentAccessToken?.Permissions ?? Enumerable.Empty<string>();
                AccessToken.CurrentAccessToken = new AccessToken { UserId = Environment.UserName, Permissions = granted.Union(permissions).ToList() };
            });
            callback(new Result());
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, Action<IShareResult> callback)
        {
            var result = new Result();
            Dialog("share", () =>
            {
                if (CancelNextShare) result.Cancelled = true;
                else if (!IsLoggedIn) result.Error = "not signed in";
                else result.PostId = AccessToken.CurrentAccessToken.UserId + "_" + Guid.NewGuid().ToString("N");
                CancelNextShare = false;
            });
            Debug.Log("FB: share of " + link + (result.PostId != null ? " posted as " + result.PostId : " not posted"));
            callback(result);
        }

        static void Dialog(string name, Action work)
        {
            onHideUnity?.Invoke(false);
            Debug.Log("FB: " + name + " dialog covers the game, time scale " + Time.timeScale);
            work();
            onHideUnity?.Invoke(true);
        }
    }
}
