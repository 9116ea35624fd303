/// <summary>
/// Swing kinds start at 1: Normal is 1 and Power is 2, so zero is unnamed.
/// </summary>
public enum SwingType
{
	Normal = 1,
	Power
}
