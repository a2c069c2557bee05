// One message from the social platform about another player: who, the status or friend code, and text.
namespace ZalreTra
{
    public class SocialResponse
    {
        public int tagUserId;
        public int status;
        public FriendCode friendCode;
        public string message;
    }
}
