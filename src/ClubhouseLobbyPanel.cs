/*
 * Builds the clubhouse lobby from a ClubhouseDataResult: the editable clubhouse message, two goal
 * entries made from one prefab under goalTable, currency labels and tooltip icons, and a feed of
 * messages filtered by currentFeedType. Init creates the goal entries that Refresh and
 * CollectCowbell later reuse, so it has to run first. One ClickListener gathers the panel's three
 * buttons and the goal entries' buttons. Feed rows are tracked in allFeedMessages, so each rebuild
 * destroys the old set before making the new one. CollectCowbell chains the goal animation, the
 * reward fly-to effects and a refresh.
 */
using Baseball.DAO.Results; 
using P31RestKit;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClubhouseLobbyPanel : BasePanel {
	[Header("Prefabs")]
	public GameObject goalPrefab;
	
	/// <summary>
	/// FeedPrefab picks systemFeedPrefab for System messages. Otherwise it uses playerFeedPrefab
	/// when the actor equals the local member id, and remoteFeedPrefab for everyone else.
	/// </summary>
	public GameObject playerFeedPrefab;
	public GameObject remoteFeedPrefab;
	public GameObject systemFeedPrefab;

	/// <summary>
	/// PlayRewardCollect spawns one of these for each reward side that is present. It must carry a
	/// TrainingCardEffects component.
	/// </summary>
	public GameObject goalCollectRewardsPrefab;

	[Header("Buttons")]
	public UIButton chatButton;
	public UIButton cycleFeedTypeButton;
	public UIButton editMessageButton;

	[Header("Currencies")]
	public UILabel clubhouseBasicTicketBalance;
	public UILabel clubhousePremiumTicketBalance;
	public UILabel clubhouseBankBalance;

	public ItemEntry clubhouseBasicTicketRewardEntry;
	public ItemEntry clubhouseBankRewardEntry;

	public UITable currencyTable;

	[Header("Inputs")]
	public UIInput messageInput;
	public UIInput chatInput;
	
	[Header("Feed")]
	public UIScrollView scrollView;
	public UITable feedTable;

	public UILabel feedTypeLabel;
	public TweenAlpha feedAlphaTween;

	[Header("Goal Area")]
	public UITable goalTable;

	/// <summary>
	/// Only InitTeamGoal and InitClubhouseGoal assign these. Refresh and CollectCowbell dereference
	/// them without checks.
	/// </summary>
	[HideInInspector] public ClubhouseGoalEntry clubhouseGoalEntry;
	[HideInInspector] public ClubhouseGoalEntry teamGoalEntry;
	
	/// <summary>
	/// CycleFeedType toggles this between Chat and System. It is kept across Refresh calls, so a
	/// rebuilt feed keeps the chosen filter.
	/// </summary>
	public ClubhouseFeedMessageType currentFeedType = ClubhouseFeedMessageType.Chat;
	public string chatFeedLabelText = "CHAT";
	public string systemFeedLabelText = "LOGS";

    /// <summary>
    /// Holds the feed rows now under feedTable, so ClearFeedEntries can destroy exactly those rows.
    /// </summary>
    List<ClubhouseFeedEntry> allFeedMessages = new List<ClubhouseFeedEntry>();

	/// <summary>
	/// Shared by CreateClicklistener and the goal entry setup in Init, so one listener receives
	/// clicks from all of them.
	/// </summary>
	ClickListener c = new ClickListener();

    public static ClubhouseLobbyPanel Create() {
        return PanelHelper.Create<ClubhouseLobbyPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

	public ClickListener CreateClicklistener() {
		c.Attach(chatButton);
		c.Attach(cycleFeedTypeButton);
		c.Attach(editMessageButton);

        return c;
    }

	/// <summary>
	/// The chat length limit comes from the session settings. The team goal entry is created before
	/// the clubhouse goal entry. Icons, the clubhouse message and the admin button are set only
	/// here; Refresh does not redo them.
	/// </summary>
	public void Init(ClubhouseDataResult clubhouseData) {
		chatInput.defaultText = StringTable.GetExpandedString("clubhouse.defaultChat");
		chatInput.characterLimit = ApplicationSession.Instance.settings.feedMessageCharacterLimit;

		SetClubhouseMessage(clubhouseData.clubhouse);
		
		InitTeamGoal(clubhouseData);
		InitClubhouseGoal(clubhouseData.clubhouse.goal);

        SetCurrencyIcons(clubhouseData);
        UpdateBalances(clubhouseData);

		CreateFeed(clubhouseData, currentFeedType);
		
		SetAdminRights();
    }

	/// <summary>
	/// Reuses the existing goal entries rather than creating new ones, and rebuilds the feed for
	/// the current filter.
	/// </summary>
	public void Refresh(ClubhouseDataResult clubhouseData) {
		teamGoalEntry.InitTeamGoal(ClubhouseLogic.GetTeamGoal(clubhouseData));
        clubhouseGoalEntry.InitClubhouseGoal(clubhouseData.clubhouse.goal);

		CreateFeed(clubhouseData, currentFeedType);

		//toggle this because otherwise it would get stuck allways on
		DefaultChatMessage();

		UpdateBalances(clubhouseData);
	}

	/// <summary>
	/// Clears the input only while it still shows the placeholder text, so text the user has
	/// already typed is kept.
	/// </summary>
	public void StartChat() {
		chatInput.isSelected = true;
		if (chatInput.value == chatInput.defaultText) {
			ClearInput();
		} 
	}

	public void ClearInput() {		
		chatInput.value = string.Empty;
	}

    /// <summary>
    /// Unlike SetFeedType, this always rebuilds and plays no fade.
    /// </summary>
    public void CycleFeedType(ClubhouseDataResult clubhouseData) {
		currentFeedType = GetNextFeedType(currentFeedType);
		CreateFeed(clubhouseData, currentFeedType);
	}

	public void SetFeedType(ClubhouseDataResult clubhouseData, ClubhouseFeedMessageType feedType) {
		// Picking the type already shown skips both the fade and the rebuild.
		if (currentFeedType == feedType) {
			return;
		}

		currentFeedType = feedType;
		
		PlayFeedAlphaTween();
		CreateFeed(clubhouseData, feedType);
	}

	void PlayFeedAlphaTween() {
		// Resetting first makes the fade restart from the beginning each time, even if a previous
		// fade is still running.
		feedAlphaTween.ResetToBeginning();
		feedAlphaTween.PlayForward();
	}

	void CreateFeed(ClubhouseDataResult clubhouseData, ClubhouseFeedMessageType feedType) {
		UpdateFeedLabel(feedType);
		CreateFeedEntries(clubhouseData, feedType);
	}

	/// <summary>
	/// A two-way toggle, Chat→System→Chat. Any other value logs a warning and falls back to Chat.
	/// </summary>
	ClubhouseFeedMessageType GetNextFeedType(ClubhouseFeedMessageType feedType) {
		switch (feedType) {
			case ClubhouseFeedMessageType.Chat:
				return ClubhouseFeedMessageType.System;
			
			case ClubhouseFeedMessageType.System:
				return ClubhouseFeedMessageType.Chat;
			
			default:
				Debug.LogWarning("unrecognized clubhouse feed message type of type " + feedType);
				return ClubhouseFeedMessageType.Chat;
		}
	}

	void UpdateFeedLabel(ClubhouseFeedMessageType feedType) {
		feedTypeLabel.text = LabelTextForFeedType(feedType);
	}

	/// <summary>
	/// Unknown types log a warning and show the chat label, matching the fallback in
	/// GetNextFeedType.
	/// </summary>
	string LabelTextForFeedType(ClubhouseFeedMessageType feedType) {
		switch (feedType) {
			case ClubhouseFeedMessageType.Chat:
				return chatFeedLabelText;
			
			case ClubhouseFeedMessageType.System:
				return systemFeedLabelText;
			
			default:
				Debug.LogWarning("unrecognized clubhouse feed message type of type " + feedType);
				return chatFeedLabelText;
		}
	}

	public void EditMessage() {
		messageInput.isSelected = true;
	}

	public void UpdateMessage(string message) {
		messageInput.value = message;
	}

	public void Chat() {
		chatInput.isSelected = true; 
	}

	/// <summary>
	/// Waits for the entry's own collect animation, then for the reward effects, about one second.
	/// If the team goal counts as completed, the entry is refreshed in place. Otherwise it slides
	/// out, is refreshed while hidden, and slides back in, so the new data is never seen changing
	/// on screen.
	/// </summary>
	public IEnumerator CollectCowbell(ClubhouseDataResult clubhouseData) {
		yield return StartCoroutine(teamGoalEntry.CollectCowbell());
		yield return StartCoroutine(PlayRewardCollect(clubhouseData));

		if (ClubhouseLogic.IsTeamGoalCompleted(clubhouseData)) {
			Refresh(clubhouseData);
			
		} else {

			yield return StartCoroutine(teamGoalEntry.SlideOut());

			Refresh(clubhouseData);

            yield return StartCoroutine(teamGoalEntry.SlideIn());
		}
	}

	/// <summary>
	/// The left and right rewards are handled the same way; a null side is skipped. The label text
	/// is updated only after the one-second wait, so the numbers change once the effects arrive.
	/// Only the basic ticket and bank labels are updated here, not the premium one.
	/// </summary>
	public IEnumerator PlayRewardCollect(ClubhouseDataResult clubhouseData) {
        if (teamGoalEntry.leftReward != null) {
            string formattedBonusValueText = TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(teamGoalEntry.leftReward.Item.quantity, false);
            PlayBonusEffect(RewardTarget(teamGoalEntry.leftReward.Item.itemType), formattedBonusValueText);
		}

        if (teamGoalEntry.rightReward != null) {
			string formattedBonusValueText = TrainingLogic.GetFormattedTrainingCardBonusTextFromValue(teamGoalEntry.rightReward.Item.quantity, false);
			PlayBonusEffect(RewardTarget(teamGoalEntry.rightReward.Item.itemType), formattedBonusValueText);
		}

		yield return new WaitForSeconds(1.0f);

        UpdateCurrencies(clubhouseData);
	}

	/// <summary>
	/// Only ClubhouseBasicTicket goes to the ticket label. Every other item type, for example
	/// ClubhouseFame, flies to the bank label.
	/// </summary>
	Transform RewardTarget(ItemType itemType) {		
		return (itemType == ItemType.ClubhouseBasicTicket) ? clubhouseBasicTicketBalance.transform : clubhouseBankBalance.transform;
	}

	void UpdateCurrencies(ClubhouseDataResult clubhouseData) {
        clubhouseBasicTicketBalance.text = ClubhouseLogic.BasicTicketBalance.ToString();
        clubhouseBankBalance.text = clubhouseData.clubhouse.bankBalance.ToString();
    }

	/// <summary>
	/// The effect is parented to this panel with unit local scale. It is given the panel's
	/// transform and the target label's transform, then plays and removes itself.
	/// </summary>
	void PlayBonusEffect(Transform to, string bonusValueText) {
		var go = NGUITools.AddChild(gameObject, goalCollectRewardsPrefab);
		var tce = go.GetComponent<TrainingCardEffects>();
		tce.Init(gameObject.transform, to, bonusValueText);
		go.transform.localScale = Vector3.one;
		go.transform.parent = gameObject.transform;
		tce.PlayTweenAndDelete();
	}

	void SetClubhouseMessage(ClubhouseResult clubhouse) {

		string message = ClubhouseLogic.ClubhouseMesssage(clubhouse);
		
		// When the message equals the localized default, it goes into defaultText as a placeholder
		// and the input value stays untouched. Any custom message becomes the real value.
		if (message == StringTable.GetExpandedString("clubhouse.defaultClubhouseMessage")) {
			messageInput.defaultText =  message;
		} else {
			messageInput.value = message;	
		}
	}

	void InitClubhouseGoal(ClubhouseGoalResult goal) {
		clubhouseGoalEntry = CreateGoalEntry();
		clubhouseGoalEntry.InitClubhouseGoal(goal);

		// The clubhouse goal attaches only its deep link button, while the team goal also attaches
		// a collect button.
		c.Attach(clubhouseGoalEntry.deepLinkButton.button);
	}

	void InitTeamGoal(ClubhouseDataResult clubhouse) {
        teamGoalEntry = CreateGoalEntry();
        teamGoalEntry.InitTeamGoal(ClubhouseLogic.GetTeamGoal(clubhouse));

		c.Attach(teamGoalEntry.collectButton);
		c.Attach(teamGoalEntry.deepLinkButton.button);
    }


	void SetCurrencyIcons(ClubhouseDataResult clubhouseData) {
		// The tooltip items are built from the balances at Init time. Later balance changes update
		// the labels but not these tooltips.
		RewardLogic.InitRewardUsingItemAssetUrl(clubhouseBasicTicketRewardEntry, ClubhouseLogic.CreateItemResultForClubhouseCurrencyTooltip(ItemType.ClubhouseBasicTicket, ClubhouseLogic.BasicTicketBalance), ItemEntry.TooltipLocation.Bottom, true);

		RewardLogic.InitRewardUsingItemAssetUrl(clubhouseBankRewardEntry, ClubhouseLogic.CreateItemResultForClubhouseCurrencyTooltip(ItemType.ClubhouseFame, clubhouseData.clubhouse.bankBalance), ItemEntry.TooltipLocation.Bottom, true);

		clubhouseBasicTicketRewardEntry.SetTooltipGlobalScaleToReadableSize();
        clubhouseBankRewardEntry.SetTooltipGlobalScaleToReadableSize();
	}

	void UpdateBalances(ClubhouseDataResult clubhouseData) {
        clubhouseBasicTicketBalance.text = ClubhouseLogic.BasicTicketBalance.ToString();
        clubhousePremiumTicketBalance.text = ClubhouseLogic.PremiumTicketBalance.ToString();
        clubhouseBankBalance.text = clubhouseData.clubhouse.bankBalance.ToString();

		// Started after all three label texts change.
		StartCoroutine(OneTick(currencyTable));
	}
	
	/// <summary>
	/// Only messages whose type matches the filter get a row. The author name is found by comparing
	/// the member id's string form with message.actor. When no member matches, the name is empty.
	/// After the rows are built, the view is scrolled to its end.
	/// </summary>
	void CreateFeedEntries(ClubhouseDataResult clubhouseData, ClubhouseFeedMessageType feedMessageType) {
		ClearFeedEntries();

        foreach (ClubhouseFeedMessageResult message in clubhouseData.messages) {
			if (message.messageType != feedMessageType) {
				continue;
			}

			ClubhouseFeedEntry clubFeedEntry = CreateFeedEntry(message);
			var member = clubhouseData.members.Find(me => me.id.ToString() == message.actor);
			string memberName = (member != null) ? member.name : string.Empty;
			clubFeedEntry.Init(memberName, message);

			allFeedMessages.Add(clubFeedEntry);
        }

        StartCoroutine(ScrollViewToEnd(feedTable, scrollView, Vector2.up, true));
	}

	/// <summary>
	/// Destroys every tracked row and empties the list, so the next build starts from nothing.
	/// </summary>
	void ClearFeedEntries() {
		foreach (ClubhouseFeedEntry childEntry in allFeedMessages) {
			Destroy(childEntry.gameObject);
		}
		feedTable.Reposition();
		allFeedMessages.Clear();
	}

	void DefaultChatMessage() {
		chatInput.value = chatInput.defaultText;
	}

	ClubhouseFeedEntry CreateFeedEntry(ClubhouseFeedMessageResult message) {
		var go = NGUITools.AddChild(feedTable.gameObject, FeedPrefab(message));		
		return go.GetComponent<ClubhouseFeedEntry>();
	}

	GameObject FeedPrefab(ClubhouseFeedMessageResult message) {
		if (message.messageType == ClubhouseFeedMessageType.System) {
			return systemFeedPrefab;
		}
		// The actor is a string, so the local member id is turned into a string before the
		// comparison.
		return (message.actor == ClubhouseLogic.ClubhouseMemberId.ToString()) ? playerFeedPrefab : remoteFeedPrefab;
	}
	void SetAdminRights() {
        // The edit button shows only for users with admin privilege, and this is checked only
        // during Init.
        editMessageButton.gameObject.SetActive(ClubhousePermissionsLogic.HasAdminPriviledge);
	}

    ClubhouseGoalEntry CreateGoalEntry() {
		// Each call adds a fresh goal entry under goalTable. Init calls it twice, once for each
		// goal.
		var go = NGUITools.AddChild(goalTable.gameObject, goalPrefab);
		return go.GetComponent<ClubhouseGoalEntry>();
	}
	
	
}
