/*
 * Batting tuning values whose initialisers are the defaults: absolute aim mode, speed and scales
 * of 1, cursor radii 20 and 40, contact distance 0.5 to 1 and ball margin 0.1 to 0.3.
 */
using System;

namespace Baseball.DAO.Results
{
    public class BattingParametersResult : BaseResult
    {
		public BattingAimMode aimMode = BattingAimMode.Absolute;
		public BattingAimLock aimLock;
		public float aimSpeed = 1.0f;
		public int aimCursorInnerRadius = 20;
		public int aimCursorOuterRadius = 40;
		public float pitchTargetDistance;
		public Range pitchContactDistance = new Range(0.5f, 1.0f);
		public float minPostContactTime;
		public bool delayCatchWhileBallVisible = true;
		public float strikeZoneExclusion;
		public float strikeZoneScale = 1.0f;
		public float pitchBreakMagnitudeScale = 1.0f;
		public Range ballMargin = new Range(0.1f, 0.3f);
	}
}
