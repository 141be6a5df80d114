// Stands in for the maker's ISerializable (global): an object that writes and reads itself as binary (small working replacement, storage).
using System.IO;

public interface ISerializable
{
	void Serialize(BinaryWriter writer);
	void Deserialize(BinaryReader reader);
}
