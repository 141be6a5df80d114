/*
 * File operations a storage provides by name: create, open, delete, move, check existence.
 */
using System.IO;

public interface IStorage
{
	Stream CreateFile(string name);
	Stream OpenFile(string name, FileMode mode);
	void DeleteFile(string name);
	void MoveFile(string source, string destination);
	bool FileExist(string name);
}
