using UnityEngine;

/// <summary>
/// A solid-colour rectangle.
/// </summary>
public class KMesh : KGUI
{
	public void Load(Vector2 size, Color color)
	{
		_size = size;
		Color = color;
		Load();
	}
}
