/*
 * Reads the game's question data from a binary resource and holds the six factions of a game
 * state. DataBase.Instance loads the "dictatordb" resource on first read. It skips two header
 * integers, then hands the reader to Serializer, which reads a count and that many questions, each
 * with a positive and a negative answer. Factions builds its six Faction objects in id order,
 * localizes their names, and writes and reads them in that same array order, so the order of _all
 * is also the layout of the saved data.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class Serializer
{
    /// <summary>
    /// The list is prefixed by an int32 count; a count of zero or less gives an empty list because
    /// the loop never runs.
    /// </summary>
    static public List<Question> DeserializeQuestions(BinaryReader reader)
    {
        var count = reader.ReadInt32();
        List<Question> questions = new List<Question>();
        for (int i = 0; i < count; i++)
        {
            questions.Add(DeserializeQuestion(reader));
        }
        return questions;
    }

    /// <summary>
    /// Object initializers assign in written order, so the fields are read as id, text, faction id,
    /// type as an int, positive answer, negative answer; the writer must use the same order.
    /// </summary>
    static Question DeserializeQuestion(BinaryReader reader)
    {
        return new Question {
            Id = reader.ReadInt32(),
            Text = reader.ReadString(),
            FactionId = reader.ReadInt32(),
            Type = (Question.Types)reader.ReadInt32(),
            Positive = DeserializeAnswer(reader),
            Negative = DeserializeAnswer(reader)
        };
    }

    /// <summary>
    /// Each answer ends with exactly six reputation ints, which is the same number as the factions
    /// in Factions.
    /// </summary>
    static Answer DeserializeAnswer(BinaryReader reader)
    {
        return new Answer {
            Text = reader.ReadString(),
            Mark = reader.ReadString(),
            Cost = reader.ReadInt32(),
            Reputation = new int[] {
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            }
        };
    }
}

public class DataBase
{
    static DataBase _instanceInternal = null;
    /// <summary>
    /// Loaded on first access and then reused; nothing resets it, so the resource is read once per
    /// run.
    /// </summary>
    public static DataBase Instance
    {
        get
        {
            if(null == _instanceInternal)
            {
                _instanceInternal = Deserialize("dictatordb");
            }
            return _instanceInternal;
        }
    }

    public List<Question> Questions;

    public static DataBase Deserialize(string filename)
    {
        // If the resource is missing or is not a TextAsset, the cast gives null and reading .bytes
        // throws NullReferenceException.
        using (BinaryReader reader = new BinaryReader(new MemoryStream((Resources.Load(filename) as TextAsset).bytes)))
        {
            // Both header ints must be consumed so that the reader is positioned at the question
            // count.
            var version = reader.ReadInt32();
            var locale = reader.ReadInt32();
            return new DataBase {
                Questions = Serializer.DeserializeQuestions(reader)
            };
        }
    }
}

public class Factions : ISerializable
{
    private Faction[] _all;

    /// <summary>
    /// Maps a display position to an index in _all: Ordered(0) gives index 3, Riches; Ordered(1)
    /// gives Police; then People, Military, RightDefenders, Mafia.
    /// </summary>
    public readonly static int[] ORDER = { 3, 0, 2, 1, 4, 5};
    
    public Factions()
    {
        ctor();
    }

    public Factions(BinaryReader reader)
    {
        // ctor must run first, so that _all exists before Deserialize loops over it.
        ctor();
        Deserialize(reader);
    }

    void ctor()
    {
        // Reading each property creates its faction, and the array index equals each faction's Id,
        // 0 to 5.
        _all = new Faction[] { Police, Military, People, Riches, RightDefenders, Mafia };
        foreach (var faction in _all)
        {
            // The localization key is "Fractions." plus KeyName, for example "Fractions.Police".
            faction.Name = LangLibrary.GetText("Fractions." + faction.KeyName);
        }
    }

    /// <summary>
    /// Количество категорий
    /// </summary>
    public int Length { get {return _all.Length;} }

    /// <summary>
    /// Достать категорию на определённой позиции
    /// </summary>
    /// <param name="i">индекс категории</param>
    public Faction this[int i] { get { return _all[i]; } }

    /// <summary>
    /// Достать категорию в определённом порядке
    /// </summary>
    /// <param name="i">индекс категории</param>
    public Faction Ordered(int i) { return _all[ORDER[i]]; }

    /// <summary>
    /// Запустить метод для всех фракций
    /// </summary>
    /// <param name="action">метод, который будет запущен</param>
    public void ForEach(Action<Faction> action)
    {
        for ( int i = 0; i < _all.Length; i++)
        {
            action(_all[i]);
        }
    }

    Faction _police;
    public Faction Police
    {
        get
        {
            return _police ?? (_police = new Faction{ Id = 0, KeyName = "Police" });
        }
    }
    
    Faction _military;
    public Faction Military
    {
        get
        {
            return _military ?? (_military = new Faction{ Id = 1, KeyName = "Military" });
        }
    }
    
    Faction _people;
    public Faction People
    {
        get
        {
            return _people ?? (_people = new Faction{ Id = 2, KeyName = "People" });
        }
    }
    
    Faction _riches;
    public Faction Riches
    {
        get
        {
            return _riches ?? (_riches = new Faction{ Id = 3, KeyName = "Riches" });
        }
    }
    
    Faction _rightDefenders;
    public Faction RightDefenders
    {
        get
        {
            return _rightDefenders ?? (_rightDefenders = new Faction{ Id = 4, KeyName = "RightDefenders" });
        }
    }
    
    Faction _mafia;
    public Faction Mafia
    {
        get
        {
            return _mafia ?? (_mafia = new Faction{ Id = 5, KeyName = "Mafia" });
        }
    }
    
#region ISerializable
    /// <summary>
    /// Writes the factions in _all order with no count or separator, so adding, removing or
    /// reordering a faction changes the layout of saved data.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        for (int i = 0; i < _all.Length; i++)
        {
            _all[i].Serialize(writer);
        }
    }
    
    /// <summary>
    /// Must read in exactly the order Serialize wrote.
    /// </summary>
    public void Deserialize(BinaryReader reader)
    {
        for (int i = 0; i < _all.Length; i++)
        {
            _all[i].Deserialize(reader);
        }
    }
#endregion
}
