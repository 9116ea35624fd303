/*
 * Fills a shop entry for a pitcher energy pack from its definition: name, price and a currency
 * icon. Basic currency shows the soft-currency sprite and any other currency the premium one.
 */
using UnityEngine;
using Baseball.DAO.Results;

public class PitcherEnergyPack : MonoBehaviour
{
    public UILabel displayName;
    public UILabel price;
    public UISprite currencySprite;

    public PitcherEnergyDefResult EnergyDef { get; private set; }

    public void Init(PitcherEnergyDefResult energyDef)
    {
        EnergyDef = energyDef;
        displayName.text = energyDef.displayName;
        price.text = energyDef.price.ToString();
        currencySprite.spriteName = energyDef.currency == CurrencyType.Basic ? AtlasHelper.softCurrencySprite : AtlasHelper.premiumCurrencySprite;
    }
}
