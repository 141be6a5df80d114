/*
 * Implements IStorage by passing each call straight to the matching System.IO.File method on the
 * given path.
 */
using System.IO;

public class UStorage : IStorage
{
	public Stream CreateFile(string name)
	{
		return File.Create(name);
	}

	public Stream OpenFile(string name, FileMode mode)
	{
		return File.Open(name, mode);
	}

	public void DeleteFile(string name)
	{
		File.Delete(name);
	}

	public void MoveFile(string source, string destination)
	{
		File.Move(source, destination);
	}

	public bool FileExist(string name)
	{
		return File.Exists(name);
	}
}
