/*
 * Implements the provider on Google Play Games Services. SubscribeEvents, called once from
 * AchievementManager.Create, wires GPGManager callbacks and a console command. AuthenticatePlayer
 * sets authenticateInProgress and starts sign-in. The success callback clears the flag, marks the
 * provider available if signed in, records authentication and may start a platform-binding
 * command; the failure callback stores refusal preferences and marks it unavailable. Events are
 * unsubscribed on quit, and authenticateOnResume triggers a fresh sign-in when the app resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine; 
using Baseball.DAO.Results; 

public class GoogleAchievementProvider : AchievementProvider
{
	/// <summary>
	/// Backs Available; set true only by a signed-in success callback and false by a failure
	/// callback.
	/// </summary>
	private bool available =  false;

    public override bool Available {
        get { return available; }
    }

    public override string PlatformName {
        get { return StringTable.GetExpandedString("platform.google"); }
    }
    
    /// <summary>
    /// Each call adds another handler to every event, so calling it twice without UnsubscribeEvents
    /// would run each handler twice.
    /// </summary>
    public override void SubscribeEvents() {
        LogWarning("SUBSCRIBE EVENTS"); 
        GPGManager.authenticationSucceededEvent += OnPlayerAuthenticated;
        GPGManager.authenticationFailedEvent += OnPlayerFailedToAuthenticate;
        GPGManager.unlockAchievementSucceededEvent += OnAchievementUnlockSucceeded;
        GPGManager.incrementAchievementSucceededEvent += OnAchievementIncrementSucceeded;
        GPGManager.revealAchievementSucceededEvent += OnAchievementRevealSucceeded;
        GPGManager.unlockAchievementFailedEvent += OnAchievementUnlockFailed;
        GPGManager.incrementAchievementFailedEvent += OnAchievementIncrementFailed;
        GPGManager.revealAchievementFailedEvent += OnAchievementRevealFailed;
        GPGManager.userSignedOutEvent += OnUserSignedOut;

        CommandHook.OnCommand += OnCommandHook;
    }
    
    public override void UnsubscribeEvents() {
        GPGManager.authenticationSucceededEvent -= OnPlayerAuthenticated;
        GPGManager.authenticationFailedEvent -= OnPlayerFailedToAuthenticate;
        GPGManager.unlockAchievementSucceededEvent -= OnAchievementUnlockSucceeded;
        GPGManager.incrementAchievementSucceededEvent -= OnAchievementIncrementSucceeded;
        GPGManager.revealAchievementSucceededEvent -= OnAchievementRevealSucceeded;
        GPGManager.unlockAchievementFailedEvent -= OnAchievementUnlockFailed;
        GPGManager.incrementAchievementFailedEvent -= OnAchievementIncrementFailed;
        GPGManager.revealAchievementFailedEvent -= OnAchievementRevealFailed;
        GPGManager.userSignedOutEvent -= OnUserSignedOut;
        CommandHook.OnCommand -= OnCommandHook;
    }

    /// <summary>
    /// Wraps the caller's command, waits for it to finish, then destroys the wrapper.
    /// </summary>
    public override IEnumerator AuthenticateUserWithProvider(BaseCommand cmd) {
        PlayServicesAuthCommand psa = TypedBaseCommand<PlayServicesAuthCommand>.Create(cmd);
        yield return StartCoroutine(psa.RunAndWait());
        psa.Destroy(); 
    }
    
    public override void AuthenticatePlayer() {
        LogWarning("Authenticate Player calling Play Services");
        // Set before the call so IsAuthenticated stays false until a callback clears it.
        authenticateInProgress = true; 
        PlayGameServices.authenticate();
    }
    
	protected override void OnPlayerAuthenticated(string value) {		
		// Cleared first so both the signed-in and not-signed-in branches end the attempt.
		authenticateInProgress = false; 

		if (PlayGameServices.isSignedIn()) {
            LogWarning("GameCenterAuthenticated: success");
			available = true; 
			UserLogic.SetAuthenticated();
			// Order matters: IsAuthenticated requires available, which is set just above. Binding
			// runs only for an unbound user with a non-empty identifier, and never in the editor,
			// where IsAuthenticated is false.
			if (!UserLogic.IsPlatformBound && AchievementManager.instance.IsAuthenticatedAndHasPlayerIdentifier) {
				StartCoroutine(BindPlatform());
			}
		}
        else {
            Log("GameCenterAuthenticated: but isPlayerAuthenticated = false");
        }
    }
    
    protected override void OnPlayerFailedToAuthenticate(string error) {
        LogWarning("GameCenterFailedToAuthenticate: " + error);
        // These are among the preferences the manager's "clear platform" command removes.
        PlayerPrefsHelper.SetBool("game.center.refused", true); 
        PlayerPrefsHelper.SetBool("game.center.skipautologin", true); 
      	authenticateInProgress = false; 
        available = false;
    }

    /// <summary>
    /// The view argument is not consulted: signed-in users see the achievements list, and everyone
    /// else triggers authentication.
    /// </summary>
    public override void ShowView(VIEW view) {
        if (PlayGameServices.isSignedIn()) {
            LogWarning("SHOW ACHIEVEMENTS"); 
			PlayGameServices.showAchievements(); 
        }
		else {
            LogWarning("AUTHENTICATE"); 
            AuthenticatePlayer();
		}
    }

    public override string GetPlayerIdentifier() {
		return PlayGameServices.getAuthToken(null); 
	}
    
    private IEnumerator BindPlatform() {
        // Created with a null source command and destroyed once it finishes.
        BindPlatformWithIdCommand bindCommand = TypedBaseCommand<BindPlatformWithIdCommand>.Create(null);
        yield return StartCoroutine(bindCommand.RunAndWait());
        bindCommand.Destroy();
    }
    
    protected override void OnCommandHook(string[] tokens) {
        // Accepts "gp on", "gp off" or "gp reset", case-insensitively; any other second token does
        // nothing.
        if(tokens.Length == 0 || tokens[0].ToLower() != "gp") {
            return;
        }
        
        if(tokens.Length == 1) {
            Debug.Log("Enter on, off or reset");
            return;
        }

        switch(tokens[1].ToLower()) {
            case "on":
                AuthenticatePlayer();
                break;

            case "off":
				PlayGameServices.signOut();
                break;

            case "reset":
                if(PlayerPrefs.HasKey("game.center.auto.authenticate")) {
                    PlayerPrefsHelper.RemovePref("game.center.auto.authenticate");
                }
                break;
        }
    }
    
    private void OnApplicationQuit() {
        UnsubscribeEvents();
    }

    private void OnApplicationPause(bool pause) {
        // Fires only on resume, not on pause, and clears the flag first so one request yields one
        // sign-in.
        if (!pause && authenticateOnResume) {
            authenticateOnResume = false;
            AuthenticatePlayer();
        }
    }
	
	private void OnAchievementUnlockSucceeded(string id, bool success) {
    }
	
    private void OnAchievementIncrementSucceeded(string id, bool success) {
    }
    
    private void OnAchievementRevealSucceeded(string id) {
    }
    
    private void OnAchievementUnlockFailed(string id, string error) {
    }
    
    private void OnAchievementIncrementFailed(string id, string error) {
    }
    
    private void OnAchievementRevealFailed(string id, string error) {
    }

    private void OnUserSignedOut() {
        LogWarning("SIGNED OUT");
        // Sets the same skip-auto-login preference as the failure callback.
        PlayerPrefsHelper.SetBool("game.center.skipautologin", true); 
    }
    
    private void LogWarning(string message) {
    }
}
