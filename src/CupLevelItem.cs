/*
 * UI cell for one cup track. SetLevel stores the track, switches between the locked and open
 * views, fills in the labels and shows whether the prize is claimed. OnClick then starts a grand
 * prix on the stored track.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupLevelItem : MonoBehaviour
{
	public Image LevelImage;

	public Image PrizeClaimedIcon;

	public TextMeshProUGUI PriceClaimedText;

	public TextMeshProUGUI LevelName;

	public TextMeshProUGUI LevelDifficulty;

	public TextMeshProUGUI prizeText;

	public GameObject openRoot;

	public GameObject lockRoot;

	private TrackDef track;

	public void OnClick()
	{
		// Ignores clicks that arrive before SetLevel has run.
		if (track != null)
		{
			GameManager.GrandPrix(track);
		}
	}

	public void SetLevel(TrackDef track, bool locked = false)
	{
		this.track = track;
		openRoot.SetActive(!locked);
		lockRoot.SetActive(locked);
		LevelName.text = track.friendlyName;
		// The difficulty label shows the track's country.
		LevelDifficulty.text = track.country;
		SetPriceClaimed(CupMenuController.IsTrackCompleted(track));
	}

	private void SetPriceClaimed(bool claimed)
	{
		PriceClaimedText.transform.parent.gameObject.SetActive(claimed);
		PrizeClaimedIcon.color = (claimed ? Color.gray : Color.white);
		prizeText.gameObject.SetActive(!claimed);
	}
}
