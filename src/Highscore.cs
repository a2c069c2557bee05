/*
 * Wraps one leaderboard entry's JSON object and reads its fields on demand through properties, so
 * the object stays the single source of truth. Replay data lives under a nested "metadata" object,
 * which the Metadata class parses into a ghost buffer, upgrades, car name, skin id and frame time.
 * That metadata is already in the entry, fetched later from the backend by FetchMetadata, or
 * injected with SetCustomMetadata. Each of these paths caches a parsed Metadata so the metadata
 * property does not parse it again.
 */
using System;
using SimpleJson;
using UnityEngine;

public class Highscore
{
    public class Metadata
    {
        public JsonObject Json;
        public byte[] ghost;
        public byte[] upgrades;
        public string car;
        public int skin;
        public float fixedFrameTime;

        /// <summary>
        /// Each field is filled only when its key is present. Missing keys leave null arrays, a
        /// null car, skin 0 and a frame time of 0 rather than the 0.02 fallback. ghost and upgrades
        /// are Base64 text in the JSON and become raw bytes here.
        /// </summary>
        public Metadata(JsonObject json)
        {
            Json = json;
            if (json.ContainsKey("ghost"))
            {
                this.ghost = Convert.FromBase64String(json["ghost"].ToString());
            }
            if (json.ContainsKey("fixedFrameTime"))
            {
                fixedFrameTime = json.GetFloat("fixedFrameTime", 0.02f);
            }
            if (json.ContainsKey("upgrades"))
            {
                this.upgrades = Convert.FromBase64String(json["upgrades"].ToString());
            }
            if (json.ContainsKey("car"))
            {
                this.car = json["car"].ToString();
            }
            // The skin name is turned into a numeric id through the car's definition, which needs
            // the car name read above. Any lookup failure is logged and the skin falls back to 0.
            if (json.ContainsKey("skin") && !string.IsNullOrEmpty(car))
            {
                try
                {
                    this.skin = CarManager.Instance.GetCarByName(car).GetSkinId(json.GetString("skin"));
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                    this.skin = 0;
                }
            }
        }
    }

    public JsonObject json;

    Metadata _metadata;

    public float time;
    public string track = string.Empty;

    /// <summary>
    /// Parses lazily on first access and caches the result. Returns null while the entry has no
    /// non-null "metadata" key. It keeps returning the cached object even if json["metadata"] is
    /// later replaced directly.
    /// </summary>
    public Metadata metadata
    {
        get
        {
            if (_metadata == null && json.ContainsKey("metadata") && json["metadata"] != null)
            {
                _metadata = new Metadata(json.GetJson("metadata"));
            }
            return _metadata;
        }
    }

    public string country
    {
        get
        {
            return json.GetString("country", string.Empty);
        }
    }

    public float score
    {
        get
        {
            return json.GetFloat("highscore");
        }
    }

    public string player
    {
        get
        {
            return Utils.UsernameWithClanTag(
                json.GetString("username", string.Empty),
                json.GetString("clanTag", string.Empty));
        }
    }

    public string car
    {
        get
        {
            return json.GetString("car", string.Empty);
        }
    }

    /// <summary>
    /// Unlike Metadata.skin, this is the raw skin name string stored on the entry.
    /// </summary>
    public string skin
    {
        get
        {
            return json.GetString("skin", string.Empty);
        }
    }

    public string filterData
    {
        get
        {
            return json.GetString("filterdata", string.Empty);
        }
    }

    public int highscoreID
    {
        get
        {
            return json.GetInt("id");
        }
    }

    public int playerRank
    {
        get
        {
            return json.GetInt("playerrank");
        }
    }

    public string facebook
    {
        get
        {
            return json.GetString("facebook");
        }
    }

    public string social
    {
        get
        {
            return json.GetString("social");
        }
    }

    /// <summary>
    /// The private setter writes back into the JSON, so rank lives in the same object as every
    /// other field.
    /// </summary>
    public int rank
    {
        get
        {
            return json.GetInt("rank");
        }
        private set
        {
            json["rank"] = value;
        }
    }

    /// <summary>
    /// The rank argument is always written into the JSON, replacing any "rank" the item already
    /// carried; callers that omit it get 1.
    /// </summary>
    public Highscore(JsonObject highscoreItem, int rank = 1)
    {
        this.json = highscoreItem;
        this.rank = rank;
    }

    /// <summary>
    /// Needs a positive highscoreID; otherwise the callback gets null immediately. On a successful
    /// response the metadata is stored in the entry's JSON, time is set from the entry's score, and
    /// the callback receives the freshly parsed Metadata. A response without "metadata" also yields
    /// null.
    /// </summary>
    public void FetchMetadata(Action<Metadata> callback)
    {
        if (highscoreID > 0)
        {
            Backend.Instance.GetMetadata(highscoreID, BackendHelper.Create(BackendHelper.PopupSettings.LOADING_WITH_CANCEL, (JsonObject json) =>
            {
                JsonObject mdata = json.GetJson("metadata");
                if (mdata == null)
                {
                    Debug.LogError("score is null");
                    callback(null);
                }
                else
                {
                    this.json["metadata"] = mdata;
                    this.time = score;
                    _metadata = new Metadata(mdata);
                    callback(metadata);
                }
            }, "Loading ghost", "WAITING_FOR_SERVER"));
        }
        else
        {
            Debug.LogError("cant fetch metadata for highscore id " + highscoreID);
            callback(null);
        }
    }

    /// <summary>
    /// Replaces the JSON metadata and the cached parse together, keeping the metadata property
    /// consistent with the stored object.
    /// </summary>
    public void SetCustomMetadata(JsonObject metaData)
    {
        this.json["metadata"] = metaData;
        this._metadata = new Metadata(metaData);
    }
}
