/*
 * Three status bar options numbered 0 to 2, with Ignore as the default value.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}
}
