// Stand-in for the Facebook SDK: the result handed to login and Graph callbacks.
namespace Facebook.Unity
{
    internal class FBResult : ILoginResult, IGraphResult
    {
        public FBResult(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            RawResult = "{\"error\":{\"message\":\"" + error + "\"}}";
        }

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
    }
}
