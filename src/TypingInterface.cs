/// <summary>
/// Receives the player's typing: the characters typed this frame and the special keys.
/// </summary>
public interface TypingInterface
{
    void OnInputChars(string inputString);

    void OnCommandKey();

    void OnSwitchKey();

    void OnAbortKey();

    void OnPauseKey();
}
