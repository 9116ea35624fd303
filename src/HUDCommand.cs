/*
 * Shows the in-game header and footer panels and loops without end on footer clicks: the home-run
 * meter button turns on the big-hit meter for the current at-bat, and the boost button raises
 * OnBoost. The public methods forward to the panels and rely on RunInternal having created them.
 * PlayProcs animates buff procs in staggered starts and calls back once all have finished. Suspend
 * and resume hide and show the panels, and destroy removes them.
 */
using System;
using System.Collections.Generic;
using Baseball;
using Baseball.DAO.Game;
using Baseball.DAO.Results;

public class HUDCommand : TypedBaseCommand<HUDCommand>
{
	InGameHeaderPanel hudHeaderPanel;
	InGameFooterPanel hudFooterPanel;
	int totalProcs = 0;

	/// <summary>
	/// Starting with an empty delegate lets OnBoost be invoked when nothing has subscribed.
	/// </summary>
	public event Action OnBoost = () => {};

    protected override System.Collections.IEnumerator RunInternal()
	{
		// add panels
		hudHeaderPanel = InGameHeaderPanel.Create();
		hudFooterPanel = InGameFooterPanel.Create();


		var click = hudFooterPanel.CreateClickListener();
		while(true)
		{
			yield return StartCoroutine(click);
			var clickTarget = click.Pop();
			// Clicks on buttons with other names are ignored.
			switch(clickTarget.name)
			{
			case "Button_HRMeter":
				GameLogic.SetHomerunMeterForAtBat(true);
				hudFooterPanel.OnHomeRunActivated();
				RenderObjectController.instance.batterController.bigHitActive = true;
				AudioResourcePlayer.Instance.PlaySound("strikeZoneAppear", -1f, false);
				break;
			case "ButtonBoost":
				OnBoost();
				break;
				
			}
		}
	}

	public void ShowBattingUI()
	{
		hudFooterPanel.ShowBattingSection();
	}

	public void HideBattingUI()
	{
		hudFooterPanel.HideBattingSection();
	}

	public void ShowPlayResults(PlaySummary play)
	{
		hudHeaderPanel.ShowPlayResults(play);

	}

	public System.Collections.IEnumerator PlayProcs(List<BuffEffectResult> fieldingProcs, UnityEngine.Transform endPoint, Action OnFinished)
	{
		// Each proc starts 0.25 s after the previous one without waiting for it, and totalProcs
		// counts down as each finishes; e.g. three procs start at 0, 0.25 and 0.5 s, and
		// OnFinished runs once all three are done. An empty list calls OnFinished at once.
		totalProcs = fieldingProcs.Count;
		foreach(BuffEffectResult proc in fieldingProcs)
		{
			StartCoroutine(PlayProcToEndPoint(proc, endPoint));
			yield return new UnityEngine.WaitForSeconds(.25f);
		}
		while(totalProcs > 0)
		{
			yield return null;
		}
		OnFinished();
	}

	System.Collections.IEnumerator PlayProcToEndPoint(BuffEffectResult effectResult, UnityEngine.Transform endPoint)
	{
		yield return StartCoroutine(hudHeaderPanel.PlayProcToEndPoint(effectResult, endPoint));
		// The shared counter drops only after the header panel's animation for this proc has
		// finished.
		totalProcs--;
	}

	void HidePanels()
	{
		if (hudFooterPanel!=null)
			hudFooterPanel.Hide(true);

		if (hudHeaderPanel!=null)
			hudHeaderPanel.Hide(true);
	}

	void ShowPanels()
	{
		if (hudFooterPanel!=null)
			hudFooterPanel.Hide(false);
		
		if (hudHeaderPanel!=null)
			hudHeaderPanel.Hide(false);
	}

	public void UpdateBoostUI()
	{
		hudFooterPanel.TurnOnBoost();
	}

	/// <summary>
	/// Suspend and resume only hide and show the panels; the click loop keeps its state.
	/// </summary>
	protected override void OnSuspend()
	{
		HidePanels();
	}

	protected override void OnResume()
	{
		ShowPanels();
	}

	protected override void OnDestroy()
	{
		if (hudHeaderPanel!=null)
			hudHeaderPanel.Destroy();
		
		if (hudFooterPanel!=null)
			hudFooterPanel.Destroy();
	}

}
