/*
 * Picks sound names for a pitch outcome and plays them through the shared AudioResourcePlayer at
 * the main camera's position. PlayUmpireSound voices the umpire's call on balls and strikes.
 * PlayStandardPlayerSound covers hits, outs, errors and walks, and for some of them adds a crowd
 * reaction chosen by isUserTeam. Outcomes without a case in a switch play nothing.
 */
using UnityEngine;

public class AudioLogic
{
	public static void PlayUmpireSound(PitchOutcome outcome)
	{
		// Ball, wild pitch and passed ball share the "umpireBall" call; hits, outs and other
		// outcomes fall through silently.
		switch (outcome)
		{
		case PitchOutcome.Ball:
		case PitchOutcome.WildPitch:
		case PitchOutcome.PassedBall:
			AudioResourcePlayer.Instance.PlaySound3D("umpireBall", -1f, ((Component)Camera.main).transform.position, true);
			break;
		case PitchOutcome.FoulBall:
			AudioResourcePlayer.Instance.PlaySound3D("umpireFoul", -1f, ((Component)Camera.main).transform.position, true);
			break;
		case PitchOutcome.Strike:
			AudioResourcePlayer.Instance.PlaySound3D("umpireStrike", -1f, ((Component)Camera.main).transform.position, true);
			break;
		case PitchOutcome.StrikeOut:
			AudioResourcePlayer.Instance.PlaySound3D("umpireStrikeOut", -1f, ((Component)Camera.main).transform.position, true);
			break;
		}
	}

	/// <summary>
	/// Crowd sounds flip on isUserTeam, so the same outcome gets a cheer for one side and a moan or
	/// boo for the other.
	/// </summary>
	public static void PlayStandardPlayerSound(PitchOutcome outcome, bool isUserTeam)
	{
		switch (outcome)
		{
		case PitchOutcome.FieldingOut:
		case PitchOutcome.StrikeOut:
			UmpireOut();
			break;
		// Double and triple plays add a crowd moan when isUserTeam is true and a light cheer
		// otherwise.
		case PitchOutcome.DoublePlay:
		case PitchOutcome.TriplePlay:
			UmpireOut();
			AudioResourcePlayer.Instance.PlaySound3D((!isUserTeam) ? "crowdCheerLight" : "crowdMoan", -1f, ((Component)Camera.main).transform.position, true);
			break;
		// Errors and walks both give a light cheer when isUserTeam is true and a boo otherwise.
		case PitchOutcome.Error:
			AudioResourcePlayer.Instance.PlaySound3D((!isUserTeam) ? "crowdBoo" : "crowdCheerLight", -1f, ((Component)Camera.main).transform.position, true);
			break;
		case PitchOutcome.Walk:
			AudioResourcePlayer.Instance.PlaySound3D((!isUserTeam) ? "crowdBoo" : "crowdCheerLight", -1f, ((Component)Camera.main).transform.position, true);
			break;
		case PitchOutcome.Single:
		case PitchOutcome.Double:
		case PitchOutcome.SacrificeFly:
			AudioResourcePlayer.Instance.PlaySound3D("simulationOutcomeHit", -1f, ((Component)Camera.main).transform.position, true);
			break;
		// A triple pairs the normal hit sound with a medium cheer for the user team or a moan
		// otherwise.
		case PitchOutcome.Triple:
			AudioResourcePlayer.Instance.PlaySound3D("simulationOutcomeHit", -1f, ((Component)Camera.main).transform.position, true);
			AudioResourcePlayer.Instance.PlaySound3D((!isUserTeam) ? "crowdMoan" : "crowdCheerMedium", -1f, ((Component)Camera.main).transform.position, true);
			break;
		// Home runs and grand slams use the stronger hit sound plus a home-run cheer, or a moan
		// when isUserTeam is false.
		case PitchOutcome.HomeRun:
		case PitchOutcome.Grandslam:
			AudioResourcePlayer.Instance.PlaySound3D("simulationOutcomeHitBest", -1f, ((Component)Camera.main).transform.position, true);
			AudioResourcePlayer.Instance.PlaySound3D((!isUserTeam) ? "crowdMoan" : "crowdCheerStandardHomerun", -1f, ((Component)Camera.main).transform.position, true);
			break;
		}
	}

	public static void UmpireOut()
	{
	}
}
