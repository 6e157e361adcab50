// The social page whose first visit unlocks a Platform skin.
public enum SkinPlatform
{
    Facebook,
    Twitter,
    Instagram,
    Youtube
}
