/*
 * Writes the reward amount as "x" plus the number, such as "x250", into both the coin label and
 * its echo.
 */
using UnityEngine;

public class CreditAwardFlair : MonoBehaviour
{
    public UILabel coinValue;
    public UILabel coinValueEcho;

    public void Init(int rewardAmount)
    {
        coinValueEcho.text = coinValue.text = "x" + rewardAmount;
    }
}
