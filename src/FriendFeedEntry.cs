/*
 * Friend feed entry that adds an optional team logo to the base feed entry. A message counts as
 * the user's own when its actor is the user's team.
 */
using Baseball.DAO.Results;

using UnityEngine;


public class FriendFeedEntry : BaseFeedEntry
{
    public GameObject messageWithoutLogo;
    public GameObject messageWithLogo;

    public TeamLogoTexture logo;

    public override bool IsFromUser(BaseFeedMessageResult message)
    {
        return ApplicationLogic.IsUserTeam(message.actor);
    }

    public void Init(string senderName, BaseFeedMessageResult message, bool showTeamLogo, string logoSku)
    {
        Init(senderName, message);
        SetLogoActiveState(showTeamLogo, logoSku);
    }

    /// <summary>
    /// Exactly one of the two message layouts is active. The logo sku is set only when the logo
    /// layout is shown.
    /// </summary>
    private void SetLogoActiveState(bool showTeamLogo, string logoSku)
    {
        messageWithoutLogo.SetActive(!showTeamLogo);
        messageWithLogo.SetActive(showTeamLogo);

        if (showTeamLogo)
        {
            logo.sku = logoSku;
        }
    }
}
