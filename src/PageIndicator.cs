/*
 * Builds one indicator copy of refImage per page and highlights the current page. UpdateImages
 * replaces all children, collects every Image in the new copies and highlights page 0;
 * OnPageChanged paints the matching image white and the rest black.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour
{
	public GameObject refImage;

	private Image[] images;
	
	public void UpdateImages(int itemCount)
	{
		ClearItems();

		List<Image> newImages = new List<Image>();
		for (int i = 0; i < itemCount; i++)
		{
			GameObject go = Object.Instantiate<GameObject>(refImage);
			go.transform.SetParent(transform, false);
			// Images from all copies go into one array, so an index matches a page only when each
			// copy holds exactly one Image.
			newImages.AddRange(go.GetComponentsInChildren<Image>());
		}

		images = newImages.ToArray();

		OnPageChanged(0);
	}

	public void ClearItems()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			items.Add(transform.GetChild(i));
		}

		for (int i = 0; i < items.Count; i++)
		{
			Destroy(items[i].gameObject);
		}
	}

	public void OnDisable()
	{
		ClearItems();
	}

	public void OnPageChanged(int page)
	{
		if (Utils.ArrayIsNullOrEmpty<Image>(images))
		{
			return;
		}

		for (int i = 0; i < images.Length; i++)
		{
			if (null != images[i])
			{
				images[i].color = (page == i) ? Color.white : Color.black;
			}
		}
	}
}
