/*
 * Saves and loads ISerializable objects as binary files under the internal storage path, keeping
 * the previous save as an _old backup. Save writes a _tmp file first, then moves the current file
 * to _old and the temp file into its place; Load reads the current file and, if that fails, the
 * _old one. File access goes through an IStorage, here UStorage.
 */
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
		// If the temp file can't be created the save is skipped silently and existing files stay
		// as they are.
		string tempFileName = GetFileName(name, Postfix.Temp);
		Stream stream = _storage.CreateFile(tempFileName);
		if (stream == null)
		{
			return;
		}
		string fileName = GetFileName(name, Postfix.None);
		string oldFileName = GetFileName(name, Postfix.Old);
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			instance.Serialize(writer);
		}
		// Rotation happens only after the temp file is fully written and closed, so an exception
		// thrown by Serialize leaves the current and _old files as they were.
		if (_storage.FileExist(fileName))
		{
			if (_storage.FileExist(oldFileName))
			{
				_storage.DeleteFile(oldFileName);
			}
			_storage.MoveFile(fileName, oldFileName);
		}
		_storage.MoveFile(tempFileName, fileName);
	}

	public static bool Load(ISerializable instance, string name, bool forceOld, Action<Exception> onError = null)
	{
		BinaryReader binaryReader = null;
		Stream stream = null;
		string fileName = null;
		if (!forceOld)
		{
			fileName = GetFileName(name, Postfix.None);
			if (_storage.FileExist(fileName))
			{
				stream = _storage.OpenFile(fileName, FileMode.Open);
			}
		}
		// Falls back to _old when forceOld is set or the main file is absent.
		if (stream == null)
		{
			fileName = GetFileName(name, Postfix.Old);
			if (_storage.FileExist(fileName))
			{
				stream = _storage.OpenFile(fileName, FileMode.Open);
			}
		}
		if (stream == null)
		{
			// No file at all counts as success and leaves instance untouched.
			return true;
		}
		try
		{
			using (binaryReader = new BinaryReader(stream))
			{
				instance.Deserialize(binaryReader);
			}
			Debug.LogFormat("File '{0}' is loaded", fileName);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("File '{0}' is corrupted. Take a look to the next message for more information", fileName);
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
		// The second attempt forces the _old copy, so a corrupted main file falls back to the
		// previous save; the result is false only when both attempts fail.
		if (!Load(instance, name, false, onFirstAttemptFailed))
		{
			return Load(instance, name, true, onSecondAttemptFailed);
		}
		return true;
	}

	public static void Delete(string name)
	{
		string fileName = GetFileName(name, Postfix.None);
		string oldFileName = GetFileName(name, Postfix.Old);
		if (_storage.FileExist(fileName))
		{
			_storage.DeleteFile(fileName);
		}
		if (_storage.FileExist(oldFileName))
		{
			_storage.DeleteFile(oldFileName);
		}
	}

	public static bool FileExists(string name)
	{
		string fileName = GetFileName(name, Postfix.None);
		string oldFileName = GetFileName(name, Postfix.Old);
		return _storage.FileExist(fileName) || _storage.FileExist(oldFileName);
	}

	private static string GetFileName(string name, Postfix postfix)
	{
		return Path.Combine(HiveFoundation.Instance.InternalStoragePath, GetShortFileName(name, postfix));
	}

	private static string GetShortFileName(string name, Postfix postfix)
	{
		StringBuilder stringBuilder = new StringBuilder(name);
		StringBuilder postfixBuilder = new StringBuilder(string.Empty);
		if (postfix == Postfix.Old)
		{
			postfixBuilder.Append("_old");
		}
		else if (postfix == Postfix.Temp)
		{
			postfixBuilder.Append("_tmp");
		}
		// For example name "session" gives session.dat with None and session_old.dat with Old.
		stringBuilder.AppendFormat("{0}.dat", postfixBuilder);
		return stringBuilder.ToString();
	}
}
