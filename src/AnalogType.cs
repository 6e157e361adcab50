// What an AnalogController stick drives; the serialized default is Movement.
public enum AnalogType
{
    Movement
}
