/*
 * Builds asset bundle paths for team logos from the logo definitions loaded into the session.
 */
using System;
using Baseball.DAO.Results;
using UnityEngine;

public static class LogoLogic
{
	public static string GetTeamLogoUrl(string sku, LogoType logoType, LogoSize logoSize) {
		// The first definition with a matching sku is used. Null comes back when none matches.
		var teamLogoDef = ApplicationSession.Instance.teamLogoDefs.Find(t => t.sku == sku);
		if (teamLogoDef == null)
			return null;
		
		// Example: assetUrl "x", Cap and Size64 give "Logos/x/cap_64.unity3d".
		return String.Format("{0}{1}/{2}", "Logos/", teamLogoDef.assetUrl, GetFileName(logoType, logoSize));
	}
		
		// Texture Helpers
		private static string GetFileName(LogoType logoType, LogoSize logoSize)
		{
			return string.Format("{0}_{1}.unity3d", GetTextureName(logoType), GetTextureSize(logoSize));
		}
		
		private static string GetTextureName(LogoType logoType) 
		{ 
			switch (logoType) {
			case LogoType.Cap:
				return "cap";
			case LogoType.Primary:
				return "primary";
			case LogoType.Patch:
				return "patch";
			default:
				// Unlisted types give the name "unknown", and unlisted sizes give 0.
				return "unknown";
			}
		}

		private static int GetTextureSize(LogoSize logoSize)
		{
			switch (logoSize)
			{
			case LogoSize.Size64:
				return 64;
			case LogoSize.Size128:
				return 128;
			case LogoSize.Size256:
				return 256;
			case LogoSize.Size512:
				return 512;
			}
			return 0;
		}
}
