/*
 * Shows a configured popup and waits for one click. Button_Close fires OnPopupClose. Any other
 * name containing "Button_" is parsed for a button index, whose action is stored in result and
 * passed to OnPopupButton. Create returns a command that has not yet run. CreateComingSoon and
 * CreatePopupAndRunCommand run the command to completion and then destroy it. A hidden nav handle
 * is registered while the popup runs and removed with the panel in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericPopupCommand : TypedBaseCommand<GenericPopupCommand>
{
    private MenuNavCommand.NavHandle navHandle;
    public GenericPopupConfig.PopupAction result;
    private GenericPopupPanel popupPanel;

    /// <summary>
    /// No-op defaults let Invoke be called without any subscriber.
    /// </summary>
    public Action<int, GenericPopupConfig.PopupAction> OnPopupButton = (a,b) => { };
    public Action OnPopupClose = () => { };

    public static GenericPopupCommand Create(BaseCommand parent, GenericPopupConfig.Popup attributes, Dictionary<string, string> variables = null)
    {
        GenericPopupCommand cmd = Create(parent);
        cmd.popupPanel = GenericPopupPanel.Create();
        // A null variables map is replaced with an empty one.
        cmd.popupPanel.Init(attributes, variables != null ? variables : new Dictionary<string, string>());
        return cmd;
    }

    public static IEnumerator CreateComingSoon(BaseCommand parent, string featureName)
    {
        var variables = new Dictionary<string, string>();
        variables.Add("featureName", featureName);
        GenericPopupCommand cmd = Create(parent);
        cmd.popupPanel = GenericPopupPanel.Create();
        cmd.popupPanel.Init(GenericPopupConfig.Instance.FindPopup("popupComingSoon"), variables);
        // Runs the command on its own coroutine host. CreatePopupAndRunCommand uses the parent
        // instead.
        yield return cmd.StartCoroutine(cmd.RunAndWait());
        cmd.Destroy();
    }

    public static IEnumerator CreatePopupAndRunCommand(BaseCommand parent, string popupName, Dictionary<string, string> variables = null)
    {
        GenericPopupCommand cmd = Create(parent);
        cmd.popupPanel = GenericPopupPanel.Create();
        cmd.popupPanel.Init(GenericPopupConfig.Instance.FindPopup(popupName), variables != null ? variables : new Dictionary<string, string>());
        yield return parent.StartCoroutine(cmd.RunAndWait());
        cmd.Destroy();
    }

    protected override IEnumerator RunInternal()
    {
        CreateHandle();
        ClickListener click = popupPanel.CreateClickListener();
        yield return StartCoroutine(click);

        GameObject clickTarget = click.Pop();
        if (clickTarget.name.Equals("Button_Close"))
        {
            OnPopupClose.Invoke();
        }
        else if (clickTarget.name.Contains("Button_"))
        {
            // Substring(7) drops the seven characters of "Button_", so "Button_2" gives index 2.
            int index = Int32.Parse(clickTarget.name.Substring(7));
            result = popupPanel.GetButtonAction(index);
            OnPopupButton.Invoke(index, result);
        }
        // A single click ends the command. A clicked object whose name has no "Button_" leaves
        // result unchanged.
        yield break;
    }


    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    protected override void OnDestroy()
    {
        MenuNavCommand.Instance.DestroyHandle(navHandle);

        if (popupPanel != null)
        {
            popupPanel.Destroy();
        }
    }
}
