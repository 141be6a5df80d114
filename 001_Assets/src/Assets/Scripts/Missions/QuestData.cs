/*
 * Quest description: id, key, a Func read for the current value, target, reward and two flags.
 */
using System;

public struct QuestData
{
    public int Id;
    public string Key;
    public Func<int> Value;
    public int Reward;
    public int TargetValue;
    public bool SkipPreset;
    public bool OneSession;
}
