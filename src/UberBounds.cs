/*
 * An axis-aligned rectangle stored as four edges, with its center, size and half-size worked out
 * on demand. CenterOn moves the rectangle while keeping its size. The Contains checks include
 * every edge. Nothing enforces Left <= Right or Bottom <= Top, and reversed edges give negative
 * sizes.
 */
using UnityEngine;

public class UberBounds
{
	public float Left;
	public float Right;
	public float Top;
	public float Bottom;
    
	public UberBounds()
	{
		
	}
    
	/// <summary>
	/// The arguments come in the order left, right, bottom, top, which differs from the order the
	/// fields are declared in.
	/// </summary>
	public UberBounds(float left, float right, float bottom, float top)
	{
		Left = left;
		Right = right;
		Bottom = bottom;
		Top = top;
	}
	
	public float X
	{
		// Left 2 and Right 10 give X = 6.
		get { return Left + (Width / 2); }
	}
	
	public float Y
	{
		get { return Bottom + (Height / 2); }
	}
	
	public float Width
	{
		get { return Right - Left; }
	}
	
	public float Height
	{
		get { return Top - Bottom; }
	}
	
	public float HalfWidth
	{
		get { return Width / 2f; }
	}
	
	public float HalfHeight
	{
		get { return Height / 2f; }
	}
    
	public void CenterOn(float x, float y)
	{
		float halfWidth = HalfWidth;
		float halfHeight = HalfHeight;
    
		Left = x - halfWidth;
		Right = x + halfWidth;
		Top = y + halfHeight;
		Bottom = y - halfHeight;
	}
	
	public bool ContainsX(float x)
	{
		return x >= Left && x <= Right;
	}
	
	public bool ContainsY(float y)
	{
		return y >= Bottom && y <= Top;
	}
	
	public bool Contains(Transform t)
	{
		// Only the x and y of the world position are tested; z is ignored.
		return ContainsX(t.position.x) && ContainsY(t.position.y);
	}
}
