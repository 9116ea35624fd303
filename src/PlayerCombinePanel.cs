/*
 * Runs the screen where other cards are picked as material to be combined into a selected player,
 * with a chance to raise that player by one rank. Init stores the combine definition, sets the
 * grid's sort and the scroll panel's start position, and builds the card grid for one role. After
 * that, each change in selection goes through UpdateCount, which recalculates the odds, the cost
 * and whether the combine button is on. The combine itself is shown by coroutines that the caller
 * runs in order: TradeSequence, then a success or failure message. After that,
 * ResetGameObjectState clears the copies. One ClickListener and the combineDefinition are shared
 * by all of these. Init has to run before either InitCards overload, because it records the scroll
 * position that each rebuild goes back to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Baseball.DAO.Results;
using UnityEngine;

public class PlayerCombinePanel : BasePanel
{
    /// <summary>
    /// One layout per number of consumed cards: a parent that is switched on during the trade, plus
    /// slot objects. TradeSequence puts a copy of the selected card with the same index into each
    /// slot.
    /// </summary>
    [System.Serializable]
    public class CardLocator
    {
        public GameObject parent;
        public GameObject[] locators;
    }

    public GameObject cardPrefab;
    /// <summary>
    /// Group ids that are written to playTween.tweenGroup before it plays. The UIPlayTween plays
    /// only the scene tweens whose group matches.
    /// </summary>
    public int showTradeButtonTweenGroup = 601;
    public int fadeCardsTweenGroup = 602;
    public int slideCardsTweenGroup = 603;
    public int consumeCardsTweenGroup = 604;
    public int noUpgradeTweenGroup = 903;
    public int noUpgradeFadeOutTweenGroup = 904;
    public int upgradeTweenGroup = 607;
    public int postUpgradeTweenGroup = 609;
    public int resetStateTweenGroup = 666;
    public int silverTintTweenGroup = 1001;
    public int goldTintTweenGroup = 1002;
    public int hidePlayerCardsTweenGroup = 901;
    public int showPlayerCardsTweenGroup = 902;
    public int newSkillsTweenGroup = 608;
    public int tripleButtonTweenGroup = 610;
    public int doubleButtonTweenGroup = 611;
    public int hidePanelForRenameTweenGroup = 801;
    public int showPanelForRenameTweenGroup = 802;
    [Header("Parent Objects")]
    public GameObject noPlayersParent;
    public GameObject havePlayersParent;
    public GameObject newSkillsParent;
    [Header("Buttons")]
    public UIButton combineButton;
    public UIButton storeButton;
    public UIButton trainingButton;
    public UIButton continueButton;
    public UIButton skillButton;
    [Header("Labels")]
    public UILabel combineCost;
    public UILabel selectedCount;
    public UILabel upgradeRankLabel;
    public UILabel upgradeChance;
    [Header("Sprites")]
    public UISprite upgradeChanceBG;
    public UISprite nextRank;
    public UISprite nextRankSuccess; // used to highlight when success
    public UISprite nextRankSuccessEcho; // echos the glow of the success sprite.
    [Header("Grids and Panels")]
    public UIGrid cardGrid;
    public UIPanel playerScrollPanel;
    [Header("Debug")]
    public bool simulateOnly;
    public bool simulateResultIsSuccess = true;
    [Header("Animation Delays")]
    public float delayAfterSlideIn = 1.5f;
    public float delayAfterConsume = .5f;
    public float delayAfterUnsuccessMsg = 0.33f;
    public float delayAfterHideUnsuccessMsg = 1.0f;
    public float delayAfterSuccessMsg = 2.0f;
    public float delayAfterLevelUpAnim = 2.0f;
    [Header("Upgrade Messages")]
    public GameObject noSuccessMessage;
    public GameObject successMessage;
    [Header("Upgrade Locators")]
    public CardLocator locator1;
    public CardLocator locator2;
    public CardLocator locator3;
    public CardLocator locator4;

    [Header("Tweens")]
    public UIPlayTween playTween;

    public PlayerCardHolder.Scale playerCardScale = PlayerCardHolder.Scale.Small;

    public float playerCardSelectedScale = 0.68f;

    /// <summary>
    /// The role that the grid is filtered by. The single-argument InitCards overload reuses the
    /// last value.
    /// </summary>
    PlayerRole selectedRole = PlayerRole.Batter;
    List<GameObject> allCards = new List<GameObject>();
    /// <summary>
    /// A single listener that collects the panel buttons and every card's controls. Each rebuild
    /// attaches the new cards to this same instance.
    /// </summary>
    ClickListener click = new ClickListener();
    CombinePlayersCommand.CombineDefinition combineDefinition;

    public void Init(CombinePlayersCommand.CombineDefinition combineDefinition)
    {
        this.combineDefinition = combineDefinition;
        // The grid calls SortCards whenever it repositions its children.
        cardGrid.onCustomSort = SortCards;
        selectedRole = combineDefinition.combineType;
        // Stored once here so that each InitCards scrolls the list back to where it started.
        scrollPanelInitialPosition = this.playerScrollPanel.gameObject.transform.position;
        scrollPanelInitialClipOffest = this.playerScrollPanel.clipOffset;

        combineButton.isEnabled = false;
        
        InitCards(combineDefinition.combineType, combineDefinition);
        combineCost.text = "0";

        // The target rank is the enum value one above the selected player's rank. For example, an
        // underlying value of 3 shows rank 4.
        PlayerRank nextRank = (PlayerRank)((int)combineDefinition.selectedPlayer.rank + 1);
        string rankSpriteName = AtlasHelper.PlayerRankToSpriteName(nextRank, true);

        // The plain sprite, the success highlight and its echo all show the same rank sprite.
        this.nextRank.spriteName = this.nextRankSuccessEcho.spriteName = this.nextRankSuccess.spriteName = rankSpriteName;
        upgradeRankLabel.text = EnumHelper.GetRankString(nextRank);

        // Set the tints if needed.
        if (nextRank >= PlayerRank.A && nextRank < PlayerRank.AA)
        {
            this.PlayTween(silverTintTweenGroup);
        }
        else if (nextRank >= PlayerRank.AA)
        {
            this.PlayTween(goldTintTweenGroup);
        }
    }


    public static PlayerCombinePanel Create()
    {
        return PanelHelper.Create<PlayerCombinePanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    public ClickListener CreateClickistener()
    {
        click.Attach(combineButton);
        click.Attach(storeButton);
        click.Attach(continueButton);
        click.Attach(trainingButton);
        click.Attach(skillButton);
        return click;
    }

    /// <summary>
    /// Orders the list from the highest rank down, breaking ties by the higher combined attribute
    /// total. It returns b minus a. For example, a at rank 2 and b at rank 5 gives 3, which is
    /// positive, so a is placed after b.
    /// </summary>
    int SortCards(Transform a, Transform b)
    {
        PlayerResult pr_a = (a.GetComponent<PlayerCardHolder>().Player as PlayerResult);
        PlayerResult pr_b = (b.GetComponent<PlayerCardHolder>().Player as PlayerResult);
        
        int rank_difference = (int)pr_b.rank - (int)pr_a.rank;
        if (rank_difference != 0)
        {
            return rank_difference;
        }
        else
        {
            return (pr_b.CombinedAttributesLevelTotal - pr_a.CombinedAttributesLevelTotal);
        }
    }
    
    public void InitCards(CombinePlayersCommand.CombineDefinition combineDefinition)
    {
        InitCards(this.selectedRole, combineDefinition);
    }

    /// <summary>
    /// Rebuilds the grid from allTargetPlayers. It leaves out the selected player itself and any
    /// player whose role is not the current one. Each card shows its selection state from
    /// TrainingLogic, and its click targets are attached.
    /// </summary>
    public void InitCards(PlayerRole role, CombinePlayersCommand.CombineDefinition combineDefinition)
    {
        this.combineDefinition = combineDefinition;
        selectedRole = role;
        
        // This runs before ClearCards, so the allCards.Count check inside UpdateCount still sees
        // the count from the previous build.
        UpdateCount(combineDefinition.selectedCards.Count);
        ClearCards();          
        int cardsBatter = 0;
        int cardsPitcher = 0;                  
        
        foreach (PlayerResult playerResult in combineDefinition.allTargetPlayers)
        {
            // The player being upgraded is never offered as material for itself.
            if (playerResult.id == combineDefinition.selectedPlayer.id)
            {
                continue;
            }
            
            if (playerResult.role == PlayerRole.Batter)
            {
                cardsBatter++;
            }
            else
            {
                cardsPitcher++;
            }
            
            if (playerResult.role != selectedRole)
            {
                continue;
            }

            GameObject card = NGUITools.AddChild(cardGrid.gameObject, cardPrefab);
            PlayerCardHolder cardHolder = card.GetComponent<PlayerCardHolder>();
            cardHolder.InitWithSkills(playerResult, playerCardScale, TrainingLogic.IsCardSelected(playerResult.id, combineDefinition));
            allCards.Add(card);
            click.Attach(card);
            click.Attach(cardHolder.releaseButton);
            click.Attach(cardHolder.tradeableAsset.skillButton);

            // Cards ranked below the target get a warning icon, which is also made clickable.
            if (ShowUpgradeWarningIcon(playerResult, combineDefinition.selectedPlayer))
            {
                cardHolder.upgradeWarning.SetActive(true);
                click.Attach(cardHolder.upgradeWarning);
            }            
        }
        
        // The grid is passed to OneTick, and the scroll panel goes back to its position from Init.
        StartCoroutine(OneTick(cardGrid));
        this.playerScrollPanel.gameObject.transform.position = scrollPanelInitialPosition;
        this.playerScrollPanel.clipOffset = scrollPanelInitialClipOffest;
        ToggleCardSelectionHints();
    }

    bool ShowUpgradeWarningIcon(PlayerResult source, PlayerResult target)
    {
        return (source.rank < target.rank);
    }
    
    /// <summary>
    /// Sets the "n / 4" label, the odds, the cost and the combine button. The button stays off if
    /// nothing is selected. It is also off when all of these hold: the chance is under 100%, fewer
    /// than 3 cards are picked, fewer than all available cards are picked, and neither FTE story
    /// flag is set. For example, with a 60% chance, 2 of 5 cards picked and the flags off, it is
    /// disabled. With 2 of 2 cards picked, it is enabled.
    /// </summary>
    public void UpdateCount(int count)
    {
        this.selectedCount.text = string.Format("{0} / 4", count.ToString());
        double upgradeChance = CalculateUpgradeChance();

        bool disableCombineButton = false;
        if (upgradeChance < 100.0d && 
            count < 3 && 
            count < this.allCards.Count &&
            !StoryProgressHelper.GetBool(StoryProgressKeys.combineFTE) &&
            !StoryProgressHelper.GetBool(StoryProgressKeys.existingUsersCombineFTE))
        {
            disableCombineButton = true;
        }
       
        var oldState = this.combineButton.isEnabled;
        this.combineButton.isEnabled = (this.combineDefinition.selectedCards.Count > 0 && disableCombineButton == false);
        // The show tween only runs on a change in state: forward when the button turns on, in
        // reverse when it turns off.
        if(oldState == false && this.combineButton.isEnabled == true)
        {
            this.PlayTween(showTradeButtonTweenGroup);	
        }
        else if (oldState == true && this.combineButton.isEnabled == false)
        {
           this.PlayTween(showTradeButtonTweenGroup, false);
        }
        // The cost is the per-card cost times the number picked. For example, 150 × 3 gives 450.
        combineCost.text = (combineDefinition.selectedPlayer.combineCost * combineDefinition.selectedCards.Count).ToString();

        ToggleCardSelectionHints();
    }

    /// <summary>
    /// Updates the odds label and its color as a side effect. It returns a whole percentage from 0
    /// to 100, not a fraction, which is why the caller compares it with 100.
    /// </summary>
    double CalculateUpgradeChance()
    {
        // here we assume that all of the selected players are not dropped, and of the right system
        PlayerResult player = combineDefinition.selectedPlayer;
        List<PlayerResult> cardsSelected = combineDefinition.selectedCards.Select(c => c.Player as PlayerResult).ToList();
        // The chance is capped at 1, so the label never goes over 100%.
        float chance = Math.Min(1f, CombineLogic.GetCombineChance(player, cardsSelected));

        // Floored to a whole percent. For example, 0.876 becomes 87. The background color uses the
        // unfloored fraction.
        double percent = Math.Floor(chance * 100f);

        upgradeChance.text = String.Format("{0:N0}%", percent);
        upgradeChanceBG.color = GetChanceColor(chance);

        return percent;
    }

    /// <summary>
    /// Takes a 0–1 fraction. Below 0.5 is red, 0.5 up to but not including 0.75 is yellow, and 0.75
    /// or above is green.
    /// </summary>
    Color GetChanceColor(float chance)
    {
        if (chance < .5)
        {
            return Color.red;
        }
        else if (chance < .75)
        {
            return Color.yellow;
        }
        else
        {
            return Color.green;
        }
    }
    
    public void ShowPlayerCards()
    {
        this.cardGrid.gameObject.SetActive(true);        
        PlayTween(showPlayerCardsTweenGroup, true);
    }
    
    public void HidePlayerCards()
    {
        PlayTween(hidePlayerCardsTweenGroup, true);
    }

    public void ShowTradeButton(bool show)
    {
        combineButton.isEnabled = show;
        PlayTween(showTradeButtonTweenGroup, show);
    }

    /// <summary>
    /// Plays the reset tweens, destroys every card copy in all four locator layouts, hides each
    /// layout and both result messages. This is needed before another TradeSequence fills the slots
    /// again.
    /// </summary>
    public void ResetGameObjectState()
    {
        PlayTween(resetStateTweenGroup, true);

        for (int count = 1; count <= 4; ++count)
        {
            CardLocator cardLocator = this.GetCardLocator(count);

            for (int locatorIndex = 0; locatorIndex < cardLocator.locators.Length; ++ locatorIndex)
            {
                foreach(Transform child in cardLocator.locators[locatorIndex].transform)
                {
                    Destroy(child.gameObject);
                }
            }

            cardLocator.parent.SetActive(false);
        }

        successMessage.SetActive(false);
        noSuccessMessage.SetActive(false);
    }

    CardLocator GetCardLocator()
    {
        return GetCardLocator(combineDefinition.selectedCards.Count);
    }

    /// <summary>
    /// Returns null for any count outside 1–4, including 0.
    /// </summary>
    CardLocator GetCardLocator(int cardCount)
    {
        switch (cardCount)
        {
            case 1:
                return locator1;
            case 2:
                return locator2;
            case 3:
                return locator3;
            case 4:
                return locator4;
            default:
                return null;
        }
    }

    /// <summary>
    /// Clones the selected cards into the slots of the layout that matches the selection count.
    /// Each slot's TweenTransform starts from the original card, so the copies slide out from the
    /// grid. The originals fade while the copies flare and slide in. It waits delayAfterSlideIn
    /// plus a fixed half second, then plays the consume tweens. It needs 1–4 cards selected, and
    /// the layout must not have more slots than there are selected cards, because the loop indexes
    /// selectedCards by slot.
    /// </summary>
    public IEnumerator TradeSequence()
    {
        CardLocator cardLocator = GetCardLocator();

        for (int i = 0; i < cardLocator.locators.Length; ++i)
        {

            // The copy is zeroed to its slot's local space, so it sits exactly on the slot before
            // the tween moves it.
            GameObject cardDupe = Instantiate(combineDefinition.selectedCards[i].gameObject) as GameObject;
            cardDupe.transform.parent = cardLocator.locators[i].transform;
            cardDupe.transform.localPosition = Vector3.zero;
            cardDupe.transform.localRotation = Quaternion.identity;
            cardDupe.transform.localScale = Vector3.one;
            cardLocator.locators[i].GetComponent<TweenTransform>().from = combineDefinition.selectedCards[i].transform;
        }

        PlayTween(fadeCardsTweenGroup, true);

        cardLocator.parent.SetActive(true);

        PlayFlareOnEachCard(cardLocator);

        PlayTween(slideCardsTweenGroup, true);

        yield return new WaitForSeconds(delayAfterSlideIn);

        yield return new WaitForSeconds(.5f);

        PlayTween(consumeCardsTweenGroup, true);

        yield return new WaitForSeconds(delayAfterConsume);
    }

    /// <summary>
    /// Looks up the card under each slot, so a slot with no card is skipped.
    /// </summary>
    void PlayFlareOnEachCard(CardLocator cardLocator)
    {
        for (int index = 0; index < cardLocator.locators.Length; ++index)
        {
            PlayerCardHolder cardComponent = cardLocator.locators[index].GetComponentInChildren<PlayerCardHolder>();

            if (cardComponent != null)
            {
                cardComponent.PlayFlare();
            }
        }
    }

    public IEnumerator ShowUpgradeUnSuccessfulMessage()
    {
        this.noSuccessMessage.SetActive(true);

        PlayTween(noUpgradeTweenGroup, true);

        yield return new WaitForSeconds(delayAfterUnsuccessMsg);
    }

    public IEnumerator ShowUpgradeSuccessMessage()
    {
        this.successMessage.SetActive(true);

        PlayTween(upgradeTweenGroup, true);

        yield return new WaitForSeconds(delayAfterSuccessMsg);
    }

    /// <summary>
    /// Plays the success tween in reverse, then waits the same delayAfterSuccessMsg that is used
    /// when showing it.
    /// </summary>
    public IEnumerator HideUpgradeSuccessMessage()
    {
        PlayTween(upgradeTweenGroup, false);
               
        yield return new WaitForSeconds(delayAfterSuccessMsg);
    }

    /// <summary>
    /// Uses the grid's child count. Unity's Destroy is deferred to the end of the frame, so cards
    /// removed by ClearCards earlier in the same frame are still counted. The "have players" hint
    /// is also hidden while a win streak is active.
    /// </summary>
    void ToggleCardSelectionHints()
    {
        bool cardsAreAvailable = this.cardGrid.gameObject.transform.childCount > 0;

        bool winStreakActive = ApplicationLogic.IsWinStreakActive;

        this.noPlayersParent.SetActive(!cardsAreAvailable);
        this.havePlayersParent.SetActive(cardsAreAvailable && !winStreakActive);

        this.combineButton.gameObject.SetActive(cardsAreAvailable);
    }

    Vector3 scrollPanelInitialPosition;
    Vector2 scrollPanelInitialClipOffest;
    /// <summary>
    /// Destroys every card from the last build and empties the list. The grid children are removed
    /// at the end of the frame.
    /// </summary>
    void ClearCards()
    {
        foreach (GameObject card in allCards)
        {
            Destroy(card.gameObject);
        }
        allCards.Clear();
    }

    public void RemindOfSkills()
    {
        this.newSkillsParent.SetActive(true);
        this.playTween.tweenGroup = this.newSkillsTweenGroup;
        this.playTween.Play(true);
    }

    /// <summary>
    /// Sets the group directly and plays it forward, the same as PlayTween.
    /// </summary>
    public void ShowTripleButtons()
    {
        this.playTween.tweenGroup = this.tripleButtonTweenGroup;
        this.playTween.Play(true);
    }

    public void ShowDoubleButtons()
    {
        this.playTween.tweenGroup = this.doubleButtonTweenGroup;
        this.playTween.Play(true);
    }

    public void ShowPostUpgradeButtons()
    {
        PlayTween(postUpgradeTweenGroup, true);
    }

    /// <summary>
    /// Both directions play forward, each with its own group, rather than reversing a single tween.
    /// </summary>
    public void HidePanelForPlayerRename(bool hide)
    {
        int tweenGroup = hide ? this.hidePanelForRenameTweenGroup : this.showPanelForRenameTweenGroup;
        PlayTweenHelper.PlayTweenGroup(this.playTween, tweenGroup, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// With playForward false, the tweens in the group play in reverse.
    /// </summary>
    void PlayTween(int tweenGroup, bool playForward = true)
    {
        this.playTween.tweenGroup = tweenGroup;
        this.playTween.Play(playForward);
    }
}
