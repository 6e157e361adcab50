/// <summary>
/// Press state a MultifuctionalButton reports; Pressing repeats every frame while held.
/// </summary>
public enum ButtonStatus
{
    None,
    Down,
    Up,
    Pressing
}
