// Press state a MultifuctionalButton reports; Pressing repeats every frame while held.
public enum ButtonStatus
{
    None,
    Down,
    Up,
    Pressing
}
