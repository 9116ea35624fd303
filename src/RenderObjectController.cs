/*
 * Holds the scene objects used to show a baseball play. A singleton created by Init receives the
 * field, field camera, fielders, runners, bat and ball through its Init methods and then arranges
 * them. PreparePlay activates the field and puts fielders and batter/runners into idle poses,
 * taking appearances from the live game when there is one; it then attaches the ball to the
 * pitcher and the bat to the batter. Camera helpers move the field camera between named poses,
 * hiding the catcher for batting views, and the chosen batting view is kept in PlayerPrefs.
 * InitField must run before InitFieldCamera, and all Init calls before PreparePlay.
 */
using Baseball.DAO.Game;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RenderObjectController : MonoBehaviour
{
    public static RenderObjectController instance { get; private set; }

    public Field field { get; private set; }
    public FieldCamera mainCamera { get; private set; }
    public CameraController mainCameraController { get; private set; }
    public JumbotronController jumbotronController { get; private set; }
    
    public BatterController batterController
    {
        // Runner slot 0 is the batter, and slots 1 to 3 hold the other batter/runner controllers.
        get { return runners[0]; }
    }

    public FielderController pitcherController
    {
        // Fielder slot 0, which under GetFielderController's mapping belongs to position value 1.
        get { return fielders[0]; }
    }
    
    public BallController ballController { get; private set; }
    public BatController batController { get; private set; }
    public StrikeZonePanel strikeZonePanel { get; private set; }
    
    private enum BattingCamera {
        Umpire,
        Catcher,
    }

    /// <summary>
    /// Empty slots (9 fielders, 4 runners) until InitFielders and InitRunners replace them. The
    /// loops below assume at least these counts.
    /// </summary>
    private FielderController[] fielders = new FielderController[9];
    private BatterController[] runners = new BatterController[4];
    
    private BattingCamera battingCamera
    {
        // Stored as an int under "render.battingCamera", so the choice survives restarts. Reads as
        // Umpire when nothing is stored.
        get { return (BattingCamera)PlayerPrefs.GetInt("render.battingCamera", (int)BattingCamera.Umpire); }
        set { PlayerPrefs.SetInt("render.battingCamera", (int)value); }
    }

    public bool fieldEnabled
    {
        get { return field.gameObject.activeSelf; }
        set { field.gameObject.SetActive(value); }
    }

    public bool playersEnabled
    {
        // Toggles only the field's objectRoot, separately from fieldEnabled, which toggles the
        // whole field.
        get { return field.objectRoot.gameObject.activeSelf; }
        set { field.objectRoot.gameObject.SetActive(value); }
    }

    public bool isBallVisible {
        get { return IsBallVisible(); }
    }

    public static void Init()
    {
        var go = new GameObject("Render");
        instance = go.AddComponent<RenderObjectController>();
    }
                    
    public void InitField(Field field)
    {
        this.field = field;
        jumbotronController = field.rttRoot.GetComponent<JumbotronController>();
    }
    
    public void InitFieldCamera(FieldCamera fieldCamera)
    {
        mainCamera = fieldCamera;
        mainCameraController = fieldCamera.cameraController;
    
        // The skybox is optional and is only linked to the camera when the field has one.
        if (field.skybox != null) {
            mainCamera.skyboxTransform = field.skybox.transform;
        }
    
        // Subscribes ball rescaling to run before every cull of this camera.
        mainCamera.onPreCull += OnCameraPreCull;
    }

    public void InitFielders(FielderController[] fielders)
    {
        this.fielders = fielders;
    }
    
    public void InitRunners(BatterController[] runners)
    {
        this.runners = runners;
    }
    
    public void InitBat(BatController bat)
    {
        this.batController = bat;
    }
    
    public void InitBall(BallController ball)
    {
        this.ballController = ball;
    }

    public void InitLightmap(Texture2D[] lightmapTextures)
    {
        // Lightmaps may not be required for performance/quality reasons
        if (lightmapTextures == null) {
            return;
        }
        
        var length = lightmapTextures.Length;
        var lightmapDatas = new LightmapData[length];
        
        // Each texture becomes the far lightmap of one entry, in the same order. For example,
        // three textures give three LightmapData entries.
        for (int i = 0; i < length; i++) {
            lightmapDatas[i] = new LightmapData();
            lightmapDatas[i].lightmapFar = lightmapTextures[i];
        }

        LightmapSettings.lightmapsMode = LightmapsMode.Single;
        LightmapSettings.lightmaps = lightmapDatas;
    }

    public FielderController GetFielderController(PlayerPosition playerPosition)
    {
        // Position values start at 1, so value 2 reads fielders[1]. This matches the 1 + i mapping
        // in SetupIdleFielders.
        return fielders[(int)playerPosition - 1];
    }

    public BatterController GetRunner(int i)
    {
        return runners[i];
    }

    public void RandomizePlayerAppearances()
    {
        // Fielders get a random handedness and the red uniform. Runners keep their handedness and
        // are only restyled when active in the hierarchy.
        for (int i = 0; i < 9; ++i) {
            var fielder = fielders[i];
            fielder.handedness = EnumHelper.GetRandomValue<AvatarAnimation.Handedness>();
            SetRandomAppearance(fielder.appearance, AvatarAppearance.Uniform.Red);
        }

        for (int i = 0; i < 4; ++i) {
            var runner = GetRunner(i);
            if (runner.gameObject.activeInHierarchy) {
                SetRandomAppearance(runner.appearance, AvatarAppearance.Uniform.Blue);
            }
        }
    }

    public void PreparePlay()
    {
        // Field and players are enabled first, so the setup below works on active objects.
        fieldEnabled = true;
        playersEnabled = true;
        // Fielders are set up before batters because, for switch hitters, GetBattingHandedness
        // reads the pitcher handedness set here.
        SetupIdleFielders();
        SetupIdleBatterRunners();
        AttachBallToPitcher();
        AttachBatToBatter();
    }

    public void PrepareBatting()
    {
        PreparePlay();
        ShowBattingCamera();
    }

    public void AttachBallToPitcher()
    {
        // The ball is activated before being placed in the pitcher's throwing hand; the bat below
        // gets the same treatment.
        ballController.gameObject.SetActive(true);
        pitcherController.AttachBallToThrowingHand(ballController);
    }

    void AttachBatToBatter()
    {
        batController.gameObject.SetActive(true);
        batterController.HoldBat(batController);
    }

    public void ShowBattingCamera()
    {
        // Clears the camera controller, then snaps straight to the stored batting view without a
        // tween.
        ResetCameraController();
        UpdateCameraPose(GetCameraId(battingCamera));
    }

    public void ShowAerialCamera()
    {
        ResetCameraController();
        UpdateCameraPose(CameraTransforms.Id.Aerial);
    }
    
    public void ToggleBattingCamera()
    {
        var nextBattingCamera = GetNextBattingCamera(battingCamera);
        // Tweens over 0.3 seconds from the umpire view to the catcher view or back. Only then is
        // the new choice stored.
        TweenCameraToPose(GetCameraId(nextBattingCamera), 0.3f);
        battingCamera = nextBattingCamera;
    }

    public CameraTransforms.Id GetBattingCameraId()
    {
        return GetCameraId(battingCamera);
    }

    public void UpdateCameraPose(CameraTransforms.Id cameraId)
    {
        // Catcher visibility is set first, then the camera snaps to the pose looked up by id.
        UpdateObjectVisibility(cameraId);
        mainCamera.UpdatePose(field.cameraTransforms.FindById(cameraId));
    }

    void UpdateObjectVisibility(CameraTransforms.Id cameraId)
    {
        // Both batting views hide the catcher avatar, and any other view shows it again.
        var isBattingCamera = cameraId == CameraTransforms.Id.BattingCatcher || cameraId == CameraTransforms.Id.BattingUmpire;
        GetFielderController(PlayerPosition.Catcher).appearance.isVisible = !isBattingCamera;
    }
    
    static CameraTransforms.Id GetCameraId(BattingCamera bc)
    {
        switch (bc)
        {
            case BattingCamera.Catcher:
                return CameraTransforms.Id.BattingCatcher;
            case BattingCamera.Umpire:
            // Any stored value other than Catcher falls back to the umpire view.
            default:
                return CameraTransforms.Id.BattingUmpire;
        }
    }
    
    static BattingCamera GetNextBattingCamera(BattingCamera bc)
    {
        switch (bc)
        {
            case BattingCamera.Umpire:
                return BattingCamera.Catcher;
            case BattingCamera.Catcher:
            // Any value other than Umpire cycles back to Umpire, so the toggle alternates between
            // the two.
            default:
                return BattingCamera.Umpire;
        }
    }

    public void TweenCameraToPose(CameraTransforms.Id cameraId, float duration)
    {
        UpdateObjectVisibility(cameraId);
        // Same as UpdateCameraPose but moving over duration seconds; the overload below takes a
        // CameraTransition instead.
        mainCamera.TweenToPose(field.cameraTransforms.FindById(cameraId), duration);
    }
    
    public void TweenCameraToPose(CameraTransforms.Id cameraId, CameraTransition transition)
    {
        UpdateObjectVisibility(cameraId);
        mainCamera.TweenToPose(field.cameraTransforms.FindById(cameraId), transition);
    }

    void ResetCameraController()
    {
        mainCameraController.Clear();
    }

    void SetupIdleBatterRunners()
    {
        // Null outside a real game, in which case only the batter slot is activated.
        var players = GetBattingPlayers();
        
        for (int i = 0; i < 4; ++i) {
            var runnerController = GetRunner(i);

            // Batter slot 0 is always active, and slots 1 to 3 only when the game supplies a
            // player at that index. For example, players[1] null and players[2] set leaves slots 0
            // and 2 active. The indexing assumes the list has 4 entries.
            var isRequiredForSimulation = i == 0 || (players != null && players[i] != null);

            runnerController.gameObject.SetActive(isRequiredForSimulation);

            if (isRequiredForSimulation) {
                if ((players != null) && (players[i] != null)) {
                    // Handedness is set before the idle pose below, which is chosen from it.
                    runnerController.handedness = GetBattingHandedness(players[i].battingHandedness);
                    runnerController.appearance.SetAppearance(players[i]);
                }

                // Outside a real game the existing handedness and appearance are kept.
                runnerController.avatar.SetPose(BatterController.GetIdlePose(i, runnerController.handedness));
                runnerController.Idle();
            }
        }
    }

    AvatarAnimation.Handedness GetBattingHandedness(PlayerHandedness h)
    {
        switch (h) {
            case PlayerHandedness.Left: return AvatarAnimation.Handedness.Left;
            // A switch hitter bats from the side opposite the pitcher's throwing hand.
            case PlayerHandedness.Right: return AvatarAnimation.Handedness.Right;
            case PlayerHandedness.Switch:
                if (pitcherController.handedness == AvatarAnimation.Handedness.Right) {
                    return AvatarAnimation.Handedness.Left;
                }
                else {
                    return AvatarAnimation.Handedness.Right;
                }
        }
        // Handedness values not matched above default to right.
        return AvatarAnimation.Handedness.Right;
    }

    void SetupIdleFielders()
    {
        var players = GetFieldingPlayers();

        for (int i = 0; i < 9; ++i) {
            // Slot i is position value i + 1, so slot 0 is value 1.
            var position = (PlayerPosition)(1 + i);
            var controller = fielders[i];

            if (players != null) {
                // Only in a real game: each slot takes the player at the same index of the current
                // fielders list.
                controller.handedness = ConvertThrowingHandedness(players[i].throwingHandedness);
                controller.appearance.SetAppearance(players[i]);
            }

            // Runs for every slot, after any handedness change above and before the idle pose is
            // set.
            controller.UpdateAnimatorFlags();
            controller.avatar.SetPose(FielderController.GetIdlePose(position));
            controller.Idle();
        }
    }

    void SetRandomAppearance(AvatarAppearance appearance, AvatarAppearance.Uniform uniform)
    {
        var skin = AvatarAppearance.GetRandomSkin();
        // Hair is chosen from the randomly picked skin, not independently of it.
        var hair = AvatarAppearance.GetRandomHair(skin);
        appearance.hairType = EnumHelper.GetRandomValue<PlayerHairType>();
        appearance.facialHairType = EnumHelper.GetRandomValue<PlayerFacialHairType>();
        appearance.SetAppearance(uniform, skin, hair);
    }

    AvatarAnimation.Handedness ConvertThrowingHandedness(PlayerHandedness h)
    {
        switch (h) {
            case PlayerHandedness.Left: return AvatarAnimation.Handedness.Left;
            case PlayerHandedness.Right: return AvatarAnimation.Handedness.Right;
            // Switch throwers are treated as right-handed.
            case PlayerHandedness.Switch: return AvatarAnimation.Handedness.Right;
        }
        return AvatarAnimation.Handedness.Right;
    }

    List<GamePlayer> GetFieldingPlayers()
    {
        return IsRealGame() ? GameLogic.GetCurrentFielders() : null;
    }

    List<GamePlayer> GetBattingPlayers()
    {
        return IsRealGame() ? GameLogic.GetCurrentBatterRunners() : null;
    }
    
    bool IsRealGame()
    {
        // Counts as real only when the session singleton exists and has an active game session.
        return ApplicationSession.Instance != null && ApplicationSession.Instance.activeGameSession != null;
    }
    
    void OnDestroy()
    {
        // Clears the static only if it still points at this component.
        if (RenderObjectController.instance == this) {
            RenderObjectController.instance = null;
        }
    }
    
    bool IsBallVisible()
    {
        return mainCamera.IsWorldPointVisible(ballController.transform.position);
    }
    
    public IEnumerator WaitForIdle()
    {
        // Yields one frame at a time until the pitcher and the batter both report idle.
        while (!pitcherController.isIdle || !batterController.isIdle) {
            yield return null;
        }
    }
    
    void OnCameraPreCull(FieldCamera fc)
    {
        // The ball may not be assigned yet when the camera first culls.
        if (ballController != null) {
            ballController.UpdateScale(fc);
        }
    }
}
