/// <summary>
/// What an AnalogController stick drives; the serialized default is Movement.
/// </summary>
public enum AnalogType
{
    Movement
}
