/*
 * Serializable per-surface settings: drift, normal and tire-mark colors with friction,
 * acceleration and speed factors; the copy constructor duplicates every field.
 */
using UnityEngine;

[System.Serializable]
public class TrackData
{
	public TrackType type;
	public Color driftColor1;
	public Color driftColor2;
	public Color normalColor;
	public Color tireMarkColor;
	public float friction = 1f;
	public float acceleration = 1f;
	public float speed = 1f;

	public TrackData(TrackData other)
	{
		type = other.type;
		friction = other.friction;
		acceleration = other.acceleration;
		speed = other.speed;
		driftColor1 = other.driftColor1;
		driftColor2 = other.driftColor2;
		normalColor = other.normalColor;
		tireMarkColor = other.tireMarkColor;
	}
}
