/*
 * Keeps one result row per race participant for the current race, built when the race starts from
 * the room's connected and disconnected players. Metadata-change events from MyPlayer update each
 * row's finish time and apply the rank change once. GetSortedList sorts the rows in place by time,
 * rank and ID, and GetPlacement reports a player's index in that order. The rows keep a reference
 * to their player, so the sort can also use a bot's stored result time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultsHelper : MonoBehaviour
{
    public static ResultsHelper Instance;

    public List<Item> Results = new List<Item>();

    private void Awake()
    {
        // Only the first instance becomes the singleton and subscribes to the events.
        if (Instance == null)
        {
            Instance = this;
            Race.OnRaceStart += OnRaceStart;
            MyPlayer.OnMetadataChanged += OnMetadataChanged;
        }
    }

    private void OnDestroy()
    {
        Race.OnRaceStart -= OnRaceStart;
        MyPlayer.OnMetadataChanged -= OnMetadataChanged;
    }


    public Item Find(MyPlayer player)
    {
        foreach (Item item in Results)
        {
            if (item.ID == player.ID) 
            {
                return item;
            }
        }

        return null;
    }

    private void OnMetadataChanged(MyPlayer player, string key)
    {
        foreach (Item item in Results)
        {
            if (item.ID == player.ID)
            {
                // Only non-negative times are copied, so a reset to -1 does not clear a recorded
                // time.
                if (key == "time" && player.TotalTime >= 0)
                {
                    item.TotalTime = player.TotalTime;
                }
                else if (key == "deltaRank" && item.DeltaRank == 0)
                {
                    //Note that the rank is changing here
                    item.Rank += player.DeltaRank;

                    // DeltaRank is applied once per row: rank 100 with a change of +12 becomes
                    // 112, and later changes are ignored while DeltaRank is no longer zero.
                    item.DeltaRank = player.DeltaRank;
				}

                break;
            }
        }
    }

    private void OnRaceStart()
    {
        // Rows are rebuilt from scratch at each race start, so placements from earlier races are
        // dropped.
        Results.Clear();

        foreach (MyPlayer player in GameRoom.CurrentRoom.Players)
        {
            Results.Add(new Item(player));
        }

        foreach (MyPlayer player in GameRoom.CurrentRoom.DisconnectedPlayers)
        {
            Results.Add(new Item(player));
        }
    }

    public List<Item> GetSortedList()
    {
        // The list is sorted in place, so Results itself keeps the sorted order afterwards.
        Results.Sort();
        return Results;
    }

    public int GetPlacement(MyPlayer player)
    {
        Item item = null;

        foreach (var r in Results)
        {
            if (r.ID == player.ID)
            {
                item = r;
                break;
            }
        }

        // Returns -1 when the player has no row.
        return GetSortedList().IndexOf(item);
    }

    public class Item : IComparable<Item>
    {
        public int ID;
        public bool IsMe;
        public string Username;
        public float TotalTime;
        public int Rank;
        public int DeltaRank;
        public Sprite Icon;
        public MyPlayer player;
        public bool isGhost = false;
        public int isCheat = 0;

        public Item(MyPlayer player)
        {
            ID = player.ID;
            Username = player.Username;
            // Every row starts unfinished, whatever time the player already has.
            TotalTime = -1;
            Rank = player.Rank;
            DeltaRank = 0;

            IsMe = player.IsMe;
            this.player = player;

            // The icon callback may fire later; it sets Icon only when a sprite arrived.
            Profile.GetProfilePic(player.Facebook, player.Social, sprite => {
				//sprite could be null if image data are missing
                if (sprite != null)
                {
                    Icon = sprite;
                }           
            }, ProfilePictureSize.SMALL);
        }

        public int CompareTo(Item other)
        {
            float time = TotalTime > 0 ? TotalTime : float.PositiveInfinity;
            float otherTime = other.TotalTime > 0 ? other.TotalTime : float.PositiveInfinity;

            // A shared bot whose metadata has no time uses the "time" value from its stored result
            // instead, or -1 when that value is missing.
            if (this.player.TotalTime < 0.0f && this.player.PlayerType == MyPlayer.Type.ONLINE_BOT && this.player.botJsonInfo != null)
            {
                time = this.player.botJsonInfo.GetFloat("time", -1);
            }
            if (other.player.TotalTime < 0.0f && other.player.PlayerType == MyPlayer.Type.ONLINE_BOT && other.player.botJsonInfo != null)
            {
                otherTime = other.player.botJsonInfo.GetFloat("time", -1);
            }

            if (time > otherTime)
            {
                return 1;
            }
            if (otherTime > time)
            {
                return -1;
            }

            if (Rank < other.Rank)
            {
                return 1;
            }
            if (Rank > other.Rank)
            {
                return -1;
            }

            return this.ID.CompareTo(other.ID);
        }
    }

}
