/*
 * Shows the VIP reminder panel and, unless its parent is a StoreCommand, exits on the first click
 * on it. AnimateVipProgress is driven from outside. It fills the VIP progress bar level by level
 * and shows a level-up panel for each level gained, while an all-hidden nav handle blocks
 * navigation.
 */
using System.Collections;
using Baseball.DAO.Results;

public class VIPReminderCommand : TypedBaseCommand<VIPReminderCommand>
{
    private VIPReminderPanel reminderPanel;
    private VIPProgressCowbellPanel cowbellPanel;
    private MenuNavCommand.NavHandle navHandle;

    protected override void OnRun()
    {
        CreatePanel();
        StartCoroutine(ListenForClick());
    }

    public void ShowPanel()
    {
        reminderPanel.Hide(false);
    }

    public void HidePanel()
    {
        reminderPanel.Hide(true);
    }

    private void CreateHandle()
    {
        navHandle = MenuNavCommand.TemplateAllHidden(new MenuNavCommand.NavHandle());
        MenuNavCommand.Instance.CreateHandle(navHandle);
    }

    private void CreatePanel()
    {
        reminderPanel = VIPReminderPanel.Create();
        reminderPanel.Init();
    }

    /// <summary>
    /// Equal points end at once. Otherwise oldStatus.level is raised one step at a time, which
    /// changes the passed object. For example, from level 2 to 4 the bar fills to level 3 and shows
    /// its level-up, then does the same for level 4, and finally fills to newStatus.points.
    /// </summary>
    public IEnumerator AnimateVipProgress(UserVipStatusResult oldStatus, UserVipStatusResult newStatus)
    {
        CreateHandle();

        if (oldStatus.points == newStatus.points)
        {
            MenuNavCommand.Instance.DestroyHandle(navHandle);
            yield break;
        }

        while (newStatus.level > oldStatus.level)
        {
            oldStatus.level++;
            yield return StartCoroutine(reminderPanel.FillToLevelComplete(oldStatus.level));
            yield return StartCoroutine(ShowVipLevelUp(oldStatus.level));
        }

        yield return StartCoroutine(reminderPanel.FillToCurrentProgress(newStatus.points));

        MenuNavCommand.Instance.DestroyHandle(navHandle);
    }

    /// <summary>
    /// Each level-up panel waits for a click before closing and is destroyed before the next one is
    /// created.
    /// </summary>
    private IEnumerator ShowVipLevelUp(int level)
    {
        cowbellPanel = VIPProgressCowbellPanel.Create();
        cowbellPanel.Init(level);
        ClickListener click = cowbellPanel.CreateClicklistener();
        yield return StartCoroutine(cowbellPanel.ShowLevelUp());
        yield return StartCoroutine(click);
        yield return StartCoroutine(cowbellPanel.ClosePanel());

        cowbellPanel.Destroy();
    }

    /// <summary>
    /// Under a StoreCommand parent the panel gets no click listener and stays until the command
    /// ends.
    /// </summary>
    private IEnumerator ListenForClick()
    {
        if (parent is StoreCommand)
        {
            yield break;
        }

        var click = reminderPanel.CreateClicklistener();

        while (true)
        {
            yield return StartCoroutine(click);
            // The click is taken off the listener, so the loop waits for a new one if the command
            // keeps running.
            click.Pop();
            Exit();
        }
    }

    protected override void OnDestroy()
    {
        if (reminderPanel != null)
        {
            reminderPanel.Destroy();
        }

        if (cowbellPanel != null)
        {
            cowbellPanel.Destroy();
        }
    }
}
