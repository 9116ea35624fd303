/// <summary>
/// User kinds numbered from 1: Normal is 1, Review 2, Internal 3, so zero is unnamed.
/// </summary>
public enum UserType
{
	Normal = 1,
	Review,
	Internal
}
