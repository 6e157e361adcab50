/// <summary>
/// The screens UIScreenController switches between; None hides them all.
/// </summary>
public enum UIScreenType
{
    None,
    First,
    Menu,
    Game,
    Death,
    Screenshot,
    Skin,
    Congrats,
    Revive
}
