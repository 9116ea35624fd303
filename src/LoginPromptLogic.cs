/*
 * Tracks whether the session holds a pending login prompt, clears it once seen, and builds its
 * asset bundle paths. Images sit under "Promos/" and item bundles are the bare name plus
 * ".unity3d".
 */
using UnityEngine;

public class LoginPromptLogic
{
	public LoginPromptLogic ()
	{
	}
	
	public static bool HasLoginPrompt {
		get {
			return Session.loginPrompt != null;
		}
	}

	public static void HasSeenLoginPrompt()
	{
		// Clearing the field makes HasLoginPrompt false for the rest of the session.
		Session.loginPrompt = null;
	}
	
	public static string GetLoginPromptImageUrl(string filename)
	{
		return string.Format("{0}/{1}.unity3d", "Promos", filename);
	}
	
	public static string GetLoginPromptItemUrl(string filename)
	{
		return string.Format("{0}.unity3d", filename);
	}
	
	private static ApplicationSession Session {
		get {
			return ApplicationSession.Instance;
		}
	}
}
