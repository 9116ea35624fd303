/*
 * Renders one player row in a starting lineup and lets it be dragged within a grid. Init or
 * InitFriendGame fills the labels, attributes and card art, adds a streak badge when the player's
 * streak is active, and tints the position indicator, the friend path using the game's data. The
 * drag overrides fire the OnStartDrag and OnEndDrag callbacks, force vertical grid sorting,
 * reposition the grid when the row's index changes, and raise or lower panel depth alongside the
 * scale and select tweens. Every tween goes through PlayTween on the single UIPlayTween.
 */
using System;
using Baseball.DAO.Results;
using UnityEngine;

public class StartingLineupPlayerEntry : UIDragDropItem
{
	[Header("Prefabs")]
	public GameObject streakEntryPrefab;
	public GameObject streakFriendEntryPrefab;
	[Header("Locators")]
	public GameObject streakLocator;
	[Header("Parents")]
	public GameObject activeBatterParent;
	public GameObject mlbPlayerIndication;
	public GameObject normalPlayerIndication;
	[Header("Attributes")]
	public Attribute attribute1;
	public Attribute attribute2;
	public Attribute attribute3;
	[Header("PlayerInfo")]
	public PlayerPositionIndicator positionInfo;
	public UILabel playerName;
	public UILabel playerNameMLBStyle;
	public UILabel battingAverage;
	public UILabel handednessLabel;
	[Header("Sprites")]
	public UISprite background;
	public UISprite rankSprite;
	public UISprite batterSprite;
	public UISprite batterBackground;
	public PlayerCardTexture playerCardTexture;
	[Header("Buttons")]
	public UIButton batterButton;
	public UIButton profileButton;
	[Header("Dragging")]
	public BoxCollider2D dragCollider;
	public GameObject hamburgerParent;
	[Header("Colors")]
	public Color hotStreakColor;
	public Color coldStreakColor;
	[Header("Tweens")]
	public UIPlayTween playTween;
	public int toggleInfoTweenGroup;
	public int setBatterTweenGroup;
	public int unsetBatterTweenGroup;
	public int selectTweenGroup;
	public int deselectTweenGroup;
	public int scaleUpTweenGroup;
	public int scaleDownTweenGroup;

	[HideInInspector]
	public bool isBatter;

	public PlayerResult Player { get; private set; }

	/// <summary>
	/// Start as empty delegates, so invoking them needs no null check when nothing is subscribed.
	/// </summary>
	public Action OnStartDrag = delegate { };
	public Action OnEndDrag = delegate { };

	public void Init(PlayerResult p)
	{
		Init(p, false);
		SetPlayerPosition();
	}

	public void InitFriendGame(PlayerResult p, GameData gameData)
	{
		Init(p, true);
		SetPlayerPosition(gameData);
	}

	void Init(PlayerResult p, bool isFriendGame)
	{
		Player = p;
		// Sets the inherited press-and-hold delay to a quarter second.
		pressAndHoldDelay = 0.25f;

		InitPlayer(p);
		InitStreak(isFriendGame);
	}

	public ClickListener CreateClickListener()
	{
		var result = new ClickListener();
		result.Attach(batterButton);
		result.Attach(profileButton);
		result.Attach(gameObject);

		return result;
	}

	public void ToggleBatter()
	{
		isBatter = !isBatter;
		// Flips the flag and plays the set or unset group to match. DeselctBatter clears it
		// without any tween.
		activeBatterParent.gameObject.SetActive(isBatter);

		PlayTween(isBatter ? setBatterTweenGroup : unsetBatterTweenGroup);
	}

	public void DeselctBatter()
	{
		isBatter = false;
		activeBatterParent.gameObject.SetActive(false);
	}

	public void ToggleInfo(bool forward)
	{
		PlayTween(toggleInfoTweenGroup, forward);
	}

	public void ProhibitDragging()
	{
		// With the collider off the row gets no drag input, and the drag handle is hidden to
		// match.
		dragCollider.enabled = false;
		hamburgerParent.SetActive(false);
	}

	void InitPlayer(PlayerResult p)
	{
		playerName.text = p.lastName;
		playerNameMLBStyle.text = p.lastName;

		battingAverage.text = PlayerLogic.FormatBattingAverage(PlayerLogic.GetBattingAverage(p));
		playerCardTexture.SetPlayer(p);
		rankSprite.spriteName = AtlasHelper.PlayerRankToSpriteName(p.rank, false);
		handednessLabel.text = p.Handedness;

		attribute1.Init(p.CreateAttribute(PlayerAbilityId.BattingVision));
		attribute2.Init(p.CreateAttribute(PlayerAbilityId.BattingPower));
		attribute3.Init(p.CreateAttribute(PlayerAbilityId.BattingLuck));

		// Exactly one of the two indicators is shown.
		var isMlb = p.playerType == PlayerType.MLB;
		mlbPlayerIndication.SetActive(isMlb);
		normalPlayerIndication.SetActive(!isMlb);
	}

	void SetPlayerPosition(GameData gameData = null)
	{
		if (gameData == null)
		{
			positionInfo.TintOutOfPositionInLineup(Player);
		}
		else
		{
			positionInfo.TintOutOfPositionInLineup(Player, gameData);
		}
	}

	void InitStreak(bool isFriendGame)
	{
		// Friend games use a separate badge prefab, and whichever prefab is used must carry a
		// StreakEntry component.
		if (!Player.IsStreakActive)
			return;

		var entryGo = NGUITools.AddChild(streakLocator, isFriendGame ? streakFriendEntryPrefab : streakEntryPrefab);
		var entry = entryGo.GetComponent<StreakEntry>();
		entry.Init(Player);
	}

	protected override void OnDragDropStart()
	{
		OnStartDrag();

		// Expects a UIDragDropContainer above the row whose reparentTarget has a UIGrid. Vertical
		// sorting makes the grid order rows by their vertical position while dragging.
		var container = GetComponentInParent<UIDragDropContainer>();
		var grid = container.reparentTarget.GetComponent<UIGrid>();
		if (grid.sorting != UIGrid.Sorting.Vertical)
		{
			grid.sorting = UIGrid.Sorting.Vertical;
		}

		base.OnDragDropStart();

		PlayTween(scaleUpTweenGroup);
		PlayTween(selectTweenGroup);

		var panel = gameObject.GetComponent<UIPanel>();
		// Depth 50 draws the dragged row above the others. OnDragDropEnd sets it back to 10.
		panel.depth = 50;
	}

	/// <summary>
	/// Last grid index seen while dragging. Starting at -1 makes the first move always reposition,
	/// and it is not reset between drags.
	/// </summary>
	int lastDragDropIndex = -1;
	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
		// Repositions only when the index changes. Dragging past a neighbour, index 2 to 1,
		// triggers one Reposition, not one per frame.
		if (mGrid != null)
		{
			var currentIndex = mGrid.GetIndex(transform);
			if (currentIndex != lastDragDropIndex)
			{
				mGrid.Reposition();
				lastDragDropIndex = currentIndex;
			}
		}
	}

	protected override void OnDragDropEnd()
	{
		// As at drag start, the callback fires before the base handling.
		OnEndDrag();
		base.OnDragDropEnd();

		PlayTween(scaleDownTweenGroup);
		PlayTween(deselectTweenGroup);

		var panel = gameObject.GetComponent<UIPanel>();
		panel.depth = 10;
	}

	/// <summary>
	/// forward false plays the group in reverse, which ToggleInfo uses to hide the info.
	/// </summary>
	void PlayTween(int tweenGroup, bool forward = true)
	{
		playTween.tweenGroup = tweenGroup;
		playTween.Play(forward);
	}
}
