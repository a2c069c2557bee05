/*
 * Sizes three horizontal bars from normalized 0 to 1 values: the base stat, the possible upgrade
 * range above it, and the part of that range already upgraded. Example: width 204, base 0.5, max
 * 0.8, 2 of 4 upgrades gives widths 100, 30 and 15.
 */
using UnityEngine;

public class StatsItem : MonoBehaviour
{
	public RectTransform baseImage;
	public RectTransform upgradeRangeImage;
	public RectTransform upgradeBar;
	public GameObject glow;

	public Color evenColor;
	public Color oddColor;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void UpdateStats(float baseValue, float maxUpgrade, int upgrades, int upgradeCount)
	{
		// Subtracts 4 from the full width to get the usable bar width.
		float maxWidth = GetComponent<RectTransform>().rect.width-4;
		float baseSize = maxWidth * baseValue;
		baseImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, baseSize);

		upgradeRangeImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (maxUpgrade - baseValue) * maxWidth);
		float a = (float)upgrades / (float)upgradeCount;
		upgradeBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (maxUpgrade - baseValue) * maxWidth * a);

		glow.SetActive(upgrades > 0);
	}
}
