/*
 * Shows a signed matchup bias as two progress bars, with negative values filling the left side and
 * positive values the right, and sorts the bias into a Bias category. Refresh reruns Init with the
 * thresholds stored last.
 */
using UnityEngine;

public class BiasBar : MonoBehaviour
{
    public enum Bias
    {
        Equal,
        SlightDisadvantage,
        MajorDisadvantage,
        SlightAdvantage,
        MajorAdvantage
    }

    public UIProgressBar leftHandSide;
    public UIProgressBar rightHandSide;
    public float colorChangeThresholdLH = -0.2f;
    public float colorChangeThresholdRH;

    public Bias BiasType { get; private set; }

    public void Init(float biasValue, float thresholdLH, float thresholdRH)
    {
        colorChangeThresholdLH = thresholdLH;
        colorChangeThresholdRH = thresholdRH;

        if(biasValue == 0f)
        {
            // Zero bias shows a small blue sliver on both sides rather than empty bars.
            leftHandSide.value = 0.05f;
            leftHandSide.foregroundWidget.color = ColorHelper.matchupBlue;

            rightHandSide.value = 0.05f;
            rightHandSide.foregroundWidget.color = ColorHelper.matchupBlue;

            BiasType = Bias.Equal;
        }
        else
        {
            float biasAmount = Mathf.Abs(biasValue);
            rightHandSide.value = biasValue < 0f ? 0f : biasAmount;
            leftHandSide.value = biasValue < 0f ? biasAmount : 0f;

            // With a threshold of -0.2, a bias of -0.1 gives an orange left bar and
            // SlightDisadvantage, while -0.3 gives a red bar and MajorDisadvantage.
            leftHandSide.foregroundWidget.color = biasValue > colorChangeThresholdLH ? ColorHelper.matchupOrange : ColorHelper.matchupRed;
            rightHandSide.foregroundWidget.color = ColorHelper.matchupGreen;

            if(biasValue < 0f)
            {
                BiasType = biasValue < colorChangeThresholdLH ? Bias.MajorDisadvantage : Bias.SlightDisadvantage;
            }
            else
            {
                // Positive values at or above the right threshold count as MajorAdvantage.
                BiasType = biasValue < colorChangeThresholdRH ? Bias.SlightAdvantage : Bias.MajorAdvantage;
            }
        }
    }

    public void Refresh(float biasValue)
    {
        Init(biasValue, colorChangeThresholdLH, colorChangeThresholdRH);
    }
}
