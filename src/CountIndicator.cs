/*
 * Writes a number into the count label, either as plain ToString text or with one to three
 * decimals and a trailing percent sign.
 */
using UnityEngine;

public class CountIndicator : MonoBehaviour
{
    [Header("Labels")]
    public UILabel count;

    public void Init(int count)
    {
        this.count.text = count.ToString();
    }

    public void Init(float count)
    {
        this.count.text = count.ToString();
    }

    /// <summary>
    /// The value is shown as given, not multiplied by 100, and the N format adds culture group
    /// separators: 1234.56 becomes "1,234.6%" in an English culture.
    /// </summary>
    public void InitPercentageOneDecimals(float count)
    {
        this.count.text = string.Format("{0:N1}%", count);
    }

    public void InitPercentageTwoDecimals(float count)
    {
        this.count.text = string.Format("{0:N2}%", count);
    }

    public void InitPercentageThreeDecimals(float count)
    {
        this.count.text = string.Format("{0:N3}%", count);
    }

}
