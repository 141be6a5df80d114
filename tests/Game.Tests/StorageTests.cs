/*
 * Exercises the storage pieces directly in the booted game. A UserData subclass with cached typed
 * properties is saved to a file in the internal storage path, which keeps a ".bak" copy of the
 * previous save. A ValidationContext collects messages, ranks their results and prints them.
 * StorageOld saves binary files with an "_old" fallback, and SerializableValue round-trips typed
 * values through a binary stream. Every file name includes a fresh GUID, so tests never load each
 * other's saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Hive;
using Hive.Validation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The SDK's saved data (UserData), its validation context, and the game's old binary storage.
	[Collection("InProcess")]
	public class StorageTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so the game is booted before every test.
		/// </summary>
		public StorageTests()
		{
			InProcessGame.Boot();
		}

		// A caller's user data, with typed properties as the SDK's callers declare them.
		private sealed class Profile : UserData
		{
			/// <summary>
			/// Each property has a dotted key and a default, which a profile reports until a loaded
			/// file or a setter gives it a value. The public properties pass this instance to the
			/// property objects, which keep their values in this profile's data.
			/// </summary>
			private CachedInt32Property _level = new CachedInt32Property("game.level", 1);
			private CachedStringProperty _name = new CachedStringProperty("game.name", "nobody");
			private CachedBooleanProperty _vip = new CachedBooleanProperty("shop.vip", false);
			private CachedDateTimeProperty _last = new CachedDateTimeProperty("shop.last", new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc));
			private CachedUInt64Property _coins = new CachedUInt64Property("shop.coins", 0);
			private CachedDoubleProperty _rate = new CachedDoubleProperty("shop.rate", 1.5);

			public Profile(string file) : base(file)
			{
			}

			public int Level { get { return _level.GetValue(this); } set { _level.SetValue(this, value); } }
			public string Name { get { return _name.GetValue(this); } set { _name.SetValue(this, value); } }
			public bool Vip { get { return _vip.GetValue(this); } set { _vip.SetValue(this, value); } }
			public DateTime Last { get { return _last.GetValue(this); } set { _last.SetValue(this, value); } }
			public ulong Coins { get { return _coins.GetValue(this); } set { _coins.SetValue(this, value); } }
			public double Rate { get { return _rate.GetValue(this); } set { _rate.SetValue(this, value); } }
		}

		[Fact]
		public void UserDataSavesTypedPropertiesAndFallsBackToTheBackup()
		{
			// A new GUID name per run, so no earlier file can be loaded.
			string file = "profile-" + Guid.NewGuid().ToString("N") + ".json";
			// Saving a profile that was never loaded writes no file, as the next assert checks, so
			// Load below sees only defaults.
			new Profile(file) { Level = 5 }.Save();
			Assert.False(File.Exists(Path.Combine(HiveFoundation.Instance.InternalStoragePath, file)));

			Profile profile = new Profile(file);
			profile.Load();
			Assert.Equal(1, profile.Level);
			Assert.Equal("nobody", profile.Name);
			Assert.Equal(1.5, profile.Rate);
			profile.Level = 5;
			profile.Name = "Castro";
			// After the second save the backup holds this first one, which is why the broken main
			// file below gives the level and name but Vip still false.
			profile.Save();
			profile.Vip = true;
			profile.Last = new DateTime(2026, 12, 10, 20, 0, 0, DateTimeKind.Utc);
			// ulong.MaxValue checks that the whole unsigned range survives the file.
			profile.Coins = ulong.MaxValue;
			profile.Save();

			Profile again = new Profile(file);
			again.Load();
			Assert.Equal(new object[] { 5, "Castro", true, new DateTime(2026, 12, 10, 20, 0, 0, DateTimeKind.Utc), ulong.MaxValue },
				new object[] { again.Level, again.Name, again.Vip, again.Last, again.Coins });

			// A broken main file: the backup, the save before, is loaded.
			File.WriteAllText(Path.Combine(HiveFoundation.Instance.InternalStoragePath, file), "{\"game\":{\"level\":");
			again = new Profile(file);
			again.Load();
			Assert.Equal(5, again.Level);
			Assert.Equal("Castro", again.Name);
			Assert.False(again.Vip);

			// With the backup broken too, Load keeps the defaults: level 1.
			File.WriteAllText(Path.Combine(HiveFoundation.Instance.InternalStoragePath, file + ".bak"), "[");
			again = new Profile(file);
			again.Load();
			Assert.Equal(1, again.Level);
			// Delete removes the backup along with the main file.
			again.Delete();
			Assert.False(File.Exists(Path.Combine(HiveFoundation.Instance.InternalStoragePath, file + ".bak")));
		}

		// A time of unspecified kind is local time, in the check for a change as in the save.
		[Fact]
		public void UserDataTakesAnUnspecifiedTimeAsLocal()
		{
			// The TZ variable sets the process's local zone; ClearCachedData makes TimeZoneInfo
			// read it again, and the finally block restores both for the other tests.
			string zone = Environment.GetEnvironmentVariable("TZ");
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
			try
			{
				Profile profile = new Profile("profile-" + Guid.NewGuid().ToString("N") + ".json");
				profile.Load();
				profile.Last = new DateTime(2000, 1, 1);
				// Tokyo is UTC+9, so local midnight is 15:00 of the day before in UTC.
				Assert.Equal(new DateTime(1999, 12, 31, 15, 0, 0, DateTimeKind.Utc), profile.Last);
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", zone);
				TimeZoneInfo.ClearCachedData();
			}
		}

		/// <summary>
		/// The smallest IValidationMessage: a fixed result and text.
		/// </summary>
		private sealed class Message : IValidationMessage
		{
			public Message(ValidationResult result, string text)
			{
				ValidationResult = result;
				Text = text;
			}

			public ValidationResult ValidationResult { get; private set; }
			public string Text { get; private set; }
		}

		[Fact]
		public void ValidationContextKeepsTheWorstResultAndPrintsEachMessage()
		{
			ValidationContext context = new ValidationContext();
			// An empty context counts as passed.
			Assert.Equal(ValidationResult.Passed, context.ValidationResult);
			context.AddMessage(new Message(ValidationResult.Warning, "no icon"));
			context.AddMessage(new Message(ValidationResult.Error, "no key"));
			// A null message is dropped: Messages below holds only three texts.
			context.AddMessage(null);
			context.AddMessage(new Message(ValidationResult.Passed, "checked"));
			// The result is the worst one seen; a later Passed message does not lower it.
			Assert.Equal(ValidationResult.Error, context.ValidationResult);
			Assert.Equal(new[] { "no icon", "no key", "checked" }, context.Messages.ConvertAll(m => m.Text));
			context.AddMessage(new Message(ValidationResult.FatalError, "no file"));
			Assert.Equal(ValidationResult.FatalError, context.ValidationResult);

			// In this host PrintToUnityLog writes to Console.Error, so swapping the writer
			// captures its lines; the finally block restores the writer even if printing throws.
			StringWriter log = new StringWriter();
			TextWriter error = Console.Error;
			Console.SetError(log);
			try
			{
				context.PrintToUnityLog();
			}
			finally
			{
				Console.SetError(error);
			}
			string[] lines = log.ToString().Replace("\r", "").TrimEnd('\n').Split('\n');
			Assert.Equal(4, lines.Length);
			Assert.Matches("^Warning: .*Validation Warning!.* no icon$", lines[0]);
			Assert.Matches("^Error: .*Validation Error!.* no key$", lines[1]);
			// A passed message is printed with no level and colon before its text, unlike the
			// warning and error lines.
			Assert.Matches("^[^:]*Validation Message!.* checked$", lines[2]);
			Assert.Matches("^Error: .*Validation Fatal Error!.* no file$", lines[3]);
		}

		[Fact]
		public void StorageOldFallsBackToTheOldFileWhenTheMainOneIsBroken()
		{
			string name = "old-" + Guid.NewGuid().ToString("N");
			SerializableValue value = "first";
			// The second save under the same name makes the first the "_old" copy.
			StorageOld.Save(value, name);
			StorageOld.Save((SerializableValue)"second", name);
			List<string> errors = new List<string>();
			// The callbacks record which file failed to load: "main" for the main file, "old" for
			// the fallback.
			Assert.True(StorageOld.Load(value, name, e => errors.Add("main"), e => errors.Add("old")));
			Assert.Equal("second", value.Value);

			string main = Path.Combine(HiveFoundation.Instance.InternalStoragePath, name + ".dat");
			// A one-byte main file fails, so "main" is recorded and the older value "first" is
			// loaded instead.
			File.WriteAllBytes(main, new byte[] { 1 });
			Assert.True(StorageOld.Load(value, name, e => errors.Add("main"), e => errors.Add("old")));
			Assert.Equal("first", value.Value);
			File.WriteAllBytes(Path.Combine(HiveFoundation.Instance.InternalStoragePath, name + "_old.dat"), new byte[0]);
			// An empty fallback fails too: both are recorded and Load returns false, giving the
			// list "main", "main", "old".
			Assert.False(StorageOld.Load(value, name, e => errors.Add("main"), e => errors.Add("old")));
			Assert.Equal(new[] { "main", "main", "old" }, errors);

			StorageOld.Delete(name);
			Assert.False(StorageOld.FileExists(name));
			// After Delete, Load still returns true and leaves the value as it was, here 7.
			value = 7;
			Assert.True(StorageOld.Load(value, name));
			Assert.Equal(7, value.Value);
		}

		[Fact]
		public void SerializableValuesRoundTripWithTheirType()
		{
			// One value for each supported type, each converted to SerializableValue; 4000000000u
			// is a uint and (byte)200 a byte.
			SerializableValue[] values = { 1.5f, "text", -3, 2.25, 4000000000u, new Vector3(1, 2, 3), new Vector2(4, 5), new Quaternion(0.5f, 0.5f, 0.5f, 0.5f), new Color(0.1f, 0.2f, 0.3f, 0.4f), true, (byte)200 };
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			foreach (SerializableValue value in values)
			{
				value.Serialize(writer);
			}
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			foreach (SerializableValue value in values)
			{
				object read = new SerializableValue(reader).Value;
				// The type must come back too, not only a value equal in number.
				Assert.Equal(value.Value.GetType(), read.GetType());
				Assert.Equal(value.Value, read);
			}
			// Reading consumes exactly the bytes written.
			Assert.Equal(stream.Length, stream.Position);
		}
	}
}
