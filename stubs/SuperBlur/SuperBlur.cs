// Stands in for the SuperBlur asset's SuperBlur camera effect (plain stand-in): its settings are kept, nothing is blurred.
using UnityEngine;

namespace SuperBlur
{
	public class SuperBlur : MonoBehaviour
	{
		public int downsample;
		public int iterations;
		public float interpolation;
	}
}
