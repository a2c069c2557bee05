 /*
  * Holds a player's account and profile fields plus their economy, and reads and writes them as
  * one JSON object. The JSON keys match the field names without the leading underscore, and
  * last_login keeps its inner underscore. initWithJsonObject calls init and then overwrites every
  * field, so init's defaults such as country "en", platform 7 and username "Player" last only when
  * init is used alone. When loading, missing JSON keys give empty strings, 0 or false instead. The
  * economy section is handed to economy.initWithJsonObject and written back through
  * economy.writeToJson.
  */
 using System.Collections.Generic;
 using SimpleJson;

 public class player
 {
     public string _country;
     public bool _isBot;
     public string _clanIcon;
     public int _platform;
     public int _gamesPlayed;
     public int _rank;
     public long _servertime;
     public long _id;
     public long _clanId;
     public int _wins;
     public string _social;
     public string _created;
     public string _last_login;
     public string _facebook;
     public Dictionary<string, object> _profile;
     public bool _isAdmin;
     public bool _forceUpdate;
     public string _version;
     public string _clanName;
     public string _banReason;
     public string _onesignal;
     public string _clanTag;
     public int _legendaryTrophies;
     public string _device;
     public bool _isOldVersion;
     public string _username;
     public economy _economy;

     public player()
     {
     }

     public void init()
     {
         _country = "en";
         _isBot = false;
         // Several string fields start as null here but become empty strings when loaded from JSON
         // without the key.
         _clanIcon = null;
         _platform = 7;
         _gamesPlayed = 0;
         _rank = 0;
         _servertime = 0;
         _id = 0;
         _clanId = 0;
         _wins = 0;
         _social = null;
         _created = string.Empty;
         _last_login = string.Empty;
         _facebook = null;
         _profile = new Dictionary<string, object>();
         _isAdmin = false;
         _forceUpdate = false;
         _version = string.Empty;
         _clanName = null;
         _banReason = null;
         _onesignal = null;
         _clanTag = null;
         _legendaryTrophies = 0;
         _device = string.Empty;
         _isOldVersion = false;
         _username = "Player";
         // The economy object is created empty; its lists and handlers are set up only when its
         // init or initWithJsonObject runs.
         _economy = new economy();
     }

     public void initWithJsonObject(JsonObject obj)
     {
         init();
         _country = obj.GetString("country", string.Empty);
         _isBot = obj.GetBool("isBot", false);
         _clanIcon = obj.GetString("clanIcon", string.Empty);
         _platform = obj.GetInt("platform", 0);
         _gamesPlayed = obj.GetInt("gamesPlayed", 0);
         _rank = obj.GetInt("rank", 0);
         _servertime = obj.GetLong("servertime", 0);
         _id = obj.GetLong("id", 0);
         _clanId = obj.GetLong("clanId", 0);
         _wins = obj.GetInt("wins", 0);
         _social = obj.GetString("social", string.Empty);
         _created = obj.GetString("created", string.Empty);
         _last_login = obj.GetString("last_login", string.Empty);
         _facebook = obj.GetString("facebook", string.Empty);
         JsonObject profileTemp = obj.GetJson("profile");
         // Profile entries are copied one by one into the dictionary init created.
         foreach (var item in profileTemp)
         {
             _profile[item.Key] = item.Value;
         }
         _isAdmin = obj.GetBool("isAdmin", false);
         _forceUpdate = obj.GetBool("forceUpdate", false);
         _version = obj.GetString("version", string.Empty);
         _clanName = obj.GetString("clanName", string.Empty);
         _banReason = obj.GetString("banReason", string.Empty);
         _onesignal = obj.GetString("onesignal", string.Empty);
         _clanTag = obj.GetString("clanTag", string.Empty);
         _legendaryTrophies = obj.GetInt("legendaryTrophies", 0);
         _device = obj.GetString("device", string.Empty);
         _isOldVersion = obj.GetBool("isOldVersion", false);
         _username = obj.GetString("username", string.Empty);
         _economy.initWithJsonObject(obj.GetJson("economy"));
     }

     public void writeToJson(JsonObject obj)
     {
         obj.Add("country", _country);
         obj.Add("isBot", _isBot);
         obj.Add("clanIcon", _clanIcon);
         obj.Add("platform", _platform);
         obj.Add("gamesPlayed", _gamesPlayed);
         obj.Add("rank", _rank);
         obj.Add("servertime", _servertime);
         obj.Add("id", _id);
         obj.Add("clanId", _clanId);
         obj.Add("wins", _wins);
         obj.Add("social", _social);
         obj.Add("created", _created);
         obj.Add("last_login", _last_login);
         obj.Add("facebook", _facebook);
         JsonObject profileTemp = new JsonObject();
         foreach (var item in _profile)
         {
             profileTemp.Add(item.Key, item.Value);
         }
         obj.Add("profile", profileTemp);
         obj.Add("isAdmin", _isAdmin);
         obj.Add("forceUpdate", _forceUpdate);
         obj.Add("version", _version);
         obj.Add("clanName", _clanName);
         obj.Add("banReason", _banReason);
         obj.Add("onesignal", _onesignal);
         obj.Add("clanTag", _clanTag);
         obj.Add("legendaryTrophies", _legendaryTrophies);
         obj.Add("device", _device);
         obj.Add("isOldVersion", _isOldVersion);
         obj.Add("username", _username);
         // The economy is written into its own object under "economy", the key that
         // initWithJsonObject reads.
         JsonObject economyTemp = new JsonObject();
         _economy.writeToJson(economyTemp);
         obj.Add("economy", economyTemp);
     }
 }
