// Stands in for 2D Toolkit's tk2dSpriteAttachPoint (plain stand-in): a component that does nothing.
using UnityEngine;

public class tk2dSpriteAttachPoint : MonoBehaviour
{
}
