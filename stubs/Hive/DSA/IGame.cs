// Stands in for Hive.DSA.IGame: the deprecated game object; nothing of it is used (plain stand-in).
namespace Hive.DSA
{
	public interface IGame
	{
	}
}
