/*
 * Shows the tracks of the selected cup as a chain: a track unlocks once every earlier track is
 * completed. Completion is stored in CloudPlayerPrefs under "cupTrack" plus the track name, so
 * tracks with the same name share progress.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CupMenuController : BaseMenuController
{
	public static int SelectedCup = 0;

	public TextMeshProUGUI titleText;
	public TextMeshProUGUI contentText;
	public TextMeshProUGUI completionText;

	public GameObject levelItemPrefab;
	public Transform levelItemRoot;

	public List<CupDef> cups = new List<CupDef>();
	private List<CupLevelItem> levelItems = new List<CupLevelItem>();



	public void OnGarageButton()
	{
		MenuStateController.Instance.OpenMenu(MenuState.GARAGE);
	}

	void OnEnable()
	{
		// Keeps the index in range, e.g. 5 with three cups becomes 2.
		SelectedCup = Mathf.Clamp(SelectedCup, 0, cups.Count - 1);
		CreateLevelItems();
	}

	void CreateLevelItems()
	{
		foreach (CupLevelItem item in levelItems)
		{
			Destroy(item.gameObject);
		}
		levelItems.Clear();

		CupDef cup = cups[SelectedCup];
		// Stays true through each completed track and the first uncompleted one. For tracks A
		// done, B not done and C, rows A and B are interactable and C is locked.
		bool available = true;
		for (int i = 0; i < cup.tracks.Count; i++)
		{
			TrackDef track = cup.tracks[i];
			GameObject go = Instantiate(levelItemPrefab, levelItemRoot, false);
			CupLevelItem item = go.GetComponent<CupLevelItem>();
			item.SetLevel(track, !available);
			item.GetComponent<UnityEngine.UI.Button>().interactable = available;
			if (available && !IsTrackCompleted(track))
			{
				available = false;
			}

			levelItems.Add(item);
		}

		titleText.text = cup.cupName;
		contentText.text = cup.description;
		completionText.text = GetCompletedTracks(SelectedCup) + "/" + cups[SelectedCup].tracks.Count;
	}

	public static bool IsTrackCompleted(TrackDef track)
	{
		// Any stored value above 0 counts as completed; CompleteTrack writes 1.
		return CloudPlayerPrefs.Instance.GetInt("cupTrack" + track.name, 0) > 0;
	}

	public static void CompleteTrack(TrackDef track)
	{
		CloudPlayerPrefs.Instance.SetInt("cupTrack" + track.name, 1);
	}

	public int GetCompletedTracks(int cup)
	{
		int count = 0;
		foreach (TrackDef track in cups[cup].tracks)
		{
			if (IsTrackCompleted(track))
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Returns true for a cup with no tracks.
	/// </summary>
	public bool IsCupCompleted(int cup)
	{
		foreach (TrackDef track in cups[cup].tracks)
		{
			if (!IsTrackCompleted(track))
			{
				return false;
			}
		}

		return true;
	}
}
