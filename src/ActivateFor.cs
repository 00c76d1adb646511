/// <summary>
/// When a menu entry is shown (MenuGroup decides from the network state and the platform).
/// </summary>
public enum ActivateFor
{
    All,
    ServerOnly,
    ClientOnly,
    Singleplayer,
    Multiplayer,
    None,
    Free
}
