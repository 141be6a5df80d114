using UnityEngine;

/// <summary>
/// A simple button drawn as a parallelogram: Skew shifts its top edge.
/// </summary>
public class KSkewedSimpleButton : KSimpleButton
{
	public Vector2 Skew;
}
