/*
 * Downloads the platform's VersionConfig.xml with a no-cache query parameter. When an update
 * applies, it hides the title panel and shows the update panel until the user defers. With
 * mandatoryCheck false, the panel is shown whatever updateType says.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpdateCommand : TypedBaseCommand<UpdateCommand>
{
    VersionConfig versionConfig;
    TitlePanel titlePanel;
    UpdateAppPanel updatePanel;
    private bool mandatoryCheck = true;

    public static UpdateCommand Create(BaseCommand parent, TitlePanel titlePanel, bool mandatoryCheck = true)
    {
        UpdateCommand cmd = Create(parent);
        cmd.titlePanel = titlePanel;
        cmd.mandatoryCheck = mandatoryCheck;
        return cmd;
    }

    protected override IEnumerator RunInternal()
    {

        string filename = MediaProvider.GetPlatformMediaUrl("VersionConfig.xml");
        string url = MediaProvider.AddNoCacheQueryParam(filename);
        var lsac = LoadServerAssetsCommand.Create(this);
        // The callback stores the parsed config once the load command finishes, before any of the
        // checks below run.
        lsac.AddParsedXml<VersionConfig>(url, vc => { versionConfig = vc; });
        yield return StartCoroutine(lsac.RunAndWait());
        lsac.Destroy();

        if (mandatoryCheck)
        {
            bool updateMandatory = versionConfig.updateType == VersionConfig.UpdateType.Mandatory;
            if (updateMandatory)
                CrittercismIOS.LeaveBreadcrumb("UpdateCommand: Mandatory update to new version required .");
            else
                CrittercismIOS.LeaveBreadcrumb("UpdateCommand: Voluntary update to new version available.");

            // With mandatory checking on, a config with no update ends the command without showing
            // any panel.
            if (versionConfig.updateType == VersionConfig.UpdateType.None)
            {
                yield break;
            }
        }

        if (titlePanel != null)
        {
            titlePanel.Hide(true);
        }
        updatePanel = UpdateAppPanel.Create();
        // The flag passed to Init is true when the check is off or the update is mandatory. For a
        // voluntary update under a mandatory check, it is false.
        updatePanel.Init(!mandatoryCheck || versionConfig.updateType == VersionConfig.UpdateType.Mandatory);

        var click = updatePanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();

            // ButtonUpdate opens the update URL and keeps the panel up, so the loop waits for
            // another click. ButtonUpdateLater restores the title panel and ends the command. Any
            // other name is ignored.
            switch (clickTarget.name)
            {
                case "ButtonUpdate":
                    CrittercismIOS.LeaveBreadcrumb("UpdateCommand: Update selected.");
                    Application.OpenURL(versionConfig.updateUrl);
                    break;
                case "ButtonUpdateLater":
                    CrittercismIOS.LeaveBreadcrumb("UpdateCommand: Update deferred.");
                    if (titlePanel != null)
                    {
                        titlePanel.Hide(false);
                    }
                    updatePanel.Destroy();
                    yield break;
            }
        }

    }

    protected override void OnDestroy()
    {
        if (updatePanel != null)
        {
            updatePanel.Destroy();
        }
    }
}
