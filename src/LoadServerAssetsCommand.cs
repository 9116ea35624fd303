/*
 * Downloads a queue of URLs with Unity's WWW and hands each response to a per-task callback, which
 * converts it (text, XML, binary XML, texture or asset bundle) and decides whether it is valid.
 * Callers add tasks before running. RunInternal moves tasks from pendingTasks to activeTasks up to
 * maxSimultaneousRequests and waits for one to finish. It then counts that task's weight as done,
 * puts the task back at the head of the queue, shows an error dialog or drops it. Later attempts
 * at the same task bypass caches in growing steps, and result ends as Success only if no task was
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib;
using UnityEngine;
using TORRIFEN.Extensions;

public class LoadServerAssetsCommand : TypedBaseCommand<LoadServerAssetsCommand>
{
  /// <summary>
  /// Describes one download, whose callback receives the finished WWW and returns whether its
  /// content was accepted. weight sets its share of progress, and a nonzero assetBundleVersion
  /// routes it through the bundle cache.
  /// </summary>
  public class Task
  {
    public class Result
    {
      public Result(bool isValid, string message = null)
      {
        this.isValid = isValid;
        this.message = message ?? string.Empty;
      }

      public bool isValid;
      public string message;
    }

    public Task(string url, Func<WWW, Result> callback)
    {
      this.url = url;
      this.callback = callback;
    }

    public string url;
    public float weight = 1.0f;
    public Func<WWW, Result> callback;
    public bool allowCancel;
    public string attemptText;
    public string completionText;
    /// <summary>
    /// When true and the callback succeeds, the WWW is not disposed, so whatever the callback kept
    /// from it stays usable.
    /// </summary>
    public bool transferOwnership;
    public int assetBundleVersion;
    public uint assetBundleCrc;
  }

  /// <summary>
  /// Holds per-run state for a Task: numAttempts counts started requests, and beginTime marks the
  /// start of the first one.
  /// </summary>
  private class InternalTask
  {
    public InternalTask(Task task)
    {
      this.task = task;
    }
    
    public Task task;
    public int numAttempts;
    public float beginTime;
    public WWW www;
  }

  public enum TextureMode
  {
    Readable,
    Nonreadable
  }

  public enum Result
  {
    None,
    Success,
    Failed
  }

  /// <summary>
  /// Defaults to one request at a time, and RunInternal refills activeTasks up to this limit at the
  /// top of each loop.
  /// </summary>
  public int maxSimultaneousRequests = 1;
  /// <summary>
  /// When true, HandleLoadedTask starts the next pending request before running the callback, so
  /// the next download is already running while the previous response is parsed.
  /// </summary>
  public bool allowInterleaving = true;
  public bool allowErrorDialog = true;
  public Result result;

  public event Action<string, int> OnAttempt = (text, attempt) => { };
  public event Action<string> OnTaskComplete = (text) => { };
  public event Action<float> OnProgress = (progress) => { };
  public event Action<float, float> OnAbsoluteProgress = (completed, total) => { };

  private List<InternalTask> pendingTasks = new List<InternalTask>();
  private List<InternalTask> activeTasks = new List<InternalTask>();
  private const float maxAutoRetryTime = 3f;
  private const float maxAutoRetryAttempts = 5f;
  private float totalWeight = 0;
  private float completedWeight = 0;
  /// <summary>
  /// Shared because it is reused by every pass of the polling branch in RunInternal.
  /// </summary>
  private static readonly WaitForSeconds pollingInterval = new WaitForSeconds(0.05f);
  /// <summary>
  /// Static, so one random value is drawn per process and reused by every instance.
  /// </summary>
  private static int? sessionToken = null;
  /// <summary>
  /// Records hosts that answered 405. It is static, so later commands also treat those hosts
  /// differently in CreateWWW.
  /// </summary>
  private static HashSet<string> hostsWithoutPost = new HashSet<string>();


  /// <summary>
  /// Counts queued and in-flight tasks only, leaving out finished or dropped ones.
  /// </summary>
  public int numTasks
  {
    get { return pendingTasks.Count + activeTasks.Count; }
  }

  // Returns the task added
  public Task AddTask(Task t)
  {
    pendingTasks.Add(new InternalTask(t));
    return t;
  }

  public void Add(String url, Func<WWW, Task.Result> callback)
  {
    AddTask(new Task(url, callback));
  }
  
  /// <summary>
  /// Returns the Task so the caller can set weight, texts or ownership before the command runs.
  /// </summary>
  public Task AddParsedText<T>(String url, Func<string, T> parse, Action<T> callback)
  {
    return AddTask(new Task(url, (www)=>{ return HandleParsedText<T>(www, parse, callback); }));
  }

  public void AddParsedXml<T>(String url, Action<T> callback)
  {
    AddTask(new Task(url, (www)=>{ return HandleXml<T>(www, callback); }));
  }

  public void AddParsedBinaryXml<T>(String url, Action<T> callback)
  {
    AddTask(new Task(url, (www)=>{ return HandleBinaryXml<T>(www, callback); }));
  }

  public void AddTexture(String url, Action<Texture2D> callback, TextureMode textureMode = TextureMode.Nonreadable)
  {
    AddTask(CreateTextureTask(url, callback, textureMode));
  }

  public void AddTexture(String url, Action<Texture2D> callback, bool allowCancel, TextureMode textureMode = TextureMode.Nonreadable)
  {
    var t = CreateTextureTask(url, callback, textureMode);
    t.allowCancel = allowCancel;
    AddTask(t);
  }

  private Task CreateTextureTask(String url, Action<Texture2D> callback, TextureMode textureMode = TextureMode.Nonreadable)
  {
    return new Task(url, (www)=>{ return HandleTexture(www, callback, textureMode); });
  }
  
  public void AddAssetBundle(String url, Action<AssetBundle> callback)
  {
    AddTask(new Task(url, (www)=>{ return HandleAssetBundle(www, callback); }));
  }

  public Task AddCachedAssetBundle(String url, int version, uint crc, Action<AssetBundle> callback)
  {
    return AddCachedAssetBundleTask(url, version, crc, (www)=>{ return HandleAssetBundle(www, callback); });
  }

  public Task AddResourceAssetBundle(String url, int version, uint crc, Action<ResourceAssetBundle> callback)
  {
    return AddCachedAssetBundleTask(url, version, crc, (www)=>{ return HandleResourceAssetBundle(www, callback); });
  }

  private Task AddCachedAssetBundleTask(String url, int version, uint crc, Func<WWW, Task.Result> callback)
  {
    var t = new Task(url, callback);
    t.assetBundleVersion = version;
    t.assetBundleCrc = crc;
    return AddTask(t);
  }

  /// <summary>
  /// A null parse result counts as failure and skips the callback. For a value type T the result is
  /// never null, so the task only fails if parse throws.
  /// </summary>
  public static Task.Result HandleParsedText<T>(WWW www, Func<string, T> parse, Action<T> callback)
  {
    var item = parse(www.text);

    if(item == null)
    {
      return new Task.Result(false, "Unable to parse data.");
    }

    callback(item);

    return new Task.Result(true);
  }

  public static Task.Result HandleXml<T>(WWW www, Action<T> callback)
  {
    T item;
    try
    {
      item = XmlHelper.ParseXml<T>(www.text);
    }
    catch(XmlParseException e)
    {
      DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Info);
      Task.Result result = new Task.Result(false, e.Message);
      return result;
    }

    callback(item);
    return new Task.Result(true);
  }

  /// <summary>
  /// Only the four caught exception types become a failed Result carrying the exception message,
  /// and any other exception escapes to the caller.
  /// </summary>
  public static Task.Result HandleBinaryXml<T>(WWW www, Action<T> callback)
  {
    T item;
    try
    {
      using(var memoryStream = new MemoryStream(www.bytes))
      {
        using(var binaryXmlReader = BinaryXmlReader.Create(memoryStream))
        {
          item = XmlHelper.ParseXml<T>(binaryXmlReader);
        }
      }
    }
    catch(ICSharpCode.SharpZipLib.SharpZipBaseException e)
    {
      DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Info);
      var result = new Task.Result(false, e.Message);
      return result;
    }
    catch(IndexOutOfRangeException e)
    {
      DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Info);
      var result = new Task.Result(false, e.Message);
      return result;
    }
    catch(EndOfStreamException e)
    {
      DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Info);
      var result = new Task.Result(false, e.Message);
      return result;
    }
    catch(XmlParseException e)
    {
      DebugUtils.LogHandledException(e, DebugUtils.LogLevel.Info);
      var result = new Task.Result(false, e.Message);
      return result;
    }

    callback(item);
    return new Task.Result(true);
  }


  public static Task.Result HandleTexture(WWW www, Action<Texture2D> callback, TextureMode textureMode = TextureMode.Nonreadable)
  {
    // Nonreadable asks WWW for a texture without a CPU-side copy, while Readable keeps pixel data
    // accessible.
    Texture2D texture = textureMode == TextureMode.Nonreadable ? www.textureNonReadable : www.texture;
    if(texture != null)
    {
      callback(texture);
      return new Task.Result(true);
    }

    return new Task.Result(false, StringTable.GetExpandedString("LoadServerAssetsCommand.error.texture"));
  }

  public static Task.Result HandleAssetBundle(WWW www, Action<AssetBundle> callback)
  {
    AssetBundle assetBundle = www.assetBundle;

    if(assetBundle != null)
    {
      callback(assetBundle);
      return new Task.Result(true);
    }

    return new Task.Result(false, StringTable.GetExpandedString("LoadServerAssetsCommand.error.assetBundle"));
  }

  public static Task.Result HandleResourceAssetBundle(WWW www, Action<ResourceAssetBundle> callback)
  {
    AssetBundle assetBundle = www.assetBundle;

    if(assetBundle != null)
    {
      var resourceAssetBundle = ResourceAssetBundle.Create(assetBundle);

      if(resourceAssetBundle != null)
      {
        callback(resourceAssetBundle);
        return new Task.Result(true);
      }

      // When ResourceAssetBundle.Create returns null, the bundle is unloaded together with any
      // objects loaded from it before the failure is reported.
      assetBundle.Unload(true);
    }

    return new Task.Result(false, StringTable.GetExpandedString("LoadServerAssetsCommand.error.resourceAssetBundle"));
  }

  /// <summary>
  /// Returns the first active task, in list order, that has finished or errored, and sets index to
  /// -1 when none has.
  /// </summary>
  private bool FindLoadedTask(out int index)
  {
    for(int i = 0; i < activeTasks.Count; ++i)
    {
      if(activeTasks[i].www.isDone || activeTasks[i].www.error != null)
      {
        index = i;
        return true;
      }
    }
    index = -1;
    return false;
  }

  protected override IEnumerator RunInternal()
  {
    // totalWeight is taken once from pendingTasks here, so tasks added after the run starts are
    // not counted in the denominator.
    UpdateTotalWeight();
    bool anyTaskDropped = false;

    while(activeTasks.Count + pendingTasks.Count > 0)
    {
      while(activeTasks.Count < maxSimultaneousRequests && pendingTasks.Count > 0)
      {
        StartPendingTask();
      }

      int loadedTaskIndex;

      // A lone request that is not a .unity3d bundle is awaited directly. Otherwise the loop polls
      // every 0.05 s, reporting progress each time, until any active request finishes.
      if(activeTasks.Count == 1 && !IsAssetBundleUrl(activeTasks[0].task.url))
      {
        yield return activeTasks[0].www;
        loadedTaskIndex = 0;
      }
      else
      {
        while(!FindLoadedTask(out loadedTaskIndex))
        {
          NotifyProgress();
          yield return pollingInterval;
        }
      }

      var loadedTask = activeTasks[loadedTaskIndex];
      activeTasks.RemoveAt(loadedTaskIndex);

      // HandleLoadedTask may already have started the next pending task by the time the callback
      // runs.
      var result = HandleLoadedTask(loadedTask);

      bool forceRetry = false;
      // When the transfer succeeded but the content was rejected, TORRIFENUtilities is asked to
      // remove the cached response for this url before any retry.
      if(loadedTask.www.error == null && !result.isValid)
      {
        TORRIFENUtilities.RemoveCachedUrlResponse(loadedTask.www.url);
      }
      
      // A 405 status records the host and forces a retry regardless of time or attempt count. From
      // the third attempt on, CreateWWW sends such hosts a request without body or headers.
      if(loadedTask.www.GetHttpStatusCode() == 405)
      {
        hostsWithoutPost.Add(GetHost(loadedTask.task.url));
        forceRetry = true;
      }
      
      // The WWW is disposed unless the task succeeded and transferOwnership is set.
      if(!result.isValid || !loadedTask.task.transferOwnership)
      {
        loadedTask.www.Dispose();
        loadedTask.www = null;
      }

      if(result.isValid)
      {
        if(loadedTask.task.completionText != null)
        {
          OnTaskComplete(loadedTask.task.completionText);
        }

        completedWeight += loadedTask.task.weight;
        NotifyProgress();
      }
      else if(forceRetry || ((Time.realtimeSinceStartup - loadedTask.beginTime < maxAutoRetryTime) && loadedTask.numAttempts <= maxAutoRetryAttempts))
      {
        pendingTasks.Insert(0, loadedTask);
      }
      else if(allowErrorDialog)
      {
        // ShowErrorDialog puts the task back at the head when it is retried. If anything else is
        // at the head afterwards, the task was not retried and counts as dropped.
        yield return StartCoroutine(ShowErrorDialog(loadedTask, result));
        if(pendingTasks.Count == 0 || pendingTasks[0] != loadedTask)
        {
          anyTaskDropped = true;
        }
      }
      else
      {
        anyTaskDropped = true;
      }
    }

    // Failed when at least one task was dropped, although every other task was still processed
    // before this point.
    this.result = anyTaskDropped ? Result.Failed : Result.Success;
  }

  private void UpdateTotalWeight()
  {
    totalWeight = 0;

    foreach(var item in pendingTasks)
    {
      totalWeight += item.task.weight;
    }
  }

  /// <summary>
  /// Adds each in-flight request's fraction done times its weight. For example, a task of weight 2
  /// at progress 0.25 adds 0.5.
  /// </summary>
  private float GetActiveTaskWeight()
  {
    float weight = 0.0f;

    foreach(var item in activeTasks)
    {
      if(item.www != null)
      {
        weight += item.www.progress * item.task.weight;
      }
    }

    return weight;
  }

  private float GetProgress()
  {
    // Example: with a total of 4, completed 1 and one active task of weight 2 at 0.25, progress is
    // (1 + 0.5) / 4 = 0.375.
    return (completedWeight + GetActiveTaskWeight()) / totalWeight;
  }

  private void NotifyProgress()
  {
    // Skips both events when no weight was queued, which avoids dividing by zero.
    if(totalWeight > 0)
    {
      OnProgress(GetProgress());
      OnAbsoluteProgress(completedWeight + GetActiveTaskWeight(), totalWeight);
    }
  }

  /// <summary>
  /// True when the last path segment ends in .unity3d, and the query string is not part of
  /// Segments.
  /// </summary>
  private bool IsAssetBundleUrl(string url)
  {
    var uri = new Uri(url);
    return uri.Segments[uri.Segments.Length - 1].EndsWith(".unity3d");
  }

#region Task Loading

  /// <summary>
  /// Checks run in order: transport error, incomplete response, then invalid content. Only a
  /// response passing all three reaches the task callback.
  /// </summary>
  private Task.Result HandleLoadedTask(InternalTask t)
  {
    if(t.www.error != null)
    {
      return new Task.Result(false, t.www.error);
    }
    if(t.www.IsCompleteResponse() == false)
    {
      return new Task.Result(false, StringTable.GetExpandedString("LoadServerAssetsCommand.error.response.incomplete"));
    }
    if(t.www.IsContentValid() == false)
    {
      return new Task.Result(false, StringTable.GetExpandedString("LoadServerAssetsCommand.error.response.invalid"));
    }
    
    if(allowInterleaving && pendingTasks.Count > 0)
    {
      StartPendingTask();
    }

    return t.task.callback(t.www);
  }

  private IEnumerator ShowErrorDialog(InternalTask task, Task.Result result)
  {
    // With no network, runs ConnectionLostCommand and then re-queues the task at the head, without
    // offering Close.
    if(Application.internetReachability == NetworkReachability.NotReachable)
    {
      var clc = TypedBaseCommand<ConnectionLostCommand>.Create(this); 
      
      yield return StartCoroutine(clc.RunAndWait());

      clc.Destroy();

      pendingTasks.Insert(0, task);
    }
    else
    {
      // Retry is always offered, and Close only for tasks with allowCancel.
      List<ErrorDialogAction> validActions = new List<ErrorDialogAction>();
      validActions.Add(ErrorDialogAction.Retry);
      if(task.task.allowCancel)
      {
        validActions.Add(ErrorDialogAction.Close);
      }
      
      var stringContext = new Dictionary<string, string>();
      stringContext.Add("errorMessage", result.message);
      stringContext.Add("numAttempts", task.numAttempts.ToString());
      stringContext.Add("url", task.task.url);
      stringContext.Add("urlBasename", GetUrlBasename(task.task.url));
      
      // The context values fill placeholders in the configured asset error dialog text.
      ErrorDialogConfig.Dialog config = ErrorDialogLogic.ExpandDialogConfig(ErrorDialogConfig.Instance.assetErrorDialog, stringContext, validActions);
      ErrorDialogCommand edc = ErrorDialogCommand.Create(this, config);
      
      yield return StartCoroutine(edc.RunAndWait());

      edc.Destroy();

      // Only Retry re-queues the task. Close and any other result leave it out of pendingTasks,
      // which RunInternal treats as dropped.
      switch(edc.result)
      {
      case ErrorDialogAction.Close:
        yield break;
      case ErrorDialogAction.Retry:
        break;
      default:
        yield break;
      }
      
      pendingTasks.Insert(0, task);
    }
  }
#endregion

  private string GetUrlBasename(string url)
  {
    var uri = new Uri(url);
    return uri.Segments[uri.Segments.Length - 1];
  }

  private string GetHost(string url)
  {
    var uri = new Uri(url);
    return uri.Host;
  }

  private void StartPendingTask()
  {
    // Always takes the head of the queue, so tasks put back at index 0 are retried before untried
    // ones.
    var task = pendingTasks[0];
    pendingTasks.RemoveAt(0);

    // beginTime is set only before the first attempt, so the auto-retry time window covers all
    // attempts of a task.
    if(task.numAttempts == 0)
    {
      task.beginTime = Time.realtimeSinceStartup;
    }

    if(task.task.attemptText != null)
    {
      OnAttempt(task.task.attemptText, task.numAttempts);
    }

    // numAttempts is passed before the increment, so the first request sees 0.
    if(task.task.assetBundleVersion != 0)
    {
      task.www = CreateAssetBundleWWW(task.task.url, task.numAttempts, task.task.assetBundleVersion, task.task.assetBundleCrc);
    }
    else
    {
      task.www = CreateWWW(task.task.url, task.numAttempts);
    }

    task.numAttempts++;
    activeTasks.Add(task);
  }

  /// <summary>
  /// Creates an AssetBundle WWW object.  If numAttempts is greater than 0, the url's query string will be manipulated
  /// to bypass the cache on every retry.
  /// </summary>
  private WWW CreateAssetBundleWWW(string url, int numAttempts, int version, uint crc)
  {
    // Only retries change the URL, so the first attempt can be served from the bundle cache.
    string modUrl = numAttempts == 0 ? url : MediaProvider.AddNoCacheQueryParam(url);
    return WWW.LoadFromCacheOrDownload(modUrl, version, crc);
  }

  /// <summary>
  /// On the first two attempts, this delegates to WWWFactory.instance.Create() to create the WWW object for any url.
  /// 
  /// On the third attempt, send the request with a "max-age=0" Cache-Control header.
  /// 
  /// On the fourth attempt, send it with a "no-cache" Cache-Control header.
  /// 
  /// From the fifth attempt on, also add an arbitrary query parameter.
  /// 
  /// Hosts that rejected the request with 405 get a plain request with a no-cache query parameter instead.
  /// </summary>
  private WWW CreateWWW(string url, int numAttempts)
  {
    // The first two attempts don't change.
    if(numAttempts < 2)
    {
      return WWWFactory.instance.Create(url);
    }

    // Certain content management systems (Brightcove) only accept GET.
    // They will fail with Error Code 405.  We remember those hosts and use GET for those hosts.
    if(hostsWithoutPost.Contains(GetHost(url)))
    {
      // For a 405 host, the third attempt (numAttempts 2) passes the session token to
      // AddNoCacheQueryParam, and later attempts call it without one.
      string modUrl = numAttempts == 2 ? MediaProvider.AddNoCacheQueryParam(url, GetSessionToken()) : MediaProvider.AddNoCacheQueryParam(url);
      return WWWFactory.instance.Create(modUrl);
    }

    // From the fifth attempt on, always add an arbitrary query string
    var url2 = numAttempts >= 4 ? MediaProvider.AddNoCacheQueryParam(url) : url;
    
    // Placeholder request body
    byte[] etag = System.Text.Encoding.ASCII.GetBytes("ignore");
    
    // Calculate appropriate cache control
    var headers = new Dictionary<string, string>();
    // Example: numAttempts 2 sends max-age=0 on the unchanged url, 3 sends no-cache, and 4 or more
    // send no-cache on a url with an added query parameter.
    if(numAttempts == 2)
    {
      headers.Add("Cache-Control", "max-age=0");
    }
    else
    {
      headers.Add("Cache-Control", "no-cache");
    }
    return WWWFactory.instance.Create(url2, etag, headers);
  }

  private int GetSessionToken()
  {
    if(!sessionToken.HasValue)
    {
      // Drawn on the first call only and returned unchanged by every later call.
      sessionToken = UnityEngine.Random.Range(0, 1073741823);
    }
    return sessionToken.Value;
  }
}
