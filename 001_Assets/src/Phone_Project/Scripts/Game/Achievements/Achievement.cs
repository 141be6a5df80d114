/*
 * A GameCenter achievement whose progress is stored in the player's data root under a key built
 * from its name. The constructor looks up the id, builds localisation keys for title and
 * description, and initialises the value from storage. Each later value change is written back
 * before the base class handles it. One-session achievements also keep a separate session counter
 * in storage, whose setter writes the key and then copies it into Value.
 */
using Hive.GameCenter;

public class Achievement : GcAchievement {
    private string _caption;
    private string _description;
    private int _count;
    private string _name;
    private bool _oneSession;
    private int[] _answerIds;

    /// <summary>
    /// The base receives the looked-up id, 0 and count; answers is stored as given and only exposed
    /// through AnswerIds.
    /// </summary>
    public Achievement(string name, int count, bool oneSession, params int[] answers) : base(Achievements.GetAchievementId(name), 0, count) {
        _caption = string.Format("Ach.{0}.Title", name);
        _description = string.Format("Ach.{0}.Description", name);
        _count = count;
        _name = name;
        _oneSession = oneSession;
        _answerIds = answers;
        // A name with no saved value starts at 0.
        int initValue = Alpha.Player.Instance.DataRoot.GetInt32("Achievement." + _name, 0);
        InitializeValue(initValue);
    }

    protected override void OnValueChanged(DataSource source, int value) {
        Alpha.Player.Instance.DataRoot.SetInt32("Achievement." + _name, value, true);
        base.OnValueChanged(source, value);
    }

    public string Caption {
        get {
            return _caption;
        }
        set {
            _caption = value;
        }
    }
    
    public string Desctiption {
        get {
            return _description;
        }
        set {
            _description = value;
        }
    }

    public int Count {
        get {
            return _count;
        }
        set {
            _count = value;
        }
    }

    public string Name {
        get {
            return _name;
        }
        set {
            _name = value;
        }
    }

    public bool OneSession {
        get {
            return _oneSession;
        }
        set {
            _oneSession = value;
        }
    }

    public int SessionValue {
        get {
            return Alpha.Player.Instance.DataRoot.GetInt32("Achievement.OneSession." + _name, 0);
        }
        set {
            Alpha.Player.Instance.DataRoot.SetInt32("Achievement.OneSession." + _name, value, true);
            // Value is overwritten with the session count, not added to, so it follows the current
            // session.
            Value = value;
        }
    }

    public int[] AnswerIds {
        get {
            return _answerIds;
        }
    }

}
