/*
 * Panel for renaming a player. Init fills in the price and currency icon from the session's rename
 * definition, sets character limits and placeholder text on both name fields, and remembers the
 * current names. The change-name button stays disabled until both fields are non-blank and at
 * least one differs from the remembered names. UpdateRenameButtonActiveState is public so it can
 * be rerun as the fields change. Opening and closing each play a tween group and wait for it to
 * finish.
 */
using System.Collections;
using UnityEngine;

public class PlayerRenamePanel : BasePanel {
    private const string defaultFirstNameText = "First Name";
    private const string defaultLastNameText = "Last Name";

    [Header("Input")]
    public UIInput firstNameInput;
    public UIInput lastNameInput;

    [Header("Buttons")]
    public UIButton editFirstNameButton;
    public UIButton editLastNameButton;
    public UIButton changeNameButton;
    public UIButton cancelButton;

    [Header("Currency")]
    public UILabel priceLabel;
    public UISprite currencySprite;

    [Header("Tweens")]
    public UIPlayTween playTween;
    public int showPanelTweenGroup = 801;
    public int hidePanelTweenGroup = 802;

    private string originalFirstName;
    private string originalLastName;

    public static PlayerRenamePanel Create() {
        var panel = PanelHelper.Create<PlayerRenamePanel>(UIRoot.Scaling.ConstrainedOnMobiles);

        return panel;
    }

    public void Init(string originalFirstName, string originalLastName) {
        InitCurrencyDisplay();
        InitInputFields();

        this.originalFirstName = originalFirstName;
        this.originalLastName = originalLastName;
        // Runs after the original names are stored, because the comparison needs them.
        UpdateRenameButtonActiveState();
    }

    void InitCurrencyDisplay() {
        var renameData = ApplicationSession.Instance.playerRenameDef;

        priceLabel.text = renameData.price.ToString();
        currencySprite.spriteName = AtlasHelper.CurrencyTypeToSpriteName(renameData.currency);
    }

    void InitInputFields() {
        firstNameInput.characterLimit = ApplicationSession.Instance.settings.playerFirstNameCharacterLimit;
        lastNameInput.characterLimit = ApplicationSession.Instance.settings.playerLastNameCharacterLimit;

        firstNameInput.defaultText = defaultFirstNameText;
        lastNameInput.defaultText = defaultLastNameText;
    }

    public void UpdateRenameButtonActiveState() {
        // && binds tighter than ||, so the last clause means "both names unchanged". With
        // originals Ann/Lee: Ann/Lee disables the button, Ann/Li enables it, and Ann with a blank
        // last name disables it.
        changeNameButton.isEnabled = !(
            StringHelper.IsNullOrWhiteSpace(firstNameInput.value)
            || StringHelper.IsNullOrWhiteSpace(lastNameInput.value)
            || firstNameInput.value == originalFirstName && lastNameInput.value == originalLastName
        );
    }

    public IEnumerator OpenPanel() {
        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, showPanelTweenGroup, AnimationOrTween.Direction.Forward)
        );
    }

    public ClickListener CreateClickListener() {
        var click = new ClickListener();

        click.Attach(editFirstNameButton);
        click.Attach(editLastNameButton);
        click.Attach(changeNameButton);
        click.Attach(cancelButton);

        return click;
    }

    public void StartFirstNameInput() {
        // Selecting the field gives it input focus so the player can start typing.
        firstNameInput.isSelected = true;
    }


    public void StartLastNameInput() {
        lastNameInput.isSelected = true;
    }

    public IEnumerator ClosePanel() {
        yield return StartCoroutine(
            PlayTweenHelper.PlayTweenAndWaitForFinish(playTween, hidePanelTweenGroup, AnimationOrTween.Direction.Forward)
        );
    }
}
