/// <summary>
/// Empty subclass of EnumValue with no members of its own.
/// </summary>
public class ObjectAttributesEnum : EnumValue
{
}
