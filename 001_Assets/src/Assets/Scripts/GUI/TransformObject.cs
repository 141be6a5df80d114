using UnityEngine;

/// <summary>
/// Base of scene objects that are placed by their transform only (Gameplay, TalkCloud, report parts).
/// </summary>
public class TransformObject : MonoBehaviour
{
}
