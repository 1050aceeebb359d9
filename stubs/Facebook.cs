// Stand-in for the Facebook SDK: Init and sign-in succeed and call back at once; ShareLink prints
// what it would share and calls back.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    class Result : ILoginResult, IShareResult
    {
        public string Error { get { return null; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; internal set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// The permissions argument is ignored here, while the Facebook SDK asks the user to grant
        /// those read permissions when signing in.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            Console.WriteLine("signed in to Facebook");
            callback(new Result());
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("shares " + contentURL + " \"" + contentTitle + "\": " + contentDescription);
            callback(new Result());
        }
    }
}
