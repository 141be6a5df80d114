// Stands in for TouchScript's MobileInput (plain stand-in): while enabled, TouchManager lets the host's input reach gestures.
using UnityEngine;

namespace TouchScript.InputSources
{
	public class MobileInput : MonoBehaviour
	{
	}
}
