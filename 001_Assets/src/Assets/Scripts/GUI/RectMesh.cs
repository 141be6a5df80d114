using UnityEngine;

/// <summary>
/// A solid-colour quad drawn by a MeshRenderer.
/// </summary>
public class RectMesh : KGUI
{
	public void Build(Vector2 size, Color color)
	{
		gameObject.AddComponent<MeshRenderer>();
		_size = size;
		Color = color;
		Load();
	}
}
