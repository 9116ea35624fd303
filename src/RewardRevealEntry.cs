/*
 * Shows one revealed reward, with an Init overload for each kind: a plain item texture, a training
 * card, a player card or a team logo. Each overload activates only its own display. The card
 * overloads instantiate their prefab as a child, so repeated calls add more cards.
 */
using Baseball.DAO.Results;
using UnityEngine;

public class RewardRevealEntry : MonoBehaviour
{
    public GameObject trainingCardParent;
    public GameObject playerCardParent;
    public RewardTexture rewardTexture;
    public TeamLogoTexture logoTexture;

    public GameObject trainingCardPrefab;
    public GameObject playerCardPrefab;

    public PlayerResult player;

    public void Init(ItemResult rewardItem)
    {
        rewardTexture.gameObject.SetActive(true);
        rewardTexture.SetItemResult(rewardItem, false);
    }

    public void Init(TrainingCardResult trainingCardResult)
    {
        trainingCardParent.SetActive(true);
        GameObject panel = NGUITools.AddChild(trainingCardParent, trainingCardPrefab);
        TrainingCardHolder trainingHolder = panel.GetComponent<TrainingCardHolder>();
        trainingHolder.Init(trainingCardResult, false);
        // Glamour particles are switched off on the revealed training card.
        trainingHolder.DisableGlamourParticles();
    }

    public void Init(PlayerResult playerResult, bool packOpening = false)
    {
        playerCardParent.SetActive(true);
        GameObject panel = NGUITools.AddChild(playerCardParent, playerCardPrefab);
        PlayerCardHolder playerCardHolder = panel.GetComponent<PlayerCardHolder>();
        player = playerResult;
        // A null player still gets a card instance, left uninitialised, and packOpening still sets
        // its initial pack-opening state.
        if (player != null)
            playerCardHolder.Init(player, PlayerCardHolder.Scale.Medium, PlayerCardHolder.SelectionType.None);

        if (packOpening)
            playerCardHolder.SetInitialPackOpeningState();
    }

    public void Init(TeamLogoResult logoResult)
    {
        logoTexture.gameObject.SetActive(true);
        logoTexture.sku = logoResult.sku;
    }
}
