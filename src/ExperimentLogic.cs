/*
 * Exposes read-only flags that report whether named experiments are running, each found by name in
 * the session's list of running experiments.
 */
using System;
using UnityEngine;

public class ExperimentLogic 
{
	/// <summary>
	/// Each constant must match the stored experiment name exactly, because the lookup is a
	/// Contains on the session's list.
	/// </summary>
	const string Experiment_BattingControl = "battingControl";
	const string Experiment_SimSpeed = "simSpeed";
	const string Experiment_Outcomesv2 = "outcomesv2";
	const string Experiment_Outcomesv3 = "outcomesv3";
	const string Experiment_NoAds = "noads";

	public ExperimentLogic()
	{
	}
	
	/// <summary>
	/// Returns false and logs a warning while the list is unset, so every flag reads as off until
	/// it is loaded.
	/// </summary>
	static bool IsExperimentRunning(string name)
	{
		if (ApplicationSession.Instance.runningExperiments != null)
		{
			return ApplicationSession.Instance.runningExperiments.Contains(name);
		}
		else
		{
			Debug.LogWarning("runningExperiments is not initialized");
			return false;
		}
	}


	//============================================================
	// Current experiments
	static public bool BattingControl
	{
		get { return IsExperimentRunning(Experiment_BattingControl); }
	}

	static public bool SimSpeed
	{
		get { return IsExperimentRunning(Experiment_SimSpeed); }
	}

	static public bool Outcomesv2
	{
		get { return IsExperimentRunning(Experiment_Outcomesv2); }
	}

	static public bool Outcomesv3
	{
		get { return IsExperimentRunning(Experiment_Outcomesv3); }
	}

	static public bool NoAds
	{
		get { return IsExperimentRunning(Experiment_NoAds); }
	}
}
