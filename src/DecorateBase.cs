/*
 * Serializable fields shared by purchasable decorations: ID, name, price, colours and a list of
 * applied car names.
 */
using UnityEngine;

[System.Serializable]
public class DecorateBase : ScriptableObject
{
	public int uniqueID;

	public string friendlyName;

	public GameDefine.SaleCategory category;

	public int price;

	public Color baseColor;

	public Color patternColor;

	public Sprite patternSprite;

	public bool enable = true;

	public string[] appliedCars = new string[0];
}
