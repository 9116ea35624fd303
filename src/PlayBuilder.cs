/*
 * Turns a pitch result, its pitch trajectory, an optional swing input and a steal flag into a Play
 * made of two timelines. The field timeline has one track per actor (fielders, runners, ball, bat,
 * jumbotron), and the scene timeline carries camera, audio, message, time-scale, ball-effect and
 * field-playback tracks. Build picks a builder for the outcome. Each builder adds the shared pitch
 * and swing actions, then schedules catches, throws, runs and ball flights in field time, where
 * zero is when the pitch arrives and the swing hits. Field-playback entries on the scene timeline
 * choose which stretch of field time is shown, so cuts can jump ahead or replay. Base arrival
 * times recorded while runs are built are read later to time cameras, and when swing input is null
 * random choices replace the timing-driven ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayBuilder
{
    /// <summary>
    /// Start time for setup actions such as idle poses, bat attachment and the ball in the
    /// pitcher's hand; it lies far before field time zero, so all setup is in place before anything
    /// a builder schedules around the pitch.
    /// </summary>
    private const float kMinTime = -10.0f;

    /// <summary>
    /// Field time at which each runner reaches each base, keyed by GetRunnerBaseKey.
    /// AddRunBaseActions writes it and GetRunnerBaseTime reads it, returning 0 for pairs never
    /// written, so a builder must schedule its runs before it reads a time from here.
    /// </summary>
    private Dictionary<int,float> runnerBaseTimes = new Dictionary<int, float>();
    private Baseball.DAO.Results.PlayOutcomeResult result;
    private PitchTrajectory pitchTrajectory;
    private SwingInput swingInput;
    private bool attemptSteal2b;
    /// <summary>
    /// The play under construction; it is null until Build assigns it, so the timeline and length
    /// properties only work inside Build and the builders it calls.
    /// </summary>
    private Play play;
    /// <summary>
    /// Set by AddPitchActions; AddBatterSwingActions and BuildSteal2b read its start and throw
    /// times to line the batter's wind-up and the steal start up with the pitch, so pitch actions
    /// must be added before either of them runs.
    /// </summary>
    private CatchAndThrowAction pitcherWindup;

    /// <summary>
    /// Track names on the scene timeline; the Field track holds PlayTimelineAction entries that
    /// decide which part of the field timeline is shown from that scene time on.
    /// </summary>
    private const string kField = "Field";
    private const string kCamera = "Camera";
    private const string kAudio = "Audio";
    private const string kMessage = "Message";
    private const string kTimeScale = "TimeScale";
    private const string kBallEffects = "BallEffects";
    /// <summary>
    /// Feet to meters, used by GetFieldPosition and by the wall fallback; for example 100 ft
    /// becomes 30.48 m.
    /// </summary>
    private const float kFeetToMeters = 0.3048f;

    /// <summary>
    /// Copied from the batter's bigHitActive when the builder is created; AttachBat writes it back
    /// when the bat is attached, and BuildHomeRun always takes the default home run when it is set.
    /// </summary>
    private bool useHomeRunMeterFx;

    /// <summary>
    /// Track identifiers for the field timeline, whose track names are these enum names. The
    /// fielder values equal the PlayerPosition values, so GetActorId and GetPlayerPosition convert
    /// by a plain offset. Batter through Runner3 (10 to 13) are runner indexes 0 to 3 added to
    /// Batter.
    /// </summary>
    public enum ActorId
    {
        None = 0,
        Pitcher = PlayerPosition.Pitcher,
        Catcher = PlayerPosition.Catcher,
        FirstBase = PlayerPosition.FirstBase,
        SecondBase = PlayerPosition.SecondBase,
        ThirdBase = PlayerPosition.ThirdBase,
        Shortstop = PlayerPosition.ShortStop,
        LeftField = PlayerPosition.LeftField,
        CenterField = PlayerPosition.CenterField,
        RightField = PlayerPosition.RightField,
        Batter = 10,
        Runner1,
        Runner2,
        Runner3,
        Ball,
        Bat,
        Jumbotron,
    };

    /// <summary>
    /// How AddRunBaseActions finishes a run at its last base: a hard stop on the base, a slide into
    /// it, or running through it and stopping beyond.
    /// </summary>
    private enum BaseRunEnding
    {
        Stop,
        Slide,
        RunPast,
    };

    /// <summary>
    /// Stores the inputs; swingInput may be null, and every builder then falls back to random
    /// placement. The batter's big-hit flag is read here, so later changes to it do not affect this
    /// build.
    /// </summary>
    public PlayBuilder(Baseball.DAO.Results.PlayOutcomeResult result, PitchTrajectory pitchTrajectory,
                       bool attemptSteal2b, SwingInput swingInput)
    {
        this.result = result;
        this.pitchTrajectory = pitchTrajectory;
        this.attemptSteal2b = attemptSteal2b;
        this.swingInput = swingInput;
        this.useHomeRunMeterFx = GetBatterController().bigHitActive;
    }

    /// <summary>
    /// Both timelines and length below are only valid after Build has created play.
    /// </summary>
    Timeline fieldTimeline { get { return this.play.fieldTimeline; } }
    Timeline sceneTimeline { get { return this.play.sceneTimeline; } }

    float length
    {
        get { return this.play.length; }
        set { this.play.length = value; }
    }

    /// <summary>
    /// Handedness of runner index 0, the batter; the swing-timing queries in this class pass its
    /// negation.
    /// </summary>
    bool RightHandedBatter
    {
        get { return GetBatterController(0).handedness == AvatarAnimation.Handedness.Right; }
    }

    /// <summary>
    /// Side the hit goes to: a coin flip without swing input, otherwise true when the boolean
    /// contact timing, asked with the opposite of the batter's handedness, is Early.
    /// </summary>
    bool HitToLeftField
    {
        get
        {
            if (swingInput == null)
            {
                return RandomHelper.Roll(0.5f);
            }
            else
            {
                return swingInput.GetContactTimingBool(!RightHandedBatter) == SwingInput.BooleanContactTiming.Early;
            }
        }
    }


    /// <summary>
    /// Creates the play and both timelines, starts field playback at kMinTime on both clocks so the
    /// setup actions run, opens on the batting camera and dispatches by pitch outcome. Strike and
    /// Ball give a play only for a steal attempt. Triple plays, wild pitches, passed balls and any
    /// other outcome return null. A builder that leaves length at 0 still gives a play, with a
    /// logged warning.
    /// </summary>
    public Play Build()
    {
        this.play = new Play();

        this.play.fieldTimeline = new Timeline();
        this.play.sceneTimeline = new Timeline();

        // Scene time kMinTime shows field time kMinTime, so the two clocks run together until a
        // builder adds another playback entry.
        PlayFieldAction(kMinTime, kMinTime);

        var camera = new CameraControllerAction();
        camera.cameraId = RenderObjectController.instance.GetBattingCameraId();
        AddCameraAction(kMinTime, camera);

        switch (result.pitchOutcome)
        {
            case PitchOutcome.FoulBall:
                BuildFoul();
                break;
            case PitchOutcome.FieldingOut:
                BuildFieldingOut();
                break;
            case PitchOutcome.DoublePlay:
                BuildDoublePlay();
                break;
            case PitchOutcome.SacrificeFly:
                BuildSacrificeFly();
                break;
                
                
            case PitchOutcome.Error:
                this.BuildError();
                break;
            
                
            case PitchOutcome.Single:
                this.BuildSingle();
                break;
            case PitchOutcome.Double:
                this.BuildDouble();
                break;
            case PitchOutcome.Triple:
                this.BuildTriple();
                break;
            case PitchOutcome.HomeRun:
            // Grand slams use the home run builder too; GetJumbotronAnimationId picks the grand
            // slam animation by whether the bases are loaded, not by this outcome.
            case PitchOutcome.Grandslam:
                this.BuildHomeRun();
                break;
              
                
            case PitchOutcome.Strike:
                // Without a steal attempt an ordinary strike or ball returns null, so the caller
                // gets no play.
                if (!BuildStrike()) { return null; }
                break;
            case PitchOutcome.Ball:
                if (!BuildBall()) { return null; }
                break;
            
            
            case PitchOutcome.TriplePlay:
            case PitchOutcome.WildPitch:
            case PitchOutcome.PassedBall:
            default:
                return null;
        }

        if (play.length == 0)
        {
            Debug.LogWarning("PlayBuilder: Built play with length of 0."); 
        }

        return play;
    }

    private bool BuildBall()
    {
        return TestBuildSteal2b();
    }

    private bool BuildStrike()
    {
        return TestBuildSteal2b();
    }

    /// <summary>
    /// Builds the steal and reports true only when one was requested; Ball and Strike both use the
    /// result to decide whether a play exists.
    /// </summary>
    private bool TestBuildSteal2b()
    {
        if (this.attemptSteal2b)
        {
            BuildSteal2b();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Swing, then a ball that flies without bouncing from the pitch end to a point 20 units out in
    /// 2 s; the play length is fixed at 1 s, shorter than that flight.
    /// </summary>
    private void BuildFoul()
    {
        AddHitActions();

        var ball = GetBallController();
        var trajectory = swingInput == null
            ? GetFoulTrajectoryRandom()
            : GetFoulTrajectory();
        var ballKinematics = new BallTrajectoryAction(ball, trajectory);
        AddFieldAction(ActorId.Ball, 0, ballKinematics.Play);

        length = 1;
    }

    /// <summary>
    /// Picks the kind of out: random without swing input, and always a fly out on a steal attempt.
    /// Contact below gives a 10% wall catch and otherwise a fly out. Contact above gives a ground
    /// out with the bases empty and otherwise an infield line-drive catch. Any other contact gives
    /// a line-drive catch 33% of the time and otherwise a fly out.
    /// </summary>
    private void BuildFieldingOut()
    {
        if (swingInput == null)
        {
            BuildFieldingOutRandom();
            return;
        }

        if (attemptSteal2b)
        {
            BuildFlyOutToOutfield();
            return;
        }

        switch (swingInput.contactPosition)
        {
            case SwingInput.ContactPosition.Below:
                if (UnityEngine.Random.value < 0.1f)
                {
                    BuildHomeRunCatch();
                    break;
                }
                else
                {
                    BuildFlyOutToOutfield();
                    break;
                }
            case SwingInput.ContactPosition.Above:
                if (AreBasesEmpty())
                {
                    BuildGroundOut();
                }
                else
                {
                    BuildLineDriveInfieldCatch();
                }
                break;
            default:
                if (UnityEngine.Random.value < 0.33f)
                {
                    BuildLineDriveInfieldCatch();
                }
                else
                {
                    BuildFlyOutToOutfield();
                }
                break;
        }
    }


    /// <summary>
    /// Random split: 5% wall catch. With the bases empty, roughly a third each of ground out,
    /// line-drive catch and fly out, cut at 0.33 and 0.66. With anyone on base, a fly out.
    /// </summary>
    private void BuildFieldingOutRandom()
    {
        if (UnityEngine.Random.value < 0.05f)
        {
            BuildHomeRunCatch();
        }
        else if (AreBasesEmpty())
        {
            float v = UnityEngine.Random.value;
            if (v < 0.33f)
            {
                BuildGroundOut();
            } 
            else if (v < 0.66f)
            {
                BuildLineDriveInfieldCatch();
            }
            else{
                BuildFlyOutToOutfield();
            }
        }
        else
        {
            BuildFlyOutToOutfield();
        }
    }


    /// <summary>
    /// Pitch without a swing while runner 1 runs to second and is tagged. The scene shows field
    /// time from 0 on a centre-field camera, cuts at scene 1.5 s to the tag with field time jumped
    /// to the tag, then plays the umpire call and message at 2.5 s. Safe or out only moves the tag
    /// moment by 0.25 s either way.
    /// </summary>
    private void BuildSteal2b()
    {
        // Safe exactly when the result puts runner 1 on second; every other outcome is shown as an
        // out.
        bool success = result.runner1 == RunnerOutcome.SecondBase;

        // Idle poses and the pitch come first because the steps below read pitcherWindup, which
        // AddPitchActions sets.
        AddInitialActions();
        AddPitchActions();
        // Replace wind up on batter to just last pitch
        BatterController batterController = GetBatterController(0);
        {
            // The batter plays the fixed Batter_Wind_Up state starting with the pitcher, then
            // returns to idle 0.1 s after the pitch arrives, so no swing is shown.
            var idlePose = BatterController.GetIdlePose(0, batterController.handedness);
            var windUpAnimation = new AvatarAnimationAction(
                batterController.avatar,
                AvatarAnimation.State.Batter_Wind_Up);

            windUpAnimation.startPose = idlePose;
            windUpAnimation.startTime = pitcherWindup.startTime;
            fieldTimeline.Add(ActorId.Batter.ToString(), windUpAnimation.startTime, windUpAnimation.Play);

            var idleAnimation = new AvatarAnimationAction(
                batterController.avatar,
                AvatarAnimation.State.Batter_Idle);
            idleAnimation.startPose = idlePose;
            idleAnimation.startTime = 0.1f;
            AddFieldAction(ActorId.Batter, idleAnimation.startTime, idleAnimation.Play);
        }

        // Replace initial run so that we hit second base
        AddRunBaseActions(1, BatterRunAction.Mode.Run, pitcherWindup.throwTime, GetBaseRunnerStartPosition(1),
                          2, 2, BaseRunEnding.Slide);

        // Catch ball
        var catcherController = GetFielderController(PlayerPosition.Catcher);
        // The run to second above starts at the pitcher's throw time and ends in a slide, which
        // records runner 1's arrival at second for the tag timing below.
        var ball = GetBallController();
        // The catch is at field time 0, when the pitch arrives; the quick throw's release time
        // then starts the ball's flight to second.
        var catcherThrow = new CatchAndThrowAction(catcherController, AvatarAnimation.State.Catcher_Quick_Catch_Throw_To_Second, ball);
        catcherThrow.catchTime = 0;
        AddCatchAndThrowAction(ActorId.Catcher, catcherThrow);

        // Throw ball to second base
        var secondController = GetFielderController(PlayerPosition.SecondBase);
        // One fixed pose for the second baseman beside the bag, shared by his idle, catch and tag
        // so the three line up; transitions are off so he is placed there at time 0.
        var secondPose = new Pose(
            new Vector3(0.33f, 0, 39.18f),
            Quaternion.Euler(0, 135, 0));
        var secondAnimation = new AvatarAnimationAction(
            secondController.avatar,
            AvatarAnimation.State.Infielder_Idle);

        secondAnimation.startPose = secondPose;
        secondAnimation.startTime = 0;
        secondAnimation.enableTransition = false;
        AddFieldAction(ActorId.SecondBase, 0, secondAnimation.Play);

        var secondCatchAndThrow = new CatchAndThrowAction(secondController, AvatarAnimation.State.Catch_And_Hold, ball);
        secondCatchAndThrow.startPose = secondPose;
        // Throw from the catcher's release point to the second baseman's catch point; its t1
        // serves as the flight time.
        BallTrajectory ballTrajectory = BallTrajectory.CreateThrow(catcherThrow.throwPos, secondCatchAndThrow.catchPos);
        BallTrajectoryAction ballAction = new BallTrajectoryAction(ball, ballTrajectory);
        AddFieldAction(PlayBuilder.ActorId.Ball, catcherThrow.throwTime, ballAction.Play);

        // Example: a release at 0.9 s and a flight t1 of 0.6 s put the catch at second at 1.5 s.
        secondCatchAndThrow.catchTime = catcherThrow.throwTime + ballTrajectory.t1;
        AddCatchAndThrowAction(ActorId.SecondBase, secondCatchAndThrow);

        // Second base tags the runner
        var secondTagAction = new AvatarAnimationAction(
            secondController.avatar,
            AvatarAnimation.State.Baseman_Tag_Out_Low);

        secondTagAction.startPose = secondPose;
        // The tag starts as soon as the catch-and-hold ends, so the tag moment moves with the
        // throw's flight time.
        secondTagAction.startTime = secondCatchAndThrow.endTime;
        secondTagAction.enableTransition = false;
        AddFieldAction(ActorId.SecondBase, secondTagAction.startTime, secondTagAction.Play);

        // Camera cuts to second base side of field
        var camSecond = new CameraControllerAction();
        // Opening view: the centre-field camera jumps straight to its aim and field of view,
        // framing the ball and the catcher.
        camSecond.cameraId = CameraTransforms.Id.CenterField1;
        camSecond.jumpToAimTarget = true;
        camSecond.jumpToFovTarget = true;
        camSecond.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget,
            catcherController.cameraControllerTarget
        });

        AddCameraAction(0, camSecond);

        // Whole field timeline to start at catcher throw
        var playSecondTime = new PlayTimelineAction(fieldTimeline);
        // Scene time 0 shows field time 0, the pitch's arrival; 0.5 and the Runner1 track name are
        // passed to SetTracks for this stretch.
        playSecondTime.playTime = 0;
        playSecondTime.SetTracks(0.5f, new string[] {
            ActorId.Runner1.ToString()
        });
        sceneTimeline.Add(kField, 0, playSecondTime.Play, playSecondTime.Update);

        // Camera switches to tag play
        float tagCameraTime = 1.5f;
        // At scene 1.5 s the view cuts to the high home camera on the second baseman, allowed to
        // zoom down to a field of view of 3.
        var camTag = new CameraControllerAction();
        camTag.cameraId = CameraTransforms.Id.HighHome;
        camTag.SetTargets(new CameraControllerTarget[] {
            secondController.cameraControllerTarget
        });
        camTag.minFov = 3.0f;
        AddCameraAction(tagCameraTime, camTag);

        // Play field time
        // Put tagTime adjust on off time
        float tagOffset = 0.5f + (success ? -0.25f : 0.25f);
        float tagTime = secondTagAction.startTime + tagOffset;

        float baseTime = GetRunnerBaseTime(1, 2);
        // Gap between the tag moment and runner 1's recorded arrival at second, passed to
        // SetTracks for the Runner1 track. Example: tag start 2.0 s and safe give a tag moment of
        // 2.25 s; an arrival at 2.5 s gives -0.25 s.
        float fieldTime = tagTime - baseTime;
        var playFieldTime = new PlayTimelineAction(fieldTimeline);
        playFieldTime.playTime = secondTagAction.startTime;
        playFieldTime.SetTracks(fieldTime, new string[] {
            ActorId.Runner1.ToString()
        });
        // From scene 1.5 s, the field timeline plays from the start of the tag.
        sceneTimeline.Add(kField, tagCameraTime, playFieldTime.Play, playFieldTime.Update);

        // Play result effect
        float resultTime = tagCameraTime + 1f;
        string soundId = success ? "umpireSafe" : "umpireOut";
        PlayAudio(resultTime, soundId);
        PlayMessage(resultTime, success);

        this.length = tagCameraTime + 2f;
    }

    /// <summary>
    /// An outfielder waits at the wall, makes a jumping catch at 4 s and throws to a cutoff
    /// infielder. The batter runs through first, and runners on base lead off and stop back on
    /// their bases at the cutoff catch.
    /// </summary>
    private void BuildHomeRunCatch()
    {
        AddHitActions();

        var ball = GetBallController(); 
        var fielderPosition = swingInput == null
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        var fielderActorId = GetActorId(fielderPosition);
        var fielderController = GetFielderController(fielderPosition);
        // The fielder goes to the wall in his own direction from home, jittered by up to 5 degrees
        // either way.
        var fielderAzimuth = GetAzimuth(FielderController.GetIdlePosition(fielderPosition)) + UnityEngine.Random.Range(-5f, 5f);

        var wallPosition = GetWallPosition(fielderAzimuth);
        // The pose faces home from the wall point and is then shifted one unit along its own z
        // axis.
        var fielderEndPose = Pose.PositionLookAt(wallPosition, Vector3.zero);
        fielderEndPose.Translate(0, 0, 1);

        var idleAction = new AvatarAnimationAction(
            fielderController.avatar,
            AvatarAnimation.State.Outfielder_Idle);
        idleAction.startPose = fielderEndPose;
        // He stands at the wall from field time 1 s, ahead of the jump catch.
        AddFieldAction(fielderActorId, 1f, idleAction.Play);

        var outfieldCatchAction = new CatchAndThrowAction(fielderController, AvatarAnimation.State.Idle_Jump_Catch_Throw, ball);
        outfieldCatchAction.startPose = fielderEndPose;
        // The catch is fixed at 4 s; the no-bounce flight below is sized to reach the catch point
        // at exactly that time.
        outfieldCatchAction.catchTime = 4f; 
        AddCatchAndThrowAction(fielderActorId, outfieldCatchAction);
       
        var outfieldBallTrajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            outfieldCatchAction.catchPos,
            outfieldCatchAction.catchTime);
        var outfieldBallAction = new BallTrajectoryAction(ball, outfieldBallTrajectory);
        AddFieldAction(ActorId.Ball, 0, outfieldBallAction.Play);

        var fielderLocation = fielderEndPose.position;

        // FIELDERS RUN DISTRACTION //

        // Which fielder(s) will run towards the fielder?
        PlayerPosition runnerPosition = PlayerPosition.None;

        Pose runnerPose = new Pose();

        // Centre field: the second baseman takes the cutoff at the covering spot by second, and
        // every infielder covers. Otherwise the shortstop (left field) or second baseman (right
        // field) turns at his idle spot to face the catch, and the rest cover.
        if (fielderPosition == PlayerPosition.CenterField)
        {
            // second baseman covers second base
            runnerPosition = PlayerPosition.SecondBase;
            runnerPose = Pose.PositionLookAt(GetCoverBasePosition(2), fielderLocation);
            MoveInfieldersToCoverBases(ActorId.None, fielderLocation);
        }
        else
        {
            // one infielder runs out towards the catch
            // the others cover the bases
            if(fielderPosition == PlayerPosition.LeftField)
            {
                runnerPosition = PlayerPosition.ShortStop;
            }
            else
            {
                runnerPosition = PlayerPosition.SecondBase;
            }

            runnerPose = Pose.PositionLookAt(FielderController.GetIdlePosition(runnerPosition), fielderLocation);

            // The cutoff man turns to face the catch at 0.75 s.
            PlayAvatarAnimation( 0.75f, runnerPosition, AvatarAnimation.State.Infielder_Idle, runnerPose);

            MoveInfieldersToCoverBases(GetActorId(runnerPosition), fielderLocation);
        }

        var runnerActorId = GetActorId(runnerPosition);
        var runnerFielderController = GetFielderController(runnerPosition);

        var catchAndThrowAction = new CatchAndThrowAction(runnerFielderController, AvatarAnimation.State.Catch_And_Hold, ball);
        catchAndThrowAction.startPose = runnerPose; 

        var throwBallTrajectory = BallTrajectory.CreateThrow(outfieldCatchAction.throwPos, catchAndThrowAction.catchPos);
        // Cutoff catch time is the outfielder's release plus the throw's flight time; it must be
        // known here because the runners are timed to be back on their bases at that moment.
        catchAndThrowAction.catchTime = outfieldCatchAction.throwTime + throwBallTrajectory.t1;

        AdvanceRunnersAndTag(catchAndThrowAction.catchTime);

        AddFieldAction(PlayBuilder.ActorId.Ball, outfieldBallAction.startTime, new Timeline.PlayDelegate(outfieldBallAction.Play));
        // This overload also schedules the outfielder's throw to start at his release time.
        AddCatchAndThrowAction(fielderActorId, outfieldCatchAction, throwBallTrajectory); 
        AddCatchAction(runnerActorId, catchAndThrowAction);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 5f;
        // At scene 1 s the high home camera follows the ball down to a field of view of 5, and
        // field time is set to 1 s to match.
        AddCameraAction(1f, camChange);

        PlayFieldAction(1.0f, 1.0f);

        // The play ends 1 s after the cutoff catch.
        length = catchAndThrowAction.catchTime + 1f;
    }

    /// <summary>
    /// With Outcomesv3 off, always a standing catch. With it on, 20% take the short branch (about
    /// two thirds step-back and one third standing), and 80% get a running catch.
    /// </summary>
    private void BuildFlyOutToOutfield()
    {
        if (!ExperimentLogic.Outcomesv3)
        {
            BuildStandingOutfieldCatch();
        }
        else if (RandomHelper.Roll(0.2f))
        {
            if (RandomHelper.Roll(0.66f))
            {
                BuildStepBackOutfieldCatch();
            }
            else
            {
                BuildStandingOutfieldCatch();
            }
        }
        else
        {
            BuildRunningOutfieldCatch(HitToLeftField);
        }
    }

    /// <summary>
    /// Running catch: the outfielder chosen by swing timing or at random starts near his idle spot,
    /// jittered up to 10 units in x and z, and plays a random running catch 2 s after the
    /// animation's own catch event, then keeps running. Half the time a second outfielder runs in
    /// as backup.
    /// </summary>
    private void BuildRunningOutfieldCatch(bool hitLeft)
    {
        AddHitActions();

        var ball = GetBallController();

        var fielderType = swingInput == null
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        var fielderPosition = FielderController.GetIdlePose(fielderType).position;

        // randomize position
        fielderPosition.x += UnityEngine.Random.Range(-10f, 10f);
        fielderPosition.z += UnityEngine.Random.Range(-10f, 10f);

        AvatarAnimation.State catchState;
        Vector3 direction;

        ChooseOutfieldCatch(fielderPosition, out catchState, out direction);

        var fielderCatchAction = FielderCatch(fielderType, fielderPosition, catchState, direction, 2f, false);

        // Continue-running target at the catch start position, facing the chosen direction.
        Pose fielderContinueRunPose = Pose.PositionForward(fielderCatchAction.startPose.position, direction.normalized);

        // The run aims to reach that pose at the catch time and carry on running.
        var runnerRunAction = new FielderRunAction(
            GetFielderController(fielderType), fielderCatchAction.catchTime, fielderContinueRunPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(GetActorId(fielderType), 0f, runnerRunAction);

        // Randomly run to a new position 
        bool doCutoff = RandomHelper.Roll(0.5f);
        // The backup is centre field, or left or right at random when centre field makes the
        // catch. He heads for a point 9 units short of the catcher's start, on his own side,
        // arriving 1 s before the catch and slowing there.
        if (doCutoff)
        {
            float cutOffDistance = 9f;
            float cutOffTime = fielderCatchAction.catchTime - 1f;
            PlayerPosition backupPosition = PlayerPosition.CenterField;
            if (fielderType == backupPosition)
            {
                backupPosition = RandomHelper.PickRandom(PlayerPosition.LeftField, PlayerPosition.RightField);
            }

            Vector3 cutoffDirection = fielderContinueRunPose.position - FielderController.GetIdlePose(backupPosition).position;
            cutoffDirection.y = 0f;
            // Example: if the catcher's start is 30 units from the backup's idle spot, the backup
            // ends 21 units from his idle spot, 9 units short of the catcher.
            Pose backupPose = Pose.PositionForward(fielderContinueRunPose.position - (cutoffDirection.normalized * cutOffDistance), cutoffDirection);
            var runnerCutoffAction = new FielderRunAction(
                GetFielderController(backupPosition), cutOffTime, backupPose,
                1.0f, 0f, FielderRunAction.TargetMode.SlowAtDestination);
            AddFielderRunAction(GetActorId(backupPosition), 0f, runnerCutoffAction);
        }

        AddBatterCamTransition();

        // At scene 0.75 s the high home camera follows the ball; at 1.75 s the view aims at the
        // fielder with a field of view of 10, allowed down to 5.
        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 15f;
        AddCameraAction(0.75f, camChange);

        var fielderCam = new CameraControllerAction();
        fielderCam.SetTargets(new CameraControllerTarget[] {
            GetFielderController(fielderType).cameraControllerTarget
        });
        fielderCam.startFov = 10f;
        fielderCam.maxFov = 10f;
        fielderCam.minFov = 5f;
        fielderCam.jumpToAimTarget = true;
        fielderCam.jumpToFovTarget = false;
        fielderCam.SetSmoothTime(0.5f);
        AddCameraAction(1.75f, fielderCam);

        // No field-playback jump is added here, so the field clock keeps running from the start
        // set in Build; the play ends 0.5 s after the catch.
        length = fielderCatchAction.catchTime + 0.5f;
    }

    /// <summary>
    /// Picks one of three running catches and the facing it needs. The back catch faces away from
    /// home, the left catch faces home, and the dive faces a random base from 0 to 3; Random.Range
    /// with int bounds excludes 4, and 0 is home. The default branch only gives the out parameters
    /// a value.
    /// </summary>
    private void ChooseOutfieldCatch(Vector3 catchPosition, out AvatarAnimation.State catchState, out Vector3 direction)
    {
        var desiredCatches = new[]
            {
                AvatarAnimation.State.Run_Catch_High_Back,
                AvatarAnimation.State.Run_Catch_High_Left,
                AvatarAnimation.State.Run_Dive_Catch_Throw,
            };

        catchState = RandomHelper.PickRandom(desiredCatches);
        switch (catchState)
        {
        case AvatarAnimation.State.Run_Catch_High_Back:
                direction = (catchPosition - GetBasePosition(0)).normalized;
                break;
        case AvatarAnimation.State.Run_Catch_High_Left:
                direction = (GetBasePosition(0) - catchPosition).normalized;
                break;
        case AvatarAnimation.State.Run_Dive_Catch_Throw:
                direction = (GetBasePosition(UnityEngine.Random.Range(0, 4)) - catchPosition).normalized;
                break;
        default:
            Debug.LogError("Unhandled outfield catch animation case.");
            direction = Vector3.zero;
            break;
        }
    }

    /// <summary>
    /// Same choice as ChooseOutfieldCatch, using the matching miss animations.
    /// </summary>
    private void ChooseOutfieldMiss(Vector3 catchPosition, out AvatarAnimation.State catchState, out Vector3 direction)
    {
        var desiredCatches = new[]
            {
                AvatarAnimation.State.Run_Miss_High_Back,
                AvatarAnimation.State.Run_Miss_High_Left,
                AvatarAnimation.State.Run_Dive_Miss,
            };

        catchState = RandomHelper.PickRandom(desiredCatches);
        switch (catchState)
        {
        case AvatarAnimation.State.Run_Miss_High_Back:
                direction = (catchPosition - GetBasePosition(0)).normalized;
                break;
        case AvatarAnimation.State.Run_Miss_High_Left:
                direction = (GetBasePosition(0) - catchPosition).normalized;
                break;
        case AvatarAnimation.State.Run_Dive_Miss:
                direction = (GetBasePosition(UnityEngine.Random.Range(0, 4)) - catchPosition).normalized;
                break;
        default:
            Debug.LogError("Unhandled outfield missed catch animation case.");
            direction = Vector3.zero;
            break;
        }
    }

    /// <summary>
    /// Running miss for doubles and triples, with the same setup as the running catch. The ball
    /// passes the fielder at the miss moment and he keeps running. The jumbotron shows 0.5 s after
    /// the miss, and its animation's duration sets the play length.
    /// </summary>
    private void BuildRunningOutfieldMiss(bool hitLeft)
    {
        AddHitActions();

        var ball = GetBallController();

        var fielderType = swingInput == null 
            ? GetRandomOutfielder() 
            : GetOutfielderFromSwingInput();
        var fielderPosition = FielderController.GetIdlePose(fielderType).position;

        // randomize position
        fielderPosition.x += UnityEngine.Random.Range(-10f, 10f);
        fielderPosition.z += UnityEngine.Random.Range(-10f, 10f);

        AvatarAnimation.State catchState;
        Vector3 direction;

        ChooseOutfieldMiss(fielderPosition, out catchState, out direction);

        float missTime;
        var missedBallPosition = FielderMissedCatch(fielderType, fielderPosition, catchState, direction,
                         2f, false, out missTime);
        // Continue-running target at the fielder's start position, facing the chosen direction.
        var fielderContinueRunPose = Pose.PositionForward(missedBallPosition, direction.normalized);

        var runnerRunAction = new FielderRunAction(
            GetFielderController(fielderType), missTime, fielderContinueRunPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(GetActorId(fielderType), 0f, runnerRunAction);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 15f;
        AddCameraAction(0.75f, camChange);

        var fielderCam = new CameraControllerAction();
        fielderCam.SetTargets(new CameraControllerTarget[] {
            GetFielderController(fielderType).cameraControllerTarget
        });
        fielderCam.startFov = 10f;
        fielderCam.maxFov = 10f;
        fielderCam.minFov = 5f;
        fielderCam.jumpToAimTarget = true;
        fielderCam.jumpToFovTarget = false;
        fielderCam.SetSmoothTime(0.5f);
        AddCameraAction(1.75f, fielderCam);

        length = ShowJumbotron(missTime + 0.5f);
    }

    /// <summary>
    /// The outfielder, jittered up to 10 units from his idle spot and facing home, makes a
    /// step-back catch 2 s after the animation's catch event. He throws toward home plate at his
    /// release time and then keeps running.
    /// </summary>
    private void BuildStepBackOutfieldCatch()
    {
        AddHitActions();

        var ball = GetBallController();

        var fielderType = swingInput == null
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        var fielderPosition = FielderController.GetIdlePose(fielderType).position;
        fielderPosition.x += UnityEngine.Random.Range(-10f, 10f);
        fielderPosition.z += UnityEngine.Random.Range(-10f, 10f);
        Vector3 direction = (GetBasePosition(0) - fielderPosition).normalized;

        var catchState = AvatarAnimation.State.Step_Back_Catch_Throw;
        var fielderCatchAction = FielderCatch(fielderType, fielderPosition, catchState, direction,
                     2f, false);

        var fielderBallTrajectory = BallTrajectory.CreateThrow(fielderCatchAction.throwPos, GetBasePosition(0),
                                                        2f);
        var fielderBallAction = new BallTrajectoryAction(ball, fielderBallTrajectory);
        AddFieldAction(ActorId.Ball, fielderCatchAction.throwTime, fielderBallAction.Play);
        // continues running!
        Pose continueRunPose = Pose.PositionForward(fielderCatchAction.startPose.position, direction.normalized);

        var continueRunAction = new FielderRunAction(
            GetFielderController(fielderType), fielderCatchAction.catchTime, continueRunPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(GetActorId(fielderType), 0f, continueRunAction);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
         
        // At scene 0.75 s the ball camera eases its field of view from 13 toward 8 with 0.5 s
        // smoothing instead of jumping; at 2 s it turns to the fielder.
        camChange.startFov = 13;
        camChange.maxFov = 13;
        camChange.minFov = 8;
        camChange.jumpToFovTarget = false;
        camChange.SetSmoothTime(0.5f);
        AddCameraAction(0.75f, camChange);

        var fielderCam = new CameraControllerAction();
        fielderCam.SetTargets(new CameraControllerTarget[] {
            GetFielderController(fielderType).cameraControllerTarget
        });
        fielderCam.startFov = 10f;
        fielderCam.maxFov = 10f;
        fielderCam.minFov = 5f;
        fielderCam.jumpToAimTarget = true;
        fielderCam.jumpToFovTarget = false;
        fielderCam.SetSmoothTime(0.5f);
        AddCameraAction(2f, fielderCam);

        length = fielderCatchAction.catchTime + 0.5f;
    }

    /// <summary>
    /// Pop-fly error: the outfielder stays at his idle spot facing home and plays one of two miss
    /// animations 1 s after the miss event's own time. The ball reaches the miss point then, and
    /// the play ends 1 s later.
    /// </summary>
    private void BuildFlyError()
    {
        var missStates = new[]
            {
                AvatarAnimation.State.Miss_Pop_Fly_1,
                AvatarAnimation.State.Miss_Pop_Fly_3
            };

        AddHitActions();

        var ball = GetBallController();

        var fielderType = swingInput == null 
            ? GetRandomOutfielder() 
            : GetOutfielderFromSwingInput();
        var fielderPosition = FielderController.GetIdlePose(fielderType).position;
        Vector3 direction = (GetBasePosition(0) - fielderPosition).normalized;

        var catchState = RandomHelper.PickRandom(missStates);

        float catchTime;

        FielderMissedCatch(fielderType, fielderPosition, catchState, direction,
                                            1f, false, out catchTime);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 15f;
        AddCameraAction(0.75f, camChange);

        var fielderCam = new CameraControllerAction();
        fielderCam.SetTargets(new CameraControllerTarget[] {
            GetFielderController(fielderType).cameraControllerTarget
        });
        fielderCam.startFov = 10f;
        fielderCam.maxFov = 10f;
        fielderCam.minFov = 5f;
        fielderCam.jumpToAimTarget = true;
        fielderCam.jumpToFovTarget = false;
        fielderCam.SetSmoothTime(0.5f);
        AddCameraAction(1.75f, fielderCam);

        length = catchTime + 1f;
    }

    /// <summary>
    /// The outfielder catches a pop fly standing at his idle pose and throws to a cutoff infielder.
    /// The other infielders cover bases, the batter runs through first, and runners on base lead
    /// off and return for the cutoff catch.
    /// </summary>
    private void BuildStandingOutfieldCatch()
    {
        AddHitActions();

        BallController ball = GetBallController();
        PlayerPosition fielder = (swingInput == null)
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        ActorId fielderActorId = GetActorId(fielder);
        FielderController fielderController = GetFielderController(fielder);

        CatchAndThrowAction outfieldCatch = new CatchAndThrowAction(fielderController, AvatarAnimation.State.Pop_Fly_Catch_Throw, ball);
        outfieldCatch.startPose = FielderController.GetIdlePose(fielder);
        // Catch time is drawn from 0.25 s past the animation's own catch time up to 3 s. Example:
        // an event at 1.2 s gives a catch between 1.45 s and 3 s.
        outfieldCatch.catchTime = UnityEngine.Random.Range(0.25f + outfieldCatch.catchTime, 3f);

        // The catch point is dropped to the ground so the cutoff and covering infielders face it
        // level.
        Vector3 catchLocation = Flatten(outfieldCatch.catchPos);

        PlayerPosition cutoff = PlayerPosition.None;
        Pose cutoffPose = new Pose();
        // Same cutoff choice as BuildHomeRunCatch: second baseman at second for centre field,
        // shortstop for left field, second baseman for right field.
        if (fielder == PlayerPosition.CenterField)
        {
            cutoff = PlayerPosition.SecondBase;
            cutoffPose = Pose.PositionLookAt(GetCoverBasePosition(2), catchLocation);
            MoveInfieldersToCoverBases(PlayBuilder.ActorId.None, catchLocation);
        }
        else
        {
            if (fielder == PlayerPosition.LeftField)
            {
                cutoff = PlayerPosition.ShortStop;
            }
            else
            {
                cutoff = PlayerPosition.SecondBase;
            }

            cutoffPose = Pose.PositionLookAt(FielderController.GetIdlePosition(cutoff), catchLocation);
            PlayAvatarAnimation(0.75f, cutoff, AvatarAnimation.State.Infielder_Idle, cutoffPose);
            MoveInfieldersToCoverBases(GetActorId(cutoff), catchLocation);
        }

        ActorId cutoffFielderActorId = GetActorId(cutoff);
        FielderController cutoffFielderController = GetFielderController(cutoff);

        CatchAndThrowAction cutoffCatch = new CatchAndThrowAction(cutoffFielderController, AvatarAnimation.State.Catch_And_Hold, ball);
        cutoffCatch.startPose = cutoffPose;

        // The flight from the pitch end reaches the glove exactly at the drawn catch time.
        BallTrajectory pitchBallTrajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), outfieldCatch.catchPos, outfieldCatch.catchTime);
        BallTrajectoryAction outfieldBallAction = new BallTrajectoryAction(ball, pitchBallTrajectory);
        BallTrajectory throwBallTrajectory = BallTrajectory.CreateThrow(outfieldCatch.throwPos, cutoffCatch.catchPos);
        // The cutoff catch time is the outfielder's release plus the throw's flight time, and it
        // must be set before AdvanceRunnersAndTag, which times the runners' return to it.
        cutoffCatch.catchTime = outfieldCatch.throwTime + throwBallTrajectory.t1;

        AdvanceRunnersAndTag(cutoffCatch.catchTime);

        AddFieldAction(PlayBuilder.ActorId.Ball, outfieldBallAction.startTime, outfieldBallAction.Play);
        AddCatchAndThrowAction(fielderActorId, outfieldCatch, throwBallTrajectory);
        AddCatchAction(cutoffFielderActorId, cutoffCatch);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        // At scene 0.75 s, field time is set to 0.75 s, which keeps both clocks equal.
        PlayFieldAction(0.75f, 0.75f);

        length = cutoffCatch.catchTime + 1f;
    }

    /// <summary>
    /// Returns the listed position whose idle spot is nearest the point by squared distance; the
    /// first listed wins ties, and an empty list gives None.
    /// </summary>
    private PlayerPosition FindClosestIdlePlayer(Vector3 position, params PlayerPosition[] positions)
    {
        float minDist = float.MaxValue;
        PlayerPosition result = PlayerPosition.None;
        foreach (var pos in positions)
        {
            float d = (position - FielderController.GetIdlePosition(pos)).sqrMagnitude;
            if (d < minDist)
            {
                result = pos;
                minDist = d;
            }
        }

        return result;
    }

    /// <summary>
    /// Schedules an animation for a fielder on his own track, starting at the given pose and time.
    /// </summary>
    private void PlayAvatarAnimation(float time, PlayerPosition playerPosition, AvatarAnimation.State state, Pose pose)
    {
        var animationAction = new AvatarAnimationAction(
            GetFielderController(playerPosition).avatar,
            state);
        animationAction.startPose = pose;
        animationAction.startTime = time;
        
        AddFieldAction(GetActorId(playerPosition), time, animationAction.Play);
    }

    /// <summary>
    /// Returns a copy with y set to 0.
    /// </summary>
    Vector3 Flatten(Vector3 v)
    {
        var r = v;
        r.y = 0;
        return r;
    }

    /// <summary>
    /// Ground ball to the shortstop, who flips to second, who throws to first. The first catch is
    /// at 1 s, and each later catch is the previous release plus that throw's flight time. Every
    /// runner present advances one base, and the batter runs through first.
    /// </summary>
    private void BuildDoublePlay()
    {
        AddHitActions();

        var ball = GetBallController();
        var shortStopController = GetFielderController(PlayerPosition.ShortStop);
        var secondController = GetFielderController(PlayerPosition.SecondBase);
        var firstController = GetFielderController(PlayerPosition.FirstBase);
        var batterController = GetBatterController(PlayBuilder.ActorId.Batter);

        var shortStopCatchAndThrow = new CatchAndThrowAction(
            shortStopController,
            AvatarAnimation.State.Catch_Underhand,
            ball);
        shortStopCatchAndThrow.startPose = FielderController.GetIdlePose(PlayerPosition.ShortStop);
        // The shortstop catches at field time 1 s; the grounder below bounces so it reaches his
        // glove then.
        shortStopCatchAndThrow.catchTime = 1;
            
        // The second baseman catches at the covering spot by second, facing the origin, and the
        // first baseman catches at his spot, facing the second baseman's release point. Both catch
        // times start at 0 and are set once the flight times are known.
        var secondCatchAndThrow = CatchAtBase(
            ActorId.SecondBase, 0, 2,
            AvatarAnimation.State.Catch_Overhand_Light,
            Vector3.zero);

        var firstCatchAndThrow = CatchAtBase(
            ActorId.FirstBase, 0, 1,
            AvatarAnimation.State.Catch_And_Hold,
            secondCatchAndThrow.throwPos);

        // With the shortstop making the play, the second baseman and the others cover their bases.
        MoveInfieldersToCoverBases(PlayBuilder.ActorId.Shortstop, shortStopCatchAndThrow.catchPos);

        var hitGrounderToCatch = HitGrounderToCatch(shortStopCatchAndThrow);
        // The throw to second uses a speed of 20 in CreateThrowWithSpeed; the relay to first uses
        // the plain throw.
        var throwToSecond = ThrowBetween(shortStopCatchAndThrow, secondCatchAndThrow, 20);
        var throwToFirst = ThrowBetween(secondCatchAndThrow, firstCatchAndThrow);

        // Example: a shortstop release at 1.6 s and a 0.5 s flight give a catch at second at 2.1
        // s; the relay then starts from the second baseman's release.
        secondCatchAndThrow.catchTime = shortStopCatchAndThrow.throwTime + throwToSecond.ballTrajectory.t1;
        firstCatchAndThrow.catchTime = secondCatchAndThrow.throwTime + throwToFirst.ballTrajectory.t1;

        // Each runner present, batter included, goes exactly one base. Begin and end base are both
        // i + 1, so no turns are taken. The batter runs through first and the others stop.
        for (int i = 0; i < 4; ++i)
        {
            if (GetRunnerOutcome(i) == RunnerOutcome.None)
            {
                continue;
            }

            var startPosition = GetBaseRunnerStartPosition(i);
            var startTime = GetBaseRunnerStartTime(i);
            var ending = BaseRunEnding.Stop;

            if (i == 0)
            {
                ending = BaseRunEnding.RunPast;
            }

            AddRunBaseActions(i, BatterRunAction.Mode.Run, startTime, startPosition, i + 1, i + 1, ending);
        }

        AddCatchAndThrowAction(ActorId.Shortstop, shortStopCatchAndThrow);
        AddCatchAndThrowAction(ActorId.SecondBase, secondCatchAndThrow);
        AddCatchAndThrowAction(ActorId.FirstBase, firstCatchAndThrow);

        AddFieldAction(ActorId.Ball, 0, hitGrounderToCatch.Play);
        AddFieldAction(ActorId.Ball, shortStopCatchAndThrow.throwTime, throwToSecond.Play);
        AddFieldAction(ActorId.Ball, secondCatchAndThrow.throwTime, throwToFirst.Play);

        AddBatterCamTransition();

        // The shortstop camera starts 0.5 s before his catch, aiming at the ball and sizing the
        // frame around the shortstop and second baseman.
        float startShortStopTime = shortStopCatchAndThrow.catchTime - 0.5f;
        var camShortStop = new CameraControllerAction();
        camShortStop.cameraId = CameraTransforms.Id.HighHome;
        camShortStop.SetAimTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camShortStop.SetFovTargets(new CameraControllerTarget[] {
            shortStopController.cameraControllerTarget,
            secondController.cameraControllerTarget,
        });

        AddCameraAction(startShortStopTime, camShortStop);

        // Crowd sound starts at the catch at second.
        PlayAudio(secondCatchAndThrow.catchTime, "interactiveCrowdDoublePlay");

        // start field timeline
        var playFieldTime = new PlayTimelineAction(fieldTimeline);
        // half second buffer
        playFieldTime.playTime = startShortStopTime;
        // Field time is set equal to scene time here, and 0.75 with the batter and runner 1 track
        // names is passed to SetTracks.
        playFieldTime.SetTracks(0.75f, new string[] {
            ActorId.Batter.ToString(),
            ActorId.Runner1.ToString()
        });
        sceneTimeline.Add(kField, startShortStopTime, playFieldTime.Play, playFieldTime.Update);

        // 0.5 s after the second baseman's release, the camera moves toward first without jumps,
        // framing the first baseman and the batter.
        var f = secondCatchAndThrow.throwTime + 0.5f;
        var camToFirst = new CameraControllerAction();
        camToFirst.SetAimTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camToFirst.SetFovTargets(new CameraControllerTarget[] {
            firstController.cameraControllerTarget,
            batterController.cameraControllerTarget,
        });
        camToFirst.jumpToAimTarget = false;
        camToFirst.jumpToFovTarget = false;
        AddCameraAction(f, camToFirst);

        length = firstCatchAndThrow.catchTime + 1f;
    }

    /// <summary>
    /// A deep fly is caught 3 to 5 s after the hit by the nearest outfielder, who throws to the
    /// base the lead runner is heading for. Runners on base tag up at the catch and go one base,
    /// and the lead runner slides, or runs past home when scoring from third. The scene then
    /// replays the tag-up from a runner camera and jumps back one second before the play at the
    /// base.
    /// </summary>
    private void BuildSacrificeFly()
    {
        AddHitActions();
        
        // A point 100 units out, within 35 degrees of straight away.
        var possibleCatch = GetDeepOutfieldCatchPosition();
        var catchAnimation = AvatarAnimation.State.Pop_Fly_Catch_Throw;
        var catchDuration = 0.5f;
        var catchTime = UnityEngine.Random.Range(3f, 5f);

        var fielder = GetClosestOutfielderForCatch(possibleCatch);
        var runner = GetLeadRunner();
        // Base the lead runner heads to: the lead actor minus Batter plus 1. Example: Runner2 (12)
        // gives 12 - 10 + 1 = 3, third base, covered by the third baseman. With the bases empty
        // the batter is the lead and the throw goes to first.
        var runnerIndex = (int)runner - (int)ActorId.Batter + 1;

        // The fielder is an outfielder, so the first, second and third basemen and the catcher all
        // move to cover.
        MoveInfieldersToCoverBases(fielder, possibleCatch);

        var runnerIdleActor = GetInfielderCoveringBase(runnerIndex);

        // The catch pose sits at the catch point, facing the target base.
        var catchThrow = CatchThrow(fielder, catchTime, possibleCatch, catchAnimation,
            GetBasePosition(runnerIndex));
        // The outfielder's run goes from his idle spot to the catch action's start position by
        // that action's start time; it is added to the timeline at 0.5 s.
        var run = RunTo(fielder, catchDuration,
            FielderController.GetIdlePose(GetPlayerPosition(fielder)).position,
            catchThrow.startTime, catchThrow.startPose.position);
        // Only runners on base (i from 1) tag up; the batter gets no run in this play.
        for (int i = 1; i < 4; ++i)
        {
            var outcome = GetRunnerOutcome(i);
            if (outcome == RunnerOutcome.None)
            {
                continue;
            }

            var actorId = (ActorId)((int) ActorId.Runner1 + i - 1);
            var actor = GetBatterController(i);
            // Runner i stands on base i facing base i + 1 and holds that stance from 0.25 s before
            // the catch.
            Pose actorPose = Pose.PositionLookAt(GetBasePosition(i), GetBasePosition(i + 1));
            var leadOffAnimation = new AvatarAnimationAction(actor.avatar,
                AvatarAnimation.State.Batter_Idle_OnBase);
            leadOffAnimation.startPose = actorPose;
            leadOffAnimation.enableTransition = false;
            AddFieldAction(actorId, catchTime - 0.25f, leadOffAnimation.Play);

            BaseRunEnding ending;
            // The lead runner slides into the target base, except from third, where he runs past
            // home; trailing runners stop on their next base.
            if (actorId == runner)
            {
                if (runner == ActorId.Runner3)
                {
                    ending = BaseRunEnding.RunPast;
                }
                else
                {
                    ending = BaseRunEnding.Slide;
                }
            }
            else
            {
                ending = BaseRunEnding.Stop;
            }
            // The runs start at the catch time, which is the tag-up. Begin and end base are both i
            // + 1, so each runner goes one base.
            AddRunBaseActions(i, BatterRunAction.Mode.Run, catchTime, actorPose.position, i + 1, i + 1,
                ending);
        }

        // The infielder covering the target base catches there, facing the outfielder's release
        // point; his catch time is set once the flight time is known.
        var runnerCatch = CatchAtBase(runnerIdleActor, 0, runnerIndex,
            AvatarAnimation.State.Catch_Overhand_Light, catchThrow.throwPos);

        var toHit = HitToCatch(catchThrow);
        var throwCatch = ThrowBetween(catchThrow, runnerCatch);

        runnerCatch.catchTime = catchThrow.throwTime + throwCatch.ballTrajectory.t1;

        AddCatchAndThrowAction(fielder, catchThrow);
        AddFielderRunAction(fielder, catchDuration, run);
        AddCatchAndThrowAction(runnerIdleActor, runnerCatch);
        AddFieldAction(PlayBuilder.ActorId.Ball, 0, toHit.Play);
        AddFieldAction(PlayBuilder.ActorId.Ball, catchThrow.throwTime, throwCatch.Play);

        AddBatterCamTransition();

        var camCatch = new CameraControllerAction();
        camCatch.cameraId = CameraTransforms.Id.HighHome;
        camCatch.SetTargets(new CameraControllerTarget[] {
            GetBallController().cameraControllerTarget,
            GetFielderController(fielder).cameraControllerTarget,
        });
        // At scene 1.5 s the high home camera frames the ball and the outfielder, and field time
        // is set to 1.5 s.
        AddCameraAction(1.5f, camCatch);

        PlayFieldAction(1.5f, 1.5f);

        var camRun = new CameraControllerAction();
        // The runner camera is one of two ids, chosen by whether the lead runner is past Runner1,
        // and starts 0.5 s after the catch. At that scene time the field rewinds to 0.125 s before
        // the catch, replaying the tag-up. Example: a catch at 4 s gives scene 4.5 s showing field
        // 3.875 s.
        camRun.cameraId = (CameraTransforms.Id)(runner > ActorId.Runner1 ? 10 : 11);
        camRun.SetTargets(new CameraControllerTarget[] {
            GetBatterController(runner).cameraControllerTarget
        });
        AddCameraAction(catchTime + 0.5f, camRun);

        PlayFieldAction(catchTime + 0.5f, catchTime - 0.125f);

        var camBack = new CameraControllerAction();
        camBack.cameraId = CameraTransforms.Id.HighHome;
        camBack.SetTargets(new CameraControllerTarget[] {
            GetBatterController(runner).cameraControllerTarget,
            GetBallController().cameraControllerTarget,
            GetFielderController(runnerIdleActor).cameraControllerTarget,
        });
        // One second before the catch at the base, both camera and field jump to that field
        // moment, which puts field time back level with scene time after the rewind. SetTracks
        // gets 1.0 and the ball, covering baseman and outfielder tracks.
        PlayTimelineAction runTimeline = new PlayTimelineAction(fieldTimeline);
        runTimeline.playTime = runnerCatch.catchTime - 1f;
        runTimeline.SetTracks(1.0f, new string[] {
            Enum.GetName(typeof(ActorId), ActorId.Ball),
            Enum.GetName(typeof(ActorId), runnerIdleActor),
            Enum.GetName(typeof(ActorId), fielder)
        });
        AddCameraAction(runnerCatch.catchTime - 1f, camBack);
        sceneTimeline.Add(kField, runnerCatch.catchTime - 1f, runTimeline.Play, runTimeline.Update);

        length = runnerCatch.catchTime + 1f;
    }

    /// <summary>
    /// Sends the first baseman, third baseman and catcher to their own bases unless one of them is
    /// the fielder making the play. The second baseman goes to second unless he is that fielder, in
    /// which case the shortstop goes. The pitcher never moves. ActorId.None makes all four move,
    /// and each faces the catch point by 1 s.
    /// </summary>
    void MoveInfieldersToCoverBases(ActorId fielder, Vector3 catchPosition)
    {
        if (fielder != ActorId.FirstBase)
        {
            CoverBase(ActorId.FirstBase, 1, catchPosition);
        }
        if (fielder == ActorId.SecondBase)
        {
            CoverBase(ActorId.Shortstop, 2, catchPosition);
        }
        else
        {
            CoverBase(ActorId.SecondBase, 2, catchPosition);
        }
        if (fielder != ActorId.ThirdBase)
        {
            CoverBase(ActorId.ThirdBase, 3, catchPosition);
        }
        if (fielder != ActorId.Catcher)
        {
            CoverBase(ActorId.Catcher, 4, catchPosition);
        }
    }

    /// <summary>
    /// Point halfway between the catch point and the base the lead runner heads for, using the same
    /// base arithmetic as BuildSacrificeFly.
    /// </summary>
    Vector3 GetCutoffPosition(Vector3 catchPos)
    {
        int runner = (int)GetLeadRunner() - (int)ActorId.Batter;
        int runnerIndex = runner + 1;
        Vector3 basePos = GetBasePosition(runnerIndex);
        Vector3 cutoffPos = Vector3.Lerp(basePos, catchPos, 0.5f);
        return cutoffPos;
    }

    /// <summary>
    /// A run from the idle spot to the covering spot, aimed to arrive at 1 s and added at 0, then
    /// the player's idle state at the covering pose facing the catch point from 1 s.
    /// </summary>
    void CoverBase(ActorId actorId, int baseNum, Vector3 catchPosition)
    {
        PlayerPosition playerPosition = GetPlayerPosition(actorId);
        FielderController controller = GetFielderController(actorId);

        Pose idlePose = FielderController.GetIdlePose(playerPosition);
        Pose coverPose = Pose.PositionLookAt(GetCoverBasePosition(baseNum), catchPosition);
        var run = RunTo(actorId, 0.0f, idlePose.position, 1.0f, coverPose.position);

        var coverAnim = new AvatarAnimationAction(controller.avatar, controller.GetIdleState());
        coverAnim.startPose = coverPose;

        AddFielderRunAction(actorId, 0.0f, run);
        AddFieldAction(actorId, 1f, coverAnim.Play);
    }

    /// <summary>
    /// Catch action whose pose at the catch time is placed at the catch point, facing the throw
    /// target; the caller adds it to the timeline.
    /// </summary>
    private CatchAndThrowAction CatchThrow(ActorId actor, float catchTime, Vector3 catchPosition,
                                           AvatarAnimation.State catchAnimation, Vector3 throwTargetPosition)
    {
        var fielder = GetFielderController(actor);

        CatchAndThrowAction catchThrow = new CatchAndThrowAction(fielder, catchAnimation, GetBallController());
        catchThrow.catchTime = catchTime;

        catchThrow.SetPoseAtTime(catchTime, Pose.PositionLookAt(catchPosition, throwTargetPosition));

        return catchThrow;
    }

    /// <summary>
    /// Catch action at a base's covering spot, offset from the base by -0.5 in x and +1 in z,
    /// facing the source. Callers usually set catchTime again once the throw's flight time is
    /// known.
    /// </summary>
    private CatchAndThrowAction CatchAtBase(ActorId actor, float catchTime, int baseNum,
                                            AvatarAnimation.State animation, Vector3 sourcePosition)
    {
        var fielder = GetFielderController(actor);
        Pose catchPose = Pose.PositionLookAt(GetCoverBasePosition(baseNum), sourcePosition);
        
        var action = new CatchAndThrowAction(fielder, animation, GetBallController());
        
        action.catchTime = catchTime;
        action.SetPoseAtTime(catchTime, catchPose);

        return action;
    }

    /// <summary>
    /// Run action that ends at targetPosition at targetTime, keeping the heading from start to
    /// target, and then keeps running; the caller's AddFielderRunAction time decides when it is
    /// scheduled.
    /// </summary>
    private FielderRunAction RunTo(ActorId actor, float startTime, Vector3 startPosition, float targetTime, Vector3 targetPosition)
    {
        var fielder = GetFielderController(actor); 
        Pose runPose = Pose.PositionLookAt(startPosition, targetPosition);
        Pose targetPose = new Pose(targetPosition, runPose.rotation);
        var action = new FielderRunAction(fielder, targetTime, targetPose, 1,
                                          0, FielderRunAction.TargetMode.ContinueRunning);
        return action;
    }

    /// <summary>
    /// No-bounce flight from the pitch end that reaches the catch point at the catch time, so the
    /// catch time must be set before this is called.
    /// </summary>
    private BallTrajectoryAction HitToCatch(CatchAndThrowAction catchAction)
    {
        var trajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            catchAction.catchPos,
            catchAction.catchTime);
        var ballKinematics = new BallTrajectoryAction(GetBallController(), trajectory);
        return ballKinematics;
    }

    /// <summary>
    /// Same as HitToCatch but with a bouncing trajectory.
    /// </summary>
    private BallTrajectoryAction HitGrounderToCatch(CatchAndThrowAction catchAction)
    {
        var trajectory = BallTrajectory.CreateBounce(
            GetPitchEndPosition(),
            catchAction.catchPos,
            catchAction.catchTime);
        var ballKinematics = new BallTrajectoryAction(GetBallController(), trajectory);
        return ballKinematics;
    }

    /// <summary>
    /// Throw from the thrower's release point to the catcher's catch point; callers use its t1 as
    /// the flight time.
    /// </summary>
    private BallTrajectoryAction ThrowBetween(CatchAndThrowAction throwAction, CatchAndThrowAction catchAction)
    {
        var trajectory = BallTrajectory.CreateThrow(
            throwAction.throwPos,
            catchAction.catchPos); 
        
        var ballKinematics = new BallTrajectoryAction(GetBallController(), trajectory);
        return ballKinematics;
    }

    /// <summary>
    /// Same throw, built with a given speed.
    /// </summary>
    private BallTrajectoryAction ThrowBetween(CatchAndThrowAction throwAction, CatchAndThrowAction catchAction, float speed)
    {
        var trajectory = BallTrajectory.CreateThrowWithSpeed(
        throwAction.throwPos,
        catchAction.catchPos,
        speed); 
        
        var ballKinematics = new BallTrajectoryAction(GetBallController(), trajectory);
        return ballKinematics;
    }
    
    /// <summary>
    /// A point 70 units out, rotated up to 35 degrees either side of straight away.
    /// </summary>
    private Vector3 GetSingleCatchPosition()
    {
        Vector3 center = Vector3.forward * 70;
        GeometryHelper.InPlaceRotateY(ref center, UnityEngine.Random.Range(-35f, 35f));

        return center;
    }

    private Vector3 GetDeepOutfieldCatchPosition()
    {
        Vector3 center = Vector3.forward * 100;
        GeometryHelper.InPlaceRotateY(ref center, UnityEngine.Random.Range(-35f, 35f));

        return center;
    }

    /// <summary>
    /// Direction comes from timing: late goes to 210 to 300 degrees, early to 60 to 150, otherwise
    /// 150 to 210. The ball reaches a point 20 units out in 2 s. Every range lies between 60 and
    /// 300 degrees, away from the hit azimuths near 0 used elsewhere.
    /// </summary>
    private BallTrajectory GetFoulTrajectory()
    {
        var t = swingInput.GetContactTiming(!RightHandedBatter);
        float azimuth = 0;
        if (t == SwingInput.ContactTiming.Late)
        {
            azimuth = UnityEngine.Random.Range(210f, 300f);
        }
        else if (t == SwingInput.ContactTiming.Early)
        {
            azimuth = UnityEngine.Random.Range(60f, 150f);
        }
        else
        {
            azimuth = UnityEngine.Random.Range(150f, 210f);
        }

        var target = Vector3.forward * 20f;
        GeometryHelper.InPlaceRotateY(ref target, azimuth);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), target, 2f);
        return trajectory;
    }

    /// <summary>
    /// Any direction from 60 to 300 degrees, with the same 20-unit, 2 s flight.
    /// </summary>
    private BallTrajectory GetFoulTrajectoryRandom()
    {
        float azimuth = UnityEngine.Random.Range(60f, 300f);

        var target = Vector3.forward * 20f;
        GeometryHelper.InPlaceRotateY(ref target, azimuth);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), target, 2f);
        return trajectory;
    }

    /// <summary>
    /// The direction is up to 35 degrees off centre, signed by swing timing and rotated by its
    /// negation. A wall probe from the pitch end gives the end point, lifted to a height of 5 to
    /// 10, which the ball reaches without a bounce in the given duration.
    /// </summary>
    private BallTrajectory GetHomeRunTrajectory(float duration) {
        float azimuth = RangeFromSwingInput(0f, 35f);
        Vector3 target = Vector3.forward;

        GeometryHelper.InPlaceRotateY(ref target, -azimuth);
        RaycastHit hit;
        BallTrajectory.TestWallCollision(GetPitchEndPosition(), target, out hit);
        Vector3 end = hit.point;
        end.y = UnityEngine.Random.Range (5.0f, 10.0f);

        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), end, duration);
        return trajectory;
    }
    
    /// <summary>
    /// Azimuth is measured from +z toward +x, with sin giving x and cos giving z, so 90 degrees
    /// probes along +x. Returns the wall hit on the ground; if the probe misses, it logs an error
    /// and returns a point 450 ft (137.16 m) from the pitch end.
    /// </summary>
    private Vector3 GetWallPosition(float azimuthDegrees)
    {
        float a = azimuthDegrees * Mathf.Deg2Rad;
        Vector3 dir = new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a));
        RaycastHit hit = new RaycastHit();
        if (BallTrajectory.TestWallCollision(GetPitchEndPosition(), dir, out hit))
        {
            return Flatten(hit.point);
        }

        Debug.LogError("Could not find wall at azimuth: " + azimuthDegrees);
        return GetPitchEndPosition() + (dir * 450f * kFeetToMeters);
    }
    
    /// <summary>
    /// The inverse of that convention: atan2(x, z) in degrees, so (1, 0, 1) gives 45 and (-1, 0, 0)
    /// gives -90.
    /// </summary>
    private float GetAzimuth(Vector3 position)
    {
        return Mathf.Atan2(position.x, position.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Nearest outfielder by idle spot; it walks LeftField to RightField in enum order, and the
    /// first wins ties.
    /// </summary>
    private ActorId GetClosestOutfielderForCatch(Vector3 position)
    {
        var closest = ActorId.None;
        float closestDist = 0f;
        for (var actorId = ActorId.LeftField; actorId <= ActorId.RightField; ++actorId )
        {
            var p = GetPlayerPosition(actorId);
            Vector3 outfielderPos = FielderController.GetIdlePosition(p);
            float dist = Vector3.Distance(position, outfielderPos);

            if (closest == ActorId.None || dist < closestDist)
            {
                closestDist = dist;
                closest = actorId;
            }
        }

        return closest;
    }

    /// <summary>
    /// Bases 0 and 4 are both home plate, covered by the catcher; any other number gives None.
    /// </summary>
    private ActorId GetInfielderCoveringBase(int baseNum)
    {
        switch (baseNum)
        {
            case 0: // Home plate
                return ActorId.Catcher;
            case 1: // Base 1
                return ActorId.FirstBase;
            case 2: // Base 2
                return ActorId.SecondBase;
            case 3: // Base 3
                return ActorId.ThirdBase;
            case 4: // Home plate
                return ActorId.Catcher;
            default:
                return ActorId.None;
        }
    }

    /// <summary>
    /// 0 for the batter up to 3 for runner 3.
    /// </summary>
    private int GetLeadRunnerIndex()
    {
        return (int) GetLeadRunner() - (int) ActorId.Batter;
    }

    /// <summary>
    /// The highest base whose runner has any outcome; the batter when the bases are empty.
    /// </summary>
    private ActorId GetLeadRunner()
    {
        if (result.runner3 != RunnerOutcome.None)
        {
            return ActorId.Runner3;
        }

        if (result.runner2 != RunnerOutcome.None)
        {
            return ActorId.Runner2;
        }

        if (result.runner1 != RunnerOutcome.None)
        {
            return ActorId.Runner1;
        }

        return ActorId.Batter;
    }
    
    /// <summary>
    /// A fly error for contact below the ball, a grounder error for contact above, and a random
    /// choice for other contact or no input.
    /// </summary>
    private void BuildError () {
   
        if (this.swingInput == null) {
            BuildErrorRandom();
            return;
        }
        
        switch (this.swingInput.contactPosition) {
            case SwingInput.ContactPosition.Below:
                BuildFlyError();
                break;
            case SwingInput.ContactPosition.Above:
                BuildGrounderError();
                break;
            default:
                BuildErrorRandom();
                break;
        }
    }
    
    private void BuildErrorRandom () {
        if (UnityEngine.Random.value < 0.5f)
        {
            BuildFlyError();
        }
        else {
            BuildGrounderError();
        }
    }

    /// <summary>
    /// Pop-fly error: the outfielder plays a catch-and-throw at his idle spot while the ball lands
    /// one unit along his facing at the catch time. Runners advance per the result, the lead runner
    /// is shown, and the jumbotron follows.
    /// </summary>
    private void BuildFlyErrorOld()
    {
        AddHitActions();

        var ball = GetBallController();

        var fielder = swingInput == null
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        var fielderActorId = GetActorId(fielder);
        var fielderController = GetFielderController(fielder);

        CatchAndThrowAction fielding = new CatchAndThrowAction(fielderController, AvatarAnimation.State.Pop_Fly_Catch_Throw, ball);
        fielding.startPose = FielderController.GetIdlePose(fielder);
        // Catch between 0.25 s past the animation's own catch time and 3 s.
        fielding.catchTime = UnityEngine.Random.Range(0.25f + fielding.catchTime, 3f);
        AddFieldAction(fielderActorId, fielding.startTime, fielding.Play, fielding.Update);

        var successfulCatch = fielding.GetPoseAtTime(fielding.catchTime).TransformPoint(Vector3.forward);
        var outfieldTrajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            successfulCatch,
            fielding.catchTime);
        var kinematicsAction = new BallTrajectoryAction(ball, outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        AdvanceRunners();
        MoveInfieldersToCoverBases(fielderActorId, fielding.catchPos);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        // The lead runner shot starts 0.75 s after the catch, and the jumbotron begins when that
        // shot ends.
        var leadRunTime = ShowLeadRunner(fielding.catchTime + 0.75f, 0.5f, 0.75f);
        length = ShowJumbotron(leadRunTime); 
    }

    /// <summary>
    /// A simple ground out without swing input or with Outcomesv2 off; with it on, half are simple
    /// and half are diving stops.
    /// </summary>
    private void BuildGroundOut()
    {
        if (swingInput == null)
        {
            BuildSimpleGroundOut();
        }
        else if (!ExperimentLogic.Outcomesv2 || RandomHelper.Roll(0.5f))
        {
            BuildSimpleGroundOut();
        }
        else
        {
            BuildSingleGroundOut(HitToLeftField);
        }
    }

    /// <summary>
    /// An infielder fields a bouncing ball and throws to first. Runners advance per the result, and
    /// the batter's run to first is shown until just after the catch there.
    /// </summary>
    private void BuildSimpleGroundOut()
    {
        AddHitActions();

        var ball = GetBallController();

        // Random among the second baseman, third baseman and shortstop, or by swing timing: early
        // gives third, late gives second, otherwise shortstop.
        var fielderType = swingInput == null
            ? GetRandomFielder(
                PlayerPosition.SecondBase, PlayerPosition.ThirdBase, PlayerPosition.ShortStop)
            : GetGroundOutFielder();
        var fielderActorId = GetActorId(fielderType);
        var fielderController = GetFielderController(fielderType);

        CatchAndThrowAction fielding = new CatchAndThrowAction(
            fielderController, AvatarAnimation.State.Idle_Ground_Catch_Throw, ball);
        fielding.startPose = FielderController.GetIdlePose(fielderType);
        // Catch between 0.5 s past the animation's catch time and 2 s.
        fielding.catchTime = UnityEngine.Random.Range(0.5f + fielding.catchTime, 2f);
        AddCatchAndThrowAction(fielderActorId, fielding);

        var catchPosition = fielding.catchPos;

        var outfieldTrajectory = BallTrajectory.CreateBounce(
            GetPitchEndPosition(),
            catchPosition,
            fielding.catchTime);
        var kinematicsAction = new BallTrajectoryAction(ball, outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        var firstActorId = GetActorId(PlayerPosition.FirstBase);
        var firstController = GetFielderController(PlayerPosition.FirstBase);

        // The release point is flattened so the first baseman's spot is worked out on the ground.
        var throwPosition = fielding.throwPos;
        throwPosition.y = 0;

        var throwing = new CatchAndThrowAction(
            firstController, AvatarAnimation.State.Catch_And_Hold, ball);
        // The first baseman stands 0.25 toward the thrower and 0.5 to the side of first base,
        // facing the throw.
        throwing.startPose = Pose.PositionLookAt(GetCoverBasePosition(1, throwPosition), throwPosition);
        var throwTrajectory = BallTrajectory.CreateThrow(
            fielding.throwPos, throwing.catchPos);
        var throwKinematics = new BallTrajectoryAction(ball, throwTrajectory);
        AddFieldAction(ActorId.Ball, fielding.throwTime, throwKinematics.Play);
        // The catch at first is the release plus the flight time.
        throwing.catchTime = fielding.throwTime + throwTrajectory.t1;
        AddCatchAndThrowAction(firstActorId, throwing);

        // AdvanceRunners must run before GetRunnerBaseTime(0, 1) below, which reads the batter's
        // arrival at first.
        AdvanceRunners();
        MoveInfieldersToCoverBases(fielderActorId, catchPosition);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        // firstBaseTime is 1 s after the catch at first, and the value passed on is how far that
        // lies past the batter's arrival, never below 0. Example: a catch at 3.2 s gives 4.2 s,
        // and an arrival at 3.9 s gives 0.3.
        var firstBaseTime = throwing.catchTime + 1.0f;
        var runnerFirstTime = GetRunnerBaseTime(0, 1);
        var batterPlayTime = Mathf.Max(0, firstBaseTime - runnerFirstTime);
        var playBatter = new PlayTimelineAction(fieldTimeline);
        playBatter.playTime = 0.75f;
        playBatter.SetTracks(batterPlayTime, new string[]
        {
            ActorId.Batter.ToString()
        });
        // At scene 0.75 s the field timeline plays from 0.75 s, with that value and the Batter
        // track passed to SetTracks.
        sceneTimeline.Add(kField, 0.75f, playBatter.Play, playBatter.Update);

        length = firstBaseTime + 1.0f;
    }

    /// <summary>
    /// A grounder slips past a diving infielder and is fielded by an outfielder, who throws in to
    /// first. The middle of the play runs at 0.2 speed, and a first-base camera sequence follows
    /// the throw.
    /// </summary>
    private void BuildSingleGrounder(bool hitLeft)
    {
        AddHitActions();

        // Extra delay added to the infielder's miss and to the outfielder's pickup so the ball
        // arrives just past the diving glove.
        const float kUnfortunateBounce = 0.75f;

        var ball = GetBallController();

        // Left side: the shortstop dives and the left fielder fields. Right side: the second
        // baseman and right fielder.
        var playerPosition = hitLeft ? PlayerPosition.ShortStop : PlayerPosition.SecondBase;
        var playerController = GetFielderController(playerPosition);
        var idlePose = FielderController.GetIdlePose(playerPosition);

        const AvatarAnimation.State hitState = AvatarAnimation.State.Run_Dive_Miss;
        var animation = playerController.avatar.avatarAnimationInfo;
        var missTime = animation.GetEventTime(hitState, AvatarAnimation.Event.MissBall);
        var missPosition = animation.GetEventPosition(hitState, AvatarAnimation.Event.MissBall);

        // The dive faces +x from his idle spot, at the distance of the animation's miss offset.
        var directionToMiss = new Vector3(missPosition.magnitude, 0, 0);
        var hitStartPosition = idlePose.position;
        var hitTargetPosition = directionToMiss + hitStartPosition;

        var hitStartPose = Pose.PositionLookAt(hitStartPosition, hitTargetPosition);

        var hitAction = new AvatarAnimationAction(playerController.avatar, hitState);
        // The miss event is moved 0.75 s later.
        hitAction.SetEventTime(AvatarAnimation.Event.MissBall, missTime + kUnfortunateBounce);
        hitAction.startPose = hitStartPose;
        AddFieldAction(GetActorId(playerPosition), hitAction.startTime, hitAction.Play);

        var outfieldPos = hitAction.GetEventPos(AvatarAnimation.Event.MissBall);
        // The ball passes 0.25 above or below the miss point, picked at random.
        outfieldPos.y += 0.25f * RandomHelper.PickRandom(1f, -1f);

        var outfieldTrajectory = BallTrajectory.CreateBounce(
            GetPitchEndPosition(),
            outfieldPos,
            missTime + kUnfortunateBounce);
        var kinematicsAction = new BallTrajectoryAction(ball, outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        // Bounce index 1 of the grounder and the ball's position there; the outfielder picks the
        // ball up after that bounce.
        var bounceTime = outfieldTrajectory.GetBounceTime(1);
        var bouncePos = outfieldTrajectory.GetPosition(bounceTime);

        // Fielding the ball 
        var fieldingFielderPosition = hitLeft ? PlayerPosition.LeftField : PlayerPosition.RightField;
        var fielderController = GetFielderController(fieldingFielderPosition);
        var fielderAnimation = fielderController.avatar.avatarAnimationInfo;
        var fieldingPos = fielderAnimation.GetEventPosition(
            AvatarAnimation.State.Run_Ground_Catch, AvatarAnimation.Event.CatchBall);
        // Ground direction of the hit, from its start to its end point.
        var inField = (outfieldTrajectory.p1 - outfieldTrajectory.p0).normalized;
        inField.y = 0;

        // Pickup point 15 to 30 units past that bounce along the hit direction.
        var fieldingDest = bouncePos + inField * UnityEngine.Random.Range(15f, 30f);

        var fieldingCatchTime = fielderAnimation.GetEventTime(
            AvatarAnimation.State.Run_Ground_Catch, AvatarAnimation.Event.CatchBall);
        var fieldingStart = FielderController.GetIdlePose(fieldingFielderPosition);
        // The fielder starts so that the animation's catch offset lands on the pickup point.
        fieldingStart.position = fieldingDest - fieldingPos;
        fieldingStart.position.y = 0;

        var fieldingCatch = new CatchAndThrowAction(fielderController, AvatarAnimation.State.Run_Ground_Catch,
                                                    ball);
        fieldingCatch.startPose = fieldingStart;
        // The start time makes the catch event fall 0.75 s after the bounce. Example: a bounce at
        // 1.4 s and a catch event 0.9 s into the animation give a start at 1.25 s.
        fieldingCatch.startTime = bounceTime + kUnfortunateBounce - fieldingCatchTime;
        AddCatchAndThrowAction(GetActorId(fieldingFielderPosition), fieldingCatch);

        var catchPosition = fieldingCatch.catchPos;
        // The ball covers the stretch from bounce to pickup in exactly 0.75 s, meeting the catch
        // event.
        var toFielderTrajectory = BallTrajectory.CreateNoBounce(
            bouncePos,
            catchPosition,
            kUnfortunateBounce);
        var toFielderKinematics = new BallTrajectoryAction(ball, toFielderTrajectory);
        AddFieldAction(ActorId.Ball, bounceTime, toFielderKinematics.Play);

        // Run to position 
        var runPose = FielderController.GetIdlePose(fieldingFielderPosition);
        Pose towardsCenterRunPose = fieldingCatch.startPose;
        // For a right-handed fielder, or on the left side, the run target is pushed 0.75 units
        // further along the line from his idle spot to his start; the run is added at 0.5 s.
        if (fielderController.handedness == AvatarAnimation.Handedness.Right || hitLeft)
        {
            Vector3 toBase = fieldingCatch.startPose.position - runPose.position;
            Vector3 dir = toBase.normalized;
            towardsCenterRunPose.position += (dir * 0.75f);
        }
        var fieldingRunAction = new FielderRunAction(
            fielderController, fieldingCatch.startTime, towardsCenterRunPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(GetActorId(fieldingFielderPosition), 0.5f, fieldingRunAction);

        // Throwing to first base.
        var firstController = GetFielderController(PlayerPosition.FirstBase);
        // The arrival spot depends on the first baseman's throwing hand; he faces second base from
        // there.
        var firstArrivePosition = firstController.handedness == AvatarAnimation.Handedness.Right ?
            new Vector3(19.07f, 0, 19.137f) :
            new Vector3(19.75f, 0, 19.8f);
        
        Vector3 outfieldBase = GetBasePosition(2);
        outfieldBase.y = 0;
        var firstReady = new AvatarAnimationAction(firstController.avatar, AvatarAnimation.State.Infielder_Idle);
        firstReady.startPose = Pose.PositionLookAt(firstArrivePosition, outfieldBase);
        // The first baseman is ready at the pickup, and his stretch catch starts 0.5 s after the
        // outfielder's release.
        firstReady.startTime = fieldingCatch.catchTime;
        AddFieldAction(GetActorId(PlayerPosition.FirstBase), firstReady.startTime, firstReady.Play);

        var firstCatch = new CatchAndThrowAction(
            firstController, AvatarAnimation.State.Baseman_Stretch_Catch_Right, ball);
        firstCatch.startPose = Pose.PositionLookAt(firstArrivePosition, outfieldBase);
        firstCatch.startTime = fieldingCatch.throwTime + 0.5f;

        var pitcherReady = new AvatarAnimationAction(
            GetFielderController(PlayerPosition.Pitcher).avatar,
            AvatarAnimation.State.Pitcher_Idle);
        // The pitcher turns toward the catch point at first.
        pitcherReady.startPose = Pose.PositionLookAt(
            FielderController.GetIdlePosition(PlayerPosition.Pitcher), firstCatch.catchPos);

        AddFieldAction(GetActorId(PlayerPosition.Pitcher), fieldingCatch.catchTime, pitcherReady.Play);

        var throwTrajectory = BallTrajectory.CreateThrow(
            fieldingCatch.throwPos, firstCatch.catchPos, 0.5f);
        var throwKinematics = new BallTrajectoryAction(ball, throwTrajectory);
        // The throw is played at the release and again 0.5 s before the catch at first. The ball
        // effects show the ball with a trail for 0.25 s after release, hide it, then show it again
        // for the second play.
        AddFieldAction(ActorId.Ball, fieldingCatch.throwTime, throwKinematics.Play);
        AddFieldAction(ActorId.Ball, firstCatch.catchTime - 0.5f, throwKinematics.Play);

        // fix incoming throw (spin)
        AddBallEffectsAction(fieldingCatch.throwTime, true, true);
        AddBallEffectsAction(fieldingCatch.throwTime + 0.25f, false, false);
        AddBallEffectsAction(firstCatch.catchTime - 0.5f, true, true);

        AddCatchAndThrowAction(GetActorId(PlayerPosition.FirstBase), firstCatch);

        AdvanceRunners();

        AddBatterCamTransition();

        // At 0.75 s the ball camera eases its field of view from 15 toward 3 over 0.6 s; at the
        // pickup the view turns to the fielder with a field of view of 3.
        var camGround = new CameraControllerAction();
        camGround.cameraId = CameraTransforms.Id.HighHome;
        camGround.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camGround.startFov = 15f;
        camGround.maxFov = 15f;
        camGround.minFov = 3f;
        camGround.jumpToFovTarget = false;
        camGround.fovSmoothTime = 0.6f;
        AddCameraAction(0.75f, camGround);

        var camFielder = new CameraControllerAction();
        camFielder.SetTargets(new CameraControllerTarget[] {
            fielderController.cameraControllerTarget
        });
        camFielder.minFov = 3f;
        camFielder.maxFov = 3f;
        camFielder.jumpToAimTarget = false;
        AddCameraAction(fieldingCatch.catchTime, camFielder);

        // The first-base sequence is keyed 1 s before the catch at first. A jump cut to the
        // dramatic first-base camera on the batter comes 0.25 s after the release, then a smooth
        // turn to the first baseman follows. Example: a catch at 5.0 s gives firstBaseTime 4.0 s.
        var firstBaseTime = firstCatch.catchTime - 1.0f;
        var runnerFirstTime = GetRunnerBaseTime(0, 1);
        var batterPlayTime = Mathf.Max(0, firstBaseTime - runnerFirstTime);
        var camFirst = new CameraControllerAction();
        camFirst.cameraId = CameraTransforms.Id.Dramatic1B;
        camFirst.minFov = camFirst.maxFov = 21.58f;
        camFirst.jumpToAimTarget = true;
        camFirst.jumpToFovTarget = true;
        camFirst.SetTargets(new CameraControllerTarget[] {
            GetBatterController(0).cameraControllerTarget
        });
        AddCameraAction(fieldingCatch.throwTime + 0.25f, camFirst);

        var camFirst1 = new CameraControllerAction();
        camFirst1.SetTargets(new CameraControllerTarget[] {
            GetFielderController(PlayerPosition.FirstBase).cameraControllerTarget
        });
        camFirst1.minFov = camFirst1.maxFov = 21.58f;
        camFirst1.jumpToFovTarget = true;
        camFirst1.jumpToAimTarget = false;
        camFirst1.SetSmoothTime(1.0f);
        AddCameraAction(firstBaseTime, camFirst1);

        var playBatter = new PlayTimelineAction(fieldTimeline);
        playBatter.playTime = 0.75f;
        playBatter.SetTracks(batterPlayTime, new string[]
        {
            ActorId.Batter.ToString()
        });
        // Same batter playback as in BuildSimpleGroundOut.
        sceneTimeline.Add(kField, 0.75f, playBatter.Play, playBatter.Update);

        // The jumbotron starts 2 s after firstBaseTime, and its animation sets the play's end.
        length = ShowJumbotron(firstBaseTime + 2f);
        // Slow motion at 0.2 from 0.85 s, back to full speed 0.25 s after the delayed miss.
        AddTimeScaleAction(0.85f, 0.2f);
        AddTimeScaleAction(missTime + kUnfortunateBounce + 0.25f, 1f);
    }

    /// <summary>
    /// Places the fielder at catchPosition, facing along direction to where the animation's catch
    /// offset lands, and sets the catch at the animation's catch event time plus catchTime. Adds
    /// the catch-and-throw and a ball flight from the pitch end to a point 0.25 past the glove
    /// along direction, bouncing or not, arriving at that catch. Example: an event at 0.8 s with
    /// catchTime 2 gives a catch at 2.8 s.
    /// </summary>
    private CatchAndThrowAction FielderCatch(
        PlayerPosition fielder, Vector3 catchPosition, AvatarAnimation.State state, 
        Vector3 direction, float catchTime, bool ballBounce)
    {
        var ball = GetBallController();

        var fielderController = GetFielderController(fielder);
        var idlePose = FielderController.GetIdlePose(fielder);
        idlePose.position = catchPosition;
 
        var animation = fielderController.avatar.avatarAnimationInfo;
        var catchAnimTime = animation.GetEventTime(state, AvatarAnimation.Event.CatchBall);
        var catchPosAnimation = animation.GetEventPosition(state, AvatarAnimation.Event.CatchBall);
        // Only the length of the animation's catch offset is kept; its direction is replaced by
        // the given one.
        var catchPosAdjusted = direction * catchPosAnimation.magnitude;
        var catchTarget = catchPosAdjusted + idlePose.position;
        var catchDir = Pose.PositionLookAt(idlePose.position, catchTarget);
        
        var catchAction = new CatchAndThrowAction(fielderController, state, ball);
        catchAction.startPose = catchDir;
        catchAction.catchTime = catchAnimTime + catchTime;
        AddCatchAndThrowAction(GetActorId(fielder), catchAction);

        var c = catchAction.catchPos + (direction * 0.25f);
        BallTrajectory trajectory;
        if (ballBounce)
        {
            trajectory = BallTrajectory.CreateBounce(GetPitchEndPosition(), c,
                                                         catchAnimTime + catchTime);
        }
        else
        {
            trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), c,
                                                    catchAnimTime + catchTime);
        }
        BallTrajectoryAction ballAction = new BallTrajectoryAction(ball, trajectory);
        AddFieldAction(ActorId.Ball, 0, ballAction.Play);

        return catchAction;
    }

    /// <summary>
    /// Miss counterpart of FielderCatch. The animation is scheduled so its miss event lands at the
    /// event time plus missedCatchTime, and the ball flies to 0.35 past the miss point along
    /// direction, arriving then. missTime returns that arrival, and the return value is the
    /// fielder's start position.
    /// </summary>
    private Vector3 FielderMissedCatch(
        PlayerPosition fielder, Vector3 catchPosition, AvatarAnimation.State state, 
        Vector3 direction, float missedCatchTime, bool ballBounce, out float missTime)
    {
        var ball = GetBallController();

        var fielderController = GetFielderController(fielder);
        var idlePose = FielderController.GetIdlePose(fielder);
        idlePose.position = catchPosition;

        var animation = fielderController.avatar.avatarAnimationInfo;
        missTime = animation.GetEventTime(state, AvatarAnimation.Event.MissBall) ;
        var missPositionAnimation = animation.GetEventPosition(state, AvatarAnimation.Event.MissBall);
        var catchPosAdjusted = direction * missPositionAnimation.magnitude;
        var catchTarget = catchPosAdjusted + idlePose.position;
        var animDir = Pose.PositionLookAt(idlePose.position, catchTarget);

        var catchAction = new AvatarAnimationAction( fielderController.avatar, state);
        catchAction.SetEventTime(AvatarAnimation.Event.MissBall, missTime + missedCatchTime);
        catchAction.startPose = animDir;
        // The animation is added at missedCatchTime rather than at its own start time.
        AddFieldAction(GetActorId(fielder), missedCatchTime, catchAction.Play);

        Vector3 randomOffset = direction * 0.1f;
        var missPos = catchAction.GetEventPos(AvatarAnimation.Event.MissBall) + (direction * 0.25f) + randomOffset;

        BallTrajectory trajectory;
        if(ballBounce)
        {
            trajectory = BallTrajectory.CreateBounce(GetPitchEndPosition(), missPos,
                                                     missTime + missedCatchTime);
        }
        else
        {
            trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), missPos,
                                                     missTime + missedCatchTime);
        }
        BallTrajectoryAction ballAction = new BallTrajectoryAction(ball, trajectory);
        AddFieldAction(ActorId.Ball, 0, ballAction.Play);

        missTime = missTime + missedCatchTime;

        return animDir.position;
    }
    /// <summary>
    /// Diving stop: the shortstop (left) or second baseman (right) dives from his idle spot toward
    /// first base, catching a bouncing ball 0.75 s after the animation's event, and throws to
    /// first. The next outfielder runs in as backup.
    /// </summary>
    private void BuildSingleGroundOut(bool hitLeft)
    {
        AddHitActions();

        var ball = GetBallController();

        var playerPosition = hitLeft ? PlayerPosition.ShortStop : PlayerPosition.SecondBase;

        var idlePose = FielderController.GetIdlePose(playerPosition);
        var catchPosition = idlePose.position;

        var direction = (GetBasePosition(1) - catchPosition).normalized;

        var fielderCatchAction = FielderCatch(playerPosition, catchPosition, 
                     AvatarAnimation.State.Run_Dive_Catch_Throw, direction, 
                     0.75f, true);

        // Throwing to first base.
        var firstController = GetFielderController(PlayerPosition.FirstBase);
        var firstArrivePosition = firstController.handedness == AvatarAnimation.Handedness.Right ?
            new Vector3(19.07f, 0, 19.137f) :
            new Vector3(19.75f, 0, 19.8f);
        
        Vector3 base2 = GetBasePosition(2);
        base2.y = 0;

        // Run to position 
        var nextFielderPosition = hitLeft ? PlayerPosition.CenterField : PlayerPosition.RightField;
        var nextFielderController = GetFielderController(nextFielderPosition);
        var nextFielderIdlePose = FielderController.GetIdlePose(nextFielderPosition);

        var runPose = nextFielderIdlePose;
        Vector3 toBase = fielderCatchAction.catchPos - nextFielderIdlePose.position;
        Vector3 dir = toBase.normalized;
        dir.y = 0;
        // Backup target: 4 units from the backup's idle spot toward the catch point, on the
        // ground.
        runPose.position += (dir * 4f);

        var fieldingRunAction = new FielderRunAction(
            nextFielderController, fielderCatchAction.startTime, runPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(GetActorId(nextFielderPosition), 0.5f, fieldingRunAction);

        var firstReady = new AvatarAnimationAction(firstController.avatar, AvatarAnimation.State.Infielder_Idle);
        firstReady.startPose = Pose.PositionLookAt(firstArrivePosition, base2);
        firstReady.startTime = fielderCatchAction.catchTime;
        AddFieldAction(GetActorId(PlayerPosition.FirstBase), firstReady.startTime, firstReady.Play);

        var firstCatch = new CatchAndThrowAction(
            firstController, AvatarAnimation.State.Baseman_Stretch_Catch_Right, ball);
        firstCatch.startPose = Pose.PositionLookAt(firstArrivePosition, base2);
        firstCatch.startTime = fielderCatchAction.throwTime + 0.5f;

        var pitcherReady = new AvatarAnimationAction(
            GetFielderController(PlayerPosition.Pitcher).avatar,
            AvatarAnimation.State.Pitcher_Idle);
        pitcherReady.startPose = Pose.PositionLookAt(
            FielderController.GetIdlePosition(PlayerPosition.Pitcher), firstCatch.catchPos);

        AddFieldAction(GetActorId(PlayerPosition.Pitcher), fielderCatchAction.throwTime, pitcherReady.Play);

        var throwTrajectory = BallTrajectory.CreateThrow(
            fielderCatchAction.throwPos, firstCatch.catchPos, 0.5f);
        var throwKinematics = new BallTrajectoryAction(ball, throwTrajectory);
        // As in BuildSingleGrounder, the throw is played at release and again 0.5 s before the
        // catch, with the ball hidden in between.
        AddFieldAction(ActorId.Ball, fielderCatchAction.throwTime, throwKinematics.Play);
        AddFieldAction(ActorId.Ball, firstCatch.catchTime - 0.5f, throwKinematics.Play);

        // fix incoming throw (spin)
        AddBallEffectsAction(fielderCatchAction.throwTime, true, true);
        AddBallEffectsAction(fielderCatchAction.throwTime + 0.25f, false, false);
        AddBallEffectsAction(firstCatch.catchTime - 0.5f, true, true);

        AddCatchAndThrowAction(GetActorId(PlayerPosition.FirstBase), firstCatch);

        AdvanceRunners();

        AddBatterCamTransition();

        var camGround = new CameraControllerAction();
        camGround.cameraId = CameraTransforms.Id.HighHome;
        camGround.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camGround.startFov = 15f;
        camGround.maxFov = 15f;
        camGround.minFov = 12f;
        camGround.jumpToFovTarget = false;
        camGround.fovSmoothTime = 0.15f;
        AddCameraAction(0.75f, camGround);

        var camFielder = new CameraControllerAction();
        camFielder.SetTargets(new CameraControllerTarget[] {
            GetFielderController(playerPosition).cameraControllerTarget
        });
        camFielder.startFov = 12f;
        camFielder.maxFov = 12f;
        camFielder.minFov = 5f;
        camFielder.jumpToAimTarget = false;
        camFielder.jumpToFovTarget = false;
        camFielder.SetSmoothTime(0.25f);
        AddCameraAction(fielderCatchAction.catchTime, camFielder);

        // Here the batter sequence is keyed 0.5 s after the catch at first, and the play ends 0.5
        // s after that.
        var firstBaseTime = firstCatch.catchTime + 0.5f;
        var runnerFirstTime = GetRunnerBaseTime(0, 1);
        var batterPlayTime = Mathf.Max(0, firstBaseTime - runnerFirstTime);
        var camFirst = new CameraControllerAction();
        camFirst.cameraId = CameraTransforms.Id.Dramatic1B;
        camFirst.minFov = camFirst.maxFov = 21.58f;
        camFirst.jumpToAimTarget = true;
        camFirst.jumpToFovTarget = true;
        camFirst.SetTargets(new CameraControllerTarget[] {
            GetBatterController(0).cameraControllerTarget
        });
        AddCameraAction(fielderCatchAction.throwTime + 0.25f, camFirst);

        var camFirst1 = new CameraControllerAction();
        camFirst1.SetTargets(new CameraControllerTarget[] {
            GetFielderController(PlayerPosition.FirstBase).cameraControllerTarget
        });
        camFirst1.minFov = camFirst1.maxFov = 21.58f;
        camFirst1.jumpToFovTarget = true;
        camFirst1.jumpToAimTarget = false;
        camFirst1.SetSmoothTime(1.0f);
        AddCameraAction(firstBaseTime, camFirst1);

        var playBatter = new PlayTimelineAction(fieldTimeline);
        playBatter.playTime = 0.75f;
        playBatter.SetTracks(batterPlayTime, new string[]
        {
            ActorId.Batter.ToString()
        });
        sceneTimeline.Add(kField, 0.75f, playBatter.Play, playBatter.Update);

        length = firstBaseTime + 0.5f;
        // Slow motion from 0.85 s until 0.25 s after the diving catch.
        AddTimeScaleAction(0.85f, 0.2f);
        AddTimeScaleAction(fielderCatchAction.catchTime + 0.25f, 1f);
    }

    /// <summary>
    /// Ground-ball error: an infielder plays a ground catch that the ball reaches on the bounce,
    /// runners advance per the result, and FieldHitToOutfield finds the outfielder who picks the
    /// ball up.
    /// </summary>
    private void BuildGrounderError()
    {
        AddHitActions();

        var ball = GetBallController();

        // A random infielder, or by timing: early gives third, late gives first, otherwise
        // shortstop or second by the boolean timing.
        var fielder = swingInput == null
            ? GetRandomMidfielder()
            : GetMidfielderFromSwingInput();
        var fielderActorId = GetActorId(fielder);
        var fielderController = GetFielderController(fielder);

        CatchAndThrowAction fielding = new CatchAndThrowAction(fielderController, AvatarAnimation.State.Idle_Ground_Catch_Throw, ball);
        fielding.startPose = FielderController.GetIdlePose(fielder);
        fielding.catchTime = UnityEngine.Random.Range(0.5f + fielding.catchTime, 2f);
        AddFieldAction(fielderActorId, fielding.startTime, fielding.Play, fielding.Update);

        var outfieldTrajectory = BallTrajectory.CreateBounce(
            GetPitchEndPosition(),
            fielding.catchPos,
            fielding.catchTime);
        var outfieldBallAction = new BallTrajectoryAction(ball, outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, outfieldBallAction.Play);

        AdvanceRunners();
        MoveInfieldersToCoverBases(fielderActorId, fielding.catchPos);
        FieldHitToOutfield(outfieldTrajectory);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        var leadRunTime = ShowLeadRunner(fielding.catchTime + 0.75f, 0.5f, 0.75f);
        length = ShowJumbotron(leadRunTime);
    }

    /// <summary>
    /// A ball dropped at a random spot 50 to 100 ft out within 45 degrees is fielded by the
    /// outfielder who gets there first; the lead runner is shown 0.75 s after the first bounce.
    /// </summary>
    private void BuildFlyBall()
    {
        AddHitActions();

        var ball = GetBallController();

        var fieldPosition = GetRandomFieldPosition(new Range(-45, 45), new Range(50, 100));
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), fieldPosition, 2f);
        var kinematicsAction = new BallTrajectoryAction(ball, trajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        FieldHitToOutfield(trajectory);

        AdvanceRunners();

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        var bounceTime = trajectory.GetBounceTime(0);
        var leadRunTime = ShowLeadRunner(bounceTime + 0.75f, 0.5f, 0.75f);
        length = ShowJumbotron(leadRunTime);
    }

    /// <summary>
    /// Shared builder for hits: it plays the hit trajectory, has the quickest outfielder field it,
    /// moves runners per the result and all infielders to cover, cuts to the lead runner at the
    /// earlier of the hit's cut time and the pickup, and ends after the jumbotron.
    /// </summary>
    void BuildGenericResolve(HitResult hitResult)
    {
        AddHitActions();

        var ball = GetBallController();

        var ballKinematics = new BallTrajectoryAction(ball, hitResult.trajectory);
        AddFieldAction(ActorId.Ball, 0, ballKinematics.Play);

        float camChangeTime = FieldHitToOutfield(hitResult.trajectory);

        AdvanceRunners();
        // Passing Vector3.zero as the catch point makes the coverers face the origin.
        MoveInfieldersToCoverBases(ActorId.None, Vector3.zero);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        // Cut to runner at specific point based on hit result.
        camChangeTime = Mathf.Min(hitResult.cutTime, camChangeTime);
        var leadRunTime = ShowLeadRunner(camChangeTime, 0.5f, 0.75f);
        length = ShowJumbotron(leadRunTime);
    }

    /// <summary>
    /// Cuts at time to the lead runner, using one of six cameras when he heads home and the high
    /// home camera otherwise. Field time jumps to preTime before his recorded arrival at his
    /// destination. Returns time + preTime + postTime, for example 3.0 + 0.5 + 0.75 = 4.25. Arrival
    /// times come from the run builders, so runs must be added first.
    /// </summary>
    private float ShowLeadRunner(float time, float preTime = 0.5f, float postTime = 0.75f)
    {
        var lead = GetLeadRunner();
        int index = (int)lead - (int)ActorId.Batter;
        var outcome = GetRunnerOutcome(index);
        // The destination base is the outcome's offset from RunnerOutcome.FirstBase, the same
        // arithmetic AdvanceRunner uses for the end base.
        var toBaseIndex = (int)outcome - (int)RunnerOutcome.FirstBase;

        float travelTime = GetRunnerBaseTime(index, toBaseIndex);
        var controller = GetBatterController(lead);

        var camRunner = new CameraControllerAction();

        List<CameraTransforms.Id> possibleCameras;
        if (toBaseIndex == 4)
        {
            possibleCameras = new List<CameraTransforms.Id>
                {
                    CameraTransforms.Id.Low3B,
                    CameraTransforms.Id.Low1B,
                    CameraTransforms.Id.High3B,
                    CameraTransforms.Id.High1B,
                    CameraTransforms.Id.BattingCatcher,
                    CameraTransforms.Id.BattingUmpire,
                };
        }
        else
        {
            possibleCameras = new List<CameraTransforms.Id>
                {
                    CameraTransforms.Id.HighHome,
                };
        }

        camRunner.cameraId = RandomHelper.PickRandom(possibleCameras);

        camRunner.SetTargets(new CameraControllerTarget[] {
            controller.cameraControllerTarget
        });
        camRunner.minFov = 5f;
        AddCameraAction(time, camRunner);

        PlayFieldAction(time, travelTime - preTime);

        return time + preTime + postTime;
    }

    /// <summary>
    /// Plays the outcome's jumbotron animation at time and cuts to a low first- or third-base
    /// camera on the screen, easing the field of view from 29 toward 11. Field time is set equal to
    /// time, and the method returns when the animation ends.
    /// </summary>
    private float ShowJumbotron(float time)
    {
        var jController = RenderObjectController.instance.jumbotronController;

        JumbotronController.AnimationId jAnimId = GetJumbotronAnimationId();
        AddJumbotronAction(time, jAnimId, false);

        var camJumbo = new CameraControllerAction();

        if (UnityEngine.Random.value < 0.5f)
        {
            camJumbo.cameraId = CameraTransforms.Id.Low1B;
        }
        else
        {
            camJumbo.cameraId = CameraTransforms.Id.Low3B;
        }

        camJumbo.SetTargets(new CameraControllerTarget[] {
                    RenderObjectController.instance.field.jumbotronScreen
                });
        camJumbo.startFov = 29f;
        camJumbo.maxFov = 29f;
        camJumbo.minFov = 11f;
        camJumbo.fovSmoothTime = UnityEngine.Random.Range(0.75f, 1.25f);
        camJumbo.jumpToAimTarget = true;
        camJumbo.jumpToFovTarget = false;

        AddCameraAction(time, camJumbo);
        PlayFieldAction(time, time);

        return time + jController.GetDuration(jAnimId);
    }

    /// <summary>
    /// Uses FindFielders to find the outfielder who reaches the ball first, then schedules his
    /// ground catch at that point and time, facing it from his idle spot, plus a run that keeps
    /// going toward his start pose. Catchable height runs from 0 to 0.25 above the ground-catch
    /// animation's catch height. Returns the catch time.
    /// </summary>
    private float FieldHitToOutfield(BallTrajectory hitTrajectory)
    {
        var animation = AvatarAnimation.Lookup(AvatarAnimation.Handedness.Right).
                                        FindStateInfo(AvatarAnimation.State.Run_Ground_Catch);
        var catchHeight = animation.GetEventPosition(AvatarAnimation.Event.CatchBall).y;
        var catchHeightRange = new Range(0f, catchHeight + 0.25f);

        // Find fielders among left, center, right, find catch time for each one
        var playerFielders = FindFielders(hitTrajectory, catchHeightRange);
        var actorId = GetActorId(playerFielders[0].playerPosition);
        var controller = GetFielderController(actorId);
        var position = playerFielders[0].catchPosition;
        position.y = 0;
        var idlePose = FielderController.GetIdlePose(playerFielders[0].playerPosition);
        idlePose.LookAt(position);

        var ball = GetBallController();
        var fieldingCatch = new CatchAndThrowAction(controller, AvatarAnimation.State.Run_Ground_Catch, ball);
        fieldingCatch.startPose = idlePose;
        fieldingCatch.SetEventPose(AvatarAnimation.Event.CatchBall,
            playerFielders[0].catchPosition, true);
        fieldingCatch.catchTime = playerFielders[0].time;

        AddCatchAction(actorId, fieldingCatch);

        var startPose = fieldingCatch.startPose;
        var runBackIfBlooped = new FielderRunAction(
            controller,
            fieldingCatch.startTime,
            startPose,
            1.0f, 0f, FielderRunAction.TargetMode.ContinueRunning);
        AddFielderRunAction(actorId, 0f, runBackIfBlooped);

        return fieldingCatch.catchTime;
    }


    /// <summary>
    /// Fielder ActorIds equal their PlayerPosition values, so this is an offset from Pitcher;
    /// ShortStop maps to Shortstop, for example.
    /// </summary>
    private ActorId GetActorId(PlayerPosition p)
    {
        return ActorId.Pitcher + ((int) p - (int) PlayerPosition.Pitcher);
    }


    /// <summary>
    /// Steps along the hit every 0.1 s. At each point within the catch height, any outfielder whose
    /// idle spot is within running reach (run speed times t, on the ground) takes that time and
    /// point and is swapped out of the searching range, which shrinks. Outfielders never reached
    /// get the time to run to the landing point. The result is sorted by time, so the first entry
    /// is the quickest. Example: at 6 units/s, a point sampled at 2.0 s is in reach within 12
    /// units.
    /// </summary>
    private FielderQueryResult[] FindFielders(BallTrajectory hitTrajectory, Range catchHeightRange)
    {
        // Speed of the right-handed locomotion state at full speed and straight direction.
        float speed = GetFielderRunSpeed();
        const int kNumFielders = 3;
        int numFielders = kNumFielders;
        FielderQueryResult[] fielders = new FielderQueryResult[kNumFielders];
        for (int i = 0; i < kNumFielders; i++)
        {
            var playerPos = PlayerPosition.LeftField + i;
            var fielderQuery = new FielderQueryResult();
            fielderQuery.playerPosition = playerPos;
            fielderQuery.startPosition = FielderController.GetIdlePosition(playerPos);
            fielders[i] = fielderQuery;
        }
        const float kDeltaT = 0.1f;
        for (float t = 0; t < hitTrajectory.t1; t += kDeltaT)
        {
            var p = hitTrajectory.GetPosition(t);
            if (!catchHeightRange.Contains(p.y))
            {
                continue;
            }

            float maxDistance = t * speed;
            for (int i = 0; i < numFielders; i++)
            {
                var p2 = p - fielders[i].startPosition;
                p2.y = 0;
                if (p2.sqrMagnitude < maxDistance * maxDistance)
                {
                    fielders[i].time = t;
                    fielders[i].catchPosition = p;

                    // insert at end
                    var end = fielders[numFielders - 1];
                    fielders[numFielders - 1] = fielders[i];
                    fielders[i] = end;
                    numFielders--;
                }
            }
        }

        var endPosition = hitTrajectory.p1;
        endPosition.y = 0;
        for (int i = 0; i < numFielders; ++i)
        {
            float dist = (endPosition - fielders[i].startPosition).magnitude;
            fielders[i].time = dist / speed;
            fielders[i].catchPosition = hitTrajectory.p1;
        }

        Array.Sort(fielders, (a, b) => a.time.CompareTo(b.time));
        return fielders;
    }

    /// <summary>
    /// Builds a launch direction from azimuth (from +z toward +x) and elevation, scales it by the
    /// speed converted with MPH_TO_MPS, and creates a trajectory from the pitch end. Example:
    /// azimuth 0 and elevation 0 aim along +z; elevation 90 aims straight up.
    /// </summary>
    private BallTrajectory GetHitTrajectory(float azimuth, float elevation, float speed) {
        float a = azimuth * Mathf.Deg2Rad;
        float b = elevation * Mathf.Deg2Rad;
        float s = speed * MathHelper.MPH_TO_MPS;

        Vector3 dir = new Vector3(
            Mathf.Sin(a) * Mathf.Cos(b),
            Mathf.Sin(b),
            Mathf.Cos(a) * Mathf.Cos(b));

        return BallTrajectory.Create(GetPitchEndPosition(), dir * s);
    }

    /// <summary>
    /// A random point within radius of center on the ground plane, keeping center's height.
    /// </summary>
    private Vector3 GetRandomPositionInCircleXZ(Vector3 center, float radius)
    {
        Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
        center.x += offset.x;
        center.z += offset.y;

        return center;
    }

    /// <summary>
    /// Fielders get their idle pose, Batter to Runner3 get the runner pose for index 0 to 3, and
    /// any other actor gets the default pose.
    /// </summary>
    private Pose GetIdlePoseForActorId(ActorId actorId)
    {
        if (actorId >= ActorId.Pitcher && actorId <= ActorId.RightField)
        {
            return FielderController.GetIdlePose(GetPlayerPosition(actorId));
        }
        if (actorId >= ActorId.Batter && actorId <= ActorId.Runner3)
        {
            int runnerIndex = (int)actorId - (int)ActorId.Batter;
            return GetIdleRunnerPose(runnerIndex);
        }
        return default(Pose);
    }

    private float GetFielderRunSpeed()
    {
        var driver = new AvatarAnimation.SimpleParameterProvider();
        driver.SetFloat(AvatarAnimation.Parameter.Speed, 1);
        driver.SetFloat(AvatarAnimation.Parameter.Direction, 0);
        var result = AvatarAnimation.Lookup(AvatarAnimation.Handedness.Right).
                        FindStateInfo(AvatarAnimation.State.Locomotion).GetVelocity(driver);

        return result.magnitude;
    }

    /// <summary>
    /// Unit ground vector for an azimuth in the same convention as GetAzimuth; -135 gives about
    /// (-0.71, 0, -0.71).
    /// </summary>
    private Vector3 GetDirectionXZ(float angle)
    {
        float a = angle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a));
    }

    /// <summary>
    /// Contact above the ball gets the diving-grounder single half the time when Outcomesv2 is on;
    /// every other case, including no input, uses the generic resolve.
    /// </summary>
    private void BuildSingle()
    {
        if (this.swingInput == null) {
            BuildSingleSimple();
            return;
        }
                
        bool grounder = this.swingInput.contactPosition == SwingInput.ContactPosition.Above && RandomHelper.Roll(0.5f);
        if (grounder && ExperimentLogic.Outcomesv2)
        {
            BuildSingleGrounder(HitToLeftField);
        }
        else
        {
            BuildSingleSimple();
        }
    }

    private void BuildSingleSimple()
    {
        var hit = GetSingleHit();
        BuildGenericResolve(hit);
    }

    /// <summary>
    /// With normal contact, 25% become a line drive just past first, third or short. Otherwise,
    /// unless contact was above, Outcomesv3 gives a running outfield miss, and the rest use a
    /// double trajectory.
    /// </summary>
    private void BuildDouble()
    {     
        if (this.swingInput == null)
        {
            this.BuildDoubleRandom();
            return;
        }
        
        if (this.swingInput.contactPosition == SwingInput.ContactPosition.Normal && UnityEngine.Random.value < 0.25f)
        {
            BuildLineDriveAlmostCaught(
                PlayerPosition.FirstBase, PlayerPosition.ThirdBase, PlayerPosition.ShortStop);
        }
        else
        {
            bool notGrounder = this.swingInput.contactPosition != SwingInput.ContactPosition.Above;
            if (notGrounder && ExperimentLogic.Outcomesv3)
            {
                BuildRunningOutfieldMiss(HitToLeftField);
            }
            else
            {
                BuildGenericResolve(GetDoubleHit());
            }
        }
    }

    /// <summary>
    /// Without input: 20% near-caught line drive, otherwise a generic double.
    /// </summary>
    private void BuildDoubleRandom()
    {
        if (UnityEngine.Random.value < 0.2f)
        {
            BuildLineDriveAlmostCaught(
                PlayerPosition.FirstBase, PlayerPosition.ThirdBase, PlayerPosition.ShortStop);
        }
        else
        {
            BuildGenericResolve(GetDoubleHit());
        }
    }

    /// <summary>
    /// Like BuildDouble, but only the first baseman can just miss the line drive, and triple
    /// trajectories are used.
    /// </summary>
    private void BuildTriple()
    {
        if (this.swingInput == null)
        {
            this.BuildTripleRandom();
            return;
        }

        if (this.swingInput.contactPosition == SwingInput.ContactPosition.Normal && UnityEngine.Random.value < 0.25f)
        {
            BuildLineDriveAlmostCaught(PlayerPosition.FirstBase);
        }
        else
        {
            bool notGrounder = this.swingInput.contactPosition != SwingInput.ContactPosition.Above;
            if (notGrounder && ExperimentLogic.Outcomesv3)
            {
                BuildRunningOutfieldMiss(HitToLeftField);
            }
            else
            {
                BuildGenericResolve(GetTripleHit());
            }
        }
    }

    private void BuildTripleRandom()
    {
        if (UnityEngine.Random.value < 0.2f)
        {
            BuildLineDriveAlmostCaught(PlayerPosition.FirstBase);
        }
        else
        {
            BuildGenericResolve(GetTripleHit());
        }
    }

    /// <summary>
    /// Samples the trajectory's position and velocity at time while building. At time, it places
    /// the ball there and passes that velocity to Hit, so the ball carries on from the end of the
    /// scripted flight.
    /// </summary>
    void AddKinematicBall(float time, BallTrajectory trajectory)
    {
        var ball = GetBallController();
        var pos = trajectory.GetPosition(time);
        var velocity = trajectory.GetVelocity(time);
        AddFieldAction(PlayBuilder.ActorId.Ball, time, delegate(float t, Timeline.PlayMode playMode) {
            ball.transform.position = pos;
            ball.Hit(velocity);
        });
    }

    /// <summary>
    /// Contact below gives a fly, contact above a grounder, anything else a line drive; a random
    /// split without input.
    /// </summary>
    private HitResult GetSingleHit()
    {
        if (this.swingInput == null)
        {
            return GetSingleHitRandom();
        }

        switch (this.swingInput.contactPosition)
        {
        case SwingInput.ContactPosition.Below:
            return GetSingleFly();
        case SwingInput.ContactPosition.Above:
            return GetSingleGrounder();
        default:
            return GetSingleLineDrive();
        }
    }
    
    /// <summary>
    /// 60% fly, 20% grounder, 20% line drive.
    /// </summary>
    private HitResult GetSingleHitRandom()
    {
        float r = UnityEngine.Random.value;

        if (r < 0.6f) 
        {
            return GetSingleFly();
        }
        
        if (r < 0.8f)
        {
            return GetSingleGrounder();
        }

        return GetSingleLineDrive();
    }


    /// <summary>
    /// Without input, two thirds go 20.5 to 24.5 degrees either side and the rest within 2 of
    /// centre. With input, a contactTiming equal to kLate (0) goes within 10 of centre, and other
    /// timing goes 20 to 30 degrees, sided by RangeFromSwingInput. The value named elevation, 150
    /// to 180, is passed to GetFieldPosition as the distance in feet. The cut comes 0.75 s after
    /// the first bounce.
    /// </summary>
    private HitResult GetSingleFly()
    {
        float azimuth = 0;
        if (swingInput == null)
        {
            float d = UnityEngine.Random.value;
            if (d < 0.66f)
            {
                azimuth = RangeWithNegation(20.5f, 24.5f);
            }
            else
            {
                azimuth = UnityEngine.Random.Range(-2f,2f);
            }
        }
        else
        {
            const int kLate = 0;
            if ((int)swingInput.contactTiming == kLate)
            {
                azimuth = UnityEngine.Random.Range (-10.0f, 10.0f);
            }
            else
            {
                azimuth = RangeFromSwingInput(20f, 30f);
            }
        }

        float elevation = UnityEngine.Random.Range(150f, 180f);
        var position = GetFieldPosition(azimuth, elevation);

        float hangTime = UnityEngine.Random.Range(1.5f, 2f);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), position, hangTime);
        return new HitResult(trajectory,
                             trajectory.GetBounceTime(0) + 0.75f);
    }

    private HitResult GetSingleLineDrive()
    {
        float elevation = UnityEngine.Random.Range(80f, 100f);
        float speed = UnityEngine.Random.Range(2.5f, 7.5f);

        var trajectory = GetHitTrajectory(GetSingleAzimuth(), speed, elevation);
        return new HitResult(trajectory,
                             trajectory.GetBounceTime(0) + 0.75f);
    }

    /// <summary>
    /// Launched slightly downward, -10 to 0 degrees, at 100 to 125 mph; the cut is fixed at 2 s.
    /// </summary>
    private HitResult GetSingleGrounder()
    {
        float elevation = UnityEngine.Random.Range(-10f, 0f);
        float speed = UnityEngine.Random.Range(100f, 125f);

        var trajectory = GetHitTrajectory(GetSingleAzimuth(), elevation, speed);
        return new HitResult(trajectory, 2f);
    }

    /// <summary>
    /// Without input, 20 to 30 degrees either side. Late timing gives a fixed -8 or 10 degrees by
    /// the boolean timing; other timing gives 20 to 30 degrees, sided by RangeFromSwingInput.
    /// </summary>
    private float GetSingleAzimuth()
    {
        if (swingInput == null)
        {
            return RangeWithNegation(20f, 30f);
        }
        var timing = this.swingInput.GetContactTiming(!RightHandedBatter);
        var t = this.swingInput.GetContactTimingBool(!RightHandedBatter);
        if (timing == SwingInput.ContactTiming.Late)
        {
            return t == SwingInput.BooleanContactTiming.Early ? -8f : 10f;
        }
        return RangeFromSwingInput(20f, 30f);
    }

    /// <summary>
    /// Contact below gives a fly, contact above a grounder, and other contact or no input a random
    /// half of each.
    /// </summary>
    private HitResult GetDoubleHit()
    {
        if (this.swingInput == null)
        {
            return this.GetDoubleHitRandom();
        }

        switch (this.swingInput.contactPosition)
        {
        case SwingInput.ContactPosition.Below:
            return GetDoubleFly();
        case SwingInput.ContactPosition.Above:
            return GetDoubleGrounder();
        default:
            return GetDoubleHitRandom();
        }
    }

    private HitResult GetDoubleHitRandom()
    {
        float v = UnityEngine.Random.value;
        if (v < 0.5f) 
        {
            return GetDoubleFly();
        }

        return GetDoubleGrounder();
    }

    /// <summary>
    /// Lands 280 to 320 ft out, with the value named elevation as the distance, at an azimuth of
    /// 10.5 to 12 degrees, after 1.5 to 2 s.
    /// </summary>
    private HitResult GetDoubleFly()
    {
        float elevation = UnityEngine.Random.Range(280f, 320f);

        var position = GetFieldPosition(GetDoubleAzimuth(10.5f, 12f), elevation);
        float hangTime = UnityEngine.Random.Range(1.5f, 2f);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), position, hangTime);
        return new HitResult(trajectory, 
                             trajectory.GetBounceTime(0) + 0.75f);
    }

    /// <summary>
    /// Skims at -5 to 0 degrees and 155 to 175 mph along 32.5 to 37.5 degrees; the cut is at 2 s.
    /// </summary>
    private HitResult GetDoubleGrounder()
    {
        float elevation = UnityEngine.Random.Range(-5f, 0f);
        float speed = UnityEngine.Random.Range(155f, 175f);

        var trajectory = GetHitTrajectory(GetDoubleAzimuth(32.5f, 37.5f), elevation, speed);
        return new HitResult(trajectory, 2f);
    }

    /// <summary>
    /// Same rules as GetSingleAzimuth with a caller-given magnitude range.
    /// </summary>
    private float GetDoubleAzimuth(float min, float max)
    {
        if (swingInput == null)
        {
            return RangeWithNegation(min, max);
        }
        var timing = this.swingInput.GetContactTiming(!RightHandedBatter);
        var t = this.swingInput.GetContactTimingBool(!RightHandedBatter);
        if (timing == SwingInput.ContactTiming.Late)
        {
            return t == SwingInput.BooleanContactTiming.Early ? -8f : 10f;
        }
        return RangeFromSwingInput(min, max);
    }

    /// <summary>
    /// Contact below gives a fly, contact above a grounder, anything else a line drive.
    /// </summary>
    private HitResult GetTripleHit()
    {
        if (this.swingInput == null)
        {
            return GetTripleHitRandom();
        }

        switch (this.swingInput.contactPosition)
        {
        case SwingInput.ContactPosition.Below:
            return GetTripleFly();
        case SwingInput.ContactPosition.Above:
            return GetTripleGrounder();
        default:
            return GetTripleLineDrive();
        }
    }

    /// <summary>
    /// Roughly thirds: line drive below 0.33, fly below 0.66, grounder otherwise.
    /// </summary>
    private HitResult GetTripleHitRandom()
    {
        float v = UnityEngine.Random.value;
        if (v < 0.33f) 
        {
            return GetTripleLineDrive();
        }
        if (v < 0.66f)
        {
            return GetTripleFly();
        }

        return GetTripleGrounder();
    }
    
    /// <summary>
    /// 35 to 44 degrees, 280 to 320 ft out, with a hang time of 2 to 2.5 s.
    /// </summary>
    private HitResult GetTripleFly()
    {
        float azimuth = RangeFromSwingInput(35f, 44f);
        float elevation = UnityEngine.Random.Range(280f, 320f);

        var position = GetFieldPosition(azimuth, elevation);
        float hangTime = UnityEngine.Random.Range(2f, 2.5f);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), position, hangTime);
        return new HitResult(trajectory,
                             trajectory.GetBounceTime(0) + 0.75f);
    }

    /// <summary>
    /// A low liner that reaches a point 60 to 80 ft out at a height of 1 to 2 after only 0.25 to
    /// 0.75 s.
    /// </summary>
    private HitResult GetTripleLineDrive()
    {
        float azimuth = RangeFromSwingInput(35f, 44f);
        float elevation = UnityEngine.Random.Range(60f, 80f);

        var position = GetFieldPosition(azimuth, elevation);
        position.y = UnityEngine.Random.Range(1f, 2f);
        float hangTime = UnityEngine.Random.Range(0.25f, 0.75f);
        var trajectory = BallTrajectory.CreateNoBounce(GetPitchEndPosition(), position, hangTime);
        return new HitResult(trajectory,
                             trajectory.GetBounceTime(0) + 0.75f);
    }

    /// <summary>
    /// Down the line at 40 to 44 degrees, -10 to 0 degrees of elevation and 125 to 150 mph; the cut
    /// is at 2 s.
    /// </summary>
    private HitResult GetTripleGrounder()
    {
        float azimuth = RangeFromSwingInput(40f, 44f);  
        float elevation = UnityEngine.Random.Range(-10f, 0f);
        float speed = UnityEngine.Random.Range(125f, 150f);

        var trajectory = GetHitTrajectory(azimuth, elevation, speed);
        return new HitResult(trajectory, 2f);
    }

    /// <summary>
    /// A random magnitude between min and max with a random sign; 22 may come back as 22 or -22.
    /// </summary>
    private float RangeWithNegation(float min, float max)
    {
        float r = UnityEngine.Random.Range(min, max);
        if (UnityEngine.Random.value < 0.5f)
        {
            r *= -1f;
        }
        return r;
    }
    
    /// <summary>
    /// Same magnitude draw, but the sign is negative exactly when the boolean contact timing is
    /// Early; without input it falls back to a random sign.
    /// </summary>
    private float RangeFromSwingInput(float min, float max)
    {
        if (swingInput == null)
        {
            return RangeWithNegation(min, max);
        }
        var t = this.swingInput.GetContactTimingBool(!RightHandedBatter);
        float r = UnityEngine.Random.Range(min, max);
        if (t == SwingInput.BooleanContactTiming.Early)
        {
            r *= -1f;
        } 
        return r;
    }
    
    /// <summary>
    /// First, second and third base and shortstop; a new array on each call.
    /// </summary>
    private PlayerPosition[] GetMidfielders()
    {
        return new PlayerPosition[] 
        {
            PlayerPosition.FirstBase,
            PlayerPosition.SecondBase,
            PlayerPosition.ThirdBase,
            PlayerPosition.ShortStop,
        };
    }
    
    private PlayerPosition[] GetOutfielders()
    {
        return new PlayerPosition[] 
        {
            PlayerPosition.LeftField,
            PlayerPosition.CenterField,
            PlayerPosition.RightField
        };
    }
    
    private PlayerPosition GetRandomMidfielder()
    {
        return RandomHelper.PickRandom(GetMidfielders());
    }

    private PlayerPosition GetRandomOutfielder()
    {
        return RandomHelper.PickRandom(GetOutfielders());
    }
    
    private PlayerPosition GetRandomFielder(params PlayerPosition[] positions)
    {
        return RandomHelper.PickRandom(positions);
    }
    
    /// <summary>
    /// Early timing gives left field, late gives right field, and anything else centre field.
    /// </summary>
    private PlayerPosition GetOutfielderFromSwingInput()
    {
        var t = this.swingInput.GetContactTiming(!RightHandedBatter);
        if (t == SwingInput.ContactTiming.Early)
        {
            return PlayerPosition.LeftField;
        }
        if (t == SwingInput.ContactTiming.Late)
        {
            return PlayerPosition.RightField;
        }
        return PlayerPosition.CenterField;
    }
    
    private PlayerPosition GetMidfielderFromSwingInput()
    {
        var t = this.swingInput.GetContactTiming(!RightHandedBatter);
        var b = this.swingInput.GetContactTimingBool(!RightHandedBatter);

        if (t == SwingInput.ContactTiming.Early)
        {
            return PlayerPosition.ThirdBase;
        }
        if (t == SwingInput.ContactTiming.Late)
        {
            return PlayerPosition.FirstBase;
        }
        return b == SwingInput.BooleanContactTiming.Early ? 
            PlayerPosition.ShortStop : PlayerPosition.SecondBase;
    }
    
    /// <summary>
    /// Early timing gives third base, late gives second base, and anything else shortstop.
    /// </summary>
    private PlayerPosition GetGroundOutFielder()
    {
        var t = this.swingInput.GetContactTiming(!RightHandedBatter);
        if (t == SwingInput.ContactTiming.Early)
        {
            return PlayerPosition.ThirdBase;
        }
        if (t == SwingInput.ContactTiming.Late)
        {
            return PlayerPosition.SecondBase;
        }
        return PlayerPosition.ShortStop;
    }

    /// <summary>
    /// Draws azimuth and distance from their ranges, then places the point as GetFieldPosition
    /// does.
    /// </summary>
    private Vector3 GetRandomFieldPosition(Range azimuthDegrees, Range distanceFeet)
    {
        return GetFieldPosition(azimuthDegrees.GetRandomValue(), distanceFeet.GetRandomValue());
    }

    /// <summary>
    /// A ground point at an azimuth (from +z toward +x) and distance in feet from the origin.
    /// Example: 0 degrees and 100 ft give (0, 0, 30.48).
    /// </summary>
    private Vector3 GetFieldPosition(float azimuthDegrees, float distanceFeet)
    {
        float azimuthRadians = azimuthDegrees * Mathf.Deg2Rad;
        float distanceMeters = distanceFeet * kFeetToMeters;
        return new Vector3(Mathf.Sin(azimuthRadians), 0, Mathf.Cos(azimuthRadians)) * distanceMeters;
    }

    /// <summary>
    /// A listed infielder jumps at 0.25 s and misses, and the ball passes 0.5 above the miss point
    /// at the miss event and goes on to the outfield, where FieldHitToOutfield finds who fields it.
    /// Runners advance, the lead runner is shown at the earlier of 1 s after the first bounce and
    /// 0.5 s before the pickup, and the jumbotron follows.
    /// </summary>
    private void BuildLineDriveAlmostCaught(params PlayerPosition[] possibleFielders)
    {
        AddHitActions();

        var ball = GetBallController();

        var fielder = RandomHelper.PickRandom(possibleFielders);
        var fielderActorId = GetActorId(fielder);
        var fielderController = GetFielderController(fielder);

        var failTiming = new AvatarAnimationAction(fielderController.avatar, AvatarAnimation.State.Infielder_Jump_Miss);
        failTiming.startPose = FielderController.GetIdlePose(fielder);
        failTiming.startTime = 0.25f;
        AddFieldAction(fielderActorId, failTiming.startTime, failTiming.Play);

        var erroredPos = failTiming.GetEventPos(AvatarAnimation.Event.MissBall);
        erroredPos.y += 0.5f;

        float missCatchTime = failTiming.GetEventTime(AvatarAnimation.Event.MissBall);

        var outfieldTrajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            erroredPos,
            missCatchTime);
        var kinematicsAction = new BallTrajectoryAction(GetBallController(), outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        float bounceTime = FieldHitToOutfield(outfieldTrajectory);
        MoveInfieldersToCoverBases(fielderActorId, Vector3.zero);
        AdvanceRunners();

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        // Example: a first bounce at 1.2 s and a pickup at 2.4 s give min(2.2, 1.9) = 1.9 s.
        float runnerTime = Mathf.Min(outfieldTrajectory.GetBounceTime(0) + 1.0f, bounceTime - 0.5f);
        var leadRunTime = ShowLeadRunner(runnerTime, 0.5f, 0.75f);
        length = ShowJumbotron(leadRunTime);
    }

    /// <summary>
    /// An infielder jumps from his idle pose at 0.5 s and catches a liner with no bounce. Only the
    /// batter is run, and runners on base are set to idle on their bases from 0.75 s.
    /// </summary>
    private void BuildLineDriveInfieldCatch()
    {
        AddHitActions();

        var ball = GetBallController();

        var fielder = swingInput == null
            ? GetRandomMidfielder()
            : GetMidfielderFromSwingInput();
        var fielderActorId = GetActorId(fielder); 
        var fielderController = GetFielderController(fielder); 

        CatchAndThrowAction fielding = new CatchAndThrowAction(
            fielderController, AvatarAnimation.State.Idle_Jump_Catch, ball);
        fielding.startPose = FielderController.GetIdlePose(fielder);
        fielding.startTime = 0.5f;
        AddCatchAndThrowAction(fielderActorId, fielding);

        var outfieldCatchTrajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            fielding.catchPos,
            fielding.catchTime);
        var catchKinematics = new BallTrajectoryAction(GetBallController(), outfieldCatchTrajectory);
        AddFieldAction(ActorId.Ball, 0, catchKinematics.Play);

        // Only the batter runs; an Out outcome sends him one base, to first.
        AdvanceRunner(0);
        RunnersBackToBase(0.75f);

        AddBatterCamTransition();

        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 10f;
        AddCameraAction(0.75f, camChange);

        PlayFieldAction(0.75f, 0.75f);

        length = fielding.catchTime + 1f;
    }

    /// <summary>
    /// The third baseman dives at 0.25 s, facing -135 degrees, while a level 125 mph grounder goes
    /// out at -43 degrees; runners advance per the result.
    /// </summary>
    private void BuildGrounder()
    {
        AddHitActions();

        var ball = GetBallController();

        var animation = new AvatarAnimationAction(
            GetFielderController(PlayerPosition.ThirdBase).avatar,
            AvatarAnimation.State.Run_Dive_Miss);

        animation.startPose = Pose.PositionForward(
            FielderController.GetIdlePosition(PlayerPosition.ThirdBase), GetDirectionXZ(-135));

        AddFieldAction(ActorId.ThirdBase, 0.25f, animation.Play);

        var trajectory = GetHitTrajectory(-43, 0, 125);
        var ballKinematics = new BallTrajectoryAction(GetBallController(), trajectory);
        AddFieldAction(ActorId.Ball, 0, ballKinematics.Play);

        AdvanceRunners();
        AddBatterCamTransition();
        
        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 5f;
        AddCameraAction(1f, camChange);

        PlayFieldAction(1.0f, 1.0f);
    }

    /// <summary>
    /// With the big-hit meter effect on, always the default home run. Otherwise, for contact that
    /// is not above the ball, a quarter become a leap at the wall that just misses.
    /// </summary>
    private void BuildHomeRun()
    {
        if (useHomeRunMeterFx)
        {
            BuildHomeRunDefault();
        }
        else
        {
            bool laser = this.swingInput != null
                         && this.swingInput.contactPosition != SwingInput.ContactPosition.Above;
            if (laser && UnityEngine.Random.value < 0.25f)
            {
                BuildHomeRunAlmostCaught();
            }
            else
            {
                BuildHomeRunDefault();
            }
        }
    }

    /// <summary>
    /// The ball flies to the wall in a contact-dependent duration and is then handed its exit
    /// velocity to carry on. Every runner present runs home and past. The jumbotron and crowd sound
    /// start when the ball reaches the wall, and then the batter is shown rounding the bases.
    /// </summary>
    private void BuildHomeRunDefault()
    {
        AddHitActions();

        var trajectoryDuration = GetHomeRunTrajectoryDuration();
        var ball = GetBallController();
        var batter = GetBatterController(0);
        
        var trajectory = GetHomeRunTrajectory(trajectoryDuration);
        var ballKinematics = new BallTrajectoryAction(ball, trajectory);
        AddFieldAction(ActorId.Ball, 0, ballKinematics.Play);

        // Position and velocity are sampled here while building and applied when the ball reaches
        // the wall.
        var exitPosition = trajectory.GetPosition(trajectoryDuration);
        var exitVelocity = trajectory.GetVelocity(trajectoryDuration);
        AddFieldAction(ActorId.Ball, trajectoryDuration,
            delegate(float t, Timeline.PlayMode playMode) {
                ball.transform.position = exitPosition;
                ball.Hit(exitVelocity);
            });

        // Everyone runs past
        var runPastEnding = BaseRunEnding.RunPast;
        // numBases 4 puts every end base at home: Mathf.Min(i + 4, 4) is 4 for all four runners.
        AdvanceRunners(4, BatterController.SwingType.HomeRunHit, new BaseRunEnding[] {
            runPastEnding, runPastEnding, runPastEnding, runPastEnding
        });

        AddBatterCamTransition();

        float jumboTime = trajectoryDuration;
        var jumboAnimId = GetJumbotronAnimationId();
        AddJumbotronAction(jumboTime, jumboAnimId); 
        PlayAudio(jumboTime, "interactiveCrowdHomerunOverWall");

        var ballCam = new CameraControllerAction();
        ballCam.cameraId = CameraTransforms.Id.HighHome;
        ballCam.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        }); 
        ballCam.minFov = 10f;
        AddCameraAction(1.0f, ballCam);
        PlayFieldAction(1.0f, 1.0f);

        // play home run ref audio.
        PlayAudio(0.5f, "interactiveCrowdHomerunHit");

        // Show jumbotron camera.
        var jumbotronCam = new CameraControllerAction();
        jumbotronCam.cameraId = RandomHelper.PickRandom(new[] {
            CameraTransforms.Id.Low1B,
            CameraTransforms.Id.Low3B
        });
        jumbotronCam.SetTargets(new CameraControllerTarget[] {
            RenderObjectController.instance.field.jumbotronScreen
        });
        jumbotronCam.SetSmoothTime(1.0f);
        jumbotronCam.jumpToAimTarget = false;
        jumbotronCam.jumpToFovTarget = false;
        AddCameraAction(jumboTime, jumbotronCam);

        float jumboDuration = RenderObjectController.instance.jumbotronController.GetDuration(jumboAnimId);
        float playTime = jumboTime + jumboDuration;

        // The batter camera comes after the jumbotron animation ends, with field time jumped to 1
        // s before the batter's recorded arrival at home.
        float fieldTime = GetRunnerBaseTime(0, 4) - 1f;

        var batterCam = new CameraControllerAction();
        batterCam.cameraId = RandomHelper.PickRandom(new[]
        {
            CameraTransforms.Id.Low1B,
            CameraTransforms.Id.BattingCatcher,
            CameraTransforms.Id.BattingUmpire,
        });
        batterCam.SetTargets(new CameraControllerTarget[] {
            batter.cameraControllerTarget
        });
        AddCameraAction(playTime, batterCam);
        PlayFieldAction(playTime, fieldTime);

        this.length = playTime + 2f;

        // The catcher enters the disappointed state right away during building, not through the
        // timeline; AddIdleFielders leaves him out for PitchOutcome.HomeRun, while a Grandslam
        // still gives him an idle action.
        var catcher = RenderObjectController.instance.GetFielderController(PlayerPosition.Catcher);
        catcher.avatar.EnterState(AvatarAnimation.State.Disappointed);
    }

    /// <summary>
    /// Flight time to the wall: 2.75 s for normal contact or no input, 3.5 s for contact below, and
    /// 2.25 s for contact above.
    /// </summary>
    private float GetHomeRunTrajectoryDuration()
    {
        if (swingInput == null || swingInput.contactPosition == SwingInput.ContactPosition.Normal)
        {
            return 2.75f;
        }
        else if (swingInput.contactPosition == SwingInput.ContactPosition.Below)
        {
            return 3.5f;
        }
        else
        {
            return 2.25f;
        }
    }

    /// <summary>
    /// Outfielder at the wall with the jump-miss event moved to 4 s. The ball passes 2 units above
    /// the miss point at 4 s and then carries on through AddKinematicBall. The jumbotron plays at 5
    /// s, then the batter is shown from the umpire camera with field time set 1 s before his
    /// arrival home. It uses a standard swing, not the home run swing.
    /// </summary>
    private void BuildHomeRunAlmostCaught()
    {
        AddHitActions(BatterController.SwingType.StandardHit);

        var ball = GetBallController();

        var fielder = swingInput == null
            ? GetRandomOutfielder()
            : GetOutfielderFromSwingInput();
        var fielderActorId = GetActorId(fielder);
        var fielderController = GetFielderController(fielder);

        var idlePosition = FielderController.GetIdlePosition(fielder);
        var azimuth = GetAzimuth(idlePosition);
        var wallPosition = GetWallPosition(azimuth + UnityEngine.Random.Range(-5f, 5f));
        wallPosition.y = 0;
        var wallPose = Pose.PositionLookAt(wallPosition, Vector3.zero);
        wallPose.Translate(0, 0, 1);

        var idleAction = new AvatarAnimationAction(
            fielderController.avatar,
            AvatarAnimation.State.Outfielder_Idle);
        idleAction.startPose = wallPose;
        AddFieldAction(fielderActorId, 1f, idleAction.Play);

        var failTiming = new AvatarAnimationAction(fielderController.avatar, AvatarAnimation.State.Infielder_Jump_Miss);
        failTiming.SetEventTime(AvatarAnimation.Event.MissBall, 4);
        failTiming.startPose = wallPose;
        AddFieldAction(fielderActorId, failTiming.startTime, failTiming.Play);

        var erroredPos = failTiming.GetEventPos(AvatarAnimation.Event.MissBall);
        erroredPos.y += 2;

        var outfieldTrajectory = BallTrajectory.CreateNoBounce(
            GetPitchEndPosition(),
            erroredPos,
            4);
        var kinematicsAction = new BallTrajectoryAction(ball, outfieldTrajectory);
        AddFieldAction(ActorId.Ball, 0, kinematicsAction.Play);

        AdvanceRunners();
        AddKinematicBall(4, outfieldTrajectory);

        AddBatterCamTransition();
        
        var camChange = new CameraControllerAction();
        camChange.cameraId = CameraTransforms.Id.HighHome;
        camChange.SetTargets(new CameraControllerTarget[] {
            ball.cameraControllerTarget
        });
        camChange.minFov = 5f;
        AddCameraAction(1f, camChange);
        PlayFieldAction(1.0f, 1.0f);

        var jumbotronTime = ShowJumbotron(5f);

        var batter = GetBatterController(0);

        var camBatter = new CameraControllerAction();
        camBatter.cameraId = CameraTransforms.Id.BattingUmpire;
        camBatter.SetTargets(new CameraControllerTarget[] {
            batter.cameraControllerTarget,
        });
        AddCameraAction(jumbotronTime, camBatter);
        PlayFieldAction(jumbotronTime, GetRunnerBaseTime(0, 4) - 1f);

        this.length = jumbotronTime + 2f;

        var catcher = RenderObjectController.instance.GetFielderController(PlayerPosition.Catcher);
        catcher.avatar.EnterState(AvatarAnimation.State.Disappointed);
    }

    /// <summary>
    /// Field track names are the ActorId names, so every action for one actor shares one track.
    /// </summary>
    private void AddFieldAction(ActorId actor, float time,
                                Timeline.PlayDelegate play, Timeline.UpdateDelegate update = null)
    {
        fieldTimeline.Add(actor.ToString(), time, play, update);
    }

    private void AddCameraAction(float time, CameraControllerAction cca)
    {
        sceneTimeline.Add(kCamera, time, cca.Play);
    }

    /// <summary>
    /// The fielder's animation at its start, the ball caught at catchTime and moved to the throwing
    /// hand at transferTime; the throw itself is left to the caller.
    /// </summary>
    private void AddCatchAndThrowAction(ActorId actorId, CatchAndThrowAction c)
    {
        AddFieldAction(actorId, c.startTime, c.Play);
        AddFieldAction(ActorId.Ball, c.catchTime, c.CatchBall);
        AddFieldAction(ActorId.Ball, c.transferTime, c.TransferBall);
    }

    /// <summary>
    /// Same as the overload above, plus the given throw trajectory starting at the release time.
    /// </summary>
    private void AddCatchAndThrowAction(ActorId actorId, CatchAndThrowAction catchAction, 
                                        BallTrajectory throwTrajectory)
    {
        BallTrajectoryAction throwAction = new BallTrajectoryAction(GetBallController(), throwTrajectory);
        throwAction.startTime = catchAction.throwTime;

        AddFieldAction(actorId, catchAction.startTime, catchAction.Play);
        AddFieldAction(ActorId.Ball, catchAction.catchTime, catchAction.CatchBall);
        AddFieldAction(ActorId.Ball, catchAction.transferTime, catchAction.TransferBall);
        AddFieldAction(ActorId.Ball, catchAction.throwTime, throwAction.Play);
    }

    /// <summary>
    /// Jumbotron track action; returnToLineup defaults to true.
    /// </summary>
    private void AddJumbotronAction(float time, JumbotronController.AnimationId animationId,
                                    bool returnToLineup = true)
    {
        JumbotronAction action = new JumbotronAction(
            RenderObjectController.instance.jumbotronController,
            animationId,
            returnToLineup);
        AddFieldAction(ActorId.Jumbotron, time, action.Play);
    }

    /// <summary>
    /// Catch only, with no transfer, so the ball stays where CatchBall put it.
    /// </summary>
    private void AddCatchAction(ActorId actorId, CatchAndThrowAction catchAction)
    {
        AddFieldAction(actorId, catchAction.startTime, catchAction.Play);
        AddFieldAction(ActorId.Ball, catchAction.catchTime, catchAction.CatchBall);
    }

    private void AddFielderRunAction(ActorId actorId, float time, FielderRunAction r)
    {
        AddFieldAction(actorId, time, r.Play, r.Update);
    }

    private void AddTimeScaleAction(float time, float timeScale)
    {
        TimeScaleAction action = new TimeScaleAction(timeScale);
        sceneTimeline.Add(kTimeScale, time, action.Play);
    }

    /// <summary>
    /// Sets the ball trail and visibility from a point in scene time onward.
    /// </summary>
    private void AddBallEffectsAction(float time, bool ballTrail, bool ballVisible)
    {
        BallEffectsAction action = new BallEffectsAction(ballTrail, ballVisible);
        sceneTimeline.Add(kBallEffects, time, action.Play);
    }

    /// <summary>
    /// At scene time `time`, makes the field timeline play from field time `fieldTime`. Equal
    /// values keep the clocks together, a smaller fieldTime replays, and a larger one skips ahead.
    /// Example: (4.5, 3.875) replays 0.625 s.
    /// </summary>
    private void PlayFieldAction(float time, float fieldTime)
    {
        var playAction = new PlayTimelineAction(fieldTimeline);
        playAction.playTime = fieldTime;
        sceneTimeline.Add(kField, time, playAction.Play, playAction.Update);
    }

    private BallController GetBallController()
    {
        return RenderObjectController.instance.ballController;
    }

    /// <summary>
    /// Index 0 is the batter, and 1 to 3 are the runners on first to third.
    /// </summary>
    private BatterController GetBatterController(int i = 0)
    {
        return RenderObjectController.instance.GetRunner(i);
    }

    /// <summary>
    /// Maps fielder ActorIds back by offset; any non-fielder gives None.
    /// </summary>
    private PlayerPosition GetPlayerPosition(ActorId actorId)
    {
        if (actorId < ActorId.Pitcher || actorId > ActorId.RightField)
        {
            return PlayerPosition.None;
        }

        return PlayerPosition.Pitcher + ((int) actorId - (int) ActorId.Pitcher);
    }

    private FielderController GetFielderController(ActorId actorId)
    {
        return GetFielderController(GetPlayerPosition(actorId));
    }

    /// <summary>
    /// Batter to Runner3 map to index 0 to 3 by offset from Batter.
    /// </summary>
    private BatterController GetBatterController(ActorId actorId)
    {
        return GetBatterController((int) actorId - (int) ActorId.Batter);
    }

    private FielderController GetFielderController(PlayerPosition playerPosition)
    {
        return RenderObjectController.instance.GetFielderController(playerPosition);
    }

    private void AddHitActions()
    {
        AddHitActions(GetSwingType());
    }

    /// <summary>
    /// Order matters: idle setup, then the pitch, which sets pitcherWindup, then the swing, which
    /// reads it. The bat is dropped at 0.5 s.
    /// </summary>
    private void AddHitActions(BatterController.SwingType swingType)
    {
        AddInitialActions();
        AddPitchActions();
        AddBatterSwingActions(swingType);
        AddFieldAction(ActorId.Bat, 0.5f, DropBat);
    }

    private void AddInitialActions()
    {
        AddJumbotronAction(kMinTime, JumbotronController.AnimationId.None);
        AddIdleFielders();
        AddIdleOffense();
    }

    /// <summary>
    /// Every fielder, in ActorId order, gets his idle state at his idle pose from kMinTime; the
    /// catcher is skipped only for PitchOutcome.HomeRun.
    /// </summary>
    private void AddIdleFielders()
    {
        for (ActorId actorId = ActorId.Pitcher; actorId <= ActorId.RightField; ++actorId)
        {
            if (this.result.pitchOutcome == PitchOutcome.HomeRun && actorId == ActorId.Catcher)
            {
                continue;
            }
            var p = GetPlayerPosition(actorId);
            var fielder = GetFielderController(p);
            var idleAnimation = new AvatarAnimationAction(fielder.avatar, fielder.GetIdleState());
            idleAnimation.startPose = FielderController.GetIdlePose(p);
            AddFieldAction(actorId, kMinTime, idleAnimation.Play);
        }
    }

    /// <summary>
    /// Each runner present, batter included, idles at his pose from kMinTime, and the bat is
    /// attached at the same time.
    /// </summary>
    private void AddIdleOffense()
    {
        for (int i = 0; i < 4; ++i)
        {
            var outcome = GetRunnerOutcome(i);
            if (outcome == RunnerOutcome.None)
            {
                continue;
            }
            var actorId = (ActorId)((int) ActorId.Batter + i);
            var runner = GetBatterController(i);
            var idleAnimation = new AvatarAnimationAction(runner.avatar, runner.GetIdleState());
            idleAnimation.startPose = GetIdleRunnerPose(i);
            AddFieldAction(actorId, kMinTime, idleAnimation.Play);
        }
        AddFieldAction(ActorId.Bat, kMinTime, AttachBat);
    }

    /// <summary>
    /// The pitch's end is set to 0 so the ball reaches the plate at field time 0. The pitcher's
    /// release is tied to the pitch start, and the ball is put in his hand from kMinTime.
    /// </summary>
    private void AddPitchActions()
    {
        var ball = GetBallController();
        var pitcherController = GetFielderController(PlayerPosition.Pitcher);

        var ballPitch = new PitchTrajectoryAction(ball, pitchTrajectory);
        ballPitch.endTime = 0;

        pitcherWindup = new CatchAndThrowAction(
            pitcherController, AvatarAnimation.State.Pitcher_Wind_Up_Pitch, ball);
        pitcherWindup.startPose = FielderController.GetIdlePose(PlayerPosition.Pitcher);
        pitcherWindup.throwTime = ballPitch.startTime;

        fieldTimeline.Add(ActorId.Ball.ToString(), kMinTime, pitcherWindup.TransferBall);
        fieldTimeline.Add(ActorId.Ball.ToString(), ballPitch.startTime, ballPitch.Play);
        fieldTimeline.Add(ActorId.Pitcher.ToString(), pitcherWindup.startTime, pitcherWindup.Play);
    }

    /// <summary>
    /// The batter's wind-up starts with the pitcher's, and the swing's hit moment is field time 0,
    /// when the pitch arrives; the swing type is stored on the play.
    /// </summary>
    private void AddBatterSwingActions(BatterController.SwingType swingType)
    {
        var batterController = GetBatterController(0);

        var idlePose = BatterController.GetIdlePose(0, batterController.handedness);
        var windUpAnimation = new AvatarAnimationAction(
            batterController.avatar, 
            batterController.windUpState);

        windUpAnimation.startPose = idlePose;
        windUpAnimation.startTime = pitcherWindup.startTime;
        fieldTimeline.Add(ActorId.Batter.ToString(), windUpAnimation.startTime, windUpAnimation.Play);

        var swingAnimation = new BatterSwingAction(batterController, swingType);
        swingAnimation.startPose = idlePose;
        swingAnimation.hitTime = 0;
        fieldTimeline.Add(ActorId.Batter.ToString(), swingAnimation.startTime, swingAnimation.Play);

        play.swingType = swingType;
    }

    /// <summary>
    /// Home run swings for home runs and grand slams, a miss for strikes and fouls, and a standard
    /// hit for everything else.
    /// </summary>
    private BatterController.SwingType GetSwingType()
    {
        switch (result.pitchOutcome)
        {
            case PitchOutcome.HomeRun:
            case PitchOutcome.Grandslam:
                return BatterController.SwingType.HomeRunHit;
            case PitchOutcome.Strike:
            case PitchOutcome.FoulBall:
                return BatterController.SwingType.Miss;
            default:
                return BatterController.SwingType.StandardHit;
        }
    }

    /// <summary>
    /// Index 0 is the batter's outcome and 1 to 3 those of the runners on first to third; any other
    /// index is out of range.
    /// </summary>
    private RunnerOutcome GetRunnerOutcome(int i)
    {
        RunnerOutcome[] outcomes = new RunnerOutcome[]
            {
                result.batter,
                result.runner1,
                result.runner2,
                result.runner3
            };

        return outcomes[i];
    }

    /// <summary>
    /// From startTime, runners from first on idle standing on their own base.
    /// </summary>
    private void RunnersBackToBase(float startTime)
    {
        for (int i = 1; i < 4; ++i)
        {
            var outcome = GetRunnerOutcome(i);
            if (outcome == RunnerOutcome.None)
            {
                return;
            }
            var actorId = (ActorId)((int) ActorId.Batter + i);
            // Facing comes from the avatar's current pose at build time.
            var pose = this.GetBatterController(actorId).avatar.currentPose;
            var standingBase = new Pose(GetBasePosition(i), pose.rotation);
            var idleAction = new AvatarAnimationAction(GetBatterController(actorId).avatar, AvatarAnimation.State.Infielder_Idle);
            idleAction.endPose = standingBase;
            idleAction.startTime = startTime;
            AddFieldAction(actorId, idleAction.startTime, idleAction.Play);
        }
    }

    private void AdvanceRunners()
    {
        for (int i = 0; i < 4; i++)
        {
            AdvanceRunner(i);
        }
    }

    /// <summary>
    /// A runner with no outcome does nothing. The end base is runnerIndex plus baseNum, which works
    /// out to the outcome's offset from RunnerOutcome.FirstBase, and an Out sends the runner one
    /// base. Runs that end at first or home run past; others stop.
    /// </summary>
    private void AdvanceRunner(int runnerIndex)
    {
        RunnerOutcome outcome = GetRunnerOutcome(runnerIndex);
        if (outcome == RunnerOutcome.None)
        {
            return;
        }
        int baseNum = (int)outcome - (int)RunnerOutcome.FirstBase - runnerIndex;
        if (outcome == RunnerOutcome.Out)
        {
            baseNum = 1;
        }

        int endBaseNum = runnerIndex + baseNum;
        Vector3 startPos = GetBaseRunnerStartPosition(runnerIndex);
        float startTime = GetBaseRunnerStartTime(runnerIndex);
        BaseRunEnding ending = BaseRunEnding.Stop;
        if (endBaseNum == 1 || endBaseNum == 4)
        {
            ending = BaseRunEnding.RunPast;
        }

        AddRunBaseActions(runnerIndex,
                          BatterRunAction.Mode.Run,
                          startTime, startPos, runnerIndex + 1, endBaseNum, ending);
    }

    /// <summary>
    /// Each runner present goes numBases from his base, capped at home, finishing with endings[i];
    /// endings needs four entries.
    /// </summary>
    private void AdvanceRunners(int numBases, BatterController.SwingType swingType, BaseRunEnding[] endings)
    {
        for (int i = 0; i < 4; i++)
        {
            if (GetRunnerOutcome(i) == RunnerOutcome.None)
            {
                continue;
            }
            var startPos = GetBaseRunnerStartPosition(i);
            var startTime = GetBaseRunnerStartTime(i);

            AddRunBaseActions(i,
                              BatterRunAction.Mode.Run,
                              startTime, startPos, i + 1, Mathf.Min(i + numBases,4), endings[i]);
        }
    }

    /// <summary>
    /// The batter runs through first, and each runner on base leads off and then stops back on his
    /// base at tagTime.
    /// </summary>
    private void AdvanceRunnersAndTag(float tagTime)
    {
        AddRunBaseAction(0, 1, BaseRunEnding.RunPast);
        for (int i = 1; i < 4; ++i)
        {
            if (GetRunnerOutcome(i) == RunnerOutcome.None)
            {
                continue;
            }

            AdvanceAndTag(i, tagTime);
        }
    }

    /// <summary>
    /// The runner sets off toward the next base at time 0. A second run carries him to the hard
    /// stop's start pose from half of that stop's start time. The hard stop faces back toward his
    /// base with the left foot matched to it, ending at tagTime.
    /// </summary>
    private void AdvanceAndTag(int runnerIndex, float tagTime)
    {
        Vector3 start = GetBasePosition(runnerIndex);
        Vector3 end = GetBasePosition(runnerIndex + 1);
        Vector3 dir = end - start;
        dir.Normalize();
        var runnerController = GetBatterController(runnerIndex);
        ActorId runnerActor = (ActorId)(ActorId.Batter + runnerIndex);

        var hardStop = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Hard_Stop);
        hardStop.endPose = Pose.PositionForward(start, -dir);
        hardStop.MatchTarget(start, Quaternion.identity, AvatarTarget.LeftFoot,
                             new MatchTargetWeightMask(Vector3.one, 0.0f),
                             0, hardStop.endTime);
        // endTime is assigned after the pose and foot target are set, and startTime is read only
        // afterward, so the lead-off timings follow tagTime.
        hardStop.endTime = tagTime;

        var runLeadOff = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Run_01);
        runLeadOff.startPose = Pose.PositionForward(start, dir);
        runLeadOff.startTime = 0;

        // Weigh runner in center of base line.
        var runLeadOff2 = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Run_01);
        runLeadOff2.startTime = hardStop.startTime * 0.5f;
        runLeadOff2.endPose = hardStop.startPose;
        runLeadOff2.enableTransition = false;

        AddFieldAction(runnerActor, runLeadOff.startTime, runLeadOff.Play);
        AddFieldAction(runnerActor, runLeadOff2.startTime, runLeadOff2.Play);
        AddFieldAction(runnerActor, hardStop.startTime, hardStop.Play);
    }

    /// <summary>
    /// A run from the runner's default start time and position, beginning at his next base.
    /// </summary>
    private void AddRunBaseAction(int runnerIndex, int endBase, BaseRunEnding ending)
    {
        AddRunBaseActions(runnerIndex,
                          BatterRunAction.Mode.Run,
                          GetBaseRunnerStartTime(runnerIndex),
                          GetBaseRunnerStartPosition(runnerIndex), runnerIndex + 1, endBase,
                          ending);
    }

    /// <summary>
    /// The batter starts from a fixed point near the plate; runners on base start from their
    /// right-handed idle spots.
    /// </summary>
    private Vector3 GetBaseRunnerStartPosition(int runnerIndex)
    {
        if (runnerIndex == 0)
        {
            return new Vector3(1.263938f, 0f, 2.89906f);
        }
        return BatterController.GetIdlePosition(runnerIndex, AvatarAnimation.Handedness.Right);
    }

    /// <summary>
    /// The batter leaves 1 s after the pitch arrives, and other runners leave at 0. A runner on
    /// first who is stealing leaves t1 of the pitch trajectory before 0, so he is already running
    /// when the ball arrives.
    /// </summary>
    private float GetBaseRunnerStartTime(int runnerIndex)
    {
        if (runnerIndex == 0)
        {
            return 1.0f;
        }
        else if (runnerIndex == 1 && attemptSteal2b)
        {
            return -pitchTrajectory.t1;
        }
        return 0f;
    }

    /// <summary>
    /// Schedules a run from startPos to endBase. For each base it rounds, the runner goes straight
    /// to the tangent point of a turning circle inside the base, then turns onto the next leg at 60
    /// degrees per second. At the last base it adds the chosen ending. Each arrival is recorded in
    /// runnerBaseTimes for later camera timing.
    /// </summary>
    private void AddRunBaseActions(int runnerIndex, BatterRunAction.Mode mode, float startTime,
                                   Vector3 startPos, int beginBase, int endBase, BaseRunEnding ending)
    {
        var actorId = ActorId.Batter + runnerIndex;

        var runnerController = GetBatterController(runnerIndex);
        var stateType = BatterRunAction.GetState(mode);
        var stateInfo = runnerController.avatar.avatarAnimationInfo.
                        FindStateInfo(stateType);

        var runnerVelocity = stateInfo.velocity;
        var runSpeed = runnerVelocity.z;

        // The turning radius is speed over a turn rate of pi/3 radians (60 degrees) per second; 6
        // units/s, for example, gives a radius of about 5.73.
        float distanceToRotate = runSpeed / (float) (Math.PI / 3f);

        var currentPositionHack = startPos;
        float currentTimeHack = startTime;
        // beginBase is the first base the runner heads for. Bases from beginBase up to but not
        // including endBase are rounded, so when beginBase equals endBase he runs straight to
        // endBase.
        for (int i = beginBase; i < endBase; ++i)
        {
            var running = GetBasePosition(i);
            var next = GetBasePosition(i + 1);
            // The circle centre sits one radius toward the infield side of the base, per
            // GetTurnCenterDirection.
            Vector3 turnCenter = running + (GetTurnCenterDirection(i) * distanceToRotate);

            // Find where runner should start turning.
            Vector3 turnStart = GeometryHelper.FindTangentPointXZ(
                turnCenter, distanceToRotate, currentPositionHack, 1);

            Vector3 nextDir, turnEnd;
            // If the next base is the last one, he leaves the circle on the tangent aimed at it;
            // otherwise he leaves parallel to the next base line, one radius out.
            if (i + 1 == endBase)
            {
                turnEnd = GeometryHelper.FindTangentPointXZ(turnCenter, distanceToRotate, next, -1);
                nextDir = (next - turnEnd);
                nextDir.Normalize();
            }
            else
            {
                nextDir = next - running;
                nextDir.Normalize();

                Vector3 exitTangent = nextDir;
                GeometryHelper.InPlacePerpXZ(ref exitTangent, 1.0f);

                turnEnd = turnCenter + (exitTangent * distanceToRotate);
            }

            Vector3 towardsDir = (turnStart - currentPositionHack);
            float distance = towardsDir.magnitude;
            Quaternion towardsRotation = Quaternion.LookRotation(towardsDir / distance);
            Quaternion turnExit = Quaternion.LookRotation(nextDir);

            // The straight leg takes distance over run speed, and the turn takes the heading
            // change at 60 degrees per second, so a 90 degree turn takes 1.5 s.
            float moveTime = distance / runSpeed;

            float turnTime =
                Mathf.Abs(Mathf.DeltaAngle(towardsRotation.eulerAngles.y, turnExit.eulerAngles.y)) / 60f;

            var firstRunAction = new BatterRunAction(runnerController, mode,
                                                     moveTime, 
                                                     new Pose(turnStart, towardsRotation));
            AddBatterRunAction(actorId, currentTimeHack, firstRunAction);

            var turnAction = new BatterRunAction(runnerController, mode, turnTime,
                                                 new Pose(turnEnd, turnExit), -60f);
            AddBatterRunAction(actorId, currentTimeHack + moveTime, turnAction);

            // Arrival at base i is recorded as the halfway point of the straight leg toward it.
            SetRunnerBaseTime(runnerIndex, i, currentTimeHack + moveTime * 0.5f);
            currentTimeHack = currentTimeHack + moveTime + turnTime;
            currentPositionHack = turnEnd;
        }

        Vector3 end = GetBasePosition(endBase);
        Vector3 tangent = (end - currentPositionHack).normalized;
        Pose endPose = Pose.PositionForward(end, tangent);

        float endTime = 0f;
        // The slide's overshoot along z is taken back off the run's end pose, with 0.5 to the
        // side, so the slide finishes on the base. Its pose at 1.15 s is pinned on the base, and
        // arrival is recorded 1.15 s into the slide.
        if (ending == BaseRunEnding.Slide)
        {
            var slideAction = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_SlideToBase);

            float overshoot = slideAction.endPose.position.z;
            endPose.Translate(0.5f, 0, -overshoot);
            slideAction.SetPoseAtTime(1.15f, Pose.PositionForward(end, tangent));
            slideAction.MatchTarget(end, Quaternion.identity, AvatarTarget.LeftFoot,
                                    new MatchTargetWeightMask(Vector3.one, 0.0f),
                                    0, slideAction.endTime - 0.25f);

            float endRunTime = (endPose.position - currentPositionHack).magnitude / runSpeed;

            var finalRunAction = new BatterRunAction(runnerController, mode, endRunTime, endPose);
            AddBatterRunAction(actorId, currentTimeHack, finalRunAction);
            AddFieldAction(actorId, currentTimeHack + endRunTime, slideAction.Play);
            SetRunnerBaseTime(runnerIndex, endBase, currentTimeHack + endRunTime + 1.15f);
            endTime = currentTimeHack + endRunTime + slideAction.endTime;
        }
        else if (ending == BaseRunEnding.Stop)
        {
            // The run ends where the hard stop begins, and the stop ends on the base; arrival is
            // recorded when the stop starts.
            var stopAction = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Hard_Stop);
            stopAction.endPose = endPose;
            var startActionPose = stopAction.startPose;
            float endRunTime = (startActionPose.position - currentPositionHack).magnitude / runSpeed;
            var finalRunAction = new BatterRunAction(runnerController, mode, endRunTime, startActionPose);

            stopAction.startTime = currentTimeHack + endRunTime;
            AddBatterRunAction(actorId, currentTimeHack, finalRunAction);
            AddFieldAction(actorId, stopAction.startTime, stopAction.Play);
            SetRunnerBaseTime(runnerIndex, endBase, currentTimeHack + endRunTime);
            endTime = stopAction.endTime;
        }
        else if (ending == BaseRunEnding.RunPast)
        {
            // Through first base, the run target moves past the base by 0.375 s of running and the
            // recorded arrival is taken back by 0.375 s. Example: at 6 units/s the target sits
            // 2.25 units past the base.
            float correctionTime = 0;
            if (endBase == 1)
            {
                // Attempt to more accurately calculate the running time.
                // Base is a little past idle spot.
                correctionTime = 0.375f;
                endPose.Translate(0, 0, runSpeed * correctionTime);
            }

            float endRunTime = (endPose.position - currentPositionHack).magnitude / runSpeed;
            var runPastAction = new BatterRunAction(runnerController, mode, endRunTime, endPose);
            var stopAction = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Hard_Stop);

            stopAction.startTime = currentTimeHack + endRunTime;
            stopAction.startPose = endPose;
            AddBatterRunAction(actorId, currentTimeHack, runPastAction);
            AddFieldAction(actorId, stopAction.startTime, stopAction.Play);

            SetRunnerBaseTime(runnerIndex, endBase, currentTimeHack + endRunTime - correctionTime);
            endTime = stopAction.endTime;
        }

        // If we make it to home, we need to get rid of him.
        if (endBase == 4 && runnerIndex != GetLastRunnerToBase(endBase))
        {
            // Runners who score are moved far off the field 2 s after their run ends, except the
            // one GetLastRunnerToBase(4) names.
            var vanish = new AvatarAnimationAction(runnerController.avatar, AvatarAnimation.State.Batter_Idle_OnBase);
            vanish.startPose = new Pose(new Vector3(1000, 0, 0), Quaternion.identity);
            vanish.startTime = endTime + 2; // time to walk off
            AddFieldAction(actorId, vanish.startTime, vanish.Play);
        }
    }
    
    /// <summary>
    /// At scene 0.125 s the camera starts following the ball and batter without zooming, with 0.5 s
    /// angle smoothing.
    /// </summary>
    private void AddBatterCamTransition()
    {
        var camChange = new CameraControllerAction();
        camChange.SetTargets(new CameraControllerTarget[]
        {
            GetBallController().cameraControllerTarget,
            GetBatterController(0).cameraControllerTarget
        });
        camChange.allowZoomIn = false;
        camChange.allowZoomOut = false;
        camChange.jumpToAimTarget = false;
        camChange.jumpToFovTarget = false;
        camChange.yAngleSmoothTime = 0.5f;
        camChange.xAngleSmoothTime = 0.5f;
        AddCameraAction(0.125f, camChange);
    }

    private void AddBatterRunAction(ActorId actorId, float time, BatterRunAction r)
    {
        AddFieldAction(actorId, time, r.Play, r.Update);
    }

    /// <summary>
    /// Base 1 gives -x, base 2 gives -z and base 3 gives +x, each pointing from the base toward the
    /// infield; other bases give zero, so the circle centre sits on the base.
    /// </summary>
    private Vector3 GetTurnCenterDirection(int baseNum)
    {
        switch (baseNum)
        {
            case 1:
                return Vector3.left;
            case 2:
                return Vector3.back;
            case 3:
                return Vector3.right;
            default:
                return Vector3.zero; 
        }
    }

    /// <summary>
    /// Public field coordinates; 0 and 4 are the same home plate point, and an unknown number gives
    /// the origin.
    /// </summary>
    public static Vector3 GetBasePosition(int baseNum)
    {
        switch (baseNum)
        {
            case 1:
                return new Vector3(19.11512f, 0f, 19.40032f);
            case 2:
                return new Vector3(0f, 0f, 38.77039f);
            case 3:
                return new Vector3(-19.12f, 0f, 19.37f);
            case 0:
            case 4:
                return new Vector3(-0.001126436f, 0f, 0.2704245f);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Covering spot at a fixed offset of -0.5 in x and +1 in z from the base.
    /// </summary>
    private Vector3 GetCoverBasePosition(int baseNum)
    {
        return GetBasePosition(baseNum) + new Vector3(-0.5f, 0, 1);
    }

    /// <summary>
    /// Covering spot 0.25 toward lookAt and 0.5 to its side, so the baseman stands just off the bag
    /// facing the play.
    /// </summary>
    private Vector3 GetCoverBasePosition(int baseNum, Vector3 lookAt)
    {
        var p = GetBasePosition(baseNum);
        var dir = (lookAt - p).normalized;
        var perp = GeometryHelper.PerpXZ(dir);
        p += dir * 0.25f;
        p += perp * 0.5f;

        return p;
    }

    /// <summary>
    /// The pitch end point p1 is in the field's virtual transform space; this returns it in world
    /// space.
    /// </summary>
    private Vector3 GetPitchEndPosition()
    {
        return RenderObjectController.instance.field.virtualTransform.TransformPoint(pitchTrajectory.p1);
    }

    /// <summary>
    /// Runners whose base changes in the result face their next base; unmoved runners and the
    /// batter use the plain idle pose.
    /// </summary>
    private Pose GetIdleRunnerPose(int runnerIndex)
    {
        var handedness = GetBatterController(runnerIndex).handedness;
        if (runnerIndex > 0 && !result.RunnerBaseUnchanged(runnerIndex))
        {
            return Pose.PositionLookAt(
                BatterController.GetIdlePosition(runnerIndex, handedness),
                GetBasePosition(runnerIndex + 1));
        }
        return BatterController.GetIdlePose(runnerIndex, handedness);
    }

    /// <summary>
    /// Returns 0 when nothing was recorded for that runner and base.
    /// </summary>
    private float GetRunnerBaseTime(int runnerIndex, int baseIndex)
    {
        float time = 0;
        int idx = GetRunnerBaseKey(runnerIndex, baseIndex);
        runnerBaseTimes.TryGetValue(idx, out time);
        return time;
    }

    private void SetRunnerBaseTime(int runnerIndex, int baseIndex, float time)
    {
        int idx = GetRunnerBaseKey(runnerIndex, baseIndex);
        runnerBaseTimes[idx] = time;
    }

    /// <summary>
    /// Example: runner 1 at base 2 gives 1 * 4 + 1 = 5; keys are distinct for bases 1 to 4.
    /// </summary>
    private int GetRunnerBaseKey(int runnerIndex, int baseIndex)
    {
        return runnerIndex * 4 + (baseIndex - 1);
    }

    /// <summary>
    /// Scans runners from the batter upward, skipping empty and out runners, and returns the first
    /// whose outcome value less 1 reaches baseIndex; returns -1 when none does.
    /// </summary>
    private int GetLastRunnerToBase(int baseIndex)
    {
        for (int i = 0; i < 4; ++i)
        {
            var outcome = result.GetRunnerOutcome(i);
            if (outcome == RunnerOutcome.None || outcome == RunnerOutcome.Out)
            {
                continue;
            }

            int toBase = (int)outcome - 1;
            if (toBase >= baseIndex)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Runs each time its track fires, whatever the play mode.
    /// </summary>
    private void AttachBat(float time, Timeline.PlayMode playMode)
    {
        var batter = GetBatterController(0);
        var bat = RenderObjectController.instance.batController;
        bat.gameObject.SetActive(true);
        batter.HoldBat(bat);
        batter.bigHitActive = useHomeRunMeterFx;
    }

    /// <summary>
    /// Hides the bat and clears the big-hit flag only in Play mode.
    /// </summary>
    private void DropBat(float time, Timeline.PlayMode playMode)
    {
        if (playMode == Timeline.PlayMode.Play)
        {
            var bat = RenderObjectController.instance.batController;
            bat.gameObject.SetActive(false);
            GetBatterController(0).bigHitActive = false;
        }
    }

    private bool AreBasesLoaded()
    {
        return result.runner1 != RunnerOutcome.None &&
               result.runner2 != RunnerOutcome.None &&
               result.runner3 != RunnerOutcome.None;
    }

    private bool AreBasesEmpty()
    {
        return result.runner1 == RunnerOutcome.None &&
               result.runner2 == RunnerOutcome.None &&
               result.runner3 == RunnerOutcome.None;
    }

    /// <summary>
    /// Plays the sound at the main camera's position at the moment the action fires.
    /// </summary>
    private void PlayAudio(float time, string soundId)
    {
        var timeline = sceneTimeline;

        timeline.Add(kAudio, time, delegate(float t, Timeline.PlayMode playMode) {
            AudioResourcePlayer.Instance.PlaySound3D(soundId, -1, Camera.main.transform.position, true);
        });
    }

    /// <summary>
    /// The message callback fires only when the action's time argument is under 0.1, passing 1 for
    /// a stolen base and 0 otherwise, cast to PlayOutcome.
    /// </summary>
    private void PlayMessage(float time, bool didStealBase)
    {
        var timeline = sceneTimeline;

        timeline.Add(kMessage, time, delegate(float t, Timeline.PlayMode playMode) {
            if (t < 0.1f && play.messageCallback != null)
            {
                play.messageCallback((PlayOutcome) (didStealBase ? 1 : 0));
            }
        });
    }

    /// <summary>
    /// The grand slam animation needs loaded bases, so either home run outcome can show either
    /// animation.
    /// </summary>
    private JumbotronController.AnimationId GetJumbotronAnimationId()
    {
        switch (result.pitchOutcome)
        {
            case PitchOutcome.Error:
                return JumbotronController.AnimationId.Error;
            case PitchOutcome.Single:
                return JumbotronController.AnimationId.Single;
            case PitchOutcome.Double:
                return JumbotronController.AnimationId.Double;
            case PitchOutcome.Triple:
                return JumbotronController.AnimationId.Triple;
            case PitchOutcome.HomeRun:
            case PitchOutcome.Grandslam:
                if (AreBasesLoaded())
                {
                    return JumbotronController.AnimationId.GrandSlam;
                }
                else
                {
                    return JumbotronController.AnimationId.HomeRun;
                }
            default:
                return JumbotronController.AnimationId.None;
        }
    }

    /// <summary>
    /// Per-outfielder entry in FindFielders: where he starts, and when and where he can field the
    /// ball.
    /// </summary>
    private class FielderQueryResult
    {
        public PlayerPosition playerPosition;
        public Vector3 startPosition;
        public float time;
        public Vector3 catchPosition;
    }

    /// <summary>
    /// A hit trajectory paired with the latest time at which to cut to the lead runner.
    /// </summary>
    private class HitResult
    {
        public BallTrajectory trajectory;
        public float cutTime;

        public HitResult(BallTrajectory trajectory, float cutTime)
        {
            this.trajectory = trajectory;
            this.cutTime = cutTime;
        }
    }
}
