/// <summary>
/// Mutable pair of integer X and Y values set at construction.
/// </summary>
public class IntCoordinate2D
{
	public int X;
	public int Y;

	public IntCoordinate2D(int x, int y)
	{
		this.X = x;
		this.Y = y;
		return;
	}
}
