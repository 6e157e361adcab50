/// <summary>
/// Holds the tag strings that Missile checks with CompareTag.
/// </summary>
public class GameTags
{
	public const string ShipTag = "Ship";
	public const string MissileTag = "Missile";
	public const string CollectibleMissilleTag = "CollectibleMissile";
	public const string ObstacleTag = "Obstacle";
	public const string PowerFieldTag = "PowerField";
	public const string HealthBoxTag = "HealthBox";
}
