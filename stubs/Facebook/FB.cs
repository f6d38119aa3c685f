// Stand-in for the Facebook SDK: the calls the game makes answer at once that no one is logged in
// and there is no app link. They grant nothing: no access token, no url, only an Error saying so.
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        string AccessToken { get; }
    }

    public static class FB
    {
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback(new NothingGranted("No app link: the Facebook SDK stand-in has none."));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                callback(new NothingGranted("Not logged in: the Facebook SDK stand-in has no access token."));
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                callback(new NothingGranted("No deferred app link: the Facebook SDK stand-in has none."));
            }
        }

        private class NothingGranted : IAppLinkResult, IAccessTokenRefreshResult
        {
            public NothingGranted(string error)
            {
                Error = error;
            }

            public string Error { get; private set; }
            public string RawResult { get { return string.Empty; } }
            public string Url { get { return null; } }
            public string AccessToken { get { return null; } }
        }
    }
}
