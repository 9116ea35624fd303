/*
 * Runs the team-creation screen. The player picks one of up to five shuffled players, then
 * registers with the server, then sees the rest of the drafted team. A small state machine, driven
 * by panel clicks and the nav Next button, decides what each click does and when Next is shown.
 * Registration writes device and user ids to PlayerPrefs, and the final result tells the caller
 * whether registration succeeded.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using Baseball.DAO.Results;

public class CreateTeamCommand : TypedBaseCommand<CreateTeamCommand>
{
	/// <summary>
	/// Failed is the first member and so the default value, which means result stays Failed unless
	/// RegisterUser reaches its end.
	/// </summary>
	public enum Result { Failed, Ok };
	private enum State { Intro, MLBPlayerUnselected, MLBPlayerSelected, TeamDrafted };
	
	// Our llink to needed resources.
	private MenuNavCommand.NavHandle navHandle;
	private RegistrationDataResult registrationDataResult;
	private RegisterResult registerResult;
	
	// Visual elements.
	private CreateTeamPanel createTeamPanel;
	
	// Local state;
	private State state;
	
	public Result result { get; private set; }
	public UserResult userResult { get; private set; }
	
	public static CreateTeamCommand Create(BaseCommand parent, RegistrationDataResult registrationDataResult)
	{
		CreateTeamCommand command = TypedBaseCommand<CreateTeamCommand>.Create(parent);
		command.registrationDataResult = registrationDataResult;
		
		return command;
	}
	
	protected override void OnRun()
	{
		CreateHandle();
		CreatePanel();
		
		// The nav handle starts with every button hidden, so Next cannot be pressed before a
		// player is selected.
		StartCoroutine(MainLoop());
	}
	
	private void CreatePanel()
	{
		// Ordering by fresh Guids shuffles the list. Take(5) then keeps the first five, or all of
		// them if the list is shorter.
		var players = 
			registrationDataResult.mlbPlayers
				.OrderBy(x => System.Guid.NewGuid())
				.Take(5)
				.ToList();
		
		createTeamPanel = CreateTeamPanel.Create();
		createTeamPanel.InitMLBPlayers(players);
	}
	
	private void CreateHandle()
	{
		navHandle = new MenuNavCommand.NavHandle();
		navHandle.onNext = OnNextButton;
		
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}
	
	private void UpdateHandleWithNext()
	{
		navHandle = MenuNavCommand.TemplateAllowNextOnly(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	private void UpdateHandleWithoutNext()
	{
		navHandle = MenuNavCommand.TemplateAllHidden(navHandle);
		MenuNavCommand.Instance.UpdateHandle(navHandle);
	}
	
	private void OnNextButton()
	{
		// Next is hidden at once so it cannot be pressed again while the draft or outro coroutine
		// runs.
		UpdateHandleWithoutNext();
		
		if (state == State.MLBPlayerSelected)
		{
			state = State.TeamDrafted;
			StartCoroutine(DraftRestOfTeam());
		}
		else if (state == State.TeamDrafted)
		{
			StartCoroutine(ExitCreateTeam());
		}
	}
	
	private IEnumerator MainLoop()
	{
		yield return StartCoroutine(createTeamPanel.Intro());
		
		// Clicks are handled only after the intro animation finishes, because HandleInput starts
		// here.
		state = State.MLBPlayerUnselected;
		
		StartCoroutine(HandleInput());
	}
	
	private IEnumerator HandleInput()
	{
		ClickListener click = createTeamPanel.CreateClicklistener();
		
		while(true)
		{
			yield return StartCoroutine(click);
			
			var clickTarget = click.Pop();
			bool targetIsPlayerCard = clickTarget.GetComponent<PlayerCardHolder>() != null;
			
			// In the TeamDrafted state neither branch matches, so clicks are popped and ignored.
			if (state == State.MLBPlayerSelected)
			{
				// Did we select a new player, or did we just deselect?
				bool newPlayerSelected = 
					targetIsPlayerCard && 
					! createTeamPanel.IsPlayerCardObjectSelected(clickTarget);
				
				// Always unselect.
				yield return StartCoroutine(MLBPlayerUnselected());
				
				// Conditionally select if needed.
				if (newPlayerSelected)
				{
					yield return StartCoroutine(MLBPlayerSelected(clickTarget));
				}
			}
			else if (state == State.MLBPlayerUnselected && targetIsPlayerCard)
			{
				yield return StartCoroutine(MLBPlayerSelected(clickTarget));
			}
		}
	}
	
	private IEnumerator MLBPlayerSelected(GameObject cardObject)
	{
		yield return StartCoroutine(createTeamPanel.OnSelectedMLBPlayer(cardObject));
		
		state = State.MLBPlayerSelected;
		// Next appears only once the selection animation has finished.
		UpdateHandleWithNext();
	}
	
	private IEnumerator MLBPlayerUnselected()
	{
		yield return StartCoroutine(createTeamPanel.OnUnselectedMLBPlayer());
		
		state = State.MLBPlayerUnselected;
		UpdateHandleWithoutNext();
	}
	
	private IEnumerator DraftRestOfTeam()
	{
		yield return StartCoroutine(RegisterUser());
		
		// On a failed registration the flow exits with a failed result.
		if (result != Result.Ok)
		{
			yield return StartCoroutine(ExitCreateTeam());
			yield break;
		}
		
		createTeamPanel.InitOtherPlayers(registerResult.players);
		yield return StartCoroutine(createTeamPanel.DraftOtherPlayers());
		
		// Next is shown again, and the second press sends OnNextButton down its TeamDrafted branch
		// to ExitCreateTeam.
		state = State.TeamDrafted;
		UpdateHandleWithNext();
	}
	
	
	private IEnumerator ExitCreateTeam()
	{
		yield return StartCoroutine(createTeamPanel.Outro());
		NotifyComplete();
	}
	
	private IEnumerator RegisterUser()
	{
		RegisterRequest register = new RegisterRequest();
		
		// The device fields come from Unity's SystemInfo and Application. The team fields come
		// from the registration data passed to Create.
		register.args.did = SystemInfo.deviceUniqueIdentifier;
		register.args.deviceName = SystemInfo.deviceName;
		register.args.deviceType = SystemInfo.deviceType.ToString();
		register.args.model = SystemInfo.deviceModel;
		register.args.os = SystemInfo.operatingSystem;
		register.args.lang = Application.systemLanguage.ToString();
		
		register.args.startingMLBPlayer = createTeamPanel.GetSelectedMLBPlayer();
		register.args.teamName = registrationDataResult.teamName;
		register.args.teamLocation = registrationDataResult.teamLocation;
		register.args.logoSku = registrationDataResult.logoSku;
		
		// Initialize those unneeded fields to prevent nulls.
		register.args.primaryColor = string.Empty;
		register.args.secondaryColor = string.Empty;
		
		ExecuteRequestCommand erc = ExecuteRequestCommand.Create 
		(
			this, 
			register, 
			"Registering User"
		);
		
		yield return StartCoroutine(erc.RunAndWait());
		erc.Destroy();
		
		// On a failed request the method returns early, leaving result at its default of Failed
		// and registerResult unset.
		if (erc.result != ExecuteRequestCommand.Result.Success)
		{
			yield break;
		}
		
		registerResult = register.response.result;

		// Set our deviceID cache.
		PlayerPrefs.SetString("user.did", SystemInfo.deviceUniqueIdentifier);
		// The stored device id and user id let later sessions recognise this user.
		PlayerPrefs.SetString("user.id", register.response.result.userGuid);
		
		// Remove the start here pref.
		PlayerPrefsHelper.RemovePref("user.starthere");
		
		// Tell Adjust that the user has completed onboarding.
		AdjustLogic.TrackRegistration(register.response.result.userId);
		
		// Set last, so Ok means every step above has completed.
		result = Result.Ok;
	}

	protected override void OnDestroy()
	{
		// The nav handle is destroyed without a null check, since CreateHandle runs first in
		// OnRun.
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		if (createTeamPanel != null)
		{
			createTeamPanel.Destroy();
		}
	}
}
