// Stand-in for the Facebook SDK: AccessToken; nobody is ever logged in, so there is no current token.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }
}
