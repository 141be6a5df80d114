/*
 * Holds the state of one play session and writes it to and reads it from a binary save named
 * "session" through StorageOld. Serialize and Deserialize walk the same fields in the same order
 * behind a version string, so a field added to one must be added at the same position in the
 * other. Load and LoadFromSave replace the static Current with a freshly read instance and then
 * switch scene according to the State just read. The Money, Turns, Fee and MoneySpend setters
 * raise events or update player totals and achievements, while Deserialize writes the backing
 * fields directly and skips those side effects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alpha;
using UnityEngine;

public class GameSession : ISerializable
{
	/// <summary>
	/// Stored as one byte in the save, so these explicit numbers are part of the file format;
	/// renumbering a member changes how existing saves read back.
	/// </summary>
	public enum States : byte
	{
		MainMenu = 10,
		Audience = 0,
		Question = 1,
		Report = 2,
		Result = 3,
		Passion = 4,
		War = 5,
		Cataclysm = 6,
		WarVictory = 8,
		Splash = 11
	}

	public const string FILE_NAME = "session";

	/// <summary>
	/// The session the rest of the game reads; Load replaces it with a new instance rather than
	/// refilling the old one.
	/// </summary>
	public static GameSession Current;

	private Factions _factions;

	private Disasters _disasters;

	/// <summary>
	/// int.MinValue marks a balance that has not been set yet; the Money getter replaces it with a
	/// starting amount on first read.
	/// </summary>
	private int _money = int.MinValue;

	private int _turns = 1;

	private int _fee;

	private int _moneySpend;

	public States State = States.MainMenu;

	public List<int> RemovedQuestions = new List<int>();

	public int PlotsCount;

	public int RedFactionsCount;

	public bool SecurityBought;

	public bool SecurityKilled;

	public int OilLastPayment = -1;

	public int BuyMoneyMultiplier = 1;

	public Faction LastAudienceFaction;

	public bool NeedToCheckEvents;

	public int RateItDelay = GameConst.RATE_IT_DELAY;

	public bool Defeated;

	public int OilBuildProgress;

	public string Mark = string.Empty;

	public int GemsCollected;

	public int FreeReputationUsed;

	public int FreeMoneyUsed;

	public bool ResultReadyToSend;

	public bool ResultSend;

	/// <summary>
	/// Extra keyed values written after all fixed fields; each entry keeps its own type tag through
	/// SerializableValue.
	/// </summary>
	public Dictionary<string, SerializableValue> StateValues = new Dictionary<string, SerializableValue>();

	public Factions Factions
	{
		get
		{
			if (_factions == null)
			{
				_factions = new Factions();
			}
			return _factions;
		}
		set
		{
			_factions = value;
		}
	}

	public Disasters Disasters
	{
		get
		{
			if (_disasters == null)
			{
				_disasters = new Disasters();
			}
			return _disasters;
		}
		set
		{
			_disasters = value;
		}
	}

	public int Money
	{
		get
		{
			// The first read picks the VIP or normal starting amount, so the result depends on
			// Player.Instance at that moment. Serialize writes _money directly, so a session whose
			// Money was never read saves the int.MinValue marker.
			if (_money == int.MinValue)
			{
				_money = (Player.Instance.Vip ? GameConst.STARTING_MONEY_VIP : GameConst.STARTING_MONEY);
			}
			return _money;
		}
		set
		{
			Events.Instance.Raise(new MoneyChangedEvent(value));
			_money = value;
		}
	}

	public int Turns
	{
		get
		{
			return _turns;
		}
		set
		{
			Events.Instance.Raise(new TurnsChangedEvent(value));
			_turns = value;
		}
	}

	public int Fee
	{
		get
		{
			return _fee;
		}
		set
		{
			Events.Instance.Raise(new FeeChangedEvent(value));
			// Only a drop in the fee counts as spending: going from 100 to 70 adds 30 to
			// MoneySpend and to the player's lifetime total, while a rise adds nothing.
			if (_fee > value)
			{
				int spent = _fee - value;
				MoneySpend += spent;
				Player.Instance.TotalMoneySpend += spent;
			}
			_fee = value;
		}
	}

	public int MoneySpend
	{
		get
		{
			return _moneySpend;
		}
		set
		{
			// Achievement progress receives the change, not the new total: raising MoneySpend from
			// 50 to 80 adds 30.
			AchievementProgress.IncreaseBy("BudgetMaster", value - _moneySpend);
			_moneySpend = value;
		}
	}

	public GameSession()
	{
	}

	public GameSession(BinaryReader reader)
	{
		Deserialize(reader);
	}

	/// <summary>
	/// Clears the fee without the event or the spending accounting of the Fee setter, so a fee of
	/// 100 reset here is not counted as spent.
	/// </summary>
	public void ResetFee()
	{
		_fee = 0;
	}

	public void AddValue(string key, SerializableValue value)
	{
		if (StateValues.ContainsKey(key))
		{
			StateValues[key] = value;
		}
		else
		{
			StateValues.Add(key, value);
		}
	}

	/// <summary>
	/// Returns the seconds left until the player's coins bundle timestamp, measured against the
	/// current time converted to local, and clamps a timestamp already passed to 0.
	/// </summary>
	public float GetCoinsBundleSaleTime()
	{
		float timeLeft = 0f;
		DateTime now = Player.Instance.SafeUtcNow.ToLocalTime();
		timeLeft = (float)(Player.Instance.CoinsBundleOfferTimeStamp - now).TotalSeconds;
		if (timeLeft < 0f)
		{
			timeLeft = 0f;
		}
		return timeLeft;
	}

	public void ResetCoinsBundleSaleTime()
	{
		Player.Instance.CoinsBundleOfferTimeStamp = Player.Instance.SafeUtcNow;
	}

	public void Save()
	{
		StorageOld.Save(this, "session");
	}

	/// <summary>
	/// Returns false and goes to the main menu when neither the main nor the _old save file exists;
	/// otherwise the new Current loads and chooses its own scene.
	/// </summary>
	public bool Load()
	{
		if (StorageOld.FileExists("session"))
		{
			Current = new GameSession();
			Current.LoadFromSave();
			return true;
		}
		SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
		return false;
	}

	private void LoadFromSave()
	{
		// This runs on the new Current, so State below is the value just read. StorageOld.Load
		// tries the main file and then the _old backup, and only both failing reaches the else
		// branch.
		if (StorageOld.Load(Current, "session"))
		{
			if (State == States.MainMenu)
			{
				SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
			}
			else
			{
				SceneTranslatorManager.Instance.SwitchScene("Gameplay", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
			}
		}
		else
		{
			Debug.LogError("Backup corrupted to so we just loading the main menu. Sorry for that :(");
			// Both copies failed to read, so the game is reset before falling back to the main
			// menu.
			GameplayHelper.ResetGame(true);
			SceneTranslatorManager.Instance.SwitchScene("MainMenu", new LinearSceneTranslator(LinearSceneTranslator.Type.Left));
		}
	}

	public void Serialize(BinaryWriter writer)
	{
		writer.Write(GameConst.VERSION.ToString());
		writer.Write((byte)State);
		writer.Write(_money);
		writer.Write(_turns);
		writer.Write(_fee);
		writer.Write(_moneySpend);
		writer.Write(PlotsCount);
		writer.Write(RedFactionsCount);
		writer.Write(SecurityBought);
		writer.Write(SecurityKilled);
		writer.Write(BuyMoneyMultiplier);
		writer.Write(GemsCollected);
		writer.Write(FreeReputationUsed);
		writer.Write(FreeMoneyUsed);
		writer.Write(RateItDelay);
		// -1 stands for no faction; Deserialize looks a faction up only for ids of 0 or more.
		if (LastAudienceFaction == null)
		{
			writer.Write(-1);
		}
		else
		{
			writer.Write(LastAudienceFaction.Id);
		}
		writer.Write(RemovedQuestions.Count);
		foreach (int removedQuestion in RemovedQuestions)
		{
			writer.Write(removedQuestion);
		}
		writer.Write(Mark);
		Factions.Serialize(writer);
		Disasters.Serialize(writer);
		writer.Write(OilLastPayment);
		writer.Write(OilBuildProgress);
		writer.Write(Defeated);
		writer.Write(NeedToCheckEvents);
		// The root control receives the session before StateValues is written, so anything it
		// stores there is part of this save.
		if (Gameplay.Instance != null && Gameplay.Instance.RootControl != null)
		{
			Gameplay.Instance.RootControl.SaveState(this);
		}
		// A null dictionary is written as a count of 0, which Deserialize reads back as no
		// entries.
		if (StateValues == null)
		{
			writer.Write(0);
			return;
		}
		writer.Write(StateValues.Count);
		foreach (KeyValuePair<string, SerializableValue> stateValue in StateValues)
		{
			writer.Write(stateValue.Key);
			stateValue.Value.Serialize(writer);
		}
	}

	public void Deserialize(BinaryReader reader)
	{
		// new Version throws on a malformed string; StorageOld.Load catches that and treats the
		// file as corrupted.
		string version = reader.ReadString();
		// A save from a different version stops reading here without an error, so the load still
		// counts as successful and the session keeps its defaults, with State left at MainMenu.
		if (new Version(version) != GameConst.VERSION)
		{
			return;
		}
		State = (States)reader.ReadByte();
		_money = reader.ReadInt32();
		_turns = reader.ReadInt32();
		_fee = reader.ReadInt32();
		_moneySpend = reader.ReadInt32();
		PlotsCount = reader.ReadInt32();
		RedFactionsCount = reader.ReadInt32();
		SecurityBought = reader.ReadBoolean();
		SecurityKilled = reader.ReadBoolean();
		BuyMoneyMultiplier = reader.ReadInt32();
		GemsCollected = reader.ReadInt32();
		FreeReputationUsed = reader.ReadInt32();
		FreeMoneyUsed = reader.ReadInt32();
		RateItDelay = reader.ReadInt32();
		// The faction id is read here but resolved only after _factions is rebuilt below, because
		// the lookup needs the freshly read factions.
		int lastAudienceFactionId = reader.ReadInt32();
		int removedCount = reader.ReadInt32();
		for (int i = 0; i < removedCount; i++)
		{
			// Entries are appended, so this expects a newly constructed session; the same holds
			// for StateValues below, where a repeated key makes Add throw.
			RemovedQuestions.Add(reader.ReadInt32());
		}
		Mark = reader.ReadString();
		_factions = new Factions(reader);
		_disasters = new Disasters(reader);
		if (lastAudienceFactionId >= 0)
		{
			LastAudienceFaction = Factions[lastAudienceFactionId];
		}
		OilLastPayment = reader.ReadInt32();
		OilBuildProgress = reader.ReadInt32();
		Defeated = reader.ReadBoolean();
		NeedToCheckEvents = reader.ReadBoolean();
		int stateValuesCount = reader.ReadInt32();
		if (stateValuesCount <= 0)
		{
			return;
		}
		for (int j = 0; j < stateValuesCount; j++)
		{
			StateValues.Add(reader.ReadString(), new SerializableValue(reader));
		}
	}
}
