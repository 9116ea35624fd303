/*
 * Typed accessors over the active user's story progress, a string-to-string dictionary on
 * ApplicationSession. Getters parse the stored strings and return a default, false or -1 when the
 * key is missing or unparsable. Setters store the value's ToString text and immediately send that
 * key to the server through RequestHandler; SetMultipleValues sends one batch request instead.
 * Other members dereference the active user without null checks, so StoryProgressAvailable is the
 * guard.
 */
using UnityEngine;

using System.Collections.Generic;

public class StoryProgressHelper
{

  /// <summary>
  /// Gets the string value out of StoryProgress.
  /// If you know it's present on every user, you can set a non-null defaultValue and avoid a null return, otherwise rely on
  /// the null detection if you want to trap that condition.
  /// </summary>
  /// <returns>The string for id.</returns>
  /// <param name="id">Identifier.</param>
  public static string GetString(string id, string defaultValue = null)
  {
    string newStringValue = null;
    if ( StoryProgress.TryGetValue( id, out newStringValue ) ) {
      return newStringValue;
    }

    return defaultValue;
  }

  /// <summary>
  /// A missing key and a value that long.TryParse rejects (for example "True" or "1.5") both yield
  /// defaultValue.
  /// </summary>
  public static long GetLong(string id, long defaultValue = 0)
  {
    if ( !StoryProgress.ContainsKey( id ) ) {
      return defaultValue;
    }

    long result;
    string stringValue = StoryProgress[id];
    if( long.TryParse( stringValue, out result ) ) {
      return result;
    }
    
    return defaultValue;
  }

  public static int GetInt(string id, int defaultValue = 0)
  {
    if ( !StoryProgress.ContainsKey( id ) ) {
      return defaultValue;
    }

    int result;
    string stringValue = StoryProgress[id];
    if( int.TryParse( stringValue, out result ) ) {      
      return result;
    }
    
    return defaultValue;
  }

  public static bool GetBool(string id)
  {
    if ( !StoryProgress.ContainsKey( id ) ) {
      return false;
    }

    bool result;
    string stringValue = StoryProgress[id];
    if( bool.TryParse( stringValue, out result ) ) {      
      return result;
    }
    
    return false;
  }

  public static bool HasKey(string id)
  {
    return StoryProgress.ContainsKey(id);
  }

  /// <summary>
  /// Returns -1 when the key is absent, but a present and unparsable value reads as 0 through
  /// GetInt's default.
  /// </summary>
  public static int CurrentProgressStep(string id)
  {
    if (HasKey(id))
      return GetInt(id);
    return -1;
  }

  public static bool MatchesStoryProgressValue(string id, int value)
  {
    if (!HasKey (id))
      return false;
    return value == GetInt (id);
  }

  public static bool HasReachedStoryProgressStep(string id, int stepNumber)
  {
    if (!HasKey(id))
      return false;
    // A missing key gives false, but an unparsable value reads as 0, so a stepNumber of 0 or less
    // counts as reached.
    return GetInt(id) >= stepNumber;
  }

  public static bool HasReachedStoryProgressStep(string id, long stepNumber)
  {
    if (!HasKey(id))
      return false;
    return GetLong(id) >= stepNumber;
  }

  /// <summary>
  /// Steps only move forward: stored 3 with marking 2 or 3 logs an error and writes nothing, while
  /// marking 4 stores and sends 4.
  /// </summary>
  public static void MarkReachedStoryProgressStep(string id, int stepNumber)
  {
    if (HasReachedStoryProgressStep (id, stepNumber)) {
      Debug.LogError (string.Format ("StoryProgress {0}, already passed stepNumber {1}", id, stepNumber));
      return;
    }

    SetInt (id, stepNumber);
  }

  public static void DeleteKey(string id)
  {
    StoryProgress.Remove (id);
  }

  //Public setter methods.
  public static void SetLong(string id, long value)
  {
    // Values are stored as ToString text so the getters' TryParse calls can read them back; bools
    // become "True" or "False".
    if (StoryProgress.ContainsKey(id))
      StoryProgress[id] = value.ToString();
    else
      StoryProgress.Add(id, value.ToString());
    RecordStoryProgress(id);
  }

  public static void SetInt(string id, int value)
  {
    if (StoryProgress.ContainsKey(id))
      StoryProgress[id] = value.ToString();
    else
      StoryProgress.Add(id, value.ToString());
    RecordStoryProgress(id);
  }

  public static void SetBool(string id, bool value)
  {
    if (StoryProgress.ContainsKey(id))
      StoryProgress[id] = value.ToString();
    else
      StoryProgress.Add(id, value.ToString());
    RecordStoryProgress(id);
  }

  public static void SetString(string id, string value)
  {
    if (StoryProgress.ContainsKey(id))
      StoryProgress[id] = value;
    else
      StoryProgress.Add(id, value);
    RecordStoryProgress(id);
  }

  //Sometimes we want to be able to pass up multiple values at once.
  //Instead of an API call for each one, we can update them all using one call.
  public static void SetMultipleValues(Dictionary<string, string> values)
  {
    // Local values are updated first; the whole dictionary goes up in a single request, and
    // RecordStoryProgress is not called.
    foreach (KeyValuePair<string, string> pair in values)
    {
      if (StoryProgress.ContainsKey(pair.Key))
        StoryProgress[pair.Key] = pair.Value;
      else
        StoryProgress.Add(pair.Key, pair.Value);
    }

    UpdateStoryProgressValuesRequest request = new UpdateStoryProgressValuesRequest();
    request.args.values = values;

    RequestHandler.instance.ExecuteRequest(request);
  }

  static void RecordStoryProgress(string key)
  {
    UpdateStoryProgressRequest request = new UpdateStoryProgressRequest();
    request.args.key = key;
    // Reads back the string just stored, so it must run after the dictionary write.
    request.args.value = StoryProgress[key];
    RequestHandler.instance.ExecuteRequest (request);
  }

  public static bool StoryProgressAvailable
  {
    get 
    {
      // The short-circuit order matters: each check guards the dereference in the next.
      return ApplicationSession.Instance.activeUser != null && ApplicationSession.Instance.activeUser.userResult != null && StoryProgress != null;
    }
  }

  static Dictionary<string, string> StoryProgress
  {
    get { return ApplicationSession.Instance.activeUser.userResult.storyProgress; }
  }

}
