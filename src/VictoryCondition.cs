/// <summary>
/// How a round is won. The int value is stored in the options file and sent to the other peer.
/// </summary>
public enum VictoryCondition
{
    Timelimit,
    Scorelimit
}
