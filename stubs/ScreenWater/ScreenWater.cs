// Plain stand-in for the camera's water-on-the-lens image effect that Rain drives: it holds its intensity, nothing is drawn.
using UnityEngine;

public class ScreenWater : MonoBehaviour
{
	public float Intens;
}
