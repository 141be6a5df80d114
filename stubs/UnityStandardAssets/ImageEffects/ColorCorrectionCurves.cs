// Stands in for Unity Standard Assets' ColorCorrectionCurves image effect (plain stand-in): its saturation is kept, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1;
	}
}
