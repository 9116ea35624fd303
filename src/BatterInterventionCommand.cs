/*
 * Shows the manager decision panel for an intervention rule and finishes after the panel's first
 * click.
 */
using UnityEngine;
using System.Collections;

public class BatterInterventionCommand : TypedBaseCommand<BatterInterventionCommand> {

	public BenchCoachCommand.Result result { get; private set; }
	private ManagerDecisionPanel managerPanel;
	private InterventionConfig.InterventionRule rule;

	public static BatterInterventionCommand Create(BaseCommand parent, InterventionConfig.InterventionRule rule) {
		BatterInterventionCommand command = TypedBaseCommand<BatterInterventionCommand>.Create(parent);
		command.rule = rule;
		return command;
	}

	protected override IEnumerator RunInternal() {
		EventLogic.LogGameEvent(EventLogic.EventName.PromptTakeControl);
		managerPanel = ManagerDecisionPanel.Create();
		managerPanel.Init(rule);
		// The intervention is marked shown as soon as the panel appears, before any click.
		InterventionLogic.MarkInterventionShown();
		ClickListener click = managerPanel.CreateClicklistener();
		yield return StartCoroutine(click);
	}

	/// <summary>
	/// The panel is destroyed with the command.
	/// </summary>
	protected override void OnDestroy() {
		if(managerPanel != null) {
			managerPanel.Destroy();
		}
	}
}
