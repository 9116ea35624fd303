using UnityEngine;

public class ClubhouseCurrencyLogic
{
	public enum ClubhouseCurrencyType
	{
		Basic,
		Premium,
		Fame
	}

	public static void LoadCurrencyTexture(UITexture texture, ClubhouseCurrencyType type, ItemSize logoSize, bool isGlowTexture)
	{
		string clubhouseCurrencyUrl = GetClubhouseCurrencyUrl(type, logoSize, isGlowTexture);
		LoadTexture(texture, clubhouseCurrencyUrl);
	}

	public static string AssetUrlForItemType(ItemType type, ItemSize logoSize, bool isGlowTexture)
	{
		return GetClubhouseCurrencyUrl(type, logoSize, isGlowTexture);
	}

	public static bool IsClubhouseCurrencyItemType(ItemType type)
	{
		// These three item types are exactly the ones ItemTypeToCurrencyType maps without a
		// warning.
		return type == ItemType.ClubhouseBasicTicket || type == ItemType.ClubhousePremiumTicket || type == ItemType.ClubhouseFame;
	}

	public static ClubhouseCurrencyType ItemTypeToCurrencyType(ItemType type)
	{
		switch (type)
		{
		case ItemType.ClubhouseBasicTicket:
			return ClubhouseCurrencyType.Basic;
		case ItemType.ClubhousePremiumTicket:
			return ClubhouseCurrencyType.Premium;
		case ItemType.ClubhouseFame:
			return ClubhouseCurrencyType.Fame;
		// Unknown types fall back to Basic after a warning, so callers always get a value;
		// checking IsClubhouseCurrencyItemType first avoids the warning.
		default:
			Debug.LogWarning("currency type for item type of " + type + " is not recognized");
			return ClubhouseCurrencyType.Basic;
		}
	}

	public static string ClubhouseCurrencyTypeToDisplayName(ClubhouseCurrencyType clubhouseCurrencyType, bool isPluralName = false)
	{
		string result = string.Empty;
		switch (clubhouseCurrencyType)
		{
		case ClubhouseCurrencyType.Basic:
			result = ((!isPluralName) ? "Clubhouse Ticket" : "Clubhouse Tickets");
			break;
		case ClubhouseCurrencyType.Premium:
			result = ((!isPluralName) ? "Clubhouse Premium Ticket" : "Clubhouse Premium Tickets");
			break;
		case ClubhouseCurrencyType.Fame:
			// Fame uses one name for both singular and plural.
			result = "Clubhouse Fame";
			break;
		default:
			Debug.LogWarning("CurrencyType of " + clubhouseCurrencyType + " is not recognized to convert to display name");
			result = "Clubhouse Currency";
			break;
		}
		return result;
	}

	private static void LoadTexture(UITexture texture, string url)
	{
		// A null url skips loading and leaves the texture as it was.
		if (url != null)
		{
			// The texture's GameObject goes to the loader along with the url; the callback writes
			// the loaded image into the captured UITexture whenever the loader invokes it.
			ImageLoader.instance.Load(((Component)texture).gameObject, MediaProvider.GetPlatformBundleUrl(url), delegate(string textureUrl, Texture2D loadedTexture)
			{
				texture.mainTexture = loadedTexture;
			});
		}
	}

	private static string GetClubhouseCurrencyUrl(ItemType type, ItemSize logoSize, bool isGlowTexture)
	{
		// This overload converts the item type first, so a non-currency type produces the Basic
		// path.
		ClubhouseCurrencyType type2 = ItemTypeToCurrencyType(type);
		return string.Format("{0}/{1}", "ClubhouseCurrency", GetFileName(type2, logoSize, isGlowTexture));
	}

	private static string GetClubhouseCurrencyUrl(ClubhouseCurrencyType type, ItemSize logoSize, bool isGlowTexture)
	{
		return string.Format("{0}/{1}", "ClubhouseCurrency", GetFileName(type, logoSize, isGlowTexture));
	}

	private static string GetFileName(ClubhouseCurrencyType type, ItemSize logoSize, bool isGlowTexture)
	{
		// The glow flag replaces the size part of the name. For example, Basic with isGlowTexture
		// true gives "ClubhouseCurrencyBasicGlow.unity3d". Without glow, the ItemSize enum name is
		// used, so each size maps to its own file.
		string text = ((!isGlowTexture) ? logoSize.ToString() : "Glow");
		return $"ClubhouseCurrency{type.ToString()}{text}.unity3d";
	}
}
