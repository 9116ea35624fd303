/*
 * Shows a reward item's texture and an x-prefixed quantity such as x3, skipping either part if it
 * is unassigned.
 */
using UnityEngine;

using Baseball.DAO.Results;

public class LeagueStreakReward : MonoBehaviour
{
    public UILabel    quantity;
	public RewardTexture rewardTexture;
	
	public void Init(ItemResult item)
	{
		if(rewardTexture != null)
			rewardTexture.SetItemResult(item, false);

		if(quantity != null)
			quantity.text = "x" + item.quantity;
	}
}
