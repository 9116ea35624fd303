/*
 * Defines the provider contract as a component whose defaults do nothing: unavailable, platform
 * name "Editor", a null identifier and a coroutine that ends at once. Subclasses override what
 * they support, and the public fields hold state shared with the manager and subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine; 

public class AchievementProvider : MonoBehaviour
{
    public enum VIEW { ACHIEVEMENT, LEADERBOARD, NONE };
    public VIEW currentView = VIEW.NONE;
    public bool authenticateInProgress;
    /// <summary>
    /// When set, the Google provider authenticates again on the next resume and clears it.
    /// </summary>
    public bool authenticateOnResume = false;
	public float cachedCareerEarnings = 0; 

	public virtual bool Available {
		get { return false; }
	}
	
	public virtual string PlatformName {
		get { return "Editor"; }
	}

    public virtual void AuthenticatePlayer() {}
    /// <summary>
    /// yield break ends the coroutine immediately, so a caller waiting on it continues at once.
    /// </summary>
    public virtual IEnumerator AuthenticateUserWithProvider(BaseCommand cmd) { yield break; }
    public virtual string GetPlayerIdentifier() { return null; }
    public virtual void ReportScore(string id, float score) {}
    public virtual void ReportCareerEarning() {}
	public virtual void SubscribeEvents() {}
	public virtual void UnsubscribeEvents() {}
	public virtual void Log(string msg) {}
    public virtual void ShowView(VIEW view) {}

    protected virtual void OnPlayerAuthenticated() {}
    protected virtual void OnPlayerAuthenticated(string value) {}
    protected virtual void OnPlayerFailedToAuthenticate(string error) {}
    protected virtual void OnAchievementFinished(string achievement) {}
    protected virtual void OnCommandHook(string[] tokens) {}
}
