/// <summary>
/// What an AIPlayer is doing; each state has its own delay.
/// </summary>
public enum AIState
{
    Idle,
    SearchingTarget,
    TypingWord,
    InputtingWord
}
