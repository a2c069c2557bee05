/*
 * Editor-creatable asset holding three skin colours and a highlight alpha limited to 0–1 in the
 * inspector.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "ColorDef", menuName = "Mob5/Create Color Def")]
[HelpURL("https://wiki.studio.example:9999/display/SM/Color+Definitions")]
[ExecuteInEditMode]
public class SkinColorDef : ScriptableObject
{
	public Color baseColor;

	public Color secondaryColor;

	public Color thirdColor;

	[Range(0f, 1f)]
	public float hightlightAlpha;
}
