/// <summary>
/// Holds constant string keys, grouped by feature: user identity, notifications, first-install
/// data, render layer, batter indices, simulation speed, platform login choices, shown messages,
/// app review, first-time-experience flags and the last system message. Each key is a dotted name.
/// The two methods build keys for ad view-limit data for each id; id "abc" gives
/// "adViewLimitData.abc.views" and "adViewLimitData.abc.skips".
/// </summary>
public static class PlayerPrefsKey
{
	// Auth and tracking.
	public const string userId = "user.id";
	public const string deviceId = "user.did";
	public const string startHere = "user.starthere";

	// Notifications.
	public const string scheduledNotifications = "notifications.scheduled";


	// First Install
	public const string FirstInstall = "first.install";
	public const string FirstInstallTime = "first.install.time";
	public const string FirstInstallGuid = "first.install.guid";
	public const string AssetLoadingMessageShown = "first.install.assetLoadingMessage";

	// Render Layer
	public const string battingCamera = "render.battingCamera";


	// Active Batter Index
	public const string ActiveBatterIndices = "user.batterIndex";

	// Simulation Speed
	public const string SimSpeed = "user.simSpeed";

	// Platform Login Refusal
	public const string PlatformLoginRefused = "game.center.refused";
	public const string PlatformAutoAuthenticate = "game.center.auto.authenticate";
	public const string PlatformSkipAutoLogin = "game.center.skipautologin";

	// Preeminece and upgrade messages
	public const string PlayerUpToBatMessageShown = "player.uptobatmessage.shown";

	// App review
	public const string AppHasBeenReviewed = "review.complete";

	// First time experience
	public const string GoToStoreFTE = "fte.mainmenu.store";
	public const string BattingLineupFTE = "fte.startinglineup.first";

	// System messages
	public const string LastSystemMessageId = "system.message";

	public static string GetAdViewLimitDataViews(string id)
	{
		return "adViewLimitData." + id + ".views";
	}

	public static string GetAdViewLimitDataSkips(string id)
	{
		return "adViewLimitData." + id + ".skips";
	}
}
