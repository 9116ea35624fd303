/// <summary>
/// Training screens numbered 0 to 7, with None as the default zero.
/// </summary>
public enum TrainingSection
{
	None,
	SelectTrainer,
	SelectPlayerRole,
	SelectPlayer,
	ViewFranchisePlayer,
	ViewBallPlayer,
	ViewPitcher,
	UpgradeAbility
}
