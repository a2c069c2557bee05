// A player's profile: the player record from the backend (root) and its "profile" sub-object; GetProfile is the logged-in player's own.
using System;
using System.Collections;
using SimpleJson;
using UnityEngine;

public class Profile
{
    const string CacheKey = "backend_profile";
    const string DefaultName = "Player";
    static Profile _mine;

    public JsonObject root;
    public JsonObject profile;

    public Profile(JsonObject root)
    {
        // A null record becomes an empty object, and a missing or non-object "profile" value is
        // replaced by an empty one, so profile is never null and stays part of root.
        this.root = root ?? new JsonObject();
        if (!(this.root.ContainsKey("profile") && this.root["profile"] is JsonObject))
            this.root["profile"] = new JsonObject();
        profile = (JsonObject)this.root["profile"];
    }

    public static Profile GetProfile()
    {
        // Loaded lazily from PlayerPrefs once per process; if the cached text yields no object, a
        // record holding only the DefaultName username is used.
        if (_mine == null)
        {
            JsonObject cached = PlayerPrefs.GetString(CacheKey, string.Empty).ToJson();
            _mine = new Profile(cached ?? new JsonObject { { "username", DefaultName } });
        }
        return _mine;
    }

    // Takes the player record of a login; profile edits not yet uploaded are kept.
    public static void SetMine(JsonObject player)
    {
        Profile old = GetProfile();
        var p = new Profile(player);
        // While edits are pending, the old username wins, and each old profile key overwrites the
        // login's value; keys only the login has are kept.
        if (ProfileHelper.HasChanged)
        {
            p.root["username"] = old.GetUsername();
            foreach (var kv in old.profile) p.profile[kv.Key] = kv.Value;
        }
        _mine = p;
        // Persists the new record, so the next GetProfile after a restart reads it from the cache.
        Store();
    }

    public static void Store()
    {
        PlayerPrefs.SetString(CacheKey, GetProfile().root.ToString());
    }

    public int GetId() { return root.GetInt("id", 0); }

    public string GetUserId() { return GetId().ToString(); }

    public string GetUsername() { return root.GetString("username", DefaultName); }

    /// <summary>
    /// Also true when the record has no username, since GetUsername then falls back to DefaultName.
    /// </summary>
    public bool IsDefaultName() { return GetUsername() == DefaultName; }

    // Google Play pictures only: the Facebook picture lives on a fixed outside host and is not fetched.
    public static void GetProfilePic(string facebookId, string socialId, Action<Sprite> callback, ProfilePictureSize size)
    {
        // With no social id nothing is fetched; the callback gets null at once.
        if (string.IsNullOrEmpty(socialId))
        {
            if (callback != null) callback(null);
            return;
        }
        var request = new ProfilePictureRequest(socialId, ProfilePictureType.SOCIAL, size, tex =>
        {
            Sprite sprite = null;
            if (tex != null)
            {
                sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (callback != null) callback(sprite);
        });
        request.StartDownload();
        // Profile is no MonoBehaviour, so the polling coroutine runs on HttpHelper.
        HttpHelper.Instance.StartCoroutine(WaitPicture(request));
    }

    static IEnumerator WaitPicture(ProfilePictureRequest request)
    {
        // Update is called once per frame until the request reports done; Finish then runs once.
        while (!request.isDone)
        {
            request.Update();
            yield return null;
        }
        request.Finish();
    }
}
