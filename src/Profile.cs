// GENERATED SKELETON (game player profile) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class Profile
{
    public Profile(SimpleJson.JsonObject a0) { }
    public static Profile GetProfile() { return default; }
    public static void GetProfilePic(string a0, string a1, Action<UnityEngine.Sprite> a2, ProfilePictureSize a3) { }
    public virtual int GetId() { return default; }
    public virtual string GetUserId() { return default; }
    public virtual string GetUsername() { return default; }
    public virtual bool IsDefaultName() { return default; }
    public SimpleJson.JsonObject profile;
    public SimpleJson.JsonObject root;
}
