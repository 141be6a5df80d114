/*
 * A Game Center leaderboard that stores its score in the player's data under "Leaderboards." plus
 * the key. It seeds the base class from that stored value and writes back every score change.
 */
using Hive.GameCenter;
using System;

public class Leaderboard : GcLeaderboard
{
    private string _key;

    public Leaderboard(string keyName, string identifier) : base(identifier)
    {
        if (string.IsNullOrEmpty(keyName))
            throw new ArgumentNullException("keyName");

        _key = keyName;
        // lets check if there was any changes
        var oldData = Alpha.Player.Instance.DataRoot.GetInt64("Leaderboards." + _key, 0);
        // The stored score, or 0 if none is stored, is handed to the base class.
        Initialize(oldData);
    }

    protected override void OnScoreChanged(DataSource source, long score)
    {
        Alpha.Player.Instance.DataRoot.SetInt64("Leaderboards." + _key, score, true);
        base.OnScoreChanged(source, score);
    }

    public string NodePath
    {
        get
        {
            return _key;
        }
    }
}
