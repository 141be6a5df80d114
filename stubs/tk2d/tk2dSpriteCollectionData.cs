// Stands in for 2D Toolkit's tk2dSpriteCollectionData (plain stand-in): a blank placeholder collection (Resources.Load gives one for any path).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
