/*
 * Draws a promotion or demotion cut line: sets the label text and shows exactly one arrow, up for
 * promotion and down for demotion.
 */
using UnityEngine;

public class LeaguesDivisionCutLine : MonoBehaviour
{
    public UISprite arrowUpSprite;
    public UISprite arrowDownSprite;
    public UILabel promotionDivisionLabel;

    public void InitPromotion(string text)
    {
        Init(text, true);
    }

    public void InitDemotion(string text)
    {
        Init(text, false);
    }

    void Init(string text, bool up)
    {
        promotionDivisionLabel.text = text;

        arrowUpSprite.gameObject.SetActive(up);
        arrowDownSprite.gameObject.SetActive(!up);
    }
}
