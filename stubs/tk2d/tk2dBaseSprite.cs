// Stands in for 2D Toolkit's tk2dBaseSprite (plain stand-in): nothing is drawn; every sprite of the blank placeholder
// collections is SpriteSize pixels square, which is SpriteSize world units at the tk2dCamera's one pixel per meter.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft,
		LowerCenter,
		UpperLeft
	}

	public const float SpriteSize = 64;
	private Vector3 _scale = Vector3.one;

	public Color color { get; set; } = Color.white;

	public int SortingOrder
	{
		get { return GetComponent<MeshRenderer>().sortingOrder; }
		set { GetComponent<MeshRenderer>().sortingOrder = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX
	{
		get { return _scale.x < 0; }
		set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
	}

	public bool FlipY
	{
		get { return _scale.y < 0; }
		set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
	}

	public void SetSprite(string name)
	{
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return new tk2dSpriteDefinition();
	}

	public void ForceBuild()
	{
	}

	// Local bounds around the sprite's origin: the sprite's size in pixels times the absolute scale.
	public Bounds GetBounds()
	{
		Vector2 size = PixelSize;
		return new Bounds(Vector3.zero, new Vector3(size.x * Mathf.Abs(_scale.x), size.y * Mathf.Abs(_scale.y), 0));
	}

	protected virtual Vector2 PixelSize
	{
		get { return new Vector2(SpriteSize, SpriteSize); }
	}
}
