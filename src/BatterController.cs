/*
 * Drives a batter or base-runner avatar by choosing animation states and triggers for wind-up,
 * swing and idle, and by moving the held bat between hand attach points. Left/right attach points
 * and effect roots are chosen by handedness, and changing it reattaches the bat, moves the
 * home-run meter effect and mirrors the helmet. bigHitActive selects the power animation variants,
 * sets the matching animator bool, and creates or destroys the meter effect. Init must run first
 * because it caches the components that the instance members use.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BatterController : MonoBehaviour
{
	public enum SwingType
	{
		Miss,
		StandardHit,
		HomeRunHit,
	}

	public Transform batAttachLeft;
	public Transform batAttachAltLeft;
	public Transform batAttachRight;
	public Transform batAttachAltRight;
	
	public Transform hrMeterFXLeft;
	public Transform hrMeterFXRight;
	
	public Transform helmet;
	
	public GameObject hrMeterFXPrefab;

	public static AvatarAnimation.Parameter GetSwingOutcomeParameter(SwingType swingType)
	{
		switch(swingType)
		{
		case SwingType.HomeRunHit:
			return AvatarAnimation.Parameter.Swing_HomeRun_Hit;
		case SwingType.Miss:
			return AvatarAnimation.Parameter.Swing_Miss;
		case SwingType.StandardHit:
			return AvatarAnimation.Parameter.Swing_Standard_Hit;
		}

		return AvatarAnimation.Parameter.None;
	}

	public static Pose GetIdlePose(int runner, AvatarAnimation.Handedness handedness)
	{
		Vector3 p = GetIdlePosition(runner, handedness);

		// The batter at the plate (runner 0) keeps the default facing; runners on base face the
		// pitcher's idle spot.
		if(runner == 0)
		{
			return new Pose(p, Quaternion.identity);
		}

		Vector3 target = FielderController.GetIdlePosition(PlayerPosition.Pitcher);

		return Pose.PositionLookAt(p, target);
	}

	public static Vector3 GetIdlePosition(int runner, AvatarAnimation.Handedness handedness)
	{
		switch(runner)
		{
		case 0:
		{
			// Left-handed batters mirror x and stand at 0.9144 instead of -0.9144; runners 1 to 3
			// get fixed spots, and any other index returns the origin.
			Vector3 p = new Vector3(-0.9144f, 0, 0.1f);
			
			if(handedness == AvatarAnimation.Handedness.Left)
				p.x *= -1;
			
			return p;
		}

		case 1:
			return new Vector3(17.73f, 0, 20.92f);
			
		case 2:
			return new Vector3(-2.13f, 0, 38.56f);
			
		case 3:
			return new Vector3(-18.568f, 0, 17.568f);
		}

		return Vector3.zero;
	}
	
	public Role role { get; private set; }

	public Animator animator { get; private set; }
	
	public AvatarAnimationController avatar { get; private set; }
	
	public AvatarAppearance appearance { get; private set; }
	
	public CameraControllerTarget cameraControllerTarget { get; private set; }
	
	public enum Role
	{
		Batter,
		Runner,
	}
	
	private BatController bat;
	
	private Transform batAttachMainHand
	{
		get{ return GetLeftRight(batAttachLeft, batAttachRight); }
	}
	
	private Transform batAttachMainHandAlt
	{
		get{ return GetLeftRight(batAttachAltLeft, batAttachAltRight); }
	}
	
	private Transform batAttachOffhand
	{
		// Offhand points are the main-hand pair swapped, so each one resolves to the opposite
		// side.
		get{ return GetLeftRight(batAttachRight, batAttachLeft); }
	}

	private Transform batAttachOffHandAlt
	{
		get{ return GetLeftRight(batAttachAltRight, batAttachAltLeft); }
	}
	
	public bool isIdle
	{
		get
		{
			return avatar.currentState == AvatarAnimation.State.Batter_Idle;
		}
	}
	
	public float contactTime
	{
		get
		{
			// Contact time is read from whichever swing state is in use, so it follows
			// bigHitActive.
			return avatar.avatarAnimationInfo.GetEventTime(swingContactState, AvatarAnimation.Event.HitBall);
		}
	}
	
	private bool _bigHitActive;

	public AvatarAnimation.State swingContactState
	{
		get
		{
			return bigHitActive
				? AvatarAnimation.State.Batter_Power_Swing_And_Hit
				: AvatarAnimation.State.Batter_Swing;
		}
	}
	
	public AvatarAnimation.State windUpState
	{
		get
		{
			return bigHitActive
				? AvatarAnimation.State.Batter_Power_Wind_Up
				: AvatarAnimation.State.Batter_Wind_Up;
		}
	}
	
	public AvatarAnimation.Handedness handedness
	{
		get
		{
			return avatar.handedness;
		}
		
		set
		{
			SetHandedness(value);
		}
	}
	
	public bool bigHitActive
	{
		get
		{
			return _bigHitActive;
		}
		
		set
		{
			SetBigHitActive(value);
		}
	}

	private GameObject hrMeterFXObject;

	private Transform hrMeterFXRoot
	{
		get{ return GetLeftRight(hrMeterFXLeft, hrMeterFXRight); }
	}

	public void Init(Role r)
	{
		animator = GetComponent<Animator>();
		avatar = GetComponent<AvatarAnimationController>();
		appearance = GetComponent<AvatarAppearance>();
		cameraControllerTarget = GetComponent<CameraControllerTarget>();

		role = r;
	}
	
	private void SetBigHitActive(bool active)
	{
		_bigHitActive = active;
		
		SetHomeRunMeterFX(active);

		avatar.SetBool(AvatarAnimation.Parameter.BigHit_Active, active);
	}

	public AvatarAnimation.State GetIdleState()
	{
		return GetIdleState(role);
	}

	public static AvatarAnimation.State GetIdleState(Role r)
	{
		switch(r)
		{
		case Role.Batter:
			return AvatarAnimation.State.Batter_Idle;

		default:
			return AvatarAnimation.State.Batter_Idle_OnBase;
		}
	}

	public AvatarAnimation.State GetSwingState(SwingType swingType)
	{
		// With a big hit active, a miss and a hit use different power states; otherwise every
		// swing type shares Batter_Swing and differs only by the outcome trigger that Swing sets.
		return bigHitActive
			? (swingType == SwingType.Miss ? AvatarAnimation.State.Batter_Power_Miss : AvatarAnimation.State.Batter_Power_Swing_And_Hit)
			: AvatarAnimation.State.Batter_Swing;
	}
	
	public void Ready(bool bigHitActivated)
	{
		avatar.EnterState(windUpState);
	}
	
	public void Swing(SwingType swingType)
	{
		avatar.EnterState(GetSwingState(swingType));
		avatar.SetTrigger(GetSwingOutcomeParameter(swingType));

		// Root motion stays on after a swing until Idle or StepUpToPlate sets it again.
		animator.applyRootMotion = true;
	}
	
	public void Relax()
	{
		avatar.EnterState(AvatarAnimation.State.Batter_Idle);
	}
	
	public void Idle()
	{
		avatar.Clear();
		
		if(avatar.currentState != GetIdleState(role))
		{
			avatar.EnterState(GetIdleState(role));
		}
		
		// Runners move by root motion while the batter stays in place.
		animator.applyRootMotion = (role == Role.Runner);
	}
	
	public void HoldBat(BatController bat)
	{
		this.bat = bat;
		this.bat.Attach(batAttachMainHand);
	}

	public void StepUpToPlate()
	{
		if(bat != null)
		{
			// Before the pre-swing routine, the bat moves to the alternate offhand point.
			bat.Attach(batAttachOffHandAlt);
		}
		
		avatar.EnterState(AvatarAnimation.State.Batter_Pre_Swing_Routine);
		animator.applyRootMotion = false;
	}
	
	private void HitBall()
	{
		if(bat != null)
		{
			// A big hit always moves the bat to the offhand; otherwise the outcome bool or the
			// next state picks the offhand for a standard hit or the main hand for a home-run hit,
			// and in any other case the bat stays put. Assigning parent keeps the bat's world pose
			// rather than snapping it to the point.
			if(bigHitActive)
			{
				bat.transform.parent = batAttachOffhand;
			}
			else
			{
				if(avatar.GetBool(AvatarAnimation.Parameter.Swing_Standard_Hit) || avatar.nextState == AvatarAnimation.State.Batter_Standard_Hit)
				{
					bat.transform.parent = batAttachOffhand;
				}
				else if(avatar.GetBool(AvatarAnimation.Parameter.Swing_HomeRun_Hit) || avatar.nextState == AvatarAnimation.State.Batter_HomeRun_Hit)
				{
					bat.transform.parent = batAttachMainHand;
				}
			}
		}
	}
	
	private void TransferBatLeft()
	{
		if(bat != null)
		{
			bat.transform.parent = batAttachLeft;
		}
	}
	
	private void TransferBatRight()
	{
		if(bat != null)
		{
			bat.transform.parent = batAttachRight;
		}
	}
	
	private void DropBat()
	{
		if(bat != null)
		{
			// The bat falls under this avatar's parent, and physics takes over on its next
			// LateUpdate; clearing bat stops later transfers. Dropping also ends any big hit and
			// removes the meter effect.
			bat.Drop(transform.parent);
			bat = null;
		}
		
		bigHitActive = false;
	}
	
	private void SetHomeRunMeterFX(bool isEnabled)
	{
		// At most one effect instance exists, so enabling twice or disabling when none exists does
		// nothing.
		if(isEnabled && (hrMeterFXObject == null))
		{
			hrMeterFXObject = NGUITools.AddChild(hrMeterFXRoot.gameObject, hrMeterFXPrefab);
		}
		else if(!isEnabled && (hrMeterFXObject != null))
		{
			Destroy(hrMeterFXObject);
			hrMeterFXObject = null;
		}
	}
	
	private Transform GetLeftRight(Transform left, Transform right)
	{
		if(handedness == AvatarAnimation.Handedness.Left)
		{
			return left;
		}
		
		return right;
	}
	
	private void SetHandedness(AvatarAnimation.Handedness h)
	{
		// Returning early when nothing changes avoids reattaching the bat, which would snap it
		// back to the main hand.
		if(h == handedness)
		{
			return;
		}

		avatar.handedness = h;
		
		if(bat != null)
		{
			bat.Attach(batAttachMainHand);
		}
		
		if(hrMeterFXObject != null)
		{
			TransformHelper.AddChildLocal(hrMeterFXRoot, hrMeterFXObject.transform);
		}
		
		// A negative z scale mirrors the helmet for left-handers.
		helmet.localScale = new Vector3(1, 1, (h == AvatarAnimation.Handedness.Left) ? -1 : 1);
	}
}
