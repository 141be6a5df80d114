/*
 * Models the game's timed threats and the factions they affect, each carrying an id, a name and a
 * key from Target. Disasters keeps two Disaster instances, War in slot 0 and Cataclysm in slot 1,
 * each built lazily with fixed default tuning and rebuilt from those defaults by CompleteEvent. A
 * Faction holds reputation, jail and warning state plus an optional active Disorder. It builds its
 * question lists on demand from DataBase while consuming matching ids from
 * GameSession.Current.RemovedQuestions. Each Serialize writes a fixed field order that its
 * Deserialize reads back in the same order, while ids, names and chances are rebuilt from code
 * rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class Disasters : ISerializable
{
    /// <summary>
    /// Indexable view over the two disasters: slot 0 holds War and slot 1 holds Cataclysm, matching
    /// the numeric values of Disaster.Types, and CompleteEvent writes rebuilt instances back into
    /// these slots.
    /// </summary>
    private Disaster[] _all;
    
    /// <summary>
    /// A null backing field means the next getter call creates a fresh instance with default
    /// tuning.
    /// </summary>
    private Disaster _war;
    private Disaster _cataclysm;

    public Disasters()
    {
        ctor();
    }
    
    public Disasters(BinaryReader reader)
    {
        // ctor must run before Deserialize so both disasters already exist with their defaults;
        // Deserialize then overwrites only the saved runtime fields.
        ctor();
        Deserialize(reader);
    }
    
    public void ctor()
    {
        // Filling the array through the getters forces both instances to be created, so neither
        // slot is null after construction.
        _all = new Disaster[] { War, Cataclysm };
    }

    public Disaster this[int i]
    {
        get
        {
            // Only indexes 0 and 1 are valid; any other index throws IndexOutOfRangeException from
            // the array.
            return _all[i];
        }
    }

    public Disaster War
    {
        get
        {
            if (_war == null)
            {
                _war = new Disaster
                    {
                        Id = 1000,
                        Name = LangLibrary.GetText("Actions.War"),
                        KeyName = "War",
                        Type = Disaster.Types.War,
                        AvailableFromTurn = 25,
                        ChanceToRoll = 0.02f,
                        ChanceIncreasing = 0.01f,
                        Spendings = -200000,
                    };
            }
            return _war;
        }
        set {
            _war = value;
        }
    }
    public Disaster Cataclysm
    {
        get
        {
            if (_cataclysm == null)
            {
                _cataclysm = new Disaster
                    {
                        Id = 1001,
                        Name = LangLibrary.GetText("Actions.Cataclysm"),
                        KeyName = "Cataclysm",
                        Type = Disaster.Types.Cataclysm,
                        AvailableFromTurn = 15,
                        ChanceToRoll = 0.03f,
                        ChanceIncreasing = 0.008f,
                        TurnsLeft = GameConst.CATACLYSM_LENGTH,
                        SubType = Disaster.SubTypes.Random,
                    };
                // The forced mode changes the defaults only when an instance is created: it is
                // available from turn 10, always rolls (chance 1.0), has a safe zone of 0 and a
                // fixed subtype instead of Random. The flag is read again whenever CompleteEvent
                // rebuilds the cataclysm.
                if (Alpha.Player.Instance.ForcedCataclysm)
                {
                    _cataclysm.AvailableFromTurn = 10;
                    _cataclysm.ChanceToRoll = 1.0f;
                    _cataclysm.SafeZone = 0;
                    _cataclysm.SubType = Disaster.SubTypes.Casuality;
                }
            }
            return _cataclysm;
        }
        set {
            _cataclysm = value;
        }
    }
    
	public int Length {
		get { return _all.Length; }
	}
    
    public void CompleteEvent(Disaster.Types type)
    {
        // Clearing the field and reading the getter again replaces the disaster with a fresh
        // default instance, dropping its runtime state, and stores it in the matching _all slot so
        // the indexer returns the new object.
        switch (type)
        {
            case Disaster.Types.War:
                _war = null;
                _all[0] = War;
                break;
            
            case Disaster.Types.Cataclysm:
                _cataclysm = null;
                _all[1] = Cataclysm;
                break;
        }
    }

    public void Serialize(BinaryWriter writer)
    {
        // War is written before Cataclysm and Deserialize reads them in the same order, four
        // values each.
        War.Serialize(writer);
        Cataclysm.Serialize(writer);
    }

    public void Deserialize(BinaryReader reader)
    {
        War.Deserialize(reader);
        Cataclysm.Deserialize(reader);
    }
}

public class Disaster : Target, ISerializable
{
    public enum SubTypes
    {
        /// <summary>
        /// Random is -1, so the named subtypes start at 0 (Plague 0, Casuality 1); the value is
        /// saved as an int.
        /// </summary>
        Random = -1,
        Plague,
        Casuality
    }
    public enum Types
    {
        War,
        Cataclysm
    }

    public Types            Type;
    public int              AvailableFromTurn;
    public float            ChanceToRoll;
    public float            ChanceIncreasing;
    public int              Spendings;
    public int              FirstTurn;
    public int              TurnsLeft;
    public SubTypes         SubType;
    public float            SafeZone = GameConst.EVENTS_SAFE_ZONE;

    private bool _isActive;
    public bool IsActive 
    {
        get
        {
            return _isActive;
        }
        // Activating stamps FirstTurn with the session's current turn count and deactivating
        // resets it to 0, so GameSession.Current must exist whenever this is set, including during
        // Deserialize.
        set
        {
            _isActive = value;
            if (_isActive)
            {
                FirstTurn = GameSession.Current.Turns;
            }
            else
            {
                FirstTurn = 0;
            }
        }
    }
    
    public Disaster() { }
    public Disaster(BinaryReader reader)
    {
        Deserialize(reader);
    }

    /// <summary>
    /// Only TurnsLeft, IsActive, SafeZone and SubType are saved; Id, name and chance tuning come
    /// from the Disasters getters, and FirstTurn is not written.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(TurnsLeft);
        writer.Write(IsActive);
        writer.Write(SafeZone);
        writer.Write((int)SubType);
    }

    public void Deserialize(BinaryReader reader)
    {
        TurnsLeft = reader.ReadInt32();
        // Going through the IsActive property recomputes FirstTurn, so a loaded active disaster
        // gets the turn count current at load time.
        IsActive = reader.ReadBoolean();
        SafeZone = reader.ReadSingle();
        SubType = (SubTypes)reader.ReadInt32();
    }
}

/// <summary>
/// A faction unrest event whose id, name, sound, length and aftermath are all derived from its Type
/// by CreateDisorder; Question is not set by the constructors or by Deserialize and is not saved.
/// </summary>
public class Disorder : Target, ISerializable
{
    /// <summary>
    /// Byte-backed to match Serialize, which writes the type as a single byte.
    /// </summary>
    public enum Types: byte
    {
        Revolution,
        Plot,
        Attempt
    }
    
    public Types    Type;
    public Question Question;
    public Types?   Aftermath;
    public int      TurnsLeft;
    public bool     DisorderHappend;
    public bool     ManualTrigger;
    public bool     FirstTurn;
    
    public Disorder(Types type)
    {
        Type = type;
        CreateDisorder();
    }
    
    public Disorder(BinaryReader reader)
    {
        Deserialize(reader);
    }
    /// <summary>
    /// Plot is the only type with an Aftermath (Revolution), and Attempt is the only one with
    /// ManualTrigger and a fixed length of 5 turns. A Type value outside the enum matches no case
    /// and leaves those fields as they were. The DisorderHappend and FirstTurn resets after the
    /// switch happen for every type.
    /// </summary>
    private void CreateDisorder()
    {
        switch (Type)
        {
            case Types.Plot:
                Id = 2000;
                Name = LangLibrary.GetText("Action.Plot");
                KeyName = "Delation";
                Aftermath = Types.Revolution;
                SfxPath = "Audio/SFX/event_conspiracy";
                TurnsLeft = GameConst.DISORDER_TURNS;
                break;
            case Types.Revolution:
                Id = 2002;
                Name = LangLibrary.GetText("Action.Revolution");
                KeyName = "Revolution";
                SfxPath = "Audio/SFX/event_revolt";
                TurnsLeft = GameConst.DISORDER_TURNS;
                break;
            case Types.Attempt:
                Id = 2001;
                Name = LangLibrary.GetText("Action.Attempt");
                KeyName = "Attempt";
                SfxPath = "Audio/SFX/event_attempt";
                TurnsLeft = 5;
                ManualTrigger = true;
                break;
   		}
  		DisorderHappend = false;
        FirstTurn = true;
    }
    
    public void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)Type);
        writer.Write(TurnsLeft);
        writer.Write(DisorderHappend);
        writer.Write(FirstTurn);
    }

    /// <summary>
    /// The type byte is read first because CreateDisorder rebuilds the defaults from it, and the
    /// saved progress fields are applied afterwards so they override those defaults.
    /// </summary>
    public void Deserialize(BinaryReader reader)
    {
        Type = (Disorder.Types)reader.ReadByte();
        CreateDisorder();
        TurnsLeft = reader.ReadInt32();
        DisorderHappend = reader.ReadBoolean();
        FirstTurn = reader.ReadBoolean();
    }
}

public class Faction : Target, ISerializable
{
    private int _reputation;
	private List<Question> _questions;
	private List<Question> _plotQuestions;

    public Disorder ActiveDisorder;
    public int      Jailed;
    public int      JailedCounter;
    private int     _warnings;
    public int      PopularPassion;

    public int Reputation
    {
        get {
            return _reputation;
        }
        set {
            // The checks run in order. Below 0 gives 0 and above REPUTATION_MAX_TWICE gives that
            // maximum. For Id 1 during an active war, anything above 10 gives 10. Otherwise a
            // faction with Jailed > 0 keeps its old value. Example: with Jailed = 2 and an old
            // value of 40, assigning 70 keeps 40, but assigning -5 still gives 0. The setter reads
            // GameSession.Current.Disasters, so a current session is required.
            _reputation = value < 0 ? 0 : value > GameConst.REPUTATION_MAX_TWICE ? GameConst.REPUTATION_MAX_TWICE : GameSession.Current.Disasters.War.IsActive && Id == 1 && value > 10 ? 10 : (Jailed > 0 ? _reputation : value);
        }
    }

	public List<Question> Questions 
	{
		get {
			// The list is built on first use and rebuilt whenever the cached list is empty;
			// ResetQuestions clears it to force this.
			if (_questions == null || _questions.Count == 0)
			{
				_questions = DataBase.Instance.Questions.Where(q => q.FactionId == Id && q.Type == Question.Types.Audience).ToList();
                // Ids found in RemovedQuestions are dropped from this faction's list and then
                // consumed from the session list; e.g. RemovedQuestions [5, 9] with faction
                // questions 5 and 7 leaves questions [7] and RemovedQuestions [9].
                int[] ids = GameSession.Current.RemovedQuestions.Join(_questions, i => i, q => q.Id, (i, q) => i).ToArray();
                _questions = _questions.Where(q => !ids.Contains(q.Id)).ToList();
                GameSession.Current.RemovedQuestions = GameSession.Current.RemovedQuestions.Where(i => !ids.Contains(i)).ToList();
            }
			return _questions;
		}
	}
    
    public List<Question> PlotQuestions 
	{
		get {
			if (_plotQuestions == null || _plotQuestions.Count == 0)
			{
				// Same lazy build and id consumption as Questions, but for plot questions;
				// ResetQuestions does not clear this list.
				_plotQuestions = DataBase.Instance.Questions.Where(q => q.FactionId == Id && q.Type == Question.Types.Plot).ToList();
                int[] ids = GameSession.Current.RemovedQuestions.Join(_plotQuestions, i => i, q => q.Id, (i, q) => i).ToArray();
                _plotQuestions = _plotQuestions.Where(q => !ids.Contains(q.Id)).ToList();
                GameSession.Current.RemovedQuestions = GameSession.Current.RemovedQuestions.Where(i => !ids.Contains(i)).ToList();
            }
			return _plotQuestions;
		}
	}

    public int Warnings
    {
        get {
            return _warnings;
        }
        set {
            _warnings = value;
            // The achievement advances each time the value is set to exactly 3; Deserialize writes
            // _warnings directly and so never triggers it.
            if (_warnings == 3)
            {
                AchievementProgress.IncreaseBy("Traitor", 1);
            }
        }
    }

    public Faction()
    {
        // Reputation is assigned while Jailed still holds its default 0, so the jail freeze cannot
        // block the starting value; the -1 set next is also not above 0.
        Reputation = GameConst.STARTING_REPUTATION;
        Jailed = -1;
        JailedCounter = 0;
        _warnings = 0;
        PopularPassion = Alpha.Player.Instance.ForcedCataclysm ? 3 : 0;
    }
    
    /// <summary>
    /// This skips the parameterless constructor, so every field holds its language default until
    /// Deserialize fills it.
    /// </summary>
    public Faction(BinaryReader reader)
    {
        Deserialize(reader);
    }
    
    public void SetJailed()
    {
        // Reputation is assigned before Jailed becomes 4, so the jailed value applies unless the
        // faction was already jailed, in which case the setter keeps the old reputation.
        Reputation = GameConst.JAILED_REPUTATION;
        Jailed = 4;
        ActiveDisorder = null;
        JailedCounter++;
        Alpha.Player.Instance.TotalJails++;
        AchievementProgress.IncreaseBy("Punisher", 1);
        if (GameSession.Current.LastAudienceFaction == this)
        {
            GameSession.Current.LastAudienceFaction = null;
        }
    }

	public void ResetQuestions()
	{
		// Only the audience list is cleared; the next Questions read rebuilds it.
		_questions?.Clear();
	}

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(Reputation);
        writer.Write(Jailed);
        writer.Write(JailedCounter);
        writer.Write(_warnings);
        writer.Write(PopularPassion);
        // A presence flag comes before the optional disorder so Deserialize knows whether a
        // Disorder record follows.
        if (ActiveDisorder != null)
        {
            writer.Write(true);
            ActiveDisorder.Serialize(writer);
        }
        else
        {
            writer.Write(false);
        }
    }

    public void Deserialize(BinaryReader reader)
    {
        // When called from the reader constructor, Jailed is still 0 here, so the loaded value is
        // applied, limited only by the range and war clamps.
        Reputation = reader.ReadInt32();
        Jailed = reader.ReadInt32();
        JailedCounter = reader.ReadInt32();
        _warnings = reader.ReadInt32();
        PopularPassion = reader.ReadInt32();
        // With a false flag ActiveDisorder is left as it was, which is null for a faction built by
        // the reader constructor.
        if (reader.ReadBoolean())
        {
            ActiveDisorder = new Disorder(reader);
        }
    }

    public override string ToString()
    {
        return string.Format("{0}: {1}", Name, Reputation);
    }
}

public class Target
{
    public int      Id;
    public string   Name;
    public string   KeyName;
    public string   SfxPath = string.Empty;
    /// <summary>
    /// These values coincide with the Ids CreateDisorder gives Attempt (2001) and Revolution
    /// (2002).
    /// </summary>
    public enum StaticIds { Security = 2001, RedZone = 2002 }
}
