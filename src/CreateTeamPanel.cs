using System.Collections;
using System.Collections.Generic;
using Baseball.DAO.Results;
using UnityEngine;

/// <summary>
/// Team-creation screen: pick one starting MLB player from cards, then show the drafted non-MLB
/// players.
/// </summary>
public class CreateTeamPanel : BasePanel
{
	public GameObject playerCardPrefab;
	public GameObject[] mlbPlayerLocators;
	public GameObject[] otherPlayerLocators;
	
	public GameObject cardDimmer;
	public GameObject fullScreenTap;
        
	// Tweens
	[Header("Tweens")] 
	public int introTweenGroup = 1001;
	public int headerTweenGroup = 1002;
	public int mlbCardsTweenGroup = 1003;
	public int selectTweenGroup = 1004;
	public int notSelectedTweenGroup = 1010;
	public int fadeOutCardTweenGroup = 1005;
	public int cardSelectedTweenGroup = 1006;
	public int draftingTweenGroup = 1007;
	public int finalHeaderTweenGroup = 1008;
	public int outroTweenGroup = 1009;
  
    public static CreateTeamPanel Create()
    {
        return PanelHelper.Create<CreateTeamPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
    }

    /// <summary>
    /// Only MLB cards are clickable; each locator must already hold a PlayerCardHolder child, so
    /// InitMLBPlayers must run first or this throws.
    /// </summary>
    public ClickListener CreateClicklistener()
    {
        var clickListener = new ClickListener();

        // MLB Players
        for (var i = 0; i < mlbPlayerLocators.Length; i++)
        {
	        var cardHolder = mlbPlayerLocators[i].GetComponentInChildren<PlayerCardHolder>();
	        clickListener.Attach(cardHolder.gameObject);
        }
        
        // Full-screen Tap
        clickListener.Attach(fullScreenTap);
        
        return clickListener;
    }

    /// <summary>
    /// Maps each created MLB card object to its template so the chosen card can be resolved back to
    /// a player id.
    /// </summary>
    private Dictionary<GameObject, LightPlayerTemplate> mlbPlayersDictionary;

    // Initialize cards with received players.
    public void InitMLBPlayers(List<LightPlayerTemplate> players)
    {
	    PopulateCardLocators(players, mlbPlayerLocators);
    }
    
    // Initialize cards for non-MLB players.
    public void InitOtherPlayers(List<PlayerResult> players)
    {
	    // Remove the MLB player from the other player list.
	    players.Remove(players.Find(pr => pr.playerType == PlayerType.MLB));
	    
	    PopulateCardLocators(players, otherPlayerLocators);
    }

    // Player selected on the first page.
    private GameObject selectedPlayer;

    /// <summary>
    /// Valid only after OnSelectedMLBPlayer has stored a card created by InitMLBPlayers; otherwise
    /// the lookup throws.
    /// </summary>
    public string GetSelectedMLBPlayer()
    {
	    return mlbPlayersDictionary[selectedPlayer].id;
    }

    public bool IsPlayerCardObjectSelected(GameObject cardObject)
    {
	    return selectedPlayer == cardObject;
    }
    
    // Play the initial animations as we walk the Create Team screen in.
    public IEnumerator Intro()
    {
	    // Play initial background animation.
	    yield return StartCoroutine(PlayTweenAndWait(introTweenGroup));
		    
	    // Play label animation.
	    yield return StartCoroutine(PlayTweenAndWait(headerTweenGroup));
	    
	    // Play MLB player card animation.
	    yield return StartCoroutine(PlayTweenAndWait(mlbCardsTweenGroup));
    }

    
    // Page 1 animations:
    // Play the unselected animation for all other player cards and select this one.
    public IEnumerator OnSelectedMLBPlayer(GameObject selectedPlayer)
    {
	    this.selectedPlayer = selectedPlayer;
	    
	    // Push all cards that aren't the selected one back via tween.
	    for (var i = 0; i < mlbPlayerLocators.Length; i++)
	    {
		    if (selectedPlayer.transform.parent.gameObject == mlbPlayerLocators[i])
		    {
			    continue;
		    }

		    // Fire-and-forget: only the selected wrapper's tween is awaited below.
		    PlayTween(mlbPlayerLocators[i], notSelectedTweenGroup);
	    }
	    
	    // Play the dimmer tween.
	    StartCoroutine(PlayTweenAndWait(cardDimmer, selectTweenGroup));

	    // Mark the selected player as selected.
	    selectedPlayer.GetComponent<PlayerCardHolder>().Select(PlayerCardHolder.SelectionType.Highlight);
	    
	    // Scale up the wrapper.
	    yield return StartCoroutine(PlayTweenAndWait(selectedPlayer.transform.parent.gameObject, selectTweenGroup));
    }

    // Page 2 to Page 1 animations:
    // Reveal all other player cards and deselect this one.
    public IEnumerator OnUnselectedMLBPlayer()
    {
	    // Push all cards back into place, except the one we selected.
	    for (var i = 0; i < mlbPlayerLocators.Length; i++)
	    {
		    if (selectedPlayer.transform.parent.gameObject == mlbPlayerLocators[i])
		    {
			    continue;
		    }

		    // Played in reverse to undo the push-back from OnSelectedMLBPlayer.
		    PlayTween(mlbPlayerLocators[i], notSelectedTweenGroup, false);
	    }
	    
	    // Play the dimmer tween.
	    StartCoroutine(PlayTweenAndWait(cardDimmer, selectTweenGroup, false));

	    // Deselect the selected player.
	    selectedPlayer.GetComponent<PlayerCardHolder>().Deselect();
	    
	    // Scale down the wrapper.
	    yield return StartCoroutine(PlayTweenAndWait(selectedPlayer.transform.parent.gameObject, selectTweenGroup, false));
    }

    // Page 2 to Page 3 animations:
    // Hide all non-selected cards, play success animation over selected player card and hide the header.
    public IEnumerator DraftOtherPlayers()
    {
	    // Same skip-the-selected pattern, fading the other cards out for good.
	    for (var i = 0; i < mlbPlayerLocators.Length; i++)
	    {
		    if (selectedPlayer.transform.parent.gameObject == mlbPlayerLocators[i])
		    {
			    continue;
		    }

		    PlayTween(mlbPlayerLocators[i], fadeOutCardTweenGroup);
	    }
	    
	    // Dismiss the selection review state of the player.
	    selectedPlayer.GetComponent<PlayerCardHolder>().Deselect();

	    // Hide the dimmer.
	    yield return StartCoroutine(PlayTweenAndWait(cardDimmer, fadeOutCardTweenGroup));
	    
	    // Play success label animation.
	    yield return StartCoroutine(PlayTweenAndWait(cardSelectedTweenGroup));
	    
	    // Play the draft choices labels and cards animation.
	    yield return StartCoroutine(PlayTweenAndWait(draftingTweenGroup));
	    
	    // Play the Final Header label animation.
	    yield return StartCoroutine(PlayTweenAndWait(finalHeaderTweenGroup));
    }

    public IEnumerator Outro()
    {
	    yield return StartCoroutine(PlayTweenAndWait(outroTweenGroup));
    }
    
    // Generate and initialize player cards for the given player array and parent locators.
    private void PopulateCardLocators(List<LightPlayerTemplate> players, GameObject[] locators)
    {
	    // Rebuilt on each call, so only the most recent MLB population can be looked up.
	    mlbPlayersDictionary = new Dictionary<GameObject, LightPlayerTemplate>();

	    for (var i = 0; i < locators.Length; i++)
        {
	        // Fewer players than locators leaves the remaining locators empty; extra players are
	        // ignored.
	        if (i > players.Count - 1)
	        {
		        Debug.LogError("CreateTeamPanel: Not enough players provided.");
		        break;
	        }

	        var playerResult = new PlayerResult();
	        playerResult.UpdateFromLightPlayer(players[i]);
	        
	        var playerCard = CreatePlayerCard(playerResult, locators[i]);
	        mlbPlayersDictionary.Add(playerCard, players[i]);
        }
    }
    
    // Generate and initialize player cards for the given player array and parent locators.
    private void PopulateCardLocators(List<PlayerResult> players, GameObject[] locators)
    {
	    for (var i = 0; i < locators.Length; i++)
	    {
		    if (i > players.Count - 1)
		    {
			    Debug.LogError("CreateTeamPanel: Not enough players provided.");
			    break;
		    }

		    CreatePlayerCard(players[i], locators[i]);
	    }
    }

    /// <summary>
    /// Single flag shared by every awaited tween; overlapping PlayTweenAndWait calls clear each
    /// other's wait.
    /// </summary>
    private bool tweenIsPlaying;

    // Kicks off a tween for the entire panel (all children) and waits for its finish event.
    private IEnumerator PlayTweenAndWait(int tweenGroup, bool forward = true)
    {
	    yield return StartCoroutine(PlayTweenAndWait(this.gameObject, tweenGroup, forward));
    }
    
    // Kicks off a tween for the target GameObject (all children) and waits for its finish event.
    private IEnumerator PlayTweenAndWait(GameObject target, int tweenGroup, bool forward = true)
    {
	    // Set before Play so a tween that finishes immediately still clears it.
	    tweenIsPlaying = true;
	    PlayTween(target, tweenGroup, forward, true);

	    while (tweenIsPlaying)
	    {
		    yield return null;
	    }
    }

    // Plays a tween for the target GameObject (and all its children) for the given trigger, and plays it forward or backward inside that group.
    private void PlayTween(GameObject target, int tweenGroup, bool forward = true, bool clearPlayingFlag = false)
    {
	    // Adds a new UIPlayTween on every call and never removes it, so components accumulate on
	    // target.
	    var UIPlayTween = target.AddComponent<UIPlayTween>();
	    UIPlayTween.includeChildren = true;
	    // OnActivate trigger plus the explicit Play call below start the tween at once, not on a
	    // click.
	    UIPlayTween.trigger = AnimationOrTween.Trigger.OnActivate;
	    UIPlayTween.tweenGroup = tweenGroup;
	    // resetOnPlay restarts the group from its start pose so repeated plays look the same.
	    UIPlayTween.resetOnPlay = true;

	    if (clearPlayingFlag)
	    {
		    EventDelegate.Add(UIPlayTween.onFinished, delegate { tweenIsPlaying = false; });
	    }
	    
	    UIPlayTween.Play(forward);
    }
    
    private GameObject CreatePlayerCard(PlayerResult player, GameObject parent)
    {
	    var go = NGUITools.AddChild(parent, playerCardPrefab);
	    var playerCard = go.GetComponent<PlayerCardHolder>();
	    // Handedness is hidden on every card this screen creates.
	    playerCard.handednessLabel.gameObject.SetActive(false);
	    playerCard.Init(player);
	    
	    return go;
    }
}
