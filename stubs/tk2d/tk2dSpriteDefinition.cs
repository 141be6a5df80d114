// Stands in for 2D Toolkit's tk2dSpriteDefinition (plain stand-in): placeholder sprites have no attach points.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public AttachPoint[] attachPoints = new AttachPoint[0];

	public class AttachPoint
	{
		public Vector3 position;
	}
}
