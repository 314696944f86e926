/*
 * Integer rectangle that caches inclusive integer maxima and exclusive float maxima, so point
 * tests and clamps use half-open float bounds.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IntRect
{
	public int x;
	public int y;
	public int w;
	public int h;
	
	public int xMax;
	public int yMax;
	public float xMaxFloat;
	public float yMaxFloat;
	
	public IntRect()
	{
		Init(0, 0, 0, 0);
	}
	
	public IntRect(int x, int y, int w, int h)
	{
		Init(x, y, w, h);
	}
	
	private void Init(int x, int y, int w, int h)
	{
		this.x = x;
		this.y = y;
		this.w = w;
		this.h = h;
		// With x=2 and w=3, xMax is 4 (the last covered cell) and xMaxFloat is 5 (the exclusive
		// edge); both are set only here.
		xMax = x + w - 1;
		yMax = y + h - 1;
		xMaxFloat = x + w;
		yMaxFloat = y + h;
	}
	
	public override string ToString()
	{
		return "[(" + x + ", " + y + "), (" + xMax + ", " + yMax + ")]";
	}
	
	public Rect ToRect()
	{
		return new Rect(x, y, w, h);
	}
	
	public bool ContainsPoint(Vector2 point)
	{
		return x <= point.x && point.x < xMaxFloat
			&& y <= point.y && point.y < yMaxFloat;
	}
	
	public Vector2 ClampPoint(Vector2 point)
	{
		return new Vector2(
			Mathf.Clamp(point.x, x, xMaxFloat),
			Mathf.Clamp(point.y, y, yMaxFloat)
		);
	}
}
