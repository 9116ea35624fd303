/*
 * Lists the VIP levels in a scrolling grid: a header, then one entry for each result in
 * VIPLogic.AllVIPLevels. Init subscribes to the static user-update event before building entries,
 * and each update re-runs SetProgress and refreshes every level entry. OnDestroy removes the
 * handler again. Emitter show and hide calls are passed on to the header and to each level entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class VIPProgressPanel : BasePanel
{
	// Prefabs
	[Header("Prefabs")]
	public GameObject vipHeaderPrefab;
	public GameObject vipEntryPrefab;

	// Progress
	[Header("Progress")]
	public GameObject fakeProgressBarBit;

	// Scroll View
	[Header("Scroll View")]
	public UIScrollView scrollView;
	public UIGrid grid;

	/// <summary>
	/// Stays null until Init builds the header, which is why both emitter methods check it.
	/// </summary>
	private VIPLevelHeaderEntry headerEntry;

	/// <summary>
	/// Filled by CreateEntry in the order of AllVIPLevels; only these entries, not the header, are
	/// refreshed on user updates.
	/// </summary>
	private List<VIPLevelEntry> levelEntries = new List<VIPLevelEntry>();

	/// <summary>
	/// Entry names are used as sort keys, so the header, named "0000_Header", is meant to sort
	/// ahead of the level entries, which are named by the level padded with zeros, e.g. "00005".
	/// </summary>
	private readonly string entryCounterPrefix  = "0000";

	//= Static Factory =================================================================================================
	public static VIPProgressPanel Create()
	{
		return PanelHelper.Create<VIPProgressPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	//= Init ===========================================================================================================
	public void Init()
	{
		SubscribeToUserUpdate();
		CreateEntries();
		SetProgress();
	}

	public void ShowEmitters()
	{
		if (headerEntry != null)
		{
			headerEntry.ShowEmitters();
		}

		foreach (var x in levelEntries)
		{
			x.ShowEmitters();
		}
	}

	public void HideEmitters()
	{
		if (headerEntry != null)
		{
			headerEntry.HideEmitters();
		}

		foreach (var x in levelEntries)
		{
			x.HideEmitters();
		}
	}

	//= Create =========================================================================================================
	private void CreateEntries()
	{
		CreateHeader();

		foreach (Baseball.DAO.Results.VIPLevelResult x in VIPLogic.AllVIPLevels)
		{
			CreateEntry(x);
		}

		StartCoroutine(OneTick(grid));
	}

	private void CreateHeader()
	{
		var headerObject = NGUITools.AddChild(grid.gameObject, vipHeaderPrefab);
        headerObject.name = entryCounterPrefix + "_Header";
		headerEntry = headerObject.GetComponent<VIPLevelHeaderEntry>();
	}

	private void CreateEntry(Baseball.DAO.Results.VIPLevelResult result)
	{
		var entryObject = NGUITools.AddChild(grid.gameObject, vipEntryPrefab);
		
        // The level is padded to one more than the prefix length, so level 12 becomes "00012"; a
        // level with more than five digits keeps all of its digits.
        entryObject.name = result.level.ToString().PadLeft(entryCounterPrefix.Length + 1, '0');

		var entry = entryObject.GetComponent<VIPLevelEntry>();

		entry.Init(result);
		levelEntries.Add(entry);
	}

	private void SetProgress()
	{
		var currentLevel = VIPLogic.CurrentVIPLevel;

		// Only the placeholder bar piece is toggled here, and it shows once the current level is
		// above 0.
		fakeProgressBarBit.SetActive(currentLevel > 0);
	}

	private void RefreshLevels()
	{
		foreach (var x in levelEntries)
		{
			x.Refresh();
		}		
	}

	//= User Update Callbacks ==========================================================================================
	private void SubscribeToUserUpdate()
	{
		UserLogic.OnUserUpdate += OnUserUpdate;
	}

	private void UnsubscribeFromUserUpdate()
	{
		UserLogic.OnUserUpdate -= OnUserUpdate;
	}

	private void OnUserUpdate(User u)
	{
		SetProgress();
		RefreshLevels();
	}

	//= OnDestroy ======================================================================================================
	private void OnDestroy()
	{
		// The event is static, so without this the destroyed panel would still be called on later
		// user updates.
		UnsubscribeFromUserUpdate();
	}
}
