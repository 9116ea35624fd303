/*
 * Builds the main menu's scrolling carousel of promo canvases and keeps its pagination dots and
 * click handling in step with it. Init instantiates each canvas from a prefab under the grid and
 * names it with a slot number, so the wrap content can sort the canvases into order. It then shows
 * one dot per created canvas and recolours the dots whenever a canvas is centered. The canvas
 * fields filled during creation are read later by CreateClicklistener, ProgressUpdate and
 * StartRotary, so Init has to run before them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuCanvasPanel : BasePanel 
{
    [HeaderAttribute("CanvasPrefabs")]
    public GameObject canvasSection;
    public GameObject weeklyCanvasPrefab;
    public GameObject starterCanvasPrefab;
    public GameObject specialCanvasPrefab;
    public GameObject holidayCanvasPrefab;
    public GameObject leaderboardCanvasPrefab;
    public GameObject friendsCanvasPrefab;
    public GameObject clubhouseCreateCanvasPrefab;
    public GameObject clubhouseCanvasPrefab;

    [HeaderAttribute("Grid")]
    public UIGrid canvasGrid;
    public UICenterOnChild centerChild;

    [HeaderAttribute("Pagination")]
    public List<UISprite> gridDots;

    [HeaderAttribute("Rotarty Dial")]
    public RotaryDial rotaryDial;

    public UIWrapContent wrapContent;

    WeeklyRewardCanvas weeklyRewardCanvas;
    SpecialOfferCanvas specialCanvas;
    LeaderboardCanvas leaderboardCanvas;
    FriendsCanvas friendsCanvas;
    /// <summary>
    /// clubhouseCanvas and clubhouseCreateCanvas are set only when their condition in
    /// CreateClubhouseCanvases holds, and at most one of them is ever set.
    /// </summary>
    ClubhouseCanvas clubhouseCanvas;
    MenuCanvas clubhouseCreateCanvas;

    /// <summary>
    /// Assigned only in CreateClicklistener, so LockInput and UnlockInput need that call to have
    /// happened first.
    /// </summary>
    ClickListener click;

    public static MenuCanvasPanel Create()
    {
        return PanelHelper.Create<MenuCanvasPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public void Init()
    {
        CreatePromos();
        // Runs after CreatePromos because SetupGridDots counts the grid's children, which exist
        // only once every canvas has been added.
        SetupGridDots();

        centerChild.onCenter += OnCanvasCenter;

        StartCoroutine(StartRotary());
    }

    public ClickListener CreateClicklistener()
    {
        click = new ClickListener();
        click.Attach(weeklyRewardCanvas.viewButton);
        if (specialCanvas != null)
        {
            click.Attach(specialCanvas.viewButton);
        }
        click.Attach(leaderboardCanvas.viewButton);
        click.Attach(friendsCanvas.viewButton);
        if (clubhouseCanvas != null)
        {
            click.Attach(clubhouseCanvas.viewButton);
        }
        if (clubhouseCreateCanvas != null)
        {
            click.Attach(clubhouseCreateCanvas.viewButton);
        }

        return click;
    }

    public void ProgressUpdate()
    {
        // weekly can only exist if active
        if (weeklyRewardCanvas != null)
        {
            weeklyRewardCanvas.ProgressUpdate();
        };
    }

    public void HideCanvas()
    {
        canvasSection.SetActive(false);
    }

    public void LockInput()
    {
        click.EnableAllButtons(false);
    }

    public void UnlockInput()
    {
        click.EnableAllButtons(true);
    }

    void CreatePromos()
    {
        // Each creator takes the next slot number: weekly 0, store 1, leaderboard 2, friends 3,
        // clubhouse 4.
        int index = 0;

        CreateWeeklyRewardCanvas(index++);
        CreateStoreCanvases(index++);
        CreateLeaderboardCanvas(index++);
        CreateFriendsCanvas(index++);
        CreateClubhouseCanvases(index++);

        // Sorting by name keeps slot order because every name begins with its slot, e.g.
        // "0_WeeklyPromo" comes before "2_LeaderboardPromo".
        wrapContent.SortAlphabetically();
    }

    void CreateWeeklyRewardCanvas(int canvasIndex)
    {
        weeklyRewardCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "WeeklyPromo"), weeklyCanvasPrefab).GetComponent<WeeklyRewardCanvas>();
        var deepLink = new WeeklyRewardDeepLink();
        weeklyRewardCanvas.Init(canvasIndex, deepLink, string.Empty);
    }

    void CreateStoreCanvases(int canvasIndex)
    {
        var deepLink = new StoreDeepLink { category = StoreCategory.Bundles };
        AppConfigVars.SpecialBundleType bundleType = AppConfigRepository.instance.AppConfigVars.promos.specialBundle;
        // If there's a holiday bundle, use the version of the promo that'll display countdowns
        if (bundleType == AppConfigVars.SpecialBundleType.Holiday)
        {
            specialCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "HolidaySpecialPromo"), holidayCanvasPrefab).GetComponent<SpecialOfferCanvas>();
        }
        else
        {
            specialCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "SpecialPromo"), specialCanvasPrefab).GetComponent<SpecialOfferCanvas>();
        }
        // Both prefabs carry a SpecialOfferCanvas, so the same Init call works whichever branch
        // ran.
        specialCanvas.Init(canvasIndex, deepLink, string.Empty);
    }

    void CreateLeaderboardCanvas(int canvasIndex)
    {
        leaderboardCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "LeaderboardPromo"), leaderboardCanvasPrefab).GetComponent<LeaderboardCanvas>();
        var deepLink = new LeaderboardDeepLink();
        leaderboardCanvas.Init(canvasIndex, deepLink, string.Empty);
    }

    void CreateFriendsCanvas(int canvasIndex)
    {
        friendsCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "FriendsPromo"), friendsCanvasPrefab).GetComponent<FriendsCanvas>();
        FriendsDeepLink deepLink = new FriendsDeepLink();
        friendsCanvas.Init(canvasIndex, deepLink, string.Empty);
    }

    void CreateClubhouseCanvases(int canvasIndex)
    {
        // Members get the clubhouse canvas and unlocked non-members get the create canvas.
        // Everyone else gets neither, which leaves slot 4 empty and the dot count at 4.
        if (ClubhouseLogic.IsClubhouseMember)
        {
            clubhouseCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "ClubhousePromo"), clubhouseCanvasPrefab).GetComponent<ClubhouseCanvas>();
        }
        else if (ClubhouseLogic.IsClubhouseUnlocked)
        {
            clubhouseCreateCanvas = CreateCanvas(CanvasGameObjectName(canvasIndex, "ClubhouseCreateCanvas"), clubhouseCreateCanvasPrefab).GetComponent<MenuCanvas>();
        }

        ClubhouseDeepLink deepLink = new ClubhouseDeepLink();
        if (clubhouseCanvas != null)
        {
            // The increment changes only the local copy; since at most one canvas exists, that
            // canvas gets the slot that was passed in.
            clubhouseCanvas.Init(canvasIndex++, deepLink, string.Empty);
        }
        if (clubhouseCreateCanvas != null)
        {
            clubhouseCreateCanvas.Init(canvasIndex++, deepLink, string.Empty);
        }
    }

    string CanvasGameObjectName(int canvasIndex, string name)
    {
        // For example, slot 3 with "FriendsPromo" gives "3_FriendsPromo".
        return "" + canvasIndex + "_" + name;
    }

    GameObject CreateCanvas(string canvasName, GameObject canvasPrefab)
    {
        // The prefab is instantiated as a child of the grid, which is where SetupGridDots and the
        // wrap content look for canvases.
        GameObject canvas = NGUITools.AddChild(canvasGrid.gameObject, canvasPrefab);
        canvas.name = canvasName;
        return canvas;
    }

    void SetupGridDots()
    {
        var grids = canvasGrid.GetChildList();

        var waitingCanvases = grids.Count;

        for (int dot = 0; dot < gridDots.Count; ++dot)
        {
            // Dots beyond the canvas count are hidden. With 5 canvases and 6 dots, dots 0 to 4
            // show and dot 5 is hidden.
            var active = dot < waitingCanvases;
            gridDots[dot].gameObject.SetActive(active);
        }
    }

    void OnCanvasCenter(GameObject centerObject)
    {
        var canvas = centerObject.GetComponent<MenuCanvas>();
        // Index is the slot passed to the canvas's Init, so centering the leaderboard (slot 2)
        // turns dot 2 white and every other dot black.
        var indexCenter = canvas.Index;

        for (int dot = 0; dot < gridDots.Count; ++dot)
        {
            gridDots[dot].color = (dot == indexCenter) ? Color.white : Color.black;
        }
    }

    IEnumerator StartRotary()
    {
        // Yielding a non-null value in a Unity coroutine waits one frame, so centering happens
        // after the frame in which the canvases were created and sorted.
        yield return 1;

        // if we get weekly rewards, start the center canvas on leaderboard instead.
        if (ApplicationSession.Instance.leaderboardCollectAvailable)
        {
            centerChild.CenterOn(leaderboardCanvas.gameObject.transform);
        }

        yield return 1;

        // The dial is started one frame after any centering, and only if it is active in the
        // hierarchy.
        if (rotaryDial.gameObject.activeInHierarchy)
        {
            rotaryDial.StartRotary();
        }
    }
}
