/// <summary>
/// Five revolution reasons, from an assassination attempt to a too powerful faction.
/// </summary>
public enum RevolutionReason
{
    AssassinationAttempt,
    RedZone,
    WarLost,
    NotEnoughMoney,
    TooPowerfullFaction
}
