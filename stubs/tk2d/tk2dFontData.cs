// Stands in for 2D Toolkit's tk2dFontData (plain stand-in): a blank placeholder font (Resources.Load gives one for any path).
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
}
