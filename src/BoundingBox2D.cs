/*
 * Keeps an axis-aligned 2D box as integer min and max corners. Init seeds it, Encapsulate grows
 * it, and it can then be tested for overlap with another box or for whether it holds a point.
 * Vector3 inputs use only x and y, and the long cast truncates them toward zero.
 */
using UnityEngine;
using ClipperLib;

public class BoundingBox2D
{
	private IntPoint position;
	private IntPoint size;
	private IntPoint positionMax;

	public void Init(Vector3 point)
	{
		position.X = (long)point.x;
		position.Y = (long)point.y;
		positionMax.X = position.X;
		positionMax.Y = position.Y;
	}

	public void Init(IntPoint point)
	{
		// Both corners start at the seed point. Without Init they stay at the default origin, so
		// the box always includes it.
		positionMax = position = point;
	}

	public Vector3 GetPosition()
	{
		return new Vector3(position.X, position.Y, 0);
	}

	public Vector3 GetPositionMax()
	{
		return new Vector3(positionMax.X, positionMax.Y, 0);
	}

	public void Encapsulate(IntPoint point)
	{
		if(point.X < position.X)
			position.X = point.X;
		if(point.Y < position.Y)
			position.Y = point.Y;
		if(point.X > positionMax.X)
			positionMax.X = point.X;
		if(point.Y > positionMax.Y)
			positionMax.Y = point.Y;
	}

	public void Encapsulate(Vector3 point)
	{
		// Comparisons use the raw float, but the stored value is truncated. For example, x = -2.7
		// below a min of 0 stores -2.
		if(point.x < position.X)
			position.X = (long)point.x;
		if(point.y < position.Y)
			position.Y = (long)point.y;
		if(point.x > positionMax.X)
			positionMax.X = (long)point.x;
		if(point.y > positionMax.Y)
			positionMax.Y = (long)point.y;
	}

	public bool Intersect(BoundingBox2D other)
	{
		// Boxes that only touch on an edge still count as intersecting, because false comes only
		// from strict separation on an axis.
		return !(other.position.X > positionMax.X
			|| other.positionMax.X < position.X
			|| other.positionMax.Y < position.Y
			|| other.position.Y > positionMax.Y);
	}

	public bool Contains(IntPoint point)
	{
		if(point.X >= position.X && point.Y >= position.Y && point.X <= positionMax.X && point.Y <= positionMax.Y)
			return true;
		return false;
	}

	public bool Contains(Vector3 point)
	{
		if(point.x >= position.X && point.y >= position.Y && point.x <= positionMax.X && point.y <= positionMax.Y)
			return true;
		return false;
	}
}
