/*
 * Rebuilds the message list each time the menu is enabled. Existing rows under messageRoot are
 * destroyed, the news is marked read, and one prefab row is spawned per news item, with its
 * timestamp shown as a short date.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessageMenuController : BaseMenuController
{
	public Transform messageRoot;
	public GameObject messageItemPrefab;

	private void OnEnable()
	{
		ClearMessages();
		NewsHelper.Instance.MarkAsRead();

		foreach (NewsHelper.NewsItem item in NewsHelper.Instance.News)
		{
			GameObject go = Object.Instantiate<GameObject>(messageItemPrefab);
			go.transform.SetParent(messageRoot, false);
			MessageItemController mic = go.GetComponent<MessageItemController>();
			mic.SetMessage(item.subject, item.content, item.timestamp.ToShortDateString());
		}
	}

	private void ClearMessages()
	{
		// Children are gathered into a list before any Destroy call, so the second loop walks a
		// fixed set of rows. Destroy takes effect at frame end, so old rows linger until then.
		List<GameObject> itemsToDelete = new List<GameObject>();
		for (int i = 0; i < messageRoot.childCount; i++)
		{
			itemsToDelete.Add(messageRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < itemsToDelete.Count; i++)
		{
			Object.Destroy(itemsToDelete[i]);
		}
	}
}
