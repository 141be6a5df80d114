using System;
using System.IO;
using System.Text;
using Hive;
using UnityEngine;

public static class StorageOld
{
	private enum Postfix
	{
		None,
		Old,
		Temp
	}

	private static IStorage _storage = new UStorage();

	public static void Save(ISerializable instance, string name)
	{
		string fileName = GetFileName(name, Postfix.Temp);
		Stream stream = _storage.CreateFile(fileName);
		if (stream == null)
		{
			return;
		}
		string fileName2 = GetFileName(name, Postfix.None);
		string fileName3 = GetFileName(name, Postfix.Old);
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			instance.Serialize(writer);
		}
		if (_storage.FileExist(fileName2))
		{
			if (_storage.FileExist(fileName3))
			{
				_storage.DeleteFile(fileName3);
			}
			_storage.MoveFile(fileName2, fileName3);
		}
		_storage.MoveFile(fileName, fileName2);
	}

	public static bool Load(ISerializable instance, string name, bool forceOld, Action<Exception> onError = null)
	{
		BinaryReader binaryReader = null;
		Stream stream = null;
		string text = null;
		if (!forceOld)
		{
			text = GetFileName(name, Postfix.None);
			if (_storage.FileExist(text))
			{
				stream = _storage.OpenFile(text, FileMode.Open);
			}
		}
		if (stream == null)
		{
			text = GetFileName(name, Postfix.Old);
			if (_storage.FileExist(text))
			{
				stream = _storage.OpenFile(text, FileMode.Open);
			}
		}
		if (stream == null)
		{
			return true;
		}
		try
		{
			using (binaryReader = new BinaryReader(stream))
			{
				instance.Deserialize(binaryReader);
			}
			Debug.LogFormat("File '{0}' is loaded", text);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("File '{0}' is corrupted. Take a look to the next message for more information", text);
			Debug.LogException(e);
			if (onError != null)
			{
				onError(e);
			}
			return false;
		}
	}

	public static bool Load(ISerializable instance, string name, Action<Exception> onFirstAttemptFailed = null, Action<Exception> onSecondAttemptFailed = null)
	{
		if (!Load(instance, name, false, onFirstAttemptFailed))
		{
			return Load(instance, name, true, onSecondAttemptFailed);
		}
		return true;
	}

	public static void Delete(string name)
	{
		string fileName = GetFileName(name, Postfix.None);
		string fileName2 = GetFileName(name, Postfix.Old);
		if (_storage.FileExist(fileName))
		{
			_storage.DeleteFile(fileName);
		}
		if (_storage.FileExist(fileName2))
		{
			_storage.DeleteFile(fileName2);
		}
	}

	public static bool FileExists(string name)
	{
		string fileName = GetFileName(name, Postfix.None);
		string fileName2 = GetFileName(name, Postfix.Old);
		return _storage.FileExist(fileName) || _storage.FileExist(fileName2);
	}

	private static string GetFileName(string name, Postfix postfix)
	{
		return Path.Combine(HiveFoundation.Instance.InternalStoragePath, GetShortFileName(name, postfix));
	}

	private static string GetShortFileName(string name, Postfix postfix)
	{
		StringBuilder stringBuilder = new StringBuilder(name);
		StringBuilder stringBuilder2 = new StringBuilder(string.Empty);
		if (postfix == Postfix.Old)
		{
			stringBuilder2.Append("_old");
		}
		else if (postfix == Postfix.Temp)
		{
			stringBuilder2.Append("_tmp");
		}
		stringBuilder.AppendFormat("{0}.dat", stringBuilder2);
		return stringBuilder.ToString();
	}
}
