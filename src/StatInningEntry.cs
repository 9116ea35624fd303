/*
 * Fills one inning column of a box score, with away runs on top and home runs below. A negative
 * run count leaves that cell blank, so -1 shows an empty cell.
 */
using UnityEngine;

public class StatInningEntry : MonoBehaviour
{
	public UILabel header;
	public UILabel runsTop;
	public UILabel runsBottom;

	public void Init(string header, int homeTeamRuns, int awayTeamRuns)
	{
		this.header.text = header;
		this.runsTop.text = awayTeamRuns >= 0 ? awayTeamRuns.ToString() : string.Empty;
		this.runsBottom.text = homeTeamRuns >= 0 ? homeTeamRuns.ToString() : string.Empty;
	}
}
