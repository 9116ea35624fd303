/*
 * Static helpers over the session's friend list, the active user's invite and referral counters,
 * and the friend settings, all reached through ApplicationSession.Instance via the private Session
 * and ActiveUser accessors. Server responses are written back through UpdateFriends,
 * UpdateSessionFriend and the Handle methods, and the boolean flags are recomputed from the
 * current list on every read. Pending work per friend means a friendly game to play or collect, an
 * unacknowledged acceptance, or an incoming request. Acknowledging, blocking and resolving a game
 * each mutate a FriendResult and re-insert it through UpdateSessionFriend, which moves that entry
 * to the end of the list.
 */
using System.Collections.Generic;
using Baseball.DAO.Results;
using Prime31;
using UnityEngine;

public class FriendLogic
{
	public static int InvitesLeft
	{
		get
		{
			// Cap minus invites sent, clamped to the range 0 to cap: with a cap of 5, 2 sent gives
			// 3 and 7 sent gives 0 rather than -2.
			return Mathf.Clamp(FriendSettings.inviteRewardCap - ActiveUser.userResult.invitesSent, 0, FriendSettings.inviteRewardCap);
		}
	}

	public static bool HasRewardsLeft
	{
		get
		{
			return FriendSettings.referralRewardCap > ActiveUser.userResult.referralsCollected;
		}
	}

	public static bool IsUserTeam(long teamId)
	{
		return ApplicationLogic.IsUserTeam(teamId);
	}

	public static string NextFriendReward
	{
		get
		{
			if (!HasRewardsLeft)
			{
				return null;
			}
			// Returns the first milestone key, in the collection's enumeration order, whose
			// numeric value exceeds referralsCollected. With keys "1","3","5" and 3 collected this
			// gives "5". Keys must parse as integers or int.Parse throws.
			foreach (KeyValuePair<string, Baseball.DAO.Results.ItemResult> rewardMilestone in FriendSettings.referralRewardMilestones)
			{
				if (ActiveUser.userResult.referralsCollected < int.Parse(rewardMilestone.Key))
				{
					return rewardMilestone.Key;
				}
			}
			return null;
		}
	}

	public static int NextAcceptedFriendRewardAt(int nextRewardAt)
	{
		// Referrals still needed to reach a milestone: milestone 5 with 3 collected gives 2.
		return nextRewardAt - ActiveUser.userResult.referralsCollected;
	}

	public static int NumberOfOpenFriendsSlots
	{
		get
		{
			List<FriendResult> realFriends = new List<FriendResult>();
			// Entries carrying the user's own team id are skipped so they never use up a slot. The
			// result can go negative if the list already exceeds friendCap.
			foreach (FriendResult friend in Session.friends)
			{
				if (friend.teamId != Session.activeUser.team.id)
				{
					realFriends.Add(friend);
				}
			}
			return Session.settings.friendSettings.friendCap - realFriends.Count;
		}
	}

	public static int TurnoverInning
	{
		get
		{
			return Session.settings.friendlyHandoffInning;
		}
	}

	public static bool HasAnyFriendAction
	{
		get
		{
			// Short-circuits in order, so the per-friend game scan runs first.
			return HasAnyPendingGameActions || HasAnyNewlyAddedFriends || HasAnyUnreadMessages;
		}
	}

	public static bool HasAnyNewlyAddedFriends
	{
		get
		{
			return GetNewlyAddedFriends.Count > 0;
		}
	}

	public static bool HasAnyUnreadMessages
	{
		get
		{
			return Session.hasUnreadFriendChatMessages;
		}
	}

	public static void SetHasUnreadMessages(bool hasUnreadMessages)
	{
		Session.hasUnreadFriendChatMessages = hasUnreadMessages;
	}

	public static void UpdateHasUnreadMessages()
	{
		// Sets the session flag true at the first friend with unread messages. An empty list or no
		// unread friend sets it false.
		foreach (FriendResult friend in Friends)
		{
			if (friend.hasUnreadMessages)
			{
				SetHasUnreadMessages(true);
				return;
			}
		}
		SetHasUnreadMessages(false);
	}

	private static bool HasAnyPendingGameActions
	{
		get
		{
			foreach (FriendResult friend in Friends)
			{
				if (HasPendingGameActionForFriend(friend))
				{
					return true;
				}
			}
			return false;
		}
	}

	public static bool HasPendingGameActionForFriend(FriendResult friend)
	{
		if (friend.friendlyGame == null)
		{
			return false;
		}
		// Collectable games, including expired ones, count as pending before the PlayTurn state is
		// checked.
		if (CanCollectFriendlyGameRewards(friend.friendlyGame))
		{
			return true;
		}
		return friend.friendlyGame.state == FriendlyGameClientState.PlayTurn;
	}

	public static bool CanCollectFriendlyGameRewards(FriendlyGameResult friendlyGame)
	{
		if (friendlyGame == null)
		{
			return false;
		}
		return friendlyGame.state == FriendlyGameClientState.Collect || friendlyGame.state == FriendlyGameClientState.Expired;
	}

	public static void UpdateFriends(List<FriendResult> friends)
	{
		Session.friends = friends;
	}

	public static void HandleCollectGameRewards(CollectFriendlyGameResult result)
	{
		// Replaces the whole session list with the server's list rather than merging.
		UpdateFriends(result.friendsData.friends);
		ApplicationLogic.UpdateFriendlyGamesCount(result.pendingFriendlyGames);
	}

	public static void HandleFriendInviteRequest(RegisterInviteSentResult result)
	{
		UserLogic.BalanceUpdate(result.balance);
		// Overwrites the local count with the server's value, which InvitesLeft then reads.
		ActiveUser.userResult.invitesSent = result.invitesSent;
	}

	public static void InviteFriend()
	{
		string message = FriendMessage;
		EtceteraAndroid.shareWithNativeShareIntent(message, string.Empty, string.Empty, null);
	}

	public static bool CanReferFriend
	{
		get
		{
			// True only when a referral milestone remains and at least one friend slot is open.
			if (!string.IsNullOrEmpty(NextFriendReward))
			{
				return NumberOfOpenFriendsSlots > 0;
			}
			return false;
		}
	}

	private static string FriendMessage
	{
		get
		{
			// Fills the friend.invite template with the platform name, platform URL and the user's
			// referral code as format arguments 0, 1 and 2.
			return string.Format(StringTable.GetExpandedString("friend.invite"), StringTable.GetExpandedString("platform.google.os"), StringTable.GetExpandedString("platform.google.url"), ActiveUser.userResult.referralCode);
		}
	}

	private static string[] ExcludedActivities(List<AppleUIKitActivity> excludedEnums)
	{
		string[] value = new string[excludedEnums.Count];
		for (int i = 0; i < excludedEnums.Count; i++)
		{
			// Each enum value's name is appended to the UIKit activity prefix, e.g. a value named
			// X becomes "com.apple.UIKit.activity.X".
			value[i] = $"com.apple.UIKit.activity.{excludedEnums[i]}";
		}
		return value;
	}

	private static ApplicationSession Session
	{
		get
		{
			return ApplicationSession.Instance;
		}
	}

	private static User ActiveUser
	{
		get
		{
			return Session.activeUser;
		}
	}

	public static Baseball.DAO.Results.FriendSettings FriendSettings
	{
		get
		{
			return Session.settings.friendSettings;
		}
	}

	public static List<FriendResult> Friends
	{
		get
		{
			return Session.friends;
		}
	}

	public static void AddSessionFriend(Baseball.DAO.Results.FriendResult friend)
	{
		Session.friends.Add(friend);
	}

	public static void UpdateSessionFriend(Baseball.DAO.Results.FriendResult friend)
	{
		// Removes the existing entry with the same teamId, then appends. If none exists,
		// Remove(null) changes nothing and the friend is simply added.
		RemoveSessionFriend(GetFriendWithTeamId(friend.teamId));
		AddSessionFriend(friend);
	}

	public static void RemoveSessionFriend(Baseball.DAO.Results.FriendResult friend)
	{
		Session.friends.Remove(friend);
	}

	public static void BlockSessionFriend(Baseball.DAO.Results.FriendResult friend)
	{
		// Same reference as the argument, so the caller's object is also marked Blocked.
		FriendResult blockedFriend = friend;
		blockedFriend.friendshipState = FriendshipState.Blocked;
		UpdateSessionFriend(blockedFriend);
	}

	public static FriendResult GetFriendWithTeamId(long teamId)
	{
		foreach (FriendResult friend in Friends)
		{
			if (friend.teamId == teamId)
			{
				return friend;
			}
		}
		return null;
	}

	public static FriendResult CurrentlySelectedFriend
	{
		get
		{
			return Session.currentlySelectedFriend;
		}
		set
		{
			Session.currentlySelectedFriend = value;
		}
	}

	public static List<FriendResult> GetNewlyAddedFriends
	{
		get
		{
			List<FriendResult> newlyAddedFriends = new List<FriendResult>();
			foreach (FriendResult friend in Friends)
			{
				// Newly added means an accepted request the user sent that is not yet
				// acknowledged, or a pending request sent by someone else.
				if (ShouldBeAcknowledged(friend) || IsIncomingPending(friend))
				{
					newlyAddedFriends.Add(friend);
				}
			}
			return newlyAddedFriends;
		}
	}

	private static bool ShouldBeAcknowledged(FriendResult friend)
	{
		// TeamId is compared as a nullable long, so a null TeamId never matches and nothing counts
		// as needing acknowledgement.
		if (!friend.acceptanceAcknowledged && UserLogic.TeamId == (long?)friend.senderTeamId)
		{
			return friend.friendshipState == FriendshipState.Accepted;
		}
		return false;
	}

	public static List<long> GetUnacknowledgedTeamIds
	{
		get
		{
			List<long> value = new List<long>();
			List<FriendResult> newFriends = GetNewlyAddedFriends;
			foreach (FriendResult friend in newFriends)
			{
				if (ShouldBeAcknowledged(friend))
				{
					value.Add(friend.teamId);
				}
			}
			return value;
		}
	}

	public static void AcknowledgeFriends()
	{
		// Iterates a separate list built by GetNewlyAddedFriends, so UpdateSessionFriend can
		// change Session.friends during the loop without breaking enumeration.
		List<FriendResult> newFriends = GetNewlyAddedFriends;
		foreach (FriendResult friend in newFriends)
		{
			if (ShouldBeAcknowledged(friend))
			{
				AcknowledgeSessionFriend(friend);
			}
		}
	}

	private static void AcknowledgeSessionFriend(FriendResult friend)
	{
		FriendResult acknowledgedFriend = friend;
		// Only the session copy is marked acknowledged here.
		acknowledgedFriend.acceptanceAcknowledged = true;
		UpdateSessionFriend(acknowledgedFriend);
	}

	public static bool ShouldShowFriendsFTE
	{
		get
		{
			// Shown only for a new incoming request, before the firstPendingFriend story step is
			// reached, and at team level 4 or above.
			if (HasNewPendingFriend && !HasCompletedMainMenuFTE)
			{
				return CanAccessFriendsPage;
			}
			return false;
		}
	}

	public static bool CanAccessFriendsPage
	{
		get
		{
			return UserLogic.TeamLevel >= 4;
		}
	}

	private static bool HasNewPendingFriend
	{
		get
		{
			List<FriendResult> newlyAddedFriends = GetNewlyAddedFriends;
			if (newlyAddedFriends.Count == 0)
			{
				return false;
			}
			foreach (FriendResult friend in newlyAddedFriends)
			{
				if (IsIncomingPending(friend))
				{
					return true;
				}
			}
			return false;
		}
	}

	public static bool IsIncomingPending(FriendResult friend)
	{
		if (friend.friendshipState != FriendshipState.Pending)
		{
			return false;
		}
		// If UserLogic.TeamId is null this comparison is true, so every pending request counts as
		// incoming.
		return UserLogic.TeamId != (long?)friend.senderTeamId;
	}

	private static bool HasCompletedMainMenuFTE => StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.firstPendingFriend, 1);

	public static bool ShouldShowFriendActionsFTE => !StoryProgressHelper.HasReachedStoryProgressStep(StoryProgressKeys.friendActionsFTE, 1);

	public static void UpdateFriendActionsFTE()
	{
		// Recording step 1 makes ShouldShowFriendActionsFTE false from then on.
		StoryProgressHelper.SetInt(StoryProgressKeys.friendActionsFTE, 1);
	}

	public static bool ShouldResolveFriendlyGame => Session.activeGameSession.game.interactiveState.friendlyGameState == FriendlyGameState.SecondHalf;

	public static void ResolveFriendlyGame()
	{
		// Requires a friend whose teamId equals the home team's id. Otherwise friend is null and
		// the next line throws.
		FriendResult friend = GetFriendWithTeamId(Session.activeGameSession.game.homeTeam.teamId);
		friend.friendlyGame = null;
		UpdateSessionFriend(friend);
	}
}
