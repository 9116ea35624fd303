/// <summary>
/// Tutorial progress: None is 0, Initial 1, Complete 2, and None is the default.
/// </summary>
public enum TutorialState
{
	None,
	Initial,
	Complete
}
