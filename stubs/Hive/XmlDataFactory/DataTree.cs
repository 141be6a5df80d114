// Stands in for Hive.XmlDataFactory.DataTree: the root of the player's key/value store, saved and loaded as binary (count, then key/value pairs) by StorageOld (small working replacement, data tree).
using System.IO;

namespace Hive.XmlDataFactory
{
	public class DataTree : DataTreeNode, ISerializable
	{
		public void Serialize(BinaryWriter writer)
		{
			writer.Write(_values.Count);
			foreach (var pair in _values)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
		}

		public void Deserialize(BinaryReader reader)
		{
			_values.Clear();
			for (int count = reader.ReadInt32(); count > 0; count--)
			{
				string key = reader.ReadString();
				_values[key] = reader.ReadString();
			}
		}
	}
}
