/*
 * Turns a fielding position into a role and uses the role and handedness to set animator flags,
 * the idle state and which equipment objects are shown. Init must run first because it caches the
 * Animator, animation controller, appearance and camera target. The handedness getter, the bone
 * properties and UpdateEquipment all read avatar, so SetPosition or the handedness setter would
 * fail on a null avatar before Init. The static helpers give each position's idle state and a
 * fixed idle pose.
 */
using UnityEngine;

/// <summary>
/// Manages a fielder's equipment and animations based on position and handedness.
/// </summary>
public class FielderController : MonoBehaviour
{
	public enum Role
	{
		None,
		Catcher,
		Pitcher,
		Infielder,
		Outfielder,
	}
	
    /// <summary>
    /// Defaults to Role.None, the first enum member, until SetPosition runs.
    /// </summary>
    public Role role { get; private set; }

    public Animator animator { get; private set; }
    public AvatarAnimationController avatar { get; private set; }
    public CameraControllerTarget cameraControllerTarget { get; private set; }
    public AvatarAppearance appearance { get; private set; }

    public AvatarAnimation.Handedness handedness
    {
        // Handedness is stored on the avatar, not here, so this component and the animation
        // controller always agree on it.
        get { return avatar.handedness; }
        set { SetHandedness(value); }
    }

    // Bones.
    public Transform catchL;
    public Transform catchR;
    public Transform throwL;
    public Transform throwR;
    public Transform catchBone
    {
        // Right-handed fielders catch with catchR and left-handed ones with catchL. throwBone
        // instead maps Right to throwL and Left to throwR.
        get { return handedness == AvatarAnimation.Handedness.Right ? catchR : catchL; }
    }		
    public Transform throwBone
    {
        get { return handedness == AvatarAnimation.Handedness.Right ? throwL : throwR; }
    }

    public float pitchReleaseTime
    {
        // This is the time of the ThrowBall event within the Pitcher_Wind_Up_Pitch state, read
        // from the avatar's animation info.
        get { return avatar.avatarAnimationInfo.GetEventTime(AvatarAnimation.State.Pitcher_Wind_Up_Pitch, AvatarAnimation.Event.ThrowBall); }   
    }
    
    public Vector3 catchPosition
    {
        get { return catchBone.position; }
    }

    public Vector3 throwPosition
    {
        get { return throwBone.position; }
    }

    public bool isIdle
    {
        // Compares the avatar's current state with the idle state for the current role, so a
        // Role.None fielder counts as idle in Outfielder_Idle.
        get { return avatar.currentState == GetIdleState(); }
    }

    // Equipment.
    public GameObject catcherGear;
    public GameObject catcherMask;
    public GameObject catcherMittL;
    public GameObject catcherMittR;
    public GameObject gloveL;
    public GameObject gloveR;
    public GameObject hat;

    static Role GetRole(PlayerPosition playerPosition)
    {
        switch (playerPosition)
        {
			case PlayerPosition.Pitcher: return Role.Pitcher;
			
            case PlayerPosition.Catcher: return Role.Catcher;

            case PlayerPosition.FirstBase:
            case PlayerPosition.SecondBase:
            case PlayerPosition.ThirdBase:
            case PlayerPosition.ShortStop: return Role.Infielder;

            case PlayerPosition.LeftField:
            case PlayerPosition.CenterField:
            case PlayerPosition.RightField: return Role.Outfielder;

        }
        // Any position not listed above maps to None.
        return Role.None;
    }

    public static AvatarAnimation.State GetIdleState(Role role)
    {
        switch (role)
        {
            case Role.Catcher: return AvatarAnimation.State.Catcher_Idle;
            case Role.Infielder: return AvatarAnimation.State.Infielder_Idle;
            case Role.Pitcher: return AvatarAnimation.State.Pitcher_Idle;
            // The default covers both Outfielder and None.
            default: return AvatarAnimation.State.Outfielder_Idle;
        }
    }

    public static Pose GetIdlePose(PlayerPosition playerPosition)
    {
        var p = GetIdlePosition(playerPosition);
        var f = Vector3.zero;
        // The world origin is passed as the look-at point for every position.
        return Pose.PositionLookAt(p, f);
    }
    
    public static Vector3 GetIdlePosition(PlayerPosition playerPosition)
    {
        switch (playerPosition)
        {
            // Positions mirror across x: first and third base are at x = ±20, second and short at
            // ±10, and left and right field at ±30. Any unlisted position returns the origin.
            case PlayerPosition.Pitcher: return new Vector3(0.0f, 0.216f, 17.809f);
            case PlayerPosition.Catcher: return new Vector3(0.0f, 0.0f, -1.5f);
            case PlayerPosition.FirstBase: return new Vector3(20.0f, 0.0f, 25.0f);
            case PlayerPosition.SecondBase: return new Vector3(10.0f, 0.0f, 40.0f);
            case PlayerPosition.ThirdBase: return new Vector3(-20.0f, 0.0f, 25.0f);
            case PlayerPosition.ShortStop: return new Vector3(-10.0f, 0.0f, 40.0f);
            case PlayerPosition.LeftField: return new Vector3(-30.0f, 0.0f, 70.0f);
            case PlayerPosition.CenterField: return new Vector3(0.0f, 0.0f, 85.0f);
            case PlayerPosition.RightField: return new Vector3(30.0f, 0.0f, 70.0f);
            default: return Vector3.zero;
        }
    }

    public void Init()
    {
        animator = GetComponent<Animator>();
        avatar = GetComponent<AvatarAnimationController>();
        appearance = GetComponent<AvatarAppearance>();
        cameraControllerTarget = GetComponent<CameraControllerTarget>();
    }		

    public void SetPosition(PlayerPosition playerPosition)
    {
        role = GetRole(playerPosition);
        // The role is set first because both calls below read it.
        UpdateAnimatorFlags();
        UpdateEquipment();
    }

    /// <summary>
    /// Sets the animator bool flags based on the player's role.
    /// </summary>
    public void UpdateAnimatorFlags()
    {
        // At most one flag is true, and for Role.None all four are false.
        avatar.SetBool(AvatarAnimation.Parameter.Catcher, this.role == Role.Catcher);
        avatar.SetBool(AvatarAnimation.Parameter.Infielder, this.role == Role.Infielder);
        avatar.SetBool(AvatarAnimation.Parameter.Outfielder, this.role == Role.Outfielder);
        avatar.SetBool(AvatarAnimation.Parameter.Pitcher, this.role == Role.Pitcher);
    }

    public AvatarAnimation.State GetIdleState()
    {
        return GetIdleState(role);
    }
    
    public void AttachBallToCatchingHand(BallController ball)
    {
        ball.Attach(catchBone, Vector3.zero);
    }

    public void AttachBallToThrowingHand(BallController ballController)
    {
        ballController.Attach(throwBone, Vector3.zero);
    }

    public void Pitch()
    {
        avatar.EnterState(AvatarAnimation.State.Pitcher_Wind_Up_Pitch);
    }

    public void Idle()
    {
        avatar.Clear();
        avatar.EnterState(GetIdleState());
    }

    void CatchBall() { }

    void MissBall() { }

    void ThrowBall() { }

    void TransferBall() { }

    void SetHandedness(AvatarAnimation.Handedness h)
    {
        // Equipment is refreshed here because which glove or mitt is shown depends on handedness.
        avatar.handedness = h;
        UpdateEquipment();
    }

    void UpdateEquipment()
    {
        // Right-handed catcher: gear, mask and catcherMittL. Right-handed non-catcher: hat and
        // gloveL. Left-handed fielders get catcherMittR or gloveR instead.
        var left = handedness == AvatarAnimation.Handedness.Left;
        var catcher = role == Role.Catcher;
        hat.SetActive(!catcher);
        gloveL.SetActive(!catcher && !left);
        gloveR.SetActive(!catcher && left);
        catcherGear.SetActive(catcher);
        catcherMask.SetActive(catcher);
        catcherMittL.SetActive(catcher && !left);
        catcherMittR.SetActive(catcher && left);
    }
}
