/*
 * Builds asset bundle paths for league and division logos under "Leagues". The file name is the
 * lower-cased enum name followed by a pixel size or by "glow".
 */
using Baseball.DAO.Results;

public static class LeagueLogoLogic
{
	public static string GetLeagueLogoUrl(LeagueDivision leagueDivision, LeagueLogoSize logoSize, bool isGlowTexture)
	{
		var league = LeagueLogic.LeagueDivisionToLeague(leagueDivision);
		// Example: AAII at Size256 without glow gives "Leagues/aa_256.unity3d", and with glow
		// gives "Leagues/aa_glow.unity3d".
		return string.Format("{0}/{1}", "Leagues", GetFileName(league, logoSize, isGlowTexture));
	}
	
	public static string GetDivisionLogoUrl(LeagueDivision leagueDivision, LeagueLogoSize logoSize)
	{
		var division = LeagueLogic.LeagueDivisionToDivision(leagueDivision);
		// Division logos have no glow variant. For example, AAII at Size128 gives
		// "Leagues/divii_128.unity3d".
		return string.Format("{0}/{1}", "Leagues", GetFileName(division, logoSize));
	}

	private static string GetFileName(League league, LeagueLogoSize logoSize, bool isGlowTexture)
	{
		var sizeOrGlowString = isGlowTexture ? "glow" : GetTextureSize(logoSize).ToString();
		return string.Format("{0}_{1}.unity3d", GetTextureName(league), sizeOrGlowString);
	}
	
	private static string GetFileName(Division division, LeagueLogoSize logoSize)
	{
		return string.Format("{0}_{1}.unity3d", GetTextureName(division), GetTextureSize(logoSize));
	}
	
	private static string GetTextureName(League league) 
	{ 
		return league.ToString().ToLower(); 
	}
	
	private static string GetTextureName(Division division) 
	{ 
		return division.ToString().ToLower(); 
	}

	private static int GetTextureSize(LeagueLogoSize logoSize)
	{
		switch (logoSize)
		{
		case LeagueLogoSize.Size128:
			return 128;
		case LeagueLogoSize.Size256:
			return 256;
		case LeagueLogoSize.Size512:
			return 512;
		}
		// Sizes not listed become 0 in the file name.
		return 0;
	}
}
