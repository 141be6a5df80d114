// Stands in for Hive.MonoBehaviourWrapper: the MonoBehaviour base of the SDK's components (plain stand-in, engine).
using UnityEngine;

namespace Hive
{
	public abstract class MonoBehaviourWrapper : MonoBehaviour
	{
	}
}
