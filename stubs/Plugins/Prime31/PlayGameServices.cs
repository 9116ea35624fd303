// Stand-in for Prime31's Google Play Game Services plugin (PlayGameServices, GPGManager): the player is never signed
// in, and every sign-in attempt reports failure at once.
using System;
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		public static bool isSignedIn()
		{
			return false;
		}

		public static void authenticate()
		{
			Debug.Log("[PlayGameServices] authenticate: not signed in");
			GPGManager.RaiseAuthenticationFailed("not signed in");
		}

		public static void signOut()
		{
			Debug.Log("[PlayGameServices] signOut");
		}

		public static void showAchievements()
		{
			Debug.Log("[PlayGameServices] showAchievements");
		}

		/// <summary>
		/// Null while signed out.
		/// </summary>
		public static string getAuthToken(string scope)
		{
			return null;
		}
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> incrementAchievementSucceededEvent;
		public static event Action<string, string> incrementAchievementFailedEvent;
		public static event Action<string> revealAchievementSucceededEvent;
		public static event Action<string, string> revealAchievementFailedEvent;

		internal static void RaiseAuthenticationFailed(string error)
		{
			if (authenticationFailedEvent != null)
				authenticationFailedEvent(error);
		}
	}
}
