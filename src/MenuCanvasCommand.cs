/*
 * Shows the menu canvas panel and waits for the user to pick a canvas. The chosen canvas's deep
 * link is stored in DeepLink and the command exits, leaving the link for its parent to read. While
 * the command is open, progress updates from ProgressLogic refresh the panel, and the handler is
 * removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class MenuCanvasCommand : TypedBaseCommand<MenuCanvasCommand>
{
    private MenuCanvasPanel canvasPanel;
    public DeepLink DeepLink { get; private set; }

    protected override void OnRun()
    {
        CreatePanel();
        SubscribeToProgressUpdate();
        StartCoroutine(ListenForCanvasSelection());
    }

    #region Input lock, unlock

    protected override void OnLockInput()
    {
        canvasPanel.LockInput();
    }
    protected override void OnUnlockInput()
    {
        canvasPanel.UnlockInput();
    }

    #endregion

    public void HideCanvas()     
    {
        canvasPanel.HideCanvas();
    }

    private void CreatePanel()
    {        
        canvasPanel = MenuCanvasPanel.Create();
        canvasPanel.Init();
    }

    private void SubscribeToProgressUpdate()
    {
        ProgressLogic.OnProgressUpdate += OnProgressUpdate;
    }


    private void OnProgressUpdate()
    {
        canvasPanel.ProgressUpdate();
    }
    #region YP
    private IEnumerator ListenForCanvasSelection()

    {
        ClickListener click = canvasPanel.CreateClicklistener();
        while (true)
        {
            yield return StartCoroutine(click);
            GameObject clickTarget = click.Pop();
            // Clicks on objects without a CanvasButton are ignored, and the loop keeps waiting.
            CanvasButton button = clickTarget.GetComponent<CanvasButton>();
            if (button != null)
            {
                HandleCanvas(button.menuCanvas);
            }
        }
    }
    #endregion
    private void HandleCanvas(MenuCanvas canvas)
    {
        DeepLink = canvas.deepLink;
        Exit();
    }

    /// <summary>
    /// Unsubscribing from the static event stops later progress updates from reaching a destroyed
    /// panel.
    /// </summary>
    protected override void OnDestroy()
    {
        ProgressLogic.OnProgressUpdate -= OnProgressUpdate;
        if (canvasPanel != null)
        {
            canvasPanel.Destroy();
        }
    }
}
