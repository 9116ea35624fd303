/*
 * Drives the clubhouse tutorial messages on top of the stepped tutorial base panel. Each tutorial
 * topic is an array of steps. The shared ShowFTE routine opens the panel, plays the steps in order
 * and closes it again. Main menu messages instead tween a SimpleShowHide on and record it in
 * currentMainMenuFTE. EndMainMenuUnlock later plays that recorded one's off group, so it hides
 * whichever of the three was shown last.
 */
using UnityEngine;
using System.Collections;


public class ClubhouseFTEPanel : SteppedFTEPanel
{
	#region FTE Sections

	[Header("FTE Sections")]
	public FTEStep[]			FirstVisit;
	public FTEStep[]			QuestStart;
	public FTEStep[]			QuestSpend;
	public FTEStep[]			OwnerPerks;
	public FTEStep[]			Applicant;
	public FTEStep[]			PromoteMember;
	public FTEStep[]			PromoteOfficer;

	#endregion

	#region Main Menu FTEs

	[Header("Main Menu FTEs")]
	public SimpleShowHide		mainMenuUnlock;
	public SimpleShowHide		teamGoalCollection;
	public SimpleShowHide		applicantNotification;

	#endregion

	#region Message Offset Tween

	[Header("Message Offset Tween")]
	public TweenPosition		messageOffset;

	#endregion

	/// <summary>
	/// The main menu message currently on screen, or null; it is set by each main-menu show method
	/// and cleared once that message is tweened off.
	/// </summary>
	private SimpleShowHide		currentMainMenuFTE;

	public ClubhouseFTEPanel()
	{
	}
	
	public static ClubhouseFTEPanel Create()
	{
		return PanelHelper.Create<ClubhouseFTEPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
	}

	public IEnumerator ShowFirstVisit()
	{
		// Same open, play and close sequence as ShowFTE, with the message offset tween reset
		// afterwards.
		yield return StartCoroutine( OpenFTE( true ) );

		yield return StartCoroutine( ShowFTESequence( FirstVisit ) );

		yield return StartCoroutine( CloseFTE( true ) );

		messageOffset.ResetToBeginning();
	}

	public IEnumerator ShowMainMenuUnlock()
	{
		// Only the unlock message plays the offset tween forward and shows the message background;
		// the other two main-menu messages only tween themselves on.
		messageOffset.PlayForward();

		currentMainMenuFTE = mainMenuUnlock;

		yield return StartCoroutine( ShowMessageBackground() );

		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( mainMenuUnlock.playTween, mainMenuUnlock.tweenOnGroup, AnimationOrTween.Direction.Forward ) );
	}

	public IEnumerator ShowMainMenuGoalCollection()
	{
		currentMainMenuFTE = teamGoalCollection;

		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( teamGoalCollection.playTween, teamGoalCollection.tweenOnGroup, AnimationOrTween.Direction.Forward ) );
	}

	public IEnumerator ShowMainMenuApplicantNotification()
	{
		currentMainMenuFTE = applicantNotification;
		
		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( applicantNotification.playTween, applicantNotification.tweenOnGroup, AnimationOrTween.Direction.Forward ) );
	}

	public IEnumerator EndMainMenuUnlock()
	{
		// Does nothing if no main-menu message is showing, so calling it twice is harmless.
		if( currentMainMenuFTE != null )
		{
			yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( currentMainMenuFTE.playTween, currentMainMenuFTE.tweenOffGroup, AnimationOrTween.Direction.Forward ) );

			currentMainMenuFTE = null;
		}
	}

	public IEnumerator ShowTeamGoal()
	{
		yield return StartCoroutine( ShowFTE( QuestStart ) );
	}

	public IEnumerator ShowTeamGoalCollected()
	{
		yield return StartCoroutine( ShowFTE( QuestSpend ) );
	}

	public IEnumerator ShowOwnerPerks()
	{
		yield return StartCoroutine( ShowFTE( OwnerPerks ) );
	}

	public IEnumerator ShowApplicant()
	{
		yield return StartCoroutine( ShowFTE( Applicant ) );
	}

	/// <summary>
	/// The owner-facing promotion uses the PromoteMember steps, and the member-facing one uses
	/// PromoteOfficer.
	/// </summary>
	public IEnumerator ShowPromotionForOwner()
	{
		yield return StartCoroutine( ShowFTE( PromoteMember ) );
	}

	public IEnumerator ShowPromotionForMember()
	{
		yield return StartCoroutine( ShowFTE( PromoteOfficer ) );
	}

	private IEnumerator ShowFTE( FTEStep[] fteSteps )
	{
		yield return StartCoroutine( OpenFTE( true ) );

		yield return StartCoroutine( ShowFTESequence( fteSteps ) );

		yield return StartCoroutine( CloseFTE( true ) );
	}
}
