// Stand-in for UnityEngine.SocialPlatforms (GameCenterModule): the signed-in social platform user.
using System;
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }
}
