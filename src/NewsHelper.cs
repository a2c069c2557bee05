/*
 * Loads backend news at login into two views: the full News list with the highest id seen, and a
 * single Notice that holds the newest item. Read state is kept as ids in CloudPlayerPrefs, and the
 * new-message checks compare the newest id seen against the stored read id.
 */
using System;
using SimpleJson;
using System.Collections.Generic;

/** @brief NewslHelper.
 */
public class NewsHelper : UnityEngine.MonoBehaviour {

	/// <summary>
	/// One news entry; timestamp falls back to the time of parsing when the "ts" text does not
	/// parse.
	/// </summary>
	public class NewsItem
	{
		public string subject;
		public string content;
		public DateTime timestamp;
	}

	public static NewsHelper Instance;

	public bool FetchCompleted = false;
	public List<NewsItem> News = new List<NewsItem>();
	public NewsItem Notice = new NewsItem ();
	public int NoticeNewestID;

	/// <summary>
	/// Stored in cloud prefs, so read state for notices lasts across sessions; it is only set
	/// through MarkAsReadNotice.
	/// </summary>
	public int NoticeLatestReadNewsID
	{
		get
		{
			return CloudPlayerPrefs.Instance.GetInt("NoticelatestNewsId", 0);

		}

		private set
		{
			CloudPlayerPrefs.Instance.SetInt("NoticelatestNewsId", value);
		}
	}


	// latest news
	public int LatestReadNewsID
	{
		get
		{
			return CloudPlayerPrefs.Instance.GetInt("latestNewsId", 0);
		}

		private set
		{
			CloudPlayerPrefs.Instance.SetInt("latestNewsId", value);
		}
	}


	// the latest id
	public int NewestID;

	/// <summary>
	/// The first instance becomes Instance, but every instance subscribes to login and unsubscribes
	/// in OnDestroy.
	/// </summary>
	void Awake()
	{
		if (Instance == null) 
		{
			Instance = this;
		}

		Backend.OnLogin += this.OnBackendLogin;
	}	

	void Start()
	{
		// Default text shown until getNotices replaces it with backend content.
		Notice.content = I2.Loc.ScriptLocalization.Get("ANNOUNCEMENT_DEFAULT");
	}

	void OnDestroy()
	{
		Backend.OnLogin -= this.OnBackendLogin;
	}

	void OnBackendLogin(bool success)
	{
		this.getNotices();
		this.Fetch();
	}

	/// <summary>
	/// Replaces News with the backend list; on failure it retries itself after one second through
	/// Invoke, with no limit. NewestID only ever increases.
	/// </summary>
	public void Fetch()
	{
		Backend.Instance.GetNews((Backend.JsonResponse json) =>
			{
				FetchCompleted = json.success;

				// retry
				if (!json.success)
				{
					base.Invoke("Fetch", 1f);
					return;
				}

				News.Clear();
				
				foreach (JsonObject jNews in (JsonArray)json.json["news"])
				{
					var item = new NewsItem();
					item.subject = jNews.GetString("version", string.Empty);
					item.content = jNews.GetString("content", string.Empty);

					string date = jNews.GetString("ts", string.Empty);
					
					// Bit ugly...
					try
					{
						item.timestamp = DateTime.Parse(date);
					}
					catch (Exception)
					{
						item.timestamp = DateTime.Now;
						UnityEngine.Debug.LogError( "Could not parse date: " + date );
					}

					News.Add(item);
					
					int id = jNews.GetInt("id", 0);
					
					if (id > NewestID)
					{
						NewestID = id;
					}
				}
			
			}, 0
		);
	}

	/// <summary>
	/// Keeps only the item with the highest id in Notice; a failed call is dropped without retry.
	/// </summary>
	public void getNotices()
	{
		Backend.Instance.GetNews((Backend.JsonResponse json) =>
			{
				if (!json.success)
				{
					return;
				}
				
				foreach (JsonObject jNews in (JsonArray)json.json["news"])
				{
					int id = jNews.GetInt("id", 0);
		
					if (id > NoticeNewestID)
					{
						NoticeNewestID = id;

						Notice.subject = jNews.GetString("version", string.Empty);
						Notice.content = jNews.GetString("content", string.Empty);
						
						string date = jNews.GetString("ts", string.Empty);
						
						try
						{
							Notice.timestamp = DateTime.Parse(date);
						}
						catch (Exception)
						{
							Notice.timestamp = DateTime.Now;
						}
					}	
				}

			}, 1
		);
	}
	
	/// <summary>
	/// The stored read id only moves forward; saves both locally and to the backend.
	/// </summary>
	public void MarkAsRead()
	{
		if (NewestID >= LatestReadNewsID)
		{
			LatestReadNewsID = NewestID;
		}
		
		CloudPlayerPrefs.Instance.Save();
		CloudPlayerPrefs.Instance.SaveToBackend(null);
	}

	public void MarkAsReadNotice()
	{
		if (NoticeNewestID >= NoticeLatestReadNewsID)
		{
			NoticeLatestReadNewsID = NoticeNewestID;
		}

		CloudPlayerPrefs.Instance.Save();
		CloudPlayerPrefs.Instance.SaveToBackend(null);
	}

	public bool HasNoticeNewMessages()
	{
		return (NoticeNewestID > NoticeLatestReadNewsID);
	}
	
	public bool HasNewMessages()
	{
		return (NewestID > LatestReadNewsID);
	}
}
