/*
 * Loads team comparison settings from the Config/clientCurve JSON resource and builds a float
 * curve from its listed points. CalculateCurveValue evaluates that curve and zeroes any result
 * that falls inside the equal buffer.
 */
using System.Collections.Generic;

public class ClientCurveConfig
{
    public static ClientCurveConfig Instance { get; set; }

    public TeamComparison teamComparison;

    /// <summary>
    /// Each read loads the resource again and returns a new object; it does not assign Instance.
    /// </summary>
    public static ClientCurveConfig Load
    {
        get
        {
            var curveConfig = new ClientCurveConfig();

            curveConfig.teamComparison = JsonHelper.LoadFromResource<TeamComparison>("Config/clientCurve");

            foreach (var curvePoint in curveConfig.teamComparison.teamComparisonCurvePoints)
            {
                // Points are added in list order after deserialization, so the order of
                // teamComparisonCurvePoints is the order the curve receives them.
                curveConfig.teamComparison.teamComparisonCurve.AddPoint(curvePoint.x, curvePoint.y);
            }

            return curveConfig;
        }
    }

    public class CurvePoint
    {
        public float x;
        public float y;
    }

    public class TeamComparison
    {
        public float equalBufferMin;
        public float equalBufferMax;
        public List<CurvePoint> teamComparisonCurvePoints = new List<CurvePoint>();
        public FloatCurve teamComparisonCurve = new FloatCurve();

        public float CalculateCurveValue(float inputValue)
        {
            float curveValue = teamComparisonCurve.Evaluate(inputValue);

            // The bounds are exclusive and apply to the curve output. With min -0.1 and max 0.1,
            // 0.05 becomes 0, while 0.1 and -0.3 pass through unchanged.
            if (curveValue > equalBufferMin && curveValue < equalBufferMax)
            {
                return 0.0f;
            }

            return curveValue;
        }
    }
}
