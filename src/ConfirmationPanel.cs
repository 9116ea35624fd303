/*
 * Shows a modal message panel in one of two layouts: a single OK button (Confirm) or a yes/no pair
 * (Choice). Create builds it and records whether the extra noClick target may close it.
 * CreateClickListener registers the buttons. Init fills the title, subtitle, message and button
 * labels, expanding them through StringTable when a variables dictionary is given, then shows the
 * section that matches the type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmationPanel : BasePanel
{
    public enum ConfirmationType
    {
        Confirm,
        Choice,
    }

    /// <summary>
    /// Keys looked up in the variables dictionary passed to Init; when a key is present, its value
    /// replaces the no, yes or OK button label.
    /// </summary>
    public static readonly string kNoLabel = "choiceNoLabel";
    public static readonly string kYesLabel = "choiceYesLabel";
    public static readonly string kOkLabel = "confirmLabel";

    public ConfirmationType type;

    public GameObject confirmSection;
    public GameObject choiceSection;
    public GameObject noClick;

    public UIButton yesButton;
    public UIButton noButton;
    public UIButton okButton;

    public UILabel title;
    public UILabel subTitle;
    public UILabel message;

    public UILabel confirmNoLabel;
    public UILabel confirmYesLabel;
    public UILabel okLabel;

    /// <summary>
    /// Set only by Create and read by CreateClickListener, so it has to be decided before the
    /// listener is built.
    /// </summary>
    private bool allowClose;

    public static ConfirmationPanel Create(bool allowClose)
    {
        var panel = PanelHelper.Create<ConfirmationPanel>("ConfirmationPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        panel.allowClose = allowClose;
        return panel;
    }

    public ClickListener CreateClickListener()
    {
        var list = new ClickListener();
        list.Attach(yesButton);
        list.Attach(noButton);
        list.Attach(okButton);
        // noClick joins the listener only when Create was given allowClose true; otherwise this
        // listener never hears its clicks.
        if (allowClose)
        {
            list.Attach(noClick);
        }
        return list;
    }
    
    public void Init(ConfirmationType type, Dictionary<string, string> variables, string message, string title = null, string subtitle = null)
    {
        this.type = type;
        // The message keeps its own case because allCaps is false here, while the title, subtitle
        // and button labels are upper-cased by SetText.
        SetText(this.message, variables == null ? message : StringTable.Expand(message, variables), false);

        // A null title or subtitle leaves that label showing whatever it already had.
        if (title != null)
        {
            SetText(this.title, variables == null ? title : StringTable.Expand(title, variables));
        }

        if (subtitle != null)
        {
            SetText(this.subTitle, variables == null ? subtitle : StringTable.Expand(subtitle, variables));
        }

        if (variables != null)
        {
            if (variables.ContainsKey(kNoLabel))
            {
                // Button label values go through GetExpandedString on their own rather than Expand
                // with the variables dictionary.
                SetText(confirmNoLabel, StringTable.GetExpandedString(variables[kNoLabel]));
            }
            if (variables.ContainsKey(kYesLabel))
            {
                SetText(confirmYesLabel, StringTable.GetExpandedString(variables[kYesLabel]));
            }
            if (variables.ContainsKey(kOkLabel))
            {
                SetText(okLabel, StringTable.GetExpandedString(variables[kOkLabel]));
            }
        }

        // Exactly one section ends up active: Confirm turns on the OK section, and Choice turns on
        // the yes/no section.
        confirmSection.SetActive(type == ConfirmationType.Confirm);
        choiceSection.SetActive(type == ConfirmationType.Choice);
    }

    private void SetText(UILabel label, string text, bool allCaps = true)
    {
        label.text = allCaps ? text.ToUpper() : text;
    }
}
