/// <summary>
/// Shows the level rewards panel under a back-only nav handle. Pressing back destroys the handle
/// and exits, and destroying the command removes the panel if it was created.
/// </summary>
public class LevelRewardCommand : TypedBaseCommand<LevelRewardCommand>
{
	private MenuNavCommand.NavHandle navHandle;
	private LevelRewardsPanel rewardsPanel;
	
	protected override void OnRun()
	{
		CreateHandle();

		rewardsPanel = LevelRewardsPanel.Create();
		rewardsPanel.Init();
	}

	private void CreateHandle()
	{
		navHandle = MenuNavCommand.TemplateAllowBackOnly(new MenuNavCommand.NavHandle());
		navHandle.onBack += OnBackButton;
		MenuNavCommand.Instance.CreateHandle(navHandle);
	}

	private void OnBackButton()
	{
		MenuNavCommand.Instance.DestroyHandle(navHandle);
		Exit();
	}

	protected override void OnDestroy()
	{
		if (rewardsPanel != null) 
		{ 
			rewardsPanel.Destroy(); 
		}
	}
}
