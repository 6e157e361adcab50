/// <summary>
/// The social page whose first visit unlocks a Platform skin.
/// </summary>
public enum SkinPlatform
{
    Facebook,
    Twitter,
    Instagram,
    Youtube
}
