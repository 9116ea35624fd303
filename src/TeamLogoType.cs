/// <summary>
/// Logo kinds numbered 1 to 3, which leaves zero without a named member.
/// </summary>
public enum TeamLogoType
{
	MLB = 1,
	TORRIFEN,
	Simple
}
