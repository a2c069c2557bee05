// Stand-in for UnityEngine.SocialPlatforms (GameCenterModule): a social platform user.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }
}
