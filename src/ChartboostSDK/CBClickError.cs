/*
 * Click failure reasons numbered 0 to 3, with UriInvalid as the default value.
 */
namespace ChartboostSDK
{
	public enum CBClickError
	{
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
