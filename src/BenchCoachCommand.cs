/*
 * Runs the bench-coach step for the current half-inning, delegating to the offense subcommand when
 * the user's team bats and to the defense subcommand otherwise. It waits for that subcommand and
 * copies its result.
 */
using UnityEngine;
using System.Collections;

public class BenchCoachCommand : TypedBaseCommand<BenchCoachCommand> {

	public enum Result {
		None,
		OmitOutcome,
		Failed
	}

	public BenchCoachCommand.Result result { get; private set; }
	private InGameTimeControlsCommand timeControls;
	private InGameSimulationPanel simPanel;


	public static BenchCoachCommand Create(BaseCommand parent, InGameSimulationPanel simPanel, InGameTimeControlsCommand timeControls) {
		BenchCoachCommand command = TypedBaseCommand<BenchCoachCommand>.Create(parent);
		command.simPanel = simPanel;
		command.timeControls = timeControls;
		return command;
	}

	protected override IEnumerator RunInternal() {
		if(GameLogic.IsUserTeamBatting) {
			BenchCoachOffenseCommand benchOffense = BenchCoachOffenseCommand.Create(this, simPanel, timeControls);
			yield return StartCoroutine(benchOffense.RunAndWait());
			// The subcommand is destroyed before its result is read; the value is still taken from
			// the same object.
			benchOffense.Destroy();
			result = benchOffense.result;
		} else {
			BenchCoachDefenseCommand benchDefense = BenchCoachDefenseCommand.Create(this, simPanel, timeControls);
			yield return StartCoroutine(benchDefense.RunAndWait());
			benchDefense.Destroy();
			result = benchDefense.result;
		}
	}
}
