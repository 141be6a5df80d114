// Stands in for TouchScript's CameraLayer2D (plain stand-in): a touch layer component that TouchManager keeps in order.
using UnityEngine;

namespace TouchScript.Layers
{
	public class CameraLayer2D : MonoBehaviour
	{
	}
}
