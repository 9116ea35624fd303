/*
 * Connects the game to the Trialpay offer wall through a lazily created component under "Globals".
 * CreateSession initialises Trialpay with the app key and a user-derived sid, creates the
 * offer-wall event, and registers this component as the events delegate. OpenTrialPayCampaign
 * fires that event, and the open and close callbacks stop and restart the game music. Both public
 * calls do nothing in the editor or when disabled.
 */
using UnityEngine;

public class TrialPayManager : MonoBehaviour
{
	private static TrialPayManager instance;

	private TrialpayEvent tpEvent;

	public static TrialPayManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("TrialPayManager");
				instance = go.AddComponent<TrialPayManager>();
				instance.transform.parent = GameObject.Find("Globals").transform;
			}
			
			return instance;
		}
	}

	private  AppConfigVars.TrialPay config
	{
		get { return AppConfigRepository.instance.AppConfigVars.trialPay; }
	}
	
	public bool isEnabled 
	{
		get { return (config != null && config.isEnabled); }
	}

	private string sid
	{
		get { 
			long user_id = ApplicationSession.Instance.activeUser.userId;
			// Ids below 10000 get a "user" prefix: 42 becomes "user42", while 12345 stays "12345".
			if (user_id < 10000L)
				return "user"+user_id;
			return user_id.ToString();
		}
	}

	public void CreateSession()
	{
		if (Application.isEditor) return;
		if (!isEnabled) return;
		Trialpay.InitApp(config.appKey, sid);
		Debug.Log("TrialPayManager: Create Session: " + sid);
		//Tell Trialpay that the user is able to view the Offerwall
		tpEvent = TrialpayEvent.CreateEvent("event_offerwall");

		// Registering this component lets DidOpenEvent and DidCloseEvent receive the event
		// callbacks.
		Trialpay.SetEventsDelegate(this); 
	}

	public void OpenTrialPayCampaign()
	{
		Debug.Log("TrialPayManager: OpenTrialPayCampaign");
		if (Application.isEditor) return;
		if (!isEnabled) return;
		// tpEvent stays null until CreateSession has run outside the editor with TrialPay enabled.
		if (tpEvent != null) {
			tpEvent.Fire ();
			Debug.Log ("TrialPayManager: Fire");	
		} else {
			Debug.LogWarning("TrialPayManager: No Event exists");
		}
	}

	//callbacks
	public void DidCloseEvent(TrialpayEvent tpEvent)
	{
		Debug.Log("TrialPayManager: DidCloseEvent");
		//music check
		MusicCommand.Instance.PlayMusic(MusicCommand.Music.BallparkNormal);
	}

	public void DidOpenEvent(TrialpayEvent tpEvent)
	{
		Debug.Log("TrialPayManager: DidOpenEvent");
		//music check
		MusicCommand.Instance.StopMusic();
	}

}
