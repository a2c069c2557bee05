/*
 * Fetches one profile picture as a Texture2D. It tries a PNG cache under the persistent data path
 * first, then HTTP for Facebook and plain URLs, or Unity's Social API for platform users. A
 * request reports progress through isDone and result rather than calling back directly.
 * StartDownload begins the work, Update completes social requests whose user image arrives later,
 * and Finish hands result, which may be null, to the callback. HTTP downloads that yield a texture
 * are written back to the cache under the same name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.IO;

public enum ProfilePictureType
{
	SOCIAL,
	FACEBOOK,
	HTTP
}

public class ProfilePictureRequest
{
	public Texture2D result { get; private set; }
	public bool isDone { get; private set; }
	public IUserProfile socialUser { get; private set; }

	public ProfilePictureType type;
	public ProfilePictureSize size;
	public string userId;
	public Action<Texture2D> callback;

	string url; // used by facebook and regular http requests

	public ProfilePictureRequest(string userIdOrUrl, ProfilePictureType type, ProfilePictureSize size, Action<Texture2D> callback)
	{
		this.userId = userIdOrUrl;
		this.type = type;
		this.callback = callback;
		this.size = size;
	    
		if (type == ProfilePictureType.FACEBOOK)
			url = "https://graph.facebook.com/" + userIdOrUrl + "/picture?type=" + (size == ProfilePictureSize.LARGE ? "large" : "small");
		else if (type == ProfilePictureType.HTTP)
			url = userIdOrUrl;
	}

	public void StartDownload()
	{
		// The cache key includes type and size, so one user's large and small pictures are cached
		// separately.
		string filename = Application.persistentDataPath + "/profilepics/" 
			+ CacheFileName(userId) + "_" + type + "_" + size + ".png";
		if (File.Exists(filename))
		{
			Texture2D cached = new Texture2D(1, 1);
			// A cached file that fails to decode falls through to a fresh download.
			if (cached.LoadImage(File.ReadAllBytes(filename)))
			{
				result = cached;
				isDone = true;
				return;
			}
		}

		if (!string.IsNullOrEmpty(url))
		{
			Action<WebRequest> onFinish = (response) =>
			{
				isDone = true;
				Texture2D tmpResult = response.ResponseTexture;
				if (tmpResult != null)
				{
					result = tmpResult;

					if (response.ResponseBytes != null)
					{
						// save this file to local cache
						Directory.CreateDirectory(Path.GetDirectoryName(filename));
						File.WriteAllBytes(filename, response.ResponseBytes);
					}
				}
				else
				{
					Debug.LogError("HTTP profile picture download failed");
				}
			};

			HttpHelper.Instance.Request(url, null, null, onFinish);
		
		}
		else if (type == ProfilePictureType.SOCIAL)
		{
			if (Social.localUser.authenticated)
			{
				Debug.Log("jdoe : Fetching social users...");
				Social.LoadUsers(new string[] {userId}, (profileResult) =>
                {
                    if (profileResult != null && profileResult.Length > 0)
                    {
                        Debug.Log("jdoe : Downloading social picture...");

                        // result is set, but isDone stays false until Update sees
                        // socialUser.image.
                        result = profileResult[0].image;
                        socialUser = profileResult[0];
                    }
                    else
                    {
                        Debug.Log("jdoe : Fetching social users... 2");

                        isDone = true;
                    }
                });
			}
			else
			{
				// A request for a social picture made without an authenticated local user finishes
				// at once with no picture.
				isDone = true;
			}
		}
	}

	// unity's social feature doesn't have an independent way to download "large" image for any given user
	public void Update()
	{
		// get local game center image if already cached
		if (!isDone && type == ProfilePictureType.SOCIAL && socialUser != null && socialUser.image != null)
		{
			result = socialUser.image;
			isDone = true;
		}
	}

	public void Finish()
	{
		if (callback != null)
			callback(result);
	}

	// maps an id or url to a single file name inside the cache folder
	private static string CacheFileName(string id)
	{
		if (string.IsNullOrEmpty(id))
			return string.Empty;

		char[] invalid = Path.GetInvalidFileNameChars();
		char[] chars = id.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			char c = chars[i];
			// Example: "a/b:c" becomes "a_b_c". Separators and invalid characters are replaced so
			// the ID yields a single file name.
			if (c == '/' || c == '\\' || c == ':' || Array.IndexOf(invalid, c) >= 0)
				chars[i] = '_';
		}
		return new string(chars);
	}
}
