/*
 * Rectangle mesh with a KSprite icon centered on it and drawn just in front; the icon's layer and
 * sorting order follow the rectangle's.
 */
using UnityEngine;

public class RectIcon : RectMesh
{
	private KSprite _icon;

	/// <summary>
	/// Forwards to the icon only once Build has created it.
	/// </summary>
	public int Layer
	{
		get { return gameObject.layer; }
		set
		{
			gameObject.layer = value;

			if (_icon != null)
			{
				_icon.Layer = value;
			}
		}
	}

	public override int SortingOrder
	{
		get { return base.SortingOrder; }
		set
		{
			if (_icon != null)
			{
				_icon.SortingOrder = value;
			}

			base.SortingOrder = value;
		}
	}

	/// <summary>
	/// Layer and sorting order set before this call are copied onto the new icon here.
	/// </summary>
	public void Build(Vector3 size, Color color, string collection, string iconName)
	{
		base.Build(size, color);

		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.gameObject.layer = Layer;
		_icon.SortingOrder = SortingOrder;
		_icon.transform.localPosition = new Vector3(0, 0, -0.1f);
		_icon.Load(collection, iconName);
	}
}
