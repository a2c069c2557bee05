/*
 * Holds one player's social profile as parsed from a backend JSON object. Parse overwrites every
 * field from fixed keys and records the search type, which is the only thing IsSearchPlayer looks
 * at.
 */
using SimpleJson;
using UnityEngine;
namespace ZalreTra
{
    public class BasePlayer
    {
        public int playerId;
        public string deviceID;
        public string fbId;
        public string socialId;
        public string userName;
        public string clan;
        public string country;
        public int status = default(int);
        public int level ;
        public int rank ;
        public int introReason;
        public string inviteReason;
        private SearchType _searchType = SearchType.None;
        /// <summary>
        /// True only when Parse was called with a SearchType other than None. Every Parse call in
        /// SocialEvents passes None, so players parsed there report false.
        /// </summary>
        public bool IsSearchPlayer
        {
            get
            {
                return this._searchType != SearchType.None;
            }
        }
        public void Parse(JsonObject jsonObject, SearchType searchType = SearchType.None)
        {
            this.playerId = jsonObject.GetInt("playerId");
            this.deviceID = jsonObject.GetString("deviceID");
            this.fbId = jsonObject.GetString("fbId");
            this.socialId = jsonObject.GetString("socialId");
            // The JSON key is "username" in lower case, unlike the field name.
            this.userName = jsonObject.GetString("username");
            this.clan = jsonObject.GetString("clan");
            this.country = jsonObject.GetString("country");
            this.status = jsonObject.GetInt("status");
            this.level = jsonObject.GetInt("level");
            this.rank = jsonObject.GetInt("rank");
            this.introReason = jsonObject.GetInt("introReason");
            this.inviteReason = jsonObject.GetString("inviteReason");
            this._searchType = searchType;
        }
    }
}
