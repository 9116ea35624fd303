/*
 * Shows one friend's profile with actions to challenge, chat with or remove them. Init fills each
 * section from a FriendResult: team info, league, win-loss record, and either the current friendly
 * game or the free starts. It also sets how the challenge button looks for the game state and
 * builds the chat feed. The waiting and play states create a countdown timer whose expiry calls
 * the callback given to Init, and UnsubscribeTimer detaches that callback. InitChat rebuilds the
 * feed from scratch and can be called again with new messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;
using TORRIFEN.Extensions;

public class FriendActionsPanel : BasePanel
{
	/// <summary>
	/// Score header used while the friendly game's rewards cannot be collected yet;
	/// lastGameHeaderText is used once they can.
	/// </summary>
	private const string currentGameHeaderText = "CURRENT GAME";

	private const string lastGameHeaderText = "RESULTS";

	[Header("Prefabs")]
	public GameObject timerPrefab;

	public GameObject collectEffectPrefab;

	public GameObject playerFeedPrefab;

	public GameObject friendFeedPrefab;

	[Header("PanelCorner")]
	public GameObject topRightCorner;

	[Header("Header")]
	public UILabel headerFriendName;

	[Header("Buttons")]
	public UIButton chatButton;

	public UIButton challengeButton;

	public UIButton removeFriendButton;

	public UIButton gameDetailsButton;

	public GameObject teamInfoButton;

	[Header("Input")]
	public UIInput chatInput;

	[Header("Basic Team Info")]
	public TeamLogoTexture teamLogo;

	public UILabel teamLocation;

	public UILabel teamName;

	public UILabel level;

	[Header("League")]
	public GameObject leagueSection;

	public LeagueLogoEntryLocator leagueLogo;

	public UILabel leagueStanding;

	[Header("Challenges")]
	public UILabel record;

	public GameObject currentGameSection;

	public UILabel scoreHeader;

	public UILabel currentGameScore;

	public TeamLogoTexture awayTeamLogo;

	public TeamLogoTexture homeTeamLogo;

	public GameObject awayTeamWin;

	public GameObject homeTeamWin;

	public GameObject freeStartsSection;

	public UILabel freeStarts;

	[Header("Chat")]
	public UITable feedTable;

	public UIScrollView scrollView;

	public TweenAlpha feedAlphaTween;

	[Header("Game State")]
	public GameObject gameTimerSection;

	public GameObject waitingForOpponentSection;

	public GameObject timerLocator;

	public UILabel gameStateLabel;

	public UILabel challengeButtonLabel;

	[Header("Game State Colors")]
	public Color readyColor;

	public Color waitColor;

	public Color playColor;

	public Color collectColor;

	public Color clearColor;

	/// <summary>
	/// The timer that SetTimer creates. It stays null when the game state needs no timer, which
	/// UnsubscribeTimer checks.
	/// </summary>
	private TimerEntry tEntry;

	/// <summary>
	/// Init stores this before SetGameState runs, so SetTimer can hand it to the new timer.
	/// </summary>
	private Action OnTimerExpired;

	/// <summary>
	/// Feed entries now in the table, kept so ClearFeedEntries can destroy them before a rebuild.
	/// </summary>
	private List<FriendFeedEntry> allFeedEntries = new List<FriendFeedEntry>();

	private ClickListener c = new ClickListener();

	public static FriendActionsPanel Create()
	{
		return PanelHelper.Create<FriendActionsPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	/// <summary>
	/// Buttons are attached to the single listener field c, so every call returns that same
	/// instance.
	/// </summary>
	public ClickListener CreateClickListener()
	{
		c.Attach(chatButton);
		c.Attach(challengeButton);
		c.Attach(removeFriendButton);
		c.Attach(teamInfoButton);
		c.Attach(gameDetailsButton);
		return c;
	}

	public void Init(FriendResult friend, List<FriendFeedMessageResult> chatMessages, Action OnTimerExpired)
	{
		this.OnTimerExpired = OnTimerExpired;
		headerFriendName.text = friend.name;
		chatInput.defaultText = StringTable.GetExpandedString("friend.defaultChat");
		SetBasicTeamData(friend);
		SetLeague(friend);
		SetRecord(friend);
		SetChallengeInfoSection(friend);
		SetGameState(friend);
		InitChat(friend, chatMessages);
	}

	public void UnsubscribeTimer()
	{
		if (tEntry != null)
		{
			tEntry.OnTimerExpired -= OnTimerExpired;
		}
	}

	private void SetBasicTeamData(FriendResult friend)
	{
		teamLocation.text = friend.location;
		teamName.text = friend.name;
		level.text = "LEVEL: " + friend.level;
		teamLogo.sku = friend.logoSku;
	}

	private void SetLeague(FriendResult friend)
	{
		// The league section shows only when a division exists. A missing position shows "N/A",
		// and otherwise the position is passed to Ordinal.
		bool flag = friend.leagueDivision.HasValue;
		leagueSection.SetActive(flag);
		if (flag)
		{
			leagueStanding.text = ((!friend.leaguePosition.HasValue) ? "N/A" : friend.leaguePosition.Value.Ordinal(true));
			LeagueLogoEntry.Create(friend.leagueDivision.Value, leagueLogo);
		}
	}

	private void SetRecord(FriendResult friend)
	{
		// Missing wins or losses count as zero; for example, 5 wins and no losses value shows
		// "5-0".
		int num = ((!friend.wins.HasValue) ? 0 : friend.wins.Value);
		int num2 = ((!friend.losses.HasValue) ? 0 : friend.losses.Value);
		record.text = string.Format("{0}-{1}", num, num2);
	}

	private void SetChallengeInfoSection(FriendResult friend)
	{
		// Exactly one of the current game and free starts sections is visible, chosen by whether a
		// friendly game exists.
		currentGameSection.SetActive(friend.friendlyGame != null);
		freeStartsSection.SetActive(friend.friendlyGame == null);
		if (friend.friendlyGame == null)
		{
			SetFreeStartSection(friend);
		}
		else
		{
			SetCurrentGameSection(friend);
		}
	}

	private void SetFreeStartSection(FriendResult friend)
	{
		// Shows "1 / 1" when a free friendly game is available and "0 / 1" otherwise.
		int num = (friend.hasFreeFriendlyGame ? 1 : 0);
		freeStarts.text = num + " / 1";
	}

	private void SetCurrentGameSection(FriendResult friend)
	{
		// The away score comes first; for example, away 3 and home 5 shows "3-5".
		currentGameScore.text = string.Format("{0}-{1}", friend.friendlyGame.awayTeamInfo.score, friend.friendlyGame.homeTeamInfo.score);
		awayTeamLogo.sku = friend.friendlyGame.awayTeam.logoSku;
		homeTeamLogo.sku = friend.friendlyGame.homeTeam.logoSku;
		scoreHeader.text = ((!FriendLogic.CanCollectFriendlyGameRewards(friend.friendlyGame)) ? currentGameHeaderText : lastGameHeaderText);
		HighlightWinningTeam(friend.friendlyGame);
	}

	private void HighlightWinningTeam(FriendlyGameResult friendlyGame)
	{
		// No winner is marked until rewards can be collected. After that the higher score is
		// marked, and on a tie each side is marked only if it is the user's team; for example, 4-4
		// with the user at home marks home.
		if (!FriendLogic.CanCollectFriendlyGameRewards(friendlyGame))
		{
			awayTeamWin.SetActive(false);
			homeTeamWin.SetActive(false);
		}
		else if (friendlyGame.awayTeamInfo.score > friendlyGame.homeTeamInfo.score)
		{
			awayTeamWin.SetActive(true);
			homeTeamWin.SetActive(false);
		}
		else if (friendlyGame.homeTeamInfo.score > friendlyGame.awayTeamInfo.score)
		{
			awayTeamWin.SetActive(false);
			homeTeamWin.SetActive(true);
		}
		else
		{
			awayTeamWin.SetActive(ApplicationLogic.IsUserTeam(friendlyGame.awayTeamInfo.teamId));
			homeTeamWin.SetActive(ApplicationLogic.IsUserTeam(friendlyGame.homeTeamInfo.teamId));
		}
	}

	private void SetGameState(FriendResult friend)
	{
		// No friendly game means the ready state. Waiting, PlayTurn and Collect each have their
		// own setup, and any other state falls through to SetClear.
		if (friend.friendlyGame == null)
		{
			SetReadyState();
		}
		else if (friend.friendlyGame.state == FriendlyGameClientState.Waiting)
		{
			SetWaitingState(friend);
		}
		else if (friend.friendlyGame.state == FriendlyGameClientState.PlayTurn)
		{
			SetPlayState(friend);
		}
		else if (friend.friendlyGame.state == FriendlyGameClientState.Collect)
		{
			SetCollectState();
		}
		else
		{
			SetClear();
		}
	}

	private void SetReadyState()
	{
		challengeButton.gameObject.SetActive(true);
		waitingForOpponentSection.SetActive(false);
		gameTimerSection.SetActive(false);
		SetChallengeButtonColorAndLabel(readyColor, StringTable.GetExpandedString("friend.challenge"));
	}

	private void SetWaitingState(FriendResult friend)
	{
		waitingForOpponentSection.SetActive(true);
		gameTimerSection.SetActive(true);
		// While waiting, the challenge button is hidden and the waiting section and timer show
		// instead.
		challengeButton.gameObject.SetActive(false);
		gameStateLabel.text = StringTable.GetExpandedString("friend.wait");
		SetTimer(friend.friendlyGame.endsOn);
	}

	private void SetPlayState(FriendResult friend)
	{
		challengeButton.gameObject.SetActive(true);
		gameTimerSection.SetActive(true);
		waitingForOpponentSection.SetActive(false);
		// In the play state the button label is left empty, and the timer section and the state
		// label carry the message.
		SetChallengeButtonColorAndLabel(playColor, string.Empty);
		gameStateLabel.text = StringTable.GetExpandedString("friend.play");
		SetTimer(friend.friendlyGame.endsOn);
	}

	private void SetCollectState()
	{
		challengeButton.gameObject.SetActive(true);
		waitingForOpponentSection.SetActive(false);
		gameTimerSection.SetActive(false);
		SetChallengeButtonColorAndLabel(collectColor, StringTable.GetExpandedString("friend.collect"));
	}

	private void SetClear()
	{
		challengeButton.gameObject.SetActive(true);
		waitingForOpponentSection.SetActive(false);
		gameTimerSection.SetActive(false);
		SetChallengeButtonColorAndLabel(clearColor, StringTable.GetExpandedString("friend.clear"));
	}

	private void SetChallengeButtonColorAndLabel(Color color, string text)
	{
		challengeButton.defaultColor = color;
		challengeButtonLabel.text = text;
	}

	private void SetTimer(DateTime endsOn)
	{
		// Each call adds a new timer child under timerLocator, and tEntry points to the latest
		// one. Assigning OnTimerExpired with = replaces any handlers already on that entry.
		GameObject gameObject = NGUITools.AddChild(timerLocator, timerPrefab);
		tEntry = gameObject.GetComponent<TimerEntry>();
		tEntry.Init(TimerEntry.TimerType.Simple, endsOn, TimerEntry.OriginalDurationSpanType.MultipleDays);
		tEntry.OnTimerExpired = OnTimerExpired;
	}

	public IEnumerator CollectReward(GameObject clickTarget, int amount)
	{
		GameObject gameObject = NGUITools.AddChild(base.gameObject, collectEffectPrefab);
		CoinCollectEffect collectEffect = gameObject.GetComponent<CoinCollectEffect>();
		// The effect is given the clicked object's transform, the top-right corner's transform and
		// the amount.
		collectEffect.Init(clickTarget.transform, topRightCorner.transform, amount);
		bool isRunningAnimation = true;
		while (isRunningAnimation)
		{
			// The loop ends once the effect's GameObject compares equal to null, which for Unity
			// objects means it has been destroyed. It always yields at least one frame.
			isRunningAnimation = gameObject != null;
			yield return null;
		}
	}

	public void InitChat(FriendResult friend, List<FriendFeedMessageResult> chatMessages)
	{
		// Old entries are destroyed first, so calling InitChat again does not leave earlier
		// messages in the table.
		ClearFeedEntries();
		foreach (FriendFeedMessageResult message in chatMessages)
		{
			FriendFeedEntry friendFeedEntry = CreateFeedEntry(message);
			// Messages from the user's team show the user's team name and logo, and all other
			// messages show the friend's.
			string actorName = (ApplicationLogic.IsUserTeam(message.actor) ? UserLogic.UserTeamName : friend.name);
			string logoSku = (ApplicationLogic.IsUserTeam(message.actor) ? UserLogic.UserTeamLogoSku : friend.logoSku);
			bool showTeamLogo = ShouldShowTeamLogo(chatMessages, message);
			friendFeedEntry.Init(actorName, message, showTeamLogo, logoSku);
			allFeedEntries.Add(friendFeedEntry);
		}
		PlayFadeAlphaTween();
		ClearInput();
		// The character limit is read from the application settings each time the chat is rebuilt.
		chatInput.characterLimit = ApplicationSession.Instance.settings.feedMessageCharacterLimit;
		StartCoroutine(ScrollViewToEnd(feedTable, scrollView, Vector2.up, true));
	}

	public void ClearInput()
	{
		chatInput.value = string.Empty;
	}

	private void ClearFeedEntries()
	{
		foreach (FriendFeedEntry allFeedEntry in allFeedEntries)
		{
			UnityEngine.Object.Destroy(allFeedEntry.gameObject);
		}
		feedTable.Reposition();
		allFeedEntries.Clear();
	}

	private FriendFeedEntry CreateFeedEntry(FriendFeedMessageResult message)
	{
		// The entry is created as a child of the feed table, using the prefab that FeedPrefab
		// picks by actor.
		GameObject gameObject = NGUITools.AddChild(feedTable.gameObject, FeedPrefab(message));
		return gameObject.GetComponent<FriendFeedEntry>();
	}

	private GameObject FeedPrefab(FriendFeedMessageResult message)
	{
		if (!ApplicationLogic.IsUserTeam(message.actor))
		{
			return friendFeedPrefab;
		}
		return playerFeedPrefab;
	}

	/// <summary>
	/// A logo shows on the last message of each run by the same actor. For example, actors A, A, B
	/// give false, true, true, and the final message always shows a logo.
	/// </summary>
	private bool ShouldShowTeamLogo(List<FriendFeedMessageResult> allChatMessages, FriendFeedMessageResult message)
	{
		int num = allChatMessages.IndexOf(message);
		if (num == allChatMessages.Count - 1)
		{
			return true;
		}
		FriendFeedMessageResult friendFeedMessageResult = allChatMessages[num + 1];
		if (friendFeedMessageResult.actor != message.actor)
		{
			return true;
		}
		return false;
	}

	private void PlayFadeAlphaTween()
	{
		// The tween is reset before playing, so the fade starts over each time the feed is
		// rebuilt.
		feedAlphaTween.ResetToBeginning();
		feedAlphaTween.PlayForward();
	}

	public void StartChatInput()
	{
		// Selecting the input gives it focus so typing can begin.
		chatInput.isSelected = true;
	}
}
