/// <summary>
/// Defines a closed set of named layer constants that pair the Unity layer indices 8 to 13 with
/// their names. Because the constructor is private, only these six instances exist. Value gives the
/// index, and ToString gives the name.
/// </summary>
public sealed class GameLayers
{
	public static readonly GameLayers Ship = new GameLayers(8, "Ship");
	public static readonly GameLayers Missile = new GameLayers(9, "Missile"); 
	public static readonly GameLayers CollectibleMissile = new GameLayers(10, "CollectibleMissile");
	public static readonly GameLayers Obstacle = new GameLayers(11, "Obstacle");
	public static readonly GameLayers PowerField = new GameLayers(12, "PowerField");
	public static readonly GameLayers HealthBox = new GameLayers(13, "HealthBox");

	private readonly int value;
	private readonly string name;
	private GameLayers(int value, string name)
	{
		this.name = name;
		this.value = value;
	}

	public int Value { get { return this.value; } }

	public override string ToString()
	{
		return name;
	}
}
