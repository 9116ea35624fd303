/*
 * Moves pending PlayerPrefs entries into the user's story progress on the server.
 * CreateCommandIfNeeded returns null when UserLogic has nothing pending, so callers must check for
 * null before running. Each entry is first added or overwritten in the in-memory story progress,
 * then sent as an update request with failure popups suppressed. The first failed request stops
 * the loop, and the PlayerPrefs entries are removed only after every request has succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlayerPrefsToStoryProgressCommand : TypedBaseCommand<PlayerPrefsToStoryProgressCommand>
{
	Dictionary<string, string> 	dictEntriesToSave;
	
	public static PlayerPrefsToStoryProgressCommand CreateCommandIfNeeded(BaseCommand parent)
	{
		Dictionary<string,string> dictEntriesToSave = UserLogic.PlayerPrefsToTurnIntoStoryProgress;
		
		if ( dictEntriesToSave.Count <= 0 )
		{
			return null;
		}

		PlayerPrefsToStoryProgressCommand command = TypedBaseCommand<PlayerPrefsToStoryProgressCommand>.Create(parent);
		command.dictEntriesToSave = dictEntriesToSave;

		return command;
	}
	
	protected override IEnumerator RunInternal()
	{	
		Baseball.DAO.Results.UserResult userResult = ApplicationSession.Instance.activeUser.userResult;
		
		foreach( KeyValuePair<string, string> kv in dictEntriesToSave )
		{
			//we need to update it in memory as well
			if ( userResult.storyProgress.ContainsKey(kv.Key) )
			{
				userResult.storyProgress[kv.Key] = kv.Value;
			}
			else
			{
				userResult.storyProgress.Add(kv.Key, kv.Value);
			}
			
			UpdateStoryProgressRequest storyRequest = new UpdateStoryProgressRequest();
			storyRequest.args.key = kv.Key;
			storyRequest.args.value = kv.Value;
			
			//if this fails then just try again later... nbd...
			//and don't remove the prefs!
			ExecuteRequestCommand erc = ExecuteRequestCommand.Create(this, storyRequest, "Saving Story Progress");
			erc.shouldShowFailure = delegate(Request arg) { return false; };
			
		    yield return StartCoroutine(erc.RunAndWait());
		    erc.Destroy();

			// Entries before the failed one are already saved and updated in memory. Because the
			// prefs are kept, a later run sends all of them again.
			if ( erc.result != ExecuteRequestCommand.Result.Success )
				yield break;
		}
		
		//we only get here if the request(s) succeeded
		UserLogic.RemovePlayerPrefsInFavorOfStoryProgress(dictEntriesToSave);
	}
}
