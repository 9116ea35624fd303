/*
 * Acts as a singleton facade that forwards authentication, score, career-earning, view and logging
 * calls to one provider component held in a static field. Create must run first, because every
 * other member dereferences the provider. Create builds the "AchievementManager" object under
 * "Globals", adds the manager and a GoogleAchievementProvider to it, then subscribes events. The
 * manager both reads and sets the provider's authenticateInProgress flag, and a console command
 * clears stored platform-login preferences.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

// Simple interface for getting/sending achievement progress - Unity should
// not know or care about the details of each platform, it just uses/reports
// progress 
public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Shared by all members; null until Create assigns it.
    /// </summary>
    private static AchievementProvider achievementProvider = null; 

    public static AchievementManager instance
    {
        get; private set;
    }

    public bool authenticateInProgress
    {
        get { return achievementProvider.authenticateInProgress; }
    }
    
    public bool available {
        get { return achievementProvider.Available; }
    }

    /// <summary>
    /// Always false in the editor; elsewhere true only when the provider is available and no
    /// authentication attempt is in flight.
    /// </summary>
    public bool IsAuthenticated
    {
        get 
        {
            if (Application.isEditor) { return false; }
            return !authenticateInProgress && achievementProvider.Available; 
        }
    }

	public bool HasValidPlayerIdentifier {
		get { return !String.IsNullOrEmpty(GetPlayerIdentifier()); }
	}
	
	public string PlatformName {
		get { return achievementProvider.PlatformName; }
	}

    public static AchievementManager Create()
    {
		// Later calls return the existing instance without building another object.
		if (instance == null) {
            var obj = new GameObject("AchievementManager");

            instance = obj.AddComponent<AchievementManager>();
            // Needs an active object named Globals; GameObject.Find returns null otherwise and
            // reading its transform throws.
            instance.transform.parent = GameObject.Find("Globals").transform; 

			achievementProvider = obj.AddComponent<GoogleAchievementProvider>(); 
			// Comes after the provider assignment because SubscribeEvents also subscribes the
			// provider's events.
			instance.SubscribeEvents(); 
		}

		return instance;
    }

    public IEnumerator AuthenticateUserWithProvider(BaseCommand cmd)
    {
        yield return StartCoroutine(achievementProvider.AuthenticateUserWithProvider(cmd));
    }

	public string GetPlayerIdentifier() {
		return achievementProvider.GetPlayerIdentifier(); 
	}
	
	public void AuthenticatePlayer() {
		achievementProvider.AuthenticatePlayer(); 
	}
	
	public void StartAuthentication() {
		achievementProvider.authenticateInProgress = true; 
	}
	
	public void EndAuthentication() {
		achievementProvider.authenticateInProgress = false; 
	}

    public void ReportScore(string id, float score)
    {
        achievementProvider.ReportScore(id, score);
    }

    public void ReportCareerEarning()
    {
        achievementProvider.ReportCareerEarning();
    }

    public void ShowView()
    {
        bool isAndroid = Application.platform == RuntimePlatform.Android; 
        // Android passes NONE and other platforms pass LEADERBOARD; the Google provider ignores
        // this value.
        AchievementProvider.VIEW view = isAndroid ? AchievementProvider.VIEW.NONE : AchievementProvider.VIEW.LEADERBOARD; 
        achievementProvider.ShowView(view); 
    }

	public void Log(string message) {
	    achievementProvider.Log(message);
    }
	
    public bool IsAuthenticatedAndHasPlayerIdentifier {
        get {
            return IsAuthenticated && HasValidPlayerIdentifier; 
        }
    }

	private void SubscribeEvents() {
		CommandHook.OnCommand += OnCommandHook;
		achievementProvider.SubscribeEvents();
	}
	
	private void UnsubscribeEvents() {
		CommandHook.OnCommand -= OnCommandHook;
		achievementProvider.UnsubscribeEvents(); 
	}
	
	private void OnCommandHook(string[] tokens) {
		// Handles only "clear platform", compared case-insensitively, e.g. tokens ["CLEAR",
		// "Platform"]; the removed keys include the refused and skip-auto-login flags the Google
		// provider sets.
		if(tokens.Length == 0 || tokens[0].ToLower() != "clear") {
			return; 
		}
		
		if(tokens.Length == 1) {
			Debug.Log("Enter platform as second parameter");
			return; 
		}

		if (tokens[1].ToLower() == "platform") {
			PlayerPrefsHelper.RemovePref("game.center.auto.authenticate");
			PlayerPrefsHelper.RemovePref("game.center.refused");
			PlayerPrefsHelper.RemovePref("game.center.skipautologin");
		}
	}
}
