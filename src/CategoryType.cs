/// <summary>
/// The time categories of SchedulingManager; each one can be paused and scaled on its own.
/// </summary>
public enum CategoryType
{
    Gameplay,
    AI,
    Effects,
    System,
    Menu
}
