/*
 * Holds shared Color constants, maps game enums (player type, rank, training attribute, ability
 * id, pitcher fatigue) to those constants, and converts colors between hex strings, RGB and HSV.
 * Most constants are written as 0–255 channel values divided by 255 so they fall in Unity's 0..1
 * Color range. Every mapping method returns some color for enum values it does not list, rather
 * than throwing. The HSV converters pack their result into a color's channels: hue in r,
 * saturation in g, value in b, with alpha passed through unchanged.
 */
using UnityEngine;

/// <summary>
/// Helper class for conversions between Color32, HSV, and string representation.
/// Also provides common colors.
/// </summary>
public class ColorHelper
{
    /// <summary>
    /// Each component is written as channel/255 to reach Unity's 0..1 range. Constants built with
    /// the three-argument constructor get alpha 1 from that constructor.
    /// </summary>
    public static readonly Color outcomeGreen           = new Color(107f/255.0f, 186f/255.0f,  42f/255.0f);
    public static readonly Color outcomeRed             = new Color(  1f,          0,          0);
    public static readonly Color caughtStealing         = new Color(255f/255.0f, 146f/255.0f,  36f/255.0f);

    //Indicator colors
    public static readonly Color colorBlindGreen       = new Color( 34f/255.0f, 163f/255.0f, 107f/255.0f, 1.0f);
    public static readonly Color colorBlindRed         = new Color(222f/255.0f,  66f/255.0f,  84f/255.0f, 1.0f);
    public static readonly Color franchiseColor         = new Color(226f/255.0f,  95f/255.0f,  32f/255.0f, 1.0f);
    public static readonly Color defensiveHighlightColor = new Color(89f/255.0f, 219f/255.0f, 238f/255.0f, 1.0f);
    public static readonly Color basicGray               = new Color(154f/255.0f, 154f/255.0f, 154f/255.0f, 1.0f);
    public static readonly Color hotStreakColor          = new Color(1,          87f/255.0f, 12f /255.0f, 1.0f);
    /// <summary>
    /// Mixes /255 components with fractions that are already normalised; both forms land in the
    /// same 0..1 range.
    /// </summary>
    public static readonly Color coldStreakColor         = new Color(181f/255.0f, 0.98312235f, 1f       , 1.0f);
    public static readonly Color progressBarBlue         = new Color  (96f/255.0f, 0.6939655f, 1.0f, 1.0f);

    /// <summary>
    /// PlayerTypeToColor returns these two; every type except MLB gets the first one.
    /// </summary>
    public static readonly Color torrifenPlayerTintColor     = new Color(1, 1, 1, 1);
    public static readonly Color mlbPlayerTintColor     = new Color(1, 0, 0, 1);

    /// <summary>
    /// PlayerRankToHandednessColor returns these, and it sends Major, AllStar and HallOfFame all to
    /// rankProHandednessColor.
    /// </summary>
    public static readonly Color rankRookieHandednessColor = new Color(167f/255.0f, 167f/255.0f, 167f/255.0f, 1.0f);
    public static readonly Color rankAHandednessColor      = new Color(150f/255.0f, 184f/255.0f, 243f/255.0f, 1.0f);
    public static readonly Color rankAAHandednessColor     = new Color(157f/255.0f, 243f/255.0f, 162f/255.0f, 1.0f);
    public static readonly Color rankAAAHandednessColor    = new Color(  1,        124f/255.0f, 127f/255.0f, 1.0f);
    public static readonly Color rankProHandednessColor    = new Color(  1,        223f/255.0f, 124f/255.0f,      1.0f);

    /// <summary>
    /// Both GetAttributeColor overloads use these, so a training-card attribute and the ability id
    /// with the same name get the same color.
    /// </summary>
    public static readonly Color pitchingFocusColor     = new Color(32f/255.0f,   63f/255.0f, 153f/255.0f,1.0f);
    public static readonly Color pitchingSpeedColor     = new Color(190f/255.0f,  30f/255.0f,  46f/255.0f, 1.0f);
    public static readonly Color pitchingMojoColor      = new Color(17f/255.0f,  220f/255.0f, 220f/255.0f, 1.0f);

    public static readonly Color battingVisionColor     = new Color(0,      172f/255.0f, 238f/255.0f,1.0f);
    public static readonly Color battingPowerColor      = new Color(100f/255.0f,  64f/255.0f, 152f/255.0f, 1.0f);
    public static readonly Color battingLuckColor       = new Color(11f/255.0f, 148f/255.0f,  68f/255.0f, 1.0f);

    /// <summary>
    /// GetPitcherFatigueColor returns these two. 9f/255 still divides in float because the
    /// numerator is a float.
    /// </summary>
    public static readonly Color pitcherFadedColor      = new Color(191f/255.0f, 131f/255.0f, 9f/255,     1.0f);
    public static readonly Color pitcherExhaustedColor  = new Color(228f/255.0f, 64f/255.0f, 15f/255.0f, 1.0f);

    // running
    public static readonly Color homerunMeterYellow     = new Color(255f/255.0f, 252f/255.0f, 189f/255.0f, 1.0f);
    public static readonly Color homerunMeterGreen      = new Color(154f/255.0f, 251f/255.0f, 59f /255.0f, 1.0f);

    //results
    public static readonly Color matchupGreen           = new Color(84f /255.0f, 194f/255.0f, 21f/255.0f , 1.0f);
    public static readonly Color matchupRed             = new Color(228f/255.0f, 20f/255.0f, 24f/255.0f, 1.0f);
    public static readonly Color matchupOrange          = new Color(228f/255.0f, 167f/255.0f, 24f / 255.0f, 1.0f);
    public static readonly Color matchupBlue            = new Color(100f/255.0f, 162f/255.0f, 225f/255.0f, 1.0f);

    /// <summary>
    /// Parses with HexToColor, which always sets alpha to 1, and then overwrites alpha with the
    /// caller's value, which should be in 0..1.
    /// </summary>
    public static Color HexToColorWithAlpha(string hex, float alpha)
    {
        Color color = HexToColor(hex);
        color.a = alpha;
        return color;
    }

    /// <summary>
    /// Expects at least six hex digits with no leading '#'. Characters from index 6 onward are
    /// ignored, and a shorter string makes Substring throw. Each pair of digits is parsed as one
    /// byte: "ff8000" gives 255, 128, 0, and the Color32 is converted on return to a float Color of
    /// about (1, 0.502, 0, 1).
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Reverses HexToColor for the RGB channels only. Alpha is dropped, and X2 writes two
    /// uppercase, zero-padded digits per channel, so (255, 128, 0) becomes "FF8000".
    /// </summary>
    public static string ColorToHex(Color32 color)
    {
        // Example hex: eff442
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color PlayerTypeToColor(PlayerType type)
    {
        if(type == PlayerType.MLB)
            return mlbPlayerTintColor;
        else
            return torrifenPlayerTintColor;
    }

    public static Color PlayerRankToHandednessColor(PlayerRank rank)
    {
        switch (rank)
        {
            case PlayerRank.Rookie: return rankRookieHandednessColor;
            case PlayerRank.A: return rankAHandednessColor;
            case PlayerRank.AA: return rankAAHandednessColor;
            case PlayerRank.AAA: return rankAAAHandednessColor;
            case PlayerRank.Major:
            case PlayerRank.AllStar:
            case PlayerRank.HallOfFame:
                return rankProHandednessColor;
            // Ranks not listed above fall back to the rookie color.
            default: return rankRookieHandednessColor;
        }
    }

    public static Color GetAttributeColor(TrainingCardAttribute attribute)
    {
        switch (attribute)
        {
        case TrainingCardAttribute.BattingLuck:
            return battingLuckColor;
        case TrainingCardAttribute.BattingPower:
            return battingPowerColor;
        case TrainingCardAttribute.BattingVision:
            return battingVisionColor;
        case TrainingCardAttribute.PitchingFocus:
            return pitchingFocusColor;
        case TrainingCardAttribute.PitchingMojo:
            return pitchingMojoColor;
        case TrainingCardAttribute.PitchingSpeed:
            return pitchingSpeedColor;
        default:
            // Attributes without their own color come back white.
            return Color.white;
        }
    }

    public static Color GetAttributeColor(PlayerAbilityId attribute)
    {
        switch (attribute)
        {
            case PlayerAbilityId.BattingLuck:
                return battingLuckColor;
            case PlayerAbilityId.BattingPower:
                return battingPowerColor;
            case PlayerAbilityId.BattingVision:
                return battingVisionColor;
            case PlayerAbilityId.PitchingFocus:
                return pitchingFocusColor;
            case PlayerAbilityId.PitchingSpeed:
                return pitchingSpeedColor;
            case PlayerAbilityId.PitchingMojo:
                return pitchingMojoColor;
            default:
                return Color.white;
        }
    }

    public static Color GetPitcherFatigueColor(PitcherFatique fatigue)
    {
        switch(fatigue)
        {
            case PitcherFatique.Normal: return Color.white;
            case PitcherFatique.Faded: return pitcherFadedColor;
            case PitcherFatique.Exhausted: return pitcherExhaustedColor;
        }

        // Only values the switch does not list reach this line, and they also get white.
        return Color.white;
    }

    /// <summary>
    /// Standard RGB-to-HSV conversion with every output in 0..1. Value is the largest channel.
    /// </summary>
    public static Color ConvertRgbToHsv(Color c)
    {
        Color hsv = new Color();
        float min = Mathf.Min(new float[] { c.r, c.g, c.b });
        float max = Mathf.Max(new float[] { c.r, c.g, c.b });
        float delta = max - min;

        hsv.a = c.a;
        hsv.b = max;

        // Black (max 0) and any gray (delta 0) have no defined hue, so hue and saturation are set
        // to 0 and only value is kept.
        if(max != 0 && delta != 0)
        {
            // The largest channel picks the hue sextant, with red checked first on ties. The
            // offsets 0, 2 and 4 are sextant positions on the hue circle. Example: (1, 0, 0.5) has
            // red as max, giving (0 - 0.5)/1 = -0.5.
            if (c.r == max)
                hsv.r = (c.g - c.b) / delta;
            else if (c.g == max)
                hsv.r = 2 + (c.b - c.r) / delta;
            else
                hsv.r = 4 + (c.r - c.g) / delta;

            // Converts sextants to degrees and wraps negatives. Continuing the example, -0.5
            // becomes -30, then 330, then 330/360 ≈ 0.917 after the division below.
            hsv.r *= 60.0f;
            if (hsv.r < 0)
                hsv.r += 360.0f;

            hsv.r = hsv.r / 360.0f;

            // Saturation is the channel spread relative to the brightest channel; the example
            // gives 1/1 = 1.
            hsv.g = delta / max;
        }
        else
        {
            hsv.r = 0.0f;
            hsv.g = 0.0f;
        }

        return hsv;
    }

    /// <summary>
    /// Goes through the float version. Its Color result is converted back to Color32, so each HSV
    /// component ends up scaled to 0..255.
    /// </summary>
    public static Color32 ConvertRgbToHsv(Color32 c)
    {
        return ConvertRgbToHsv((Color)c);
    }

    /// <summary>
    /// Integer-only form of the same conversion, with hue, saturation and value each stored as a
    /// 0..255 byte. Integer division truncates, so results can be one step away from the float
    /// version.
    /// </summary>
    public static Color32 ConvertRgbToHsvFast(Color32 c)
    {
        Color32 hsv = new Color32();
        int min = Mathf.Min(new int[] { c.r, c.g, c.b });
        int max = Mathf.Max(new int[] { c.r, c.g, c.b });
        int delta = max - min;

        hsv.a = c.a;
        hsv.b = (byte)max;

        if (max != 0 && delta != 0)
        {
            int temp = 0;
            if (c.r == max)
                temp = c.g - c.b;
            else if (c.g == max)
                temp = 2 * delta + c.b - c.r;
            else
                temp = 4 * delta + c.r - c.g;

            // Maps the full circle, six deltas wide, onto 0..255. Example: (255, 0, 128) gives
            // temp = -128, then -128*255/1530 = -21 after truncation toward zero.
            temp = (temp * 255) / (6 * delta);

            // Negative hues wrap by adding 256, so the example ends at 235.
            if (temp < 0)
                temp += 256;

            hsv.r = (byte)temp;

            // Saturation as a byte; for the example, 255*255/255 = 255.
            hsv.g = (byte)((delta * 255) / max);
        }
        else
        {
            hsv.r = 0;
            hsv.g = 0;
        }

        return hsv;
    }
}
