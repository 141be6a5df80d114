using UnityEngine;

/// <summary>
/// Screen metrics in world units: the reference screen fitted to the device width.
/// </summary>
public static class DScreen
{
	public static readonly Vector2 RefSize = new Vector2(640, 1136);

	public static Vector2 Size
	{
		get { return new Vector2(RefSize.x, RefSize.x * Screen.height / Screen.width); }
	}

	public static Vector3 Center
	{
		get { return RefSize * 0.5f; }
	}

	public static Vector3 ZeroPoint
	{
		get { return Center - (Vector3)(Size * 0.5f); }
	}

	public static Vector3 MaxPoint
	{
		get { return Center + (Vector3)(Size * 0.5f); }
	}
}
