/*
 * Wraps one PlayerInfoEntry prefab instance for a selected player and forwards display, upgrade,
 * training, rename and warning actions to it. Create stores the player. One of InitStandard,
 * InitUpgrade or InitSkill must run next, because they create the entry that every other member
 * uses. The target properties expose transforms inside the entry, such as the attribute progress
 * sliders, for other code to point at. SelectedPlayer changes only in Create and PostTraining.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;

public class PlayerShellPanel : BasePanel {
    public GameObject playerInfoEntryPrefab;
	public GameObject playerInfoEntryParent;

	public UILabel titleLabel;

	public PlayerResult SelectedPlayer { get; private set; }

	/// <summary>
	/// Null until an Init method runs. Calling a second Init adds another child entry and points
	/// this field at the new one.
	/// </summary>
	PlayerInfoEntry playerEntry;

	ClickListener renameClickListener;

	ClickListener c = new ClickListener();

	public static PlayerShellPanel Create(PlayerResult selectedPlayer) {
		var panel = PanelHelper.Create<PlayerShellPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
        panel.SelectedPlayer = selectedPlayer;
        return panel;
    }

    public void InitStandard(string title) {
        titleLabel.text = title;

        CreatePlayerInfoEntry();
        playerEntry.InitStandardView(SelectedPlayer);
    }

    public void InitUpgrade(string title) {
        titleLabel.text = title;

        CreatePlayerInfoEntry();
        playerEntry.InitUpgradeView(SelectedPlayer);
    }

    public void InitSkill(string title)
    {
        titleLabel.text = title;

        CreatePlayerInfoEntry();
        playerEntry.InitSkillView(SelectedPlayer);
    }

    public void ShowProgressBars(bool show) {
        // Indexes 0 to 2 cover the entry's three attributes; both the slider and its light copy
        // are toggled.
        for (var i = 0; i < 3; i++) {
            MaxedAttribute attribute = playerEntry.GetAttribute(i);
            attribute.attributeProgressSlider.gameObject.SetActive(show);
            attribute.attributeProgressSliderLight.gameObject.SetActive(show);
        }
    }

    public void SetTitle(string title) {
        titleLabel.text = title;
    }

    public IEnumerator AnimateProgressBars(PlayerResult newPlayer, float fraction = 1f) {
        yield return StartCoroutine(playerEntry.AnimateProgressBars(newPlayer, fraction));
	}

    public void AnimateLevelUp(PlayerResult newPlayer) {
        for (int i = 0; i < 3; i++) {
            // Each of the three attributes gets the level that newPlayer reports for it.
            playerEntry.AnimateAndUpdateLevelUp(i, newPlayer.GetLevel(i));
        }
    }

    public void ShowUpgradeVFX() {
        playerEntry.ShowUpgradeSuccessVFX();
    }

    /// <summary>
    /// Refreshes only the entry; SelectedPlayer keeps its earlier value.
    /// </summary>
    public void UpdatePlayer(PlayerResult newPlayer) {
        playerEntry.UpdatePlayerPostUpgrade(newPlayer);
    }

    public Transform GetAttributeTarget(int index) {
        switch (index) {
            case 0:
                return playerEntry.attribute1.attributeProgressSlider.transform;
            case 1:
                return playerEntry.attribute2.attributeProgressSlider.transform;
            case 2:
                return playerEntry.attribute3.attributeProgressSlider.transform;
            // Out-of-range indexes fall back to the first attribute's slider.
            default:
                return playerEntry.attribute1.attributeProgressSlider.transform;
        }
    }

    public Transform target1 {
        get {
            return playerEntry.attribute1.attributeProgressSlider.transform;
        }
    }

    public Transform target2 {
        get {
            return playerEntry.attribute2.attributeProgressSlider.transform;
        }
    }

    public Transform target3 {
        get {
            return playerEntry.attribute3.attributeProgressSlider.transform;
        }
    }

    public Transform coldStreakTarget {
        get {
            return playerEntry.coldStreakSection.transform;
        } 
    }

    public Transform mlbLogoTarget {
        get {
            return playerEntry.rankSprite.transform;
        }
    }

    public Transform buffTarget {
        get {
            return playerEntry.buffVFX.transform;
        }
    }

    public void PreTraining() {
        playerEntry.PreTraining();
    }

    public IEnumerator PostTraining(PlayerResult newPlayer) {
        // The entry's post-training step gets half a second before the new player data is stored
        // and applied.
        playerEntry.PostTraining();
        yield return new WaitForSeconds(0.5f);
        SelectedPlayer = newPlayer;
        playerEntry.UpdatePlayerPostTraining(newPlayer);
    }

    public void RenamePlayer(PlayerResult newPlayer) {
        playerEntry.UpdatePlayerPostRename(newPlayer);
    }

    public IEnumerator PlayClubhousePerkBonusEffects(List<BuffResult> buffResults) {
        yield return StartCoroutine(playerEntry.PlayClubhousePerkBonusEffects(buffResults));
    }

    public IEnumerator ShowUpgradeWarningMessage(string message) {
        playerEntry.ShowUpgradeWarningMessage(message);

        var click = new ClickListener();
        click.Attach(playerEntry.upgradeWarningClick);
        // Waits on the listener until the warning's click target is pressed, then hides the
        // message.
        yield return StartCoroutine(click);

        playerEntry.HideUpgradeWarningMessage();
    }

    public void HideUpgradeWarningMessage() {
        playerEntry.HideUpgradeWarningMessage();
    }

	void CreatePlayerInfoEntry() {
		GameObject picEtry = NGUITools.AddChild(playerInfoEntryParent, playerInfoEntryPrefab);
		playerEntry = picEtry.GetComponent<PlayerInfoEntry>();

		// Attaches the entry to the panel's own listener c.
		c.Attach(playerEntry.gameObject);
	}

	public ClickListener GetRenameClickListener() {
		// Built once on first request and then reused. It needs playerEntry, so an Init method
		// must have run first.
		if (renameClickListener == null) {
			renameClickListener = new ClickListener();
			renameClickListener.Attach(playerEntry.renameButton);
		}
		return renameClickListener;
	}
}
