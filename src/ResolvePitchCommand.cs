/*
 * Runs one simulated pitch from the batter's side. OnRun picks a random target in strike-zone
 * coordinates, builds the batting, base-stealing and strike-zone panels, then waits for a press.
 * The first press locks the steal choice and starts ThrowPitchAux. That coroutine turns the target
 * into a 3D trajectory, derives the contact and aim-lock distance windows along it, and loops each
 * frame until the batter acts or the pitch is caught. A press release calls ResolveContact, which
 * grades timing and aim, sets batterAction and picks playOutcome from the prepared result. The
 * contact, miss or take coroutine then animates the play, shows the result and exits.
 * prepareArcadePitchResult must be set before OnRun, because the target roll reads its batting
 * parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Doc Comments

/// <summary>
/// <para>Resolves the next pitch event or sequence of pitch events.</para>
/// <para>Throws a pitch animation, renders a trajectory, collects user input and computes the batting result.</para>
/// </summary>
/// <remarks>
/// <para>Callbacks are used to notify the host with the results of the simulated pitch.</para>
/// <para>The host must ensure that the state for each invocation of the command
/// is properly initialized.</para>
/// </remarks>

#endregion
public class ResolvePitchCommand : TypedBaseCommand<ResolvePitchCommand>
{
    #region Constants

    /// <summary>
    /// Used by GetHitVelocity to turn a speed in mph into m/s; for example, 90 mph becomes 90 ×
    /// 0.44704 = 40.23 m/s.
    /// </summary>
    private const float MilesPerHour2MetersPerSecond = 0.44704f;
    /// <summary>
    /// hasInnerCircle compares the active user's team level with this value. Level 6 or above keeps
    /// the cursor's inner radius. Below it, ActivateStrikeZonePanel sets the inner radius to 0, and
    /// a Good contact is drawn as an outside hit.
    /// </summary>
    private const int MinTeamLevelForInnerAimCursorCircle = 6;

    /// <summary>
    /// Seconds added to the current trajectory time in UpdatePitchTarget, so the crosshair colour
    /// reflects where the ball will be slightly later, not where it is now.
    /// </summary>
    private const float ContactHintBufferTimeSeconds = 0.2f;
    /// <summary>
    /// Compared against one drag step divided by the screen height, not against the total drag. On
    /// a 1080-pixel-high screen, a single step longer than about 86 pixels counts as a swipe.
    /// </summary>
    private const float SwipeDetectionMagnitudeThreshold = 0.08f;
    /// <summary>
    /// Added to hitDist plus ball radius in ResolveContact. Contacts whose far edge comes within
    /// this many local units of the outer cursor radius are graded Bad.
    /// </summary>
    private const int BadContactEdgeBuffer = 5;

    /** In order to swing in time for a pitch, the contact points have to be far enough apart that
     * a batter can react. */
    private const float EarlySwingBufferTimeSeconds = 0.15f;

    #endregion

    #region Write-Only Fields

    /** If true, the batting panel will contain the settings button. */
    public bool enableSettings = false;
    /// <summary>
    /// When true, the batting panel delays its ready widget. This flag also gates the level-5
    /// feedback message in GetBattingFeedbackMessage.
    /// </summary>
    public bool initialAtBat = false;

    #endregion

    #region Read-Write Fields

    /// <summary>
    /// Supplies the miss probabilities used for out-of-zone pitches in ResolveContact and the UI
    /// delays that the outcome coroutines wait on.
    /// </summary>
    private BattingTestModel model;

    /// <summary>
    /// Captured from RenderObjectController.instance in OnRun. PausePitch, ResumePitch and the
    /// frame updates all reach the ball, batter and pitcher through it, so they depend on the
    /// command having run.
    /// </summary>
    private RenderObjectController r;

    /// <summary>
    /// Only the three-argument Create sets this. When present, it is prepared before the throw and
    /// receives playOutcome on contact.
    /// </summary>
    private InGameMatchupCommand matchupCommand;

    /// <summary>
    /// Set only by CreateWithoutFeedbackMessage. It is read only on the miss path, where it skips
    /// the batting feedback message.
    /// </summary>
    private bool omitBattingFeedbackMessage;

    #endregion

    #region Read-Only Fields

    /** The set of properties for the current batting situation that is utilitized by this command. */
    private Baseball.DAO.Results.PrepareArcadePitchResult prepareArcadePitchResult;

    /** The position of the pitch in strike zone coordinates [0,1]. */
    private Vector2 pitchZonePos;

    #endregion

    #region State

    /// <summary>
    /// Moves from WaitingForUser (set in WaitForUser) to Batting (set synchronously when
    /// ThrowPitchAux starts). HandleContactAux sets it back to None at the moment of contact.
    /// Update and LateUpdate act only in Batting.
    /// </summary>
    private State state = State.None;

    private InGameBattingPanel battingPanel;
    private StrikeZonePanel strikeZonePanel;
    private BaseStealingPanel baseStealingPanel;

    /** The trajectory of the pitch. */
    private PitchTrajectory pitchTrajectory;

    /** The ball travel distance range equivalent to the timing interval where the batter may swing. */
    private Range pitchContactDistance;
    /** The ball travel distance range equivalent to the timing interval where the aiming cursor locks onto the ball. */
    private Range pitchTargetDistance;

    /** The time when the pitch was thrown. */
    private float pitchBeginTime;
    /** The time when the pitch has completed. */
    private float pitchCatchTime;

    /** The position of the pitch in pitch coordinates [0,1]. */
    private Vector2 pitchPos = Vector2.zero;

    /// <summary>
    /// Updated on every press and release. It keeps relative and absolute aiming moving only while
    /// the finger is down.
    /// </summary>
    private bool isAimPressed = false;
    /// <summary>
    /// Treated as strike-zone coordinates. Absolute mode copies it straight into aimPos, while
    /// Relative mode uses its offset from (0.5, 0.5) as a steering direction.
    /// </summary>
    private Vector2 aimPressPos = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// Aim cursor position in strike-zone coordinates, starting at the centre. It is rewritten each
    /// LateUpdate while batting and read by ResolveContact.
    /// </summary>
    private Vector2 aimPos = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// The previous unclamped drag position. Each new drag step is measured from it to compute
    /// swipeMagnitude.
    /// </summary>
    private Vector2 absoluteAimPressPos = new Vector2(0.0f, 0.0f);

    /// <summary>
    /// Contact timing parameter from GetContactTiming. Below 0 is early, 1 or more is late. It goes
    /// into SwingInput and the swing event logs.
    /// </summary>
    private float contactTime;
    /// <summary>
    /// Local-space velocity that HandleContactAux hands to ballController.Hit, after a direction
    /// transform, when BuildPlay yields no play.
    /// </summary>
    private Vector3 hitVelocity = Vector3.zero;
    /// <summary>
    /// Set in ResolveContact as pitchZonePos - aimPos. For example, aim (0.4, 0.5) and pitch (0.6,
    /// 0.5) give (0.2, 0), which BuildPlay passes on as swing input.
    /// </summary>
    private Vector2 aimToPitch = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Normalised length of the latest drag step. It is frozen once batterAction leaves None, so it
    /// reflects the input just before the swing.
    /// </summary>
    private float swipeMagnitude = 0.0f;

    private float powerTween = 0.0f;

    /// <summary>
    /// Assigned only when ResolveContact finds contact. It then drives both the outcome selector
    /// and the strike-zone hit display.
    /// </summary>
    private ContactQuality contactQuality;

    /// <summary>
    /// HandleSweetSpot fires OnSweetSpot on every frame in which the ball's trajectory time exceeds
    /// this value, so the callback can fire repeatedly.
    /// </summary>
    private float sweetSpotValue = 1.1f;

    #endregion

    #region Properties

    /// <summary>
    /// Stays at its default unless the settings button is pressed while waiting, which exits with
    /// Result.Settings.
    /// </summary>
    public Result result { get; private set; }

    /// <summary>
    /// Chosen from the prepared result by ResolveContact for a swing, or by HandleTakeAux for a
    /// take. HandleContactAux reads its pitchOutcome to decide whether to show a foul message.
    /// </summary>
    public Baseball.DAO.Results.PlayOutcomeResult playOutcome { get; private set; }

    /// <summary>
    /// Copied from the base-stealing panel at the first press. Later changes on the panel do not
    /// affect this pitch.
    /// </summary>
    public bool attemptSteal2b { get; private set; }

    public bool attemptSteal3b { get; private set; }

    /// <summary>
    /// None until ResolveContact sets Contact or Miss. If the pitch completes with no swing,
    /// ThrowPitchAux sets Take.
    /// </summary>
    public BatterAction batterAction { get; private set; }

    /// <summary>
    /// True when any coordinate leaves the [0,1] square. For example, (1.1, 0.5) is outside, while
    /// values of exactly 0 or 1 count as inside.
    /// </summary>
    private bool pitchOutsideStrikeZone {
        get {
            return pitchZonePos.x < 0 || pitchZonePos.x > 1 || pitchZonePos.y < 0 || pitchZonePos.y > 1;
        }
    }

    public bool swipeDetected {
        get {
            return swipeMagnitude > SwipeDetectionMagnitudeThreshold;
        }
    }

    public bool swungBeforePitch { get; private set; }

    /// <summary>
    /// A Take is not a swing, so only Contact or Miss stop the cursor from following the finger in
    /// UpdateAimPos.
    /// </summary>
    private bool hasSwung => batterAction == BatterAction.Contact || batterAction == BatterAction.Miss;

    private Baseball.DAO.Results.BattingParametersResult battingParameters => prepareArcadePitchResult.battingParameters;

    /// <summary>
    /// False when no game session is active. When true, contact outcomes switch to the BigHit
    /// selectors and the batter readies with the meter flag.
    /// </summary>
    private bool isHomeRunMeterActive {
        get {
            return ApplicationSession.Instance.activeGameSession != null
                && ApplicationSession.Instance.activeGameSession.HomeRunMeterActive;
        }
    }

    /// <summary>
    /// False with no active user. Otherwise this is the team-level check that decides whether the
    /// aim cursor keeps its inner radius.
    /// </summary>
    private bool hasInnerCircle {
        get {
            return ApplicationSession.Instance.activeUser != null
                && ApplicationSession.Instance.activeUser.team.level >= MinTeamLevelForInnerAimCursorCircle;
        }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// OnReady fires on the first press just before the throw. OnContact fires at the start of
    /// ResolveContact for every resolved swing, including misses. OnSweetSpot may fire on many
    /// frames.
    /// </summary>
    public Action OnReady = delegate { };
    public Action OnContact = delegate { };
    public Action OnSweetSpot = delegate { };
    public Action OnPressRelease = delegate { };

    /** Called in HandlePress to determine if the press action should be fulfilled. It is used to protect against
     * false triggers when player spams the screen before the ball is thrown. */
    public Func<bool> shouldExecutePress = delegate { return true; };

    /** Called in HandlePressRelease to determine if the resolve contact action should be fulfilled. It is used to protect against
     * false triggers due to the trigger distance requirement between press and release. */
    public Func<bool> shouldExecutePressRelease = delegate { return true; };

    #endregion

    #region Factory Methods

    /// <summary>
    /// Uses a fresh BattingTestModel, so the default miss probabilities and UI delays come from
    /// that model.
    /// </summary>
    public static ResolvePitchCommand Create(BaseCommand parent, Baseball.DAO.Results.PrepareArcadePitchResult pitchResult)
    {
        return Create(parent, new BattingTestModel(), pitchResult);
    }

    /// <summary>
    /// Builds through the two-argument overload, then attaches the matchup command used during
    /// batting and contact.
    /// </summary>
    public static ResolvePitchCommand Create(
        BaseCommand parent,
        Baseball.DAO.Results.PrepareArcadePitchResult pitchResult,
        InGameMatchupCommand matchupCommand)
    {
        var command = Create(parent, pitchResult);
        command.matchupCommand = matchupCommand;
        return command;
    }

    /// <summary>
    /// Same as the default factory, except the miss path skips the batting feedback message
    /// afterwards.
    /// </summary>
    public static ResolvePitchCommand CreateWithoutFeedbackMessage(BaseCommand parent, Baseball.DAO.Results.PrepareArcadePitchResult pitchResult)
    {
        var command = Create(parent, new BattingTestModel(), pitchResult);
        command.omitBattingFeedbackMessage = true;
        return command;
    }

    /// <summary>
    /// The base factory creates the command; this fills in the model and prepared result that OnRun
    /// and every later step read.
    /// </summary>
    public static ResolvePitchCommand Create(
        BaseCommand parent, BattingTestModel model, Baseball.DAO.Results.PrepareArcadePitchResult pitchResult)
    {
        var command = Create(parent);
        command.model = model;
        command.prepareArcadePitchResult = pitchResult;
        return command;
    }

    #endregion

    #region Commands API

    /// <summary>
    /// The zone position is rolled before the panels are built, because it needs battingParameters.
    /// The panels must exist before WaitForUser tells the batting panel to wait.
    /// </summary>
    protected override void OnRun()
    {
        r = RenderObjectController.instance;

        UpdatePitchZonePos();
        CreateBattingPanel();
        CreateBaseStealingPanel();
        CreateStrikeZonePanel();
        WaitForUser();
    }

    /// <summary>
    /// Replaces the prepared result and rolls a new zone position. The trajectory is built from
    /// pitchZonePos when ThrowPitchAux reaches that step, so a call before then changes where the
    /// pitch goes.
    /// </summary>
    public void UpdateArcadePitch(Baseball.DAO.Results.PrepareArcadePitchResult arcadePitch)
    {
        prepareArcadePitchResult = arcadePitch;
        UpdatePitchZonePos();
    }

    public void PausePitch()
    {
        r.ballController.PauseTrajectory();
    }

    public void ResumePitch()
    {
        r.ballController.ResumeTrajectory();
    }

    /// <summary>
    /// The take outcome decides the location: a Ball lands in the margin outside the zone, and
    /// anything else lands inside it.
    /// </summary>
    private void UpdatePitchZonePos()
    {
        if (prepareArcadePitchResult.take.pitchOutcome == PitchOutcome.Ball)
        {
            pitchZonePos = GetRandomBallPosition();
        }
        else
        {
            pitchZonePos = GetRandomStrikePosition();
        }
    }

    /// <summary>
    /// Created hidden. ActivateStrikeZonePanel shows it when the throw starts.
    /// </summary>
    private void CreateStrikeZonePanel()
    {
        strikeZonePanel = StrikeZonePanel.Create();
        strikeZonePanel.gameObject.SetActive(false);
    }

    private void DestroyStrikeZonePanel()
    {
        if (strikeZonePanel != null)
        {
            strikeZonePanel.Destroy();
            strikeZonePanel = null;
        }
    }

    /// <summary>
    /// Its handlers react to input only through state and batterAction checks. Settings works only
    /// while waiting, and presses start the throw or resolve a swing.
    /// </summary>
    private void CreateBattingPanel()
    {
        battingPanel = InGameBattingPanel.Create();
        battingPanel.enableSettingsButton = enableSettings;
        battingPanel.showReadyWidgetImmediately = !initialAtBat;
        battingPanel.onClickSettings += HandleClickSettings;
        battingPanel.onClickCamera += HandleClickCamera;
        battingPanel.onPress += HandlePress;
        battingPanel.onDrag += HandleDrag;
        battingPanel.onDragUnclamped += HandleDragUnclamped;
    }

    /// <summary>
    /// Handlers are removed before Destroy, so that late panel events do not reach this command.
    /// </summary>
    private void DestroyBattingPanel()
    {
        if (battingPanel != null)
        {
            battingPanel.onClickSettings -= HandleClickSettings;
            battingPanel.onClickCamera -= HandleClickCamera;
            battingPanel.onPress -= HandlePress;
            battingPanel.onDrag -= HandleDrag;
            battingPanel.Destroy();
            battingPanel = null;
        }
    }

    /// <summary>
    /// Initialised from the prepared result. Its steal toggles are read once, in
    /// LockStealingChoice.
    /// </summary>
    private void CreateBaseStealingPanel()
    {
        baseStealingPanel = BaseStealingPanel.Create();
        baseStealingPanel.Init(prepareArcadePitchResult);
    }

    private void DestroyBaseStealingPanel()
    {
        if (baseStealingPanel != null)
        {
            baseStealingPanel.Destroy();
            baseStealingPanel = null;
        }
    }

    /// <summary>
    /// Ignored once the pitch is under way, so a settings exit can only happen before the throw.
    /// </summary>
    private void HandleClickSettings()
    {
        if (state == State.WaitingForUser)
        {
            Exit(Result.Settings);
        }
    }

    private void HandleClickCamera()
    {
        RenderObjectController.instance.ToggleBattingCamera();
    }

    /// <summary>
    /// Ignored while suspended. The first press in WaitingForUser starts the throw, and
    /// ThrowPitchAux sets state to Batting before its first yield, so further presses cannot throw
    /// again. A release resolves a swing at most once, and only after the trajectory exists. A
    /// release before the pitcher lets go is ignored.
    /// </summary>
    private void HandlePress(bool isPressed, Vector2 pos)
    {
        if (isSuspended)
        {
            return;
        }

        isAimPressed = isPressed;
        aimPressPos = pos;

        if (isPressed)
        {
            if (state == State.WaitingForUser)
            {
                OnReady();
                LockStealingChoice();
                ThrowPitch();
            }

            shouldExecutePress();
        }
        else if (shouldExecutePressRelease() && batterAction == BatterAction.None && pitchTrajectory != null)
        {
            ResolveContact();
        }
    }

    /// <summary>
    /// Only moves the aim target. UpdateAimPos applies it on the next LateUpdate.
    /// </summary>
    private void HandleDrag(Vector2 pos)
    {
        aimPressPos = pos;
    }

    /// <summary>
    /// Each step's length is divided by the screen height. For example, a 200-pixel step on a
    /// 1000-pixel-high screen gives 0.2, which counts as a swipe.
    /// </summary>
    private void HandleDragUnclamped(Vector2 pos)
    {
        if (batterAction == BatterAction.None)
        {
            swipeMagnitude = (pos - absoluteAimPressPos).magnitude / Screen.currentResolution.height;
        }

        absoluteAimPressPos = pos;
    }

    /// <summary>
    /// The pitch target crosshair is advanced here, before LateUpdate positions the aim cursor from
    /// the same frame's pitchPos.
    /// </summary>
    void Update()
    {
        if (state == State.Batting)
        {
            UpdatePitchTarget();
        }
    }

    /// <summary>
    /// Runs after Update, so Auto and locked aim read the pitchPos computed this frame.
    /// </summary>
    void LateUpdate()
    {
        if (state == State.Batting)
        {
            UpdateAimPos();
            UpdateAimVisibility();
        }
    }

    protected override void OnDestroy()
    {
        DestroyBattingPanel();
        DestroyBaseStealingPanel();
        DestroyStrikeZonePanel();
    }

    /// <summary>
    /// Freezes the steal choice at the first press. This drives the outcome selectors and the
    /// runner animation in ThrowPitchAux.
    /// </summary>
    private void LockStealingChoice()
    {
        attemptSteal2b = baseStealingPanel.attemptSteal2b;
        attemptSteal3b = baseStealingPanel.attemptSteal3b;
        baseStealingPanel.BeginPlay();
    }

    /// <summary>
    /// Moves the crosshair from the zone centre toward pitchZonePos with a cubic ease-in on the
    /// lock-on parameter, so it lingers near the centre early and catches up late. The crosshair is
    /// shown only while the parameter is in [0,1).
    /// </summary>
    private void UpdatePitchTarget()
    {
        var t = GetPitchTargetParam();
        var f = EasingFunctions.Easing.EaseIn(Mathf.Clamp01(t), EasingFunctions.EasingType.Cubic);
        pitchPos = Vector2.Lerp(new Vector2(0.5f, 0.5f), pitchZonePos, f);

        var crosshairObj = strikeZonePanel.crosshair.gameObject;

        if (t >= 0)
        {
            var pos3d = strikeZonePanel.ZoneToLocalPos(pitchPos);
            crosshairObj.transform.localPosition = pos3d;

            // The crosshair's validity colour looks ContactHintBufferTimeSeconds ahead. The value
            // is still valid when the ball will be at or past the start of the contact window by
            // then. GetPosition is given the trajectory time plus the buffer in seconds.
            var futureTimeStamp = pitchTrajectory.GetPosition(r.ballController.TrajectoryTime + ContactHintBufferTimeSeconds).z;
            strikeZonePanel.UpdateCrosshairForContactValidity(futureTimeStamp <= pitchContactDistance.min);
        }

        crosshairObj.SetActive(t >= 0 && t < 1);
    }

    /// <summary>
    /// Returns -1 before the throw. After it, returns the unclamped position of the ball's z inside
    /// the lock-on range. For example, p0.z 18, p1.z 0 and pitchTargetDistance 0.5 give the range 9
    /// to 0, and a ball at z 4.5 yields 0.5. Past the plate, values exceed 1.
    /// </summary>
    private float GetPitchTargetParam()
    {
        if (pitchTargetDistance == null)
        {
            return -1;
        }

        var pitchRelativeTime = r.ballController.TrajectoryTime;
        var pitchDistance = pitchTrajectory.GetPosition(pitchRelativeTime).z;
        return pitchTargetDistance.InverseLerpUnclamped(pitchDistance);
    }

    /// <summary>
    /// Auto copies pitchPos. Relative steers by the press offset from the centre, for example a
    /// press at (1, 0.5) with aimSpeed 2 at 0.016 s per frame moves x by 0.5 × 2 × 0.016 = 0.016,
    /// clamped to [0,1]. Absolute jumps to the press. A lock then pins one axis to pitchPos.
    /// </summary>
    private void UpdateAimPos()
    {
        switch (battingParameters.aimMode)
        {
            case BattingAimMode.Auto:
                aimPos.x = pitchPos.x;
                aimPos.y = pitchPos.y;
                break;
            case BattingAimMode.Relative:
                if (isAimPressed && !hasSwung)
                {
                    var delta = (aimPressPos - Vector2.one * 0.5f) * battingParameters.aimSpeed * Time.deltaTime;
                    aimPos.x = Mathf.Clamp01(aimPos.x + delta.x);
                    aimPos.y = Mathf.Clamp01(aimPos.y + delta.y);
                }
                break;
            case BattingAimMode.Absolute:
                if (isAimPressed && !hasSwung)
                {
                    aimPos = aimPressPos;
                }
                break;
        }

        switch (battingParameters.aimLock)
        {
            case BattingAimLock.X:
                aimPos.x = pitchPos.x;
                break;
            case BattingAimLock.Y:
                aimPos.y = pitchPos.y;
                break;
        }

        var strikeZonePos = strikeZonePanel.ZoneToLocalPos(aimPos);
        GetAimCursor().transform.localPosition = strikeZonePos;
    }

    private void UpdateAimVisibility()
    {
        GetAimCursor().gameObject.SetActive(ShouldShowAimCursor());
    }

    /// <summary>
    /// The Auto mode always hides the cursor. Otherwise it shows after a swing, or while pressed
    /// before one.
    /// </summary>
    private bool ShouldShowAimCursor()
    {
        if (battingParameters.aimMode == BattingAimMode.Auto)
        {
            return false;
        }

        switch (batterAction)
        {
            case BatterAction.Contact:
            case BatterAction.Miss:
                return true;
            case BatterAction.None:
                return isAimPressed;
            default:
                return false;
        }
    }

    /// <summary>
    /// Sets the state first, so HandleClickSettings and HandlePress accept input as soon as the
    /// scene and panel are ready.
    /// </summary>
    private void WaitForUser()
    {
        state = State.WaitingForUser;
        r.PrepareBatting();
        battingPanel.WaitForUser();
    }

    private void ThrowPitch()
    {
        StartCoroutine(ThrowPitchAux());
    }

    /// <summary>
    /// Runs the whole pitch. It waits for the pitcher's release time, then builds the trajectory
    /// from the ball's actual position to the zone target projected into field space. Next it
    /// converts the fractional contact and lock-on windows into z distances. For example, p0.z 18,
    /// p1.z 0 and a contact window of 0.8–0.95 give 3.6 down to 0.9. Finally it loops until a swing
    /// or completion and dispatches on batterAction.
    /// </summary>
    private IEnumerator ThrowPitchAux()
    {
        if (matchupCommand != null)
        {
            matchupCommand.PrepareForBatting();
        }

        state = State.Batting;
        battingPanel.BeginBatting(battingParameters.aimMode != BattingAimMode.Auto);
        ActivateStrikeZonePanel();
        r.batterController.Ready(isHomeRunMeterActive);

        r.pitcherController.Pitch();
        yield return new WaitForSeconds(r.pitcherController.pitchReleaseTime);

        r.ballController.Detach();

        pitchTrajectory = CreateRandomPitchTrajectory(
            prepareArcadePitchResult.pitch.pitchType,
            prepareArcadePitchResult.pitch.trajectorySpeed,
            r.field.virtualTransform.InverseTransformPoint(r.ballController.transform.position),
            TransformZonePosToVirtualPos(pitchZonePos));

        pitchContactDistance = new Range(
            Mathf.Lerp(pitchTrajectory.p0.z, pitchTrajectory.p1.z, battingParameters.pitchContactDistance.min),
            Mathf.Lerp(pitchTrajectory.p0.z, pitchTrajectory.p1.z, battingParameters.pitchContactDistance.max));

        pitchTargetDistance = new Range(
            Mathf.Lerp(pitchTrajectory.p0.z, pitchTrajectory.p1.z, battingParameters.pitchTargetDistance),
            pitchTrajectory.p1.z);

        pitchBeginTime = Time.time;
        // The catch time is the later of the trajectory end and the exit of the contact window
        // plus minPostContactTime. This leaves time after a late swing window before the pitch
        // counts as caught.
        pitchCatchTime = pitchBeginTime + Mathf.Max(
            pitchTrajectory.t1,
            pitchTrajectory.GetTimeByPositionZ(pitchContactDistance.max) + battingParameters.minPostContactTime);

        r.ballController.PlayTrajectory(pitchTrajectory);
        r.ballController.minScreenRadius = r.ballController.battingMinScreenRadius;

        // The first-base runner turns and runs only for a second-base steal. A third-base-only
        // steal has no animation here.
        if (attemptSteal2b)
        {
            var runner1 = r.GetRunner(1);
            runner1.transform.LookAt(PlayBuilder.GetBasePosition(2));
            runner1.avatar.Transition(AvatarAnimation.State.Batter_Run_01);
        }

        // Polls once per frame. A release that sets batterAction ends the loop on the next check.
        while (batterAction == BatterAction.None && !IsPitchTrajectoryComplete())
        {
            HandleSweetSpot();
            yield return null;
        }

        battingPanel.EndBatting();

        ShowPitchInfo();

        // Falling out of the loop with no action means the pitch went by untouched, so it becomes
        // a Take.
        if (batterAction == BatterAction.None)
        {
            batterAction = BatterAction.Take;
        }

        switch (batterAction)
        {
            case BatterAction.Contact: HandleContact(); break;
            case BatterAction.Miss: HandleMiss(); break;
            case BatterAction.Take: HandleTake(); break;
        }
    }

    private void HandleSweetSpot()
    {
        var param = r.ballController.TrajectoryTime;
        if (param > sweetSpotValue)
        {
            OnSweetSpot();
        }
    }

    /// <summary>
    /// Completion needs both the catch time to have passed and, when delayCatchWhileBallVisible is
    /// set, the ball to be off screen.
    /// </summary>
    private bool IsPitchTrajectoryComplete()
    {
        if (Time.time < pitchCatchTime)
        {
            return false;
        }
        if (battingParameters.delayCatchWhileBallVisible && r.isBallVisible)
        {
            return false;
        }
        return true;
    }

    private void HandleContact()
    {
        StartCoroutine(HandleContactAux());
    }

    /// <summary>
    /// Resumes the ball, then delays the swing so the animation's contact frame meets the ball. For
    /// example, t1 0.5 s, 0.2 s elapsed and contactTime 0.1 give a 0.05 s wait. It then waits for
    /// the shorter of the remaining flight and the batter's contact time. After that it either runs
    /// the built play or hits the ball directly, shows the result and exits.
    /// </summary>
    private IEnumerator HandleContactAux()
    {
        r.ballController.ResumeTrajectory();

        var play = BuildPlay();

        float t = Time.time - pitchBeginTime;
        var delay = pitchTrajectory.t1 - t - r.batterController.contactTime - EarlySwingBufferTimeSeconds;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        var swingType = BatterController.SwingType.StandardHit;
        if (play != null)
        {
            swingType = play.swingType;
        }
        r.batterController.Swing(swingType);

        AudioResourcePlayer.Instance.PlaySound3D(
            "swingAndHit",
            -1f,
            Camera.main.transform.position,
            true
        );

        var contactDelay = Mathf.Min(
            pitchTrajectory.t1 - (Time.time - pitchBeginTime),
            r.batterController.contactTime
        );

        if (contactDelay > 0)
        {
            yield return new WaitForSeconds(contactDelay);
        }

        // The state leaves Batting here, so from contact onward Update and LateUpdate stop moving
        // the crosshair and the cursor.
        state = State.None;
        r.ballController.minScreenRadius = r.ballController.defaultMinScreenRadius;
        r.ballController.ballTrailRenderer.enabled = true;

        PlayOutcomeCommand playOutcomeCommand = null;

        if (play != null)
        {
            if (matchupCommand != null)
            {
                matchupCommand.SetPlayOutcomeResult(playOutcome);
            }
            playOutcomeCommand = PlayOutcomeCommand.Create(this, play, matchupCommand, PlayOutcomeCommand.Flags.None);
            playOutcomeCommand.Run();
        }
        else
        {
            r.ballController.Hit(r.field.virtualTransform.TransformDirection(hitVelocity));
        }

        ShowPitchResultOnStrikeZone();
        // Only a foul gets a pitch-outcome message after contact. Other contact outcomes rely on
        // the play itself.
        if (playOutcome.pitchOutcome == PitchOutcome.FoulBall)
        {
            StartCoroutine(DisplayNonContactMessage(playOutcome));
        }

        yield return new WaitForSeconds(model.uiParameters.contactResultDelay);

        DeactivateStrikeZonePanel();

        if (playOutcomeCommand != null)
        {
            yield return StartCoroutine(playOutcomeCommand.Wait());
            playOutcomeCommand.Destroy();
        }
        else
        {
            yield return new WaitForSeconds(model.uiParameters.contactOutcomeDelay);
        }

        Exit();
    }

    private void HandleMiss()
    {
        StartCoroutine(HandleMissAux());
    }

    /// <summary>
    /// The play is built immediately, but its handling waits for IsPitchTrajectoryComplete, so the
    /// ball finishes its flight before the result shows. Without a play, the ball is caught and
    /// hidden. Feedback messages come last, unless the command was created without them.
    /// </summary>
    private IEnumerator HandleMissAux()
    {
        var play = BuildPlay();

        r.batterController.Swing(BatterController.SwingType.Miss);

        AudioResourcePlayer.Instance.PlaySound3D(
            "swingAndMiss",
            -1f,
            Camera.main.transform.position,
            true
        );

        AudioLogic.PlayUmpireSound(prepareArcadePitchResult.miss.displayPitchOutcome);

        while (!IsPitchTrajectoryComplete())
        {
            yield return null;
        }

        ShowPitchResultOnStrikeZone();
        StartCoroutine(DisplayNonContactMessage(prepareArcadePitchResult.miss));
        r.ballController.minScreenRadius = r.ballController.defaultMinScreenRadius;

        PlayOutcomeCommand playOutcomeCommand = null;

        if (play != null)
        {
            playOutcomeCommand = PlayOutcomeCommand.Create(this, play, PlayOutcomeCommand.Flags.None);
            playOutcomeCommand.Run();
        }
        else
        {
            PlayCatchAudio();
            r.ballController.ClearTrajectory();
            r.ballController.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(model.uiParameters.missResultDelay);

        DeactivateStrikeZonePanel();

        if (playOutcomeCommand != null)
        {
            yield return StartCoroutine(playOutcomeCommand.Wait());
            playOutcomeCommand.Destroy();
        }
        else if (model.uiParameters.waitForIdle)
        {
            yield return StartCoroutine(r.WaitForIdle());
        }

        if (!omitBattingFeedbackMessage)
        {
            yield return StartCoroutine(DisplayBattingFeedbackMessage());
        }

        Exit();
    }

    private void HandleTake()
    {
        StartCoroutine(HandleTakeAux());
    }

    /// <summary>
    /// Picks the take outcome first, because BuildPlay reads playOutcome. Then it logs, plays the
    /// catch and umpire sounds, shows the ball or strike, and waits on the play or the idle scene
    /// before exiting.
    /// </summary>
    private IEnumerator HandleTakeAux()
    {
        EventLogic.LogGamePlayNoSwing(prepareArcadePitchResult, pitchZonePos);

        playOutcome = ResolveTakePlayOutcome();
        var play = BuildPlay();

        PlayCatchAudio();

        AudioLogic.PlayUmpireSound(prepareArcadePitchResult.take.displayPitchOutcome);

        PlayOutcomeCommand playOutcomeCommand = null;

        if (play != null)
        {
            playOutcomeCommand = PlayOutcomeCommand.Create(this, play, PlayOutcomeCommand.Flags.None);
            playOutcomeCommand.Run();
        }
        else
        {
            r.ballController.ClearTrajectory();
            r.ballController.gameObject.SetActive(false);
            r.batterController.Relax();
        }

        r.ballController.minScreenRadius = r.ballController.defaultMinScreenRadius;

        ShowPitchResultOnStrikeZone();
        StartCoroutine(DisplayNonContactMessage(prepareArcadePitchResult.take));

        yield return new WaitForSeconds(model.uiParameters.takeResultDelay);

        DeactivateStrikeZonePanel();

        if (playOutcomeCommand != null)
        {
            yield return StartCoroutine(playOutcomeCommand.Wait());
        }
        else if (model.uiParameters.waitForIdle)
        {
            yield return StartCoroutine(r.WaitForIdle());
        }

        Exit();
    }

    /// <summary>
    /// Swing input is attached only under ExperimentLogic.BattingControl. playOutcome must already
    /// be set by ResolveContact or HandleTakeAux.
    /// </summary>
    private Play BuildPlay()
    {
        var hasBattingInput = ExperimentLogic.BattingControl;
        var swingInput = hasBattingInput
            ? new SwingInput(aimToPitch, contactTime)
            : null;

        var bld = new PlayBuilder(playOutcome, pitchTrajectory, attemptSteal2b, swingInput);
        return bld.Build();
    }

    private void ShowPitchResultOnStrikeZone()
    {
        strikeZonePanel.crosshair.gameObject.SetActive(false);

        switch (batterAction)
        {
            case BatterAction.Contact:
                ShowContactOnStrikeZone();
                break;
            default:
                ShowTakeOnStrikeZone();
                break;
        }
    }

    /// <summary>
    /// A Good contact shows an inside hit only with the inner circle. Without it, and for Normal or
    /// Bad contact, it shows an outside hit.
    /// </summary>
    private void ShowContactOnStrikeZone()
    {
        strikeZonePanel.ShowHit(pitchZonePos);

        var aimCursor = GetAimCursor();

        if (contactQuality == ContactQuality.Good && hasInnerCircle)
        {
            aimCursor.ShowInsideHit();
        }
        else if (contactQuality != ContactQuality.None)
        {
            aimCursor.ShowOutsideHit();
        }
    }

    /// <summary>
    /// Uses the take outcome, which matches where UpdatePitchZonePos put the ball, even when a
    /// swing missed.
    /// </summary>
    private void ShowTakeOnStrikeZone()
    {
        if (prepareArcadePitchResult.take.pitchOutcome == PitchOutcome.Ball)
        {
            strikeZonePanel.ShowBall(pitchZonePos);
        }
        else
        {
            strikeZonePanel.ShowStrike(pitchZonePos);
        }
    }

    /// <summary>
    /// The outcome text gets the miss reason in parentheses when one is set, for example " (Late)".
    /// Its colour follows whether the outcome counts as positive.
    /// </summary>
    private IEnumerator DisplayNonContactMessage(Baseball.DAO.Results.PlayOutcomeResult result)
    {
        var message = EnumHelper.PitchOutcomeToString(result.displayPitchOutcome);

        if (missReason != null)
        {
            message += " (" + missReason + ")";
        }

        var goodOutcome = PlayLogic.IsPositivePitchOutcome(result.displayPitchOutcome);
        var color = goodOutcome ? ColorHelper.outcomeGreen : ColorHelper.outcomeRed;

        var messageCommand = InGameMessageCommand.Create(this, message, color, offsetMessage: false);
        yield return StartCoroutine(messageCommand.RunAndWait());
        messageCommand.Destroy();
    }

    /// <summary>
    /// Shows nothing when the message is empty, so most misses exit without feedback.
    /// </summary>
    private IEnumerator DisplayBattingFeedbackMessage()
    {
        string message = GetBattingFeedbackMessage();
        if (string.IsNullOrEmpty(message))
        {
            yield break;
        }

        var battingFeedbackCommand = InGameBattingFeedbackCommand.Create(this, message);
        yield return StartCoroutine(battingFeedbackCommand.RunAndWait());
        battingFeedbackCommand.Destroy();
    }

    /// <summary>
    /// A swipe message wins regardless of story progress. Each level message is shown only once:
    /// its key is written the first time. For example, at team level 4 with the pitch outside the
    /// zone and the key unset, the outside-strike-zone text is returned and the key is stored.
    /// </summary>
    private string GetBattingFeedbackMessage()
    {
        if (swipeDetected)
        {
            return StringTable.GetExpandedString("battingfeedback.swipe");
        }

        if (!StoryProgressHelper.StoryProgressAvailable)
        {
            return string.Empty;
        }

        var activeUser = ApplicationSession.Instance.activeUser;
        var teamLevel = activeUser != null ? activeUser.team.level : 1;

        if (teamLevel >= 3 && !StoryProgressHelper.HasKey(StoryProgressKeys.BattingFeedbackMissLevel3) && pitchOutsideStrikeZone)
        {
            StoryProgressHelper.SetBool(StoryProgressKeys.BattingFeedbackMissLevel3, true);
            return StringTable.GetExpandedString("battingfeedback.outsidestrikezone");
        }

        if (teamLevel >= 5 && !StoryProgressHelper.HasKey(StoryProgressKeys.BattingFeedbackMissLevel5) && initialAtBat && pitchOutsideStrikeZone)
        {
            StoryProgressHelper.SetBool(StoryProgressKeys.BattingFeedbackMissLevel5, true);
            return StringTable.GetExpandedString("battingfeedback.runuppitchcount");
        }

        if (teamLevel >= 10 && !StoryProgressHelper.HasKey(StoryProgressKeys.BattingFeedbackMissLevel10) && !pitchOutsideStrikeZone)
        {
            StoryProgressHelper.SetBool(StoryProgressKeys.BattingFeedbackMissLevel10, true);
            return StringTable.GetExpandedString("battingfeedback.chasingpitches");
        }

        return string.Empty;
    }

    /// <summary>
    /// Records the result before the base Exit, so the host sees it when the command finishes.
    /// </summary>
    private void Exit(Result result)
    {
        this.result = result;
        Exit();
    }

    private void PlayCatchAudio()
    {
        AudioResourcePlayer.Instance.PlaySound3D(
            "catchPitch",
            -1f,
            Camera.main.transform.position,
            true
        );
    }

    #endregion

    #region Contact Resolution

    /// <summary>
    /// None until resolved. Take is set only by ThrowPitchAux, and Contact or Miss only by
    /// ResolveContact.
    /// </summary>
    public enum BatterAction
    {
        None,
        Take,
        Contact,
        Miss
    }

    private enum ContactQuality
    {
        None,
        Normal,
        Good,
        Bad
    }

    /// <summary>
    /// Null means contact. Otherwise it names the first failed check in ResolveContact and is
    /// appended to the non-contact message.
    /// </summary>
    public string missReason;

    /// <summary>
    /// Checks, in order: timing (early or late), then aim distance against the outer radius, then
    /// random misses for pitches above, below, inside or outside the zone. For example, timing 0.4,
    /// hitDist 30, ball radius 10, outer 25 and inner 15 pass the outer check (20 ≤ 25) but not the
    /// inner one. With BattingControl, 30 + 10 + 5 &gt; 25 grades the contact Bad.
    /// </summary>
    private void ResolveContact()
    {
        OnContact();

        // Aim cursor position in strike zone coordinates.
        var aimPos = this.aimPos;

        // In the Auto mode aim is perfect: the cursor sits on the pitch, so hitDist is 0 and only
        // timing or the random zone rolls can miss.
        if (battingParameters.aimMode == BattingAimMode.Auto)
        {
            aimPos = pitchZonePos;
        }
        else
        {
            switch (battingParameters.aimLock)
            {
                case BattingAimLock.X:
                    aimPos.x = pitchZonePos.x;
                    break;
                case BattingAimLock.Y:
                    aimPos.y = pitchZonePos.y;
                    break;
            }
        }

        // Aim position relative to center of strike zone.
        var aimPos2d = (Vector2)strikeZonePanel.ZoneToLocalPos(aimPos);

        // Pitch position relative to center of strike zone.
        var pitchPos2d = (Vector2)strikeZonePanel.ZoneToLocalPos(pitchZonePos);

        // Resolve contact timing value between 0 and 1.
        // Starts out too early, becomes aligned, then becomes too late.
        contactTime = GetContactTiming();

        var hitDist = Vector2.Distance(pitchPos2d, aimPos2d);

        /** Ball radius in pixels */
        var ballRadius = strikeZonePanel.strikeDot.width * 0.5f;

        if (contactTime < 0)
        {
            missReason = "Early";
        }
        else if (contactTime >= 1)
        {
            missReason = "Late";
        }
        else if (hitDist - ballRadius > battingParameters.aimCursorOuterRadius)
        {
            missReason = "Miss";
        }
        else if (pitchZonePos.y > 1 && RandomHelper.Roll(model.ballParameters.missProbabilityAbove))
        {
            missReason = "High";
        }
        else if (pitchZonePos.y < 0 && RandomHelper.Roll(model.ballParameters.missProbabilityBelow))
        {
            missReason = "Low";
        }
        else if (pitchZonePos.x < 0 && RandomHelper.Roll(model.ballParameters.missProbabilityInside))
        {
            missReason = "Inside";
        }
        else if (pitchZonePos.x > 1 && RandomHelper.Roll(model.ballParameters.missProbabilityOutside))
        {
            missReason = "Outside";
        }

        // Computed for hits and misses alike, because BuildPlay sends it as swing input in both
        // cases.
        aimToPitch = pitchZonePos - aimPos;

        if (missReason == null)
        {
            if (hitDist - ballRadius <= battingParameters.aimCursorInnerRadius)
            {
                contactQuality = ContactQuality.Good;
            }
            else if (ExperimentLogic.BattingControl && hitDist + ballRadius + BadContactEdgeBuffer > battingParameters.aimCursorOuterRadius)
            {
                contactQuality = ContactQuality.Bad;
            }
            else
            {
                contactQuality = ContactQuality.Normal;
            }

            batterAction = BatterAction.Contact;
            // batterAction is set before the outcome is chosen. ThrowPitchAux's loop sees it on
            // its next frame and dispatches to HandleContact.
            playOutcome = ResolveContactPlayOutcome();
            EventLogic.LogGamePlaySwingContact(prepareArcadePitchResult, pitchZonePos, aimPos, contactTime);
        }
        else
        {
            batterAction = BatterAction.Miss;
            playOutcome = ResolveMissPlayOutcome();
            swungBeforePitch = pitchTrajectory == null;
            EventLogic.LogGamePlaySwingNoContact(prepareArcadePitchResult, pitchZonePos, aimPos, contactTime);
        }
    }

    #endregion

    #region Play Outcomes

    /** Available play-outcome sets based on behavior contact/no-contact. */
    private enum ContactOutcomeSelector
    {
        Take,
        Miss,
        Normal,
        Good,
        Bad,
        BigHit,
        BadBigHit
    }

    /** Available play-outcome sets based on runner steal choice. */
    private enum StealOutcomeSelector
    {
        None,
        Steal2b,
        Steal3b,
        StealBoth
    }

    /// <summary>
    /// Take and Miss outcomes ignore contact quality and vary only by the steal choice.
    /// </summary>
    private Baseball.DAO.Results.PlayOutcomeResult ResolveTakePlayOutcome()
    {
        return SelectPlayOutcomeResult(
            ContactOutcomeSelector.Take,
            GetStealOutcomeSelector()
        );
    }

    private Baseball.DAO.Results.PlayOutcomeResult ResolveMissPlayOutcome()
    {
        return SelectPlayOutcomeResult(
            ContactOutcomeSelector.Miss,
            GetStealOutcomeSelector()
        );
    }

    private Baseball.DAO.Results.PlayOutcomeResult ResolveContactPlayOutcome()
    {
        return SelectPlayOutcomeResult(
            GetContactOutcomeSelector(),
            GetStealOutcomeSelector()
        );
    }

    /// <summary>
    /// The home run meter overrides the normal grades: Bad maps to BadBigHit, and every other
    /// quality maps to BigHit.
    /// </summary>
    private ContactOutcomeSelector GetContactOutcomeSelector()
    {
        if (isHomeRunMeterActive)
        {
            return contactQuality == ContactQuality.Bad
                ? ContactOutcomeSelector.BadBigHit
                : ContactOutcomeSelector.BigHit;
        }

        switch (contactQuality)
        {
            case ContactQuality.Good:
                return ContactOutcomeSelector.Good;
            case ContactQuality.Bad:
                return ContactOutcomeSelector.Bad;
            case ContactQuality.Normal:
            default:
                return ContactOutcomeSelector.Normal;
        }
    }

    /// <summary>
    /// Both steals together map to StealBoth. Otherwise the third-base check comes before the
    /// second-base one.
    /// </summary>
    private StealOutcomeSelector GetStealOutcomeSelector()
    {
        if (attemptSteal2b && attemptSteal3b)
        {
            return StealOutcomeSelector.StealBoth;
        }
        if (attemptSteal3b)
        {
            return StealOutcomeSelector.Steal3b;
        }
        if (attemptSteal2b)
        {
            return StealOutcomeSelector.Steal2b;
        }
        return StealOutcomeSelector.None;
    }

    private Baseball.DAO.Results.PlayOutcomeResult SelectPlayOutcomeResult(
        ContactOutcomeSelector contact,
        StealOutcomeSelector steal)
    {
        return SelectPlayOutcomeResult(prepareArcadePitchResult, contact, steal);
    }

    /// <summary>
    /// Picks one row of the prepared result by contact selector, then one column by steal selector.
    /// For example, Good with Steal3b returns goodContactSteal3b.
    /// </summary>
    private static Baseball.DAO.Results.PlayOutcomeResult SelectPlayOutcomeResult(
        Baseball.DAO.Results.PrepareArcadePitchResult r,
        ContactOutcomeSelector contact,
        StealOutcomeSelector steal)
    {
        switch (contact)
        {
            case ContactOutcomeSelector.Take:
                return SelectPlayOutcomeResult(steal,
                    r.take, r.takeSteal2b, r.takeSteal3b, r.takeStealBoth);
            case ContactOutcomeSelector.Miss:
                return SelectPlayOutcomeResult(steal,
                    r.miss, r.missSteal2b, r.missSteal3b, r.missStealBoth);
            case ContactOutcomeSelector.Normal:
                return SelectPlayOutcomeResult(steal,
                    r.normalContact, r.normalContactSteal2b, r.normalContactSteal3b, r.normalContactStealBoth);
            case ContactOutcomeSelector.Good:
                return SelectPlayOutcomeResult(steal,
                    r.goodContact, r.goodContactSteal2b, r.goodContactSteal3b, r.goodContactStealBoth);
            case ContactOutcomeSelector.Bad:
                return SelectPlayOutcomeResult(steal,
                    r.badContact, r.badContactSteal2b, r.badContactSteal3b, r.badContactStealBoth);
            case ContactOutcomeSelector.BigHit:
                return SelectPlayOutcomeResult(steal,
                    r.bigHit, r.bigHitSteal2b, r.bigHitSteal3b, r.bigHitStealBoth);
            case ContactOutcomeSelector.BadBigHit:
                return SelectPlayOutcomeResult(steal,
                    r.badBigHit, r.badBigHitSteal2b, r.badBigHitSteal3b, r.badBigHitStealBoth);
        }

        return null;
    }

    /// <summary>
    /// Returns null for a selector value not listed in the switch.
    /// </summary>
    private static Baseball.DAO.Results.PlayOutcomeResult SelectPlayOutcomeResult(
        StealOutcomeSelector s,
        Baseball.DAO.Results.PlayOutcomeResult noSteal,
        Baseball.DAO.Results.PlayOutcomeResult steal2b,
        Baseball.DAO.Results.PlayOutcomeResult steal3b,
        Baseball.DAO.Results.PlayOutcomeResult stealBoth)
    {
        switch (s)
        {
            case StealOutcomeSelector.None:
                return noSteal;
            case StealOutcomeSelector.Steal2b:
                return steal2b;
            case StealOutcomeSelector.Steal3b:
                return steal3b;
            case StealOutcomeSelector.StealBoth:
                return stealBoth;
        }

        return null;
    }

    #endregion

    #region Contact Timing

    /** Gets the timing param of the contact window, in the range [0,1].
     * Values below 0 mean early, values of 1 or more mean late.
     */
    private float GetContactTiming()
    {
        // Before the throw there is no trajectory, so the swing reads as early.
        if (pitchTrajectory == null)
        {
            return -1.0f;
        }

        float relativeTime = r.ballController.TrajectoryTime;
        float distance = pitchTrajectory.GetPosition(relativeTime).z;

        // 0 at the window start, 1 at its end, unclamped. With the range 3.6 to 0.9, a ball at z
        // 2.25 gives (2.25 − 3.6) / (0.9 − 3.6) = 0.5, and a ball at z 4 gives a negative value,
        // which means early.
        return pitchContactDistance.InverseLerpUnclamped(distance);
    }

    #endregion

    #region Hit Batting

    /// <summary>
    /// Builds a unit direction with azimuth measured from +z toward +x and elevation up from the
    /// ground plane, then scales it to m/s. For example, azimuth 0 and elevation 0 at 90 mph give
    /// (0, 0, 40.23).
    /// </summary>
    public static Vector3 GetHitVelocity(float azimuthDegrees, float elevationDegrees, float speedMph)
    {
        var azimuth = azimuthDegrees * Mathf.Deg2Rad;
        var elevation = elevationDegrees * Mathf.Deg2Rad;
        var speed = speedMph * MilesPerHour2MetersPerSecond;

        var v = new Vector3(
            Mathf.Cos(elevation) * Mathf.Sin(azimuth),
            Mathf.Sin(elevation),
            Mathf.Cos(elevation) * Mathf.Cos(azimuth));

        v *= speed;

        return v;
    }

    #endregion

    #region Batting Interface

    /// <summary>
    /// Centres the aim cursor and sets its radii. The inner radius is forced to 0 when the team
    /// level is too low for the inner circle. Pitch info stays hidden until ShowPitchInfo.
    /// </summary>
    private void ActivateStrikeZonePanel()
    {
        strikeZonePanel.gameObject.SetActive(true);
        var centerPos = strikeZonePanel.ZoneToLocalPos(Vector2.one * 0.5f);

        strikeZonePanel.pitchInfoWidget.gameObject.SetActive(false);

        var innerRadius = GameLogic.AimCursorInnerRadius(battingParameters.aimCursorInnerRadius);

        if (!hasInnerCircle)
        {
            innerRadius = 0;
        }

        var aimCursor = GetAimCursor();
        aimCursor.transform.localPosition = centerPos;
        aimCursor.SetRadius(innerRadius, GameLogic.AimCursorOuterRadius(battingParameters.aimCursorOuterRadius));
    }

    /// <summary>
    /// Hides every marker as well as the panel, so the next activation starts without stale dots or
    /// crosshair.
    /// </summary>
    private void DeactivateStrikeZonePanel()
    {
        strikeZonePanel.gameObject.SetActive(false);
        strikeZonePanel.crosshair.gameObject.SetActive(false);
        strikeZonePanel.strikeDot.gameObject.SetActive(false);
        strikeZonePanel.ballDot.gameObject.SetActive(false);
        strikeZonePanel.hitDot.gameObject.SetActive(false);
    }

    /// <summary>
    /// The speed label shows the pitch speed rounded to a whole number.
    /// </summary>
    private void ShowPitchInfo()
    {
        Baseball.DAO.Results.PitchResult pitch = prepareArcadePitchResult.pitch;
        strikeZonePanel.pitchInfoWidget.gameObject.SetActive(true);
        strikeZonePanel.pitchTypeLabel.text = PitchTypeConfig.GetPitchTypeId(pitch.pitchType);
        strikeZonePanel.pitchSpeedLabel.text = pitch.speed.ToString("F0");
    }

    #endregion

    #region Pitch Position Randomization

    /// <summary>
    /// Builds two centred rectangles: the outer half-extent is 0.5 × strikeZoneScale, and the inner
    /// one is that times strikeZoneExclusion. For example, scale 0.8 and exclusion 0.5 give an
    /// outer rectangle of 0.1–0.9 and an inner one of 0.3–0.7, both passed to
    /// RectHelper.GetRandomPoint.
    /// </summary>
    private Vector2 GetRandomStrikePosition()
    {
        var c = new Vector2(0.5f, 0.5f); // center
        var outer = 0.5f * battingParameters.strikeZoneScale;
        var inner = outer * battingParameters.strikeZoneExclusion;
        var outer_r = RectHelper.CreateCenterExtent(c, Vector2.one * outer);
        var inner_r = RectHelper.CreateCenterExtent(c, Vector2.one * inner);
        return RectHelper.GetRandomPoint(inner_r, outer_r);
    }

    /// <summary>
    /// The margin range widens the unit square on every side. For example, min 0.1 and max 0.3 give
    /// an inner rectangle of -0.1 to 1.1 and an outer one of -0.3 to 1.3.
    /// </summary>
    private Vector2 GetRandomBallPosition()
    {
        var range = battingParameters.ballMargin;
        var outer_r = Rect.MinMaxRect(-range.max, -range.max, 1 + range.max, 1 + range.max);
        var inner_r = Rect.MinMaxRect(-range.min, -range.min, 1 + range.min, 1 + range.min);
        return RectHelper.GetRandomPoint(inner_r, outer_r);
    }

    /// <summary>
    /// Rolls break angle, magnitude and distance from the pitch type's ranges. The angle is
    /// mirrored for a left-handed pitcher, and the magnitude is scaled by pitchBreakMagnitudeScale
    /// before the trajectory is built.
    /// </summary>
    private PitchTrajectory CreateRandomPitchTrajectory(
        PitchType pitchType,
        float pitchSpeed,
        Vector3 beginPos,
        Vector3 endPos)
    {
        var param = PitchTypeConfig.instance.FindById(pitchType);

        var speed = pitchSpeed;
        var breakAngle = param.breakAngleDegrees.GetRandomValue();
        var breakMagnitude = param.breakMagnitudeInches.GetRandomValue();
        var breakDistance = param.breakDistanceFeet.GetRandomValue();

        var invert = RenderObjectController.instance.pitcherController.handedness == AvatarAnimation.Handedness.Left;
        if (invert)
        {
            breakAngle *= -1;
        }

        breakMagnitude *= battingParameters.pitchBreakMagnitudeScale;

        var trajectory = PitchTrajectory.Create(beginPos, endPos, speed, breakAngle, breakMagnitude, breakDistance);

        return trajectory;
    }

    private AimCursor GetAimCursor()
    {
        return strikeZonePanel.aimCursor;
    }

    #endregion

    #region Strike Zone Coordinate Transforms

    /** Transforms strike zone panel coordinates to a world point near the strike zone */
    private Vector3 TransformZonePosToVirtualPos(Vector2 zonePos)
    {
        // Zone coordinates go to a screen point on the panel, then to a camera ray, then to the
        // point where that ray meets the strike-zone plane in field space.
        var screenPoint = strikeZonePanel.GetScreenPos(zonePos.x, zonePos.y);
        var ray = r.mainCamera.camera.ScreenPointToRay(screenPoint);
        return IntersectWithStrikeZone(ray);
    }

    /// <summary>
    /// Works in the field's virtual space and solves origin.z + alpha × direction.z = zExtent, so
    /// the returned point always lies at that z.
    /// </summary>
    private Vector3 IntersectWithStrikeZone(Ray worldRay)
    {
        var localRay = TransformHelper.InverseTransformRay(r.field.virtualTransform, worldRay);

        var zExtent = 0.7083333f;
        var zPos = zExtent - localRay.origin.z;
        var alpha = zPos / localRay.direction.z;

        return localRay.GetPoint(alpha);
    }

    #endregion

    #region Result

    /// <summary>
    /// Settings is returned only when the settings button is pressed before the throw. Every other
    /// exit leaves None.
    /// </summary>
    public enum Result
    {
        None,
        Settings
    }

    #endregion

    #region State

    private enum State
    {
        None,
        WaitingForUser,
        Batting
    }
    #endregion
}
