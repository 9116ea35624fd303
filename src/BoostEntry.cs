/*
 * Shows a matchup with team logos, a bias bar and a boost button, and turns the bar's Bias
 * category into a message. Awake creates the bias bar child, so Refresh and SetBiasMessage depend
 * on it having run. InitBoostButton shows either the token button or the premium-currency buy
 * button, and ActivateBoost hides both once a boost is applied.
 */
using Baseball.DAO.Results;
using System.Collections;
using UnityEngine;

public class BoostEntry : MonoBehaviour
{
	public GameObject biasBarPrefab;
	public GameObject biasBarLocator;
	public GameObject boostSection;

	public UILabel matchupLabel;
	public TeamLogoTexture awayTeamLogo;
	public TeamLogoTexture homeTeamLogo;

	public UILabel boostMessage;

	public BoostCurrencyButton currencyButton;
	public BoostTokenButton tokenButton;

    private BiasBar biasBar;

    private void Awake()
    {
        //init bias bar
        GameObject biasBarGameObject = NGUITools.AddChild(biasBarLocator, biasBarPrefab);
        biasBar = biasBarGameObject.GetComponent<BiasBar>();

        boostMessage.text = StringTable.GetExpandedString("boost.team");
    }

    public void SetMatchup(string matchup)
    {
        matchupLabel.text = matchup;
    }

	public void SetTeamLogos(string awayLogoUrl, string homeLogoUrl)
	{
		awayTeamLogo.sku = awayLogoUrl;
		homeTeamLogo.sku = homeLogoUrl;
	}

	public void InitBoostButton(Color tokenLabelOverrideColor, bool isBatting)
	{
        BalanceResult balance = ApplicationSession.Instance.activeUser.balance;
	    // Batting and pitching boosts keep separate token balances and definitions.
	    int tokenBalance = isBatting ? balance.teamBattingBoostBalance : balance.teamPitchingBoostBalance;

	    // Owning any token means the token button is used instead of buying with currency.
	    bool usingToken = tokenBalance > 0;
		ItemType itemType = isBatting ? ItemType.TeamBattingBoost : ItemType.TeamPitchingBoost;
        BoostDefResult boostDef = isBatting ? ApplicationLogic.TeamBattingDef : ApplicationLogic.TeamPitchingDef;

        tokenButton.gameObject.SetActive(usingToken);
		currencyButton.gameObject.SetActive(!usingToken);

        tokenButton.tokenLabelColor = tokenLabelOverrideColor;

		// For tokens the number shown is the balance, not a price: 3 tokens shows 3, while zero
		// tokens shows boostDef.price.
		int cost = usingToken ? tokenBalance : boostDef.price;
		string assetUrl = usingToken ? RewardLogic.GetItemTextureUrl(itemType, ItemSize.Small) : RewardLogic.GetCurrencyTextureUrl(CurrencyType.Premium, CurrencyStackSize.XS);
		if(usingToken) { tokenButton.Init(cost, assetUrl, StringTable.GetExpandedString("button.use")); }
		else { currencyButton.Init(cost, assetUrl, StringTable.GetExpandedString("button.buy")); }
	}

	public void ActivateButtons()
	{
		tokenButton.button.isEnabled = true;
		currencyButton.button.isEnabled = true;
	}

	public void DectivateButtons()
	{
		tokenButton.button.isEnabled = false;
		currencyButton.button.isEnabled = false;
	}

	public void ActivateBoost()
	{
		tokenButton.gameObject.SetActive(false);
		currencyButton.gameObject.SetActive(false);

        SetBiasMessage();
	}

    public IEnumerator DecrementCount()
    {
        // Holds the coroutine until the token button invokes the callback passed to its
        // DecrementCount.
        bool waitForActivation = true;
        tokenButton.DecrementCount(() => { waitForActivation = false; });

        while(waitForActivation)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Redraws the bias bar. A boosted entry hides its buttons, which also sets the message, and
    /// unless showBoost is set the message is set again from the new bias.
    /// </summary>
    public void Refresh(float biasValue, bool isBoosted, bool showBoost = false)
    {
        biasBar.Refresh(biasValue);

        if(isBoosted)
        {
            ActivateBoost();
        }

        // When showBoost is true and the entry is not boosted, the label keeps its previous text,
        // such as the boost prompt from Awake.
        if(!showBoost)
        {
            SetBiasMessage();
        }
    }

    private void SetBiasMessage()
    {
        string message = string.Empty;
        switch(biasBar.BiasType)
        {
            case BiasBar.Bias.Equal:            
                message = "EQUALLY\nMATCHED";
                break;
            case BiasBar.Bias.SlightDisadvantage:
                message = "YOU HAVE A SLIGHT\nDISADVANTAGE";
                break;
            case BiasBar.Bias.MajorDisadvantage:
                message = "YOU HAVE A STRONG\nDISADVANTAGE";
                break;
            case BiasBar.Bias.SlightAdvantage:
                message = "YOU HAVE A SLIGHT\nADVANTAGE";
                break;
            case BiasBar.Bias.MajorAdvantage:
                message = "YOU HAVE A STRONG\nADVANTAGE";
                break;
        }

        boostMessage.text = message;
    }
}
