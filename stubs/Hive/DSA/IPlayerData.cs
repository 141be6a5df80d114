// Stands in for Hive.DSA.IPlayerData: the deprecated player data store, a JSON object marked dirty after changes (plain stand-in).
using Hive.Json;

namespace Hive.DSA
{
	public interface IPlayerData
	{
		JsonObject Data { get; }
		void SetDirty();
	}
}
