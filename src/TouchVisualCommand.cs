/*
 * Shows a touch-visual panel for as long as the command runs. RunInternal creates the panel and
 * then checks stopRunning once per frame until SetStopRunning(true) is called, and OnDestroy
 * removes the panel.
 */
using UnityEngine;
using System.Collections;

public class TouchVisualCommand : TypedBaseCommand<TouchVisualCommand>
{
    private bool stopRunning = false;

    private TouchVisualPanel visualPanel;

    public void SetStopRunning(bool value)
    {
        stopRunning = value;
    }

    protected override IEnumerator RunInternal()
    {
        yield return StartCoroutine(ShowPanel());
    }

    protected IEnumerator ShowPanel()
    {
        visualPanel = TouchVisualPanel.Create();

        while (!stopRunning)
        { yield return null; }
    }

    protected override void OnDestroy()
    {
        if (visualPanel != null)
        {
            visualPanel.Destroy();
        }
    }
}
