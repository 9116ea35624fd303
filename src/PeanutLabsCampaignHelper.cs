/*
 * Builds a campaign-summary URL whose user_id joins the active user's id and app id with hyphens,
 * followed by the first ten lowercase characters of an MD5 over the id, app id and key.
 */
using System;

using UnityEngine;

public class PeanutLabsCampaignHelper
{
	public static string GetCampaignSummaryUrl
	{
		get
		{
			return EnvironmentConfig.instance.peanutLabs.apiUrl + "campaigns_summary/?user_id=" + GetUserGO;
		}
	}

	public static string GetUserGO
	{
		get
		{
			string md5 = TORRIFENEncryption.CreateMD5(ApplicationSession.Instance.activeUser.userId + "" + EnvironmentConfig.instance.peanutLabs.appId + "" + EnvironmentConfig.instance.peanutLabs.appKey);
			return string.Format("{0}-{1}-{2}", ApplicationSession.Instance.activeUser.userId, EnvironmentConfig.instance.peanutLabs.appId, md5.Substring(0, 10).ToLower());
		}
	}
}
