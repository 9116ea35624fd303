/*
 * Drives one pitcher rotation slot in the UI. It shows either a level-gated or purchasable slot
 * from a PitcherSlotDefResult, or an owned slot from a PitcherSlotResult with its assigned
 * starter. Purchase and FillSlot both go through Reset into the owned-slot Init, which builds or
 * reuses a single player card and, when a starter is set, calls SetStarts. SetStarts reads current
 * energy and the cap, then runs the StartsTimer coroutine once a second until starts reach the
 * cap. OnStartRegenTick fires along the way so listeners can react to starts becoming available.
 * Update polls the starter's streak every frame.
 */
using UnityEngine;
using System.Collections;
using Baseball.DAO.Results;

public class PitcherSlotEntry : MonoBehaviour
{
    public enum State
    {
        Purchased,
        Locked,
        Unlockable
    }
    [Header("Prefabs")]
    public GameObject playerCardPrefab;
    public GameObject playerCardParent;
    [Header("Sections")]
    public GameObject lockedByLevelSection;
    public GameObject unlockSection;
    public GameObject availableSection;
    public GameObject selectPitcherSection;
    public GameObject startsSection;
    public GameObject startsTimerSection;
    public GameObject selectionHighlight;
    public GameObject streakSection;
    public GameObject notFreeStarts;
    public GameObject freeStartSection;
    [Header("Locked")]
    public UILabel lockedLevelMessage;
    public UILabel lockedPrice;
    public UISprite lockedCurrency;
    [Header("Unlocked")]
    public UILabel unlockPrice;
    public UISprite unlockCurrency;
    [Header("Available")]
    public UISprite streakIcon;
    [Header("Labels")]
    public UILabel playerName;
    public UILabel selectStarter;
    public UILabel streakTimer;
    public UILabel startsAvailable;
    public UILabel startsRefillTimer;
    public UILabel spotNumber;
    [Header("Buttons")]
    public UIButton buyStartsButton;
    public UIButton selectPitcherButton;
    public UIButton unlockButton;
    public UIButton selectPitcherSlotButton;
    public PitcherSlotIdentifier slotIdentifier;
    private PlayerCardHolder playerCard;
    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check. It fires on every
    /// SetStarts call, and from StartsTimer whenever energy goes from zero or below to positive.
    /// </summary>
    public System.Action<PitcherSlotEntry> OnStartRegenTick = delegate { };

    GameType gameType;
    private int spotIndex;
    /// <summary>
    /// Cached by SetStarts and refreshed each StartsTimer tick; HasAnyStarts reads this value
    /// rather than querying Result again.
    /// </summary>
    private int currentStarts;
    private int maxStarts;

    public PlayerResult Player
    {
        get;
        private set;
    }

    public PitcherSlotResult Result
    {
        get;
        private set;
    }

    public PitcherSlotDefResult Def
    {
        get;
        private set;
    }

    public bool HasAnyStarts
    {
        get
        {
            return currentStarts > 0;
        }
    }

    public State SlotState
    {
        get;
        private set;
    }

    /// <summary>
    /// The player card is attached only if it already exists, so a listener created before a
    /// filled-slot Init will not react to card clicks.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(selectPitcherButton);
        listener.Attach(unlockButton);
        listener.Attach(selectPitcherSlotButton);
        listener.Attach(buyStartsButton);
        if (playerCard != null)
        {
            listener.Attach(playerCard.gameObject);
        }

        return listener;
    }

    /// <summary>
    /// Sets up an owned slot; SlotState is always Purchased here. Only when starterId is set are
    /// the starter, card and starts sections shown and the timer started. Otherwise they are hidden
    /// and the localized "unassigned" prompt is shown in their place.
    /// </summary>
    public void Init(int index, PitcherSlotResult result, GameType gameType)
    {
        Result = result;
        this.gameType = gameType;
        spotIndex = index;
        spotNumber.text = index.ToString();
        SlotState = State.Purchased;
        if (result.starterId != null)
        {
            Player = RosterLogic.GetPlayerById(result.starterId.Value);
            playerName.text = Player.PlayerName;
            playerName.gameObject.SetActive(true);
            selectPitcherSection.SetActive(true);
            startsSection.SetActive(true);
            // Reuses the existing card on repeated calls, so Reset or FillSlot never stacks a
            // second card under playerCardParent.
            CreatePlayerCard(Player);
            SetStarts();
        }
        else
        {
            selectPitcherSection.SetActive(false);
            streakSection.SetActive(false);
            startsSection.SetActive(false);
            playerName.gameObject.SetActive(false);
            selectStarter.text = StringTable.GetExpandedString("misc.unassigned");
            selectStarter.gameObject.SetActive(true);
        }
        availableSection.SetActive(true);

        // Lets whatever reaches the slot through its PitcherSlotIdentifier find this entry.
        slotIdentifier.entry = this;
    }

    /// <summary>
    /// Sets up an unowned slot by comparing the team level with def.minTeamLevel. For example,
    /// level 4 against a minimum of 6 shows only the level section with the uppercased localized
    /// "level" word followed by 6. Level 6 or higher instead shows the unlock section with price
    /// and currency.
    /// </summary>
    public void Init(int index, PitcherSlotDefResult def)
    {
        Def = def;
        spotIndex = index;
        spotNumber.text = index.ToString();
        bool belowRequiredLevel = ApplicationSession.Instance.activeUser.team.level < def.minTeamLevel;
        unlockSection.SetActive(!belowRequiredLevel);
        lockedByLevelSection.SetActive(belowRequiredLevel);
        if (belowRequiredLevel)
        {
            SlotState = State.Unlockable;
            lockedLevelMessage.text = string.Format("{0} {1}", StringTable.GetExpandedString("misc.level").ToUpper(), def.minTeamLevel.ToString());
        }
        else
        {
            SlotState = State.Locked;
            // Only CurrencyType.Basic maps to the soft-currency sprite; every other currency shows
            // the premium sprite.
            unlockCurrency.spriteName = def.currency == CurrencyType.Basic ? AtlasHelper.softCurrencySprite : AtlasHelper.premiumCurrencySprite;
            unlockPrice.text = def.price.ToString();
        }
    }

    public void SetHighlight(bool active)
    {
        selectionHighlight.gameObject.SetActive(active);
    }

    public void ChargeForGame()
    {
        notFreeStarts.SetActive(true);
        freeStartSection.SetActive(false);
    }

    public void DetermineFreeOrChargedGame(GameData gameData)
    {
        // The free-start section is shown only when the game is both friendly and free; any other
        // combination shows the charged view.
        bool isPitcherSlotFriendlyGame = gameData.IsFriendlyGame && gameData.IsFreeGame;
        notFreeStarts.SetActive(isPitcherSlotFriendlyGame);
        if (isPitcherSlotFriendlyGame)
        {
            SetAsFreeGame();
        }
        else
        {
            ChargeForGame();
        }
    }

    /// <summary>
    /// Purchase and FillSlot behave identically: both clear the locked sections and re-run the
    /// filled-slot Init with the stored index and game type.
    /// </summary>
    public void Purchase(PitcherSlotResult slotResult)
    {
        Reset(slotResult);
    }

    public void FillSlot(PitcherSlotResult slotResult)
    {
        Reset(slotResult);
    }

    private void SetAsFreeGame()
    {
        freeStartSection.SetActive(true);
        notFreeStarts.SetActive(false);
    }

    /// <summary>
    /// The first call adds the card child, kept as playerCard; later calls re-initialise that card,
    /// so calling Init again on a filled slot keeps one card, still attached to its click listener.
    /// </summary>
    private void CreatePlayerCard(PlayerResult player)
    {
        if (playerCard == null)
        {
            GameObject newObj = NGUITools.AddChild(playerCardParent, playerCardPrefab);
            playerCard = newObj.GetComponent<PlayerCardHolder>();
        }
        playerCard.Init(player, PlayerCardHolder.Scale.Custom, PlayerCardHolder.SelectionType.None);
    }

    /// <summary>
    /// Polls energy once a second and redraws the "current / max" label and the countdown. It ends
    /// once energy reaches maxStarts, which SetStarts must have set first.
    /// </summary>
    IEnumerator StartsTimer()
    {
        // Starting at zero means the first tick fires OnStartRegenTick if energy is already
        // positive.
        int previousStarts = 0;

        while (true)
        {
            currentStarts = Result.GetPitcherEnergy();

            if (previousStarts <= 0 && currentStarts > 0)
            {
                OnStartRegenTick(this);
            }

            startsAvailable.text = string.Format("{0} / {1}",
                currentStarts.ToString(),
                maxStarts.ToString());

            if (currentStarts >= maxStarts)
            {
                startsTimerSection.SetActive(false);
                yield break;
            }

            previousStarts = currentStarts;

            // Remaining seconds are the full regen period minus the elapsed regen counter. With a
            // 30-minute period and 125 seconds elapsed: 1800 - 125 = 1675, shown as "27:55".
            var seconds = ApplicationSession.Instance.pitcherSlotSettings.regenPeriodMinutes * 60 - (int)Result.GetRegenCounter().TotalSeconds;
            startsRefillTimer.text = string.Format("{0}:{1}", (seconds / 60).ToString("D2"), (seconds % 60).ToString("D2"));
            yield return new WaitForSeconds(1f);
        }
    }

    private void SetStarts()
    {
        // The string-based StopCoroutine only stops coroutines started by name, matching the
        // StartCoroutine call below, so repeated SetStarts calls never run two timers.
        StopCoroutine("StartsTimer");
        currentStarts = Result.GetPitcherEnergy();
        // The buy-starts button appears only when energy is zero or below.
        buyStartsButton.gameObject.SetActive(currentStarts <= 0);
        maxStarts = ApplicationSession.Instance.pitcherSlotSettings.cap;
        bool hasMaxStarts = currentStarts >= maxStarts;
        startsAvailable.text = string.Format("{0} / {1}",
            currentStarts.ToString(),
            maxStarts.ToString());
        OnStartRegenTick(this);
        startsTimerSection.SetActive(!hasMaxStarts);


        if (hasMaxStarts == false)
        {
            StartCoroutine("StartsTimer");
        }
    }

    /// <summary>
    /// Hides both locked sections before re-initialising, since the filled-slot Init does not touch
    /// them.
    /// </summary>
    private void Reset(PitcherSlotResult slotResult)
    {
        lockedByLevelSection.SetActive(false);
        unlockSection.SetActive(false);
        Init(spotIndex, slotResult, gameType);
    }

    /// <summary>
    /// Runs every frame for a slot with a starter, keeping the streak icon, colour and
    /// remaining-time text current while the streak is active.
    /// </summary>
    private void Update()
    {
        if (Player != null)
        {
            PlayerBase.Streak streak = Player.PlayerStreak;
            var playerHasStreak = Player.IsStreakActive;
            streakSection.SetActive(playerHasStreak);
            if (playerHasStreak)
            {
                streakIcon.spriteName = streak.spriteName;
                streakTimer.color = streak.streakColor;
                streakTimer.text = streak.timeLeft;
            }
        }
    }
}
