/// <summary>
/// How a skin is unlocked: Multiple (always open, colour variants), Condition (a goal), Platform (a social page).
/// </summary>
public enum SkinType
{
    Multiple,
    Condition,
    Platform
}
