/*
 * Exposes fields of the player's latest response, held in one static JSON object that is loaded
 * lazily from PlayerPrefs and written back whenever it is replaced.
 */
using UnityEngine;
using SimpleJson;

public class PlayerHelper{
	static JsonObject CachedResponse;
	public static JsonObject LatestResponse{
		get{
			// The first read parses the saved text; with nothing saved, the default "{ }" gives an
			// empty object, so every getter below returns its fallback of 0 or an empty string.
			if(CachedResponse==null){
				string CachedResponseStr = PlayerPrefs.GetString("playerCache", "{ }");
				CachedResponse = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(CachedResponseStr);
			}
			return CachedResponse;
		}
		set{
			CachedResponse = value;
			// Stores the object's ToString text under the same key the getter reads, so the cache
			// survives restarts.
			PlayerPrefs.SetString("playerCache", CachedResponse.ToString());
		}
	}

	public static int GetRank {
		get{
			return LatestResponse.GetInt ("rank", 0);
		}
	}

	public static int Wins {
		get{
			return LatestResponse.GetInt ("wins", 0);
		}
	}

	public static int LegendaryTrophies {
		get{
			return LatestResponse.GetInt ("legendaryTrophies", 0);
		}
	}

	public static int ClanScore {
		get{
			return LatestResponse.GetInt("clanScore", 0);
		}
	}

	public static string ClanTag {
		get{
			return LatestResponse.GetString ("clanTag", string.Empty);
		}
	}

	public static string ClanName {
		get{
			return LatestResponse.GetString ("clanName", string.Empty);
		}
	}

	public static int ClanID {
		get{
			return LatestResponse.GetInt("clanId", 0);
		}
	}
	public static int GetID{
		get{
			return LatestResponse.GetInt("id", 0);
		}
	}

	public static string Name{
		get{
			return LatestResponse.GetString("username", string.Empty);
		}
	}
}
