/*
 * Static registry of ResourceAssetBundles layered over Unity's Resources folder. Every load
 * searches the registered bundles from the most recently added to the oldest and returns the first
 * non-null hit, falling back to Resources. A later bundle therefore overrides an earlier one, and
 * both override built-in resources. LoadAsync wraps either kind of request in IRequestAdapter so
 * callers read asyncOperation and asset the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ResourceLoader {
  /// <summary>
  /// Common view over different request types; asyncOperation can be null.
  /// </summary>
  public interface IRequestAdapter {
    AsyncOperation asyncOperation { get; }
    Object asset { get; }
  }

  //========
  class ResourceRequestAdapter : IRequestAdapter {
    ResourceRequest request;

    public ResourceRequestAdapter( ResourceRequest r ) {
      request = r;
    }

    public AsyncOperation asyncOperation { get { return request; } }
    public Object asset { get { return request.asset; } }
  }
  class AssetBundleRequestAdapter : IRequestAdapter {
    AssetBundleRequest request;

    public AssetBundleRequestAdapter( AssetBundleRequest r ) {
      request = r;
    }

    public AsyncOperation asyncOperation { get { return request; } }
    public Object asset { get { return request.asset; } }
  }

  /// <summary>
  /// Wraps an asset that is already loaded; asyncOperation is null, so callers must check it before
  /// waiting on it.
  /// </summary>
  class EditorRequestAdapter : IRequestAdapter {
    Object _asset;

    public EditorRequestAdapter( Object asset ) {
      _asset = asset;
    }

    public AsyncOperation asyncOperation { get { return null; } }
    public Object asset { get { return _asset; } }
  }
  
  /// <summary>
  /// The tail of the list is searched first.
  /// </summary>
  static List<ResourceAssetBundle> resourceAssetBundleList =
    new List<ResourceAssetBundle>();


  //---------------------------------------------------------------------------
  public static void Add ( ResourceAssetBundle b ) {
    resourceAssetBundleList.Add( b );
  }

  //---------------------------------------------------------------------------
  public static void Remove( ResourceAssetBundle b ) {
    resourceAssetBundleList.Remove( b );
  }

  //---------------------------------------------------------------------------
  public static void UnloadResourceAssetBundles ( bool unloadAllLoadedObjects ) {
    // Unloads every bundle, then forgets them all, so later loads go straight to Resources.
    foreach( ResourceAssetBundle b in resourceAssetBundleList )
      b.Unload( unloadAllLoadedObjects );

    resourceAssetBundleList.Clear();
  }

  //---------------------------------------------------------------------------
  public static Object Load( string path ) {
    Object result = null;
    // The reverse index loop gives newest-first priority.
    for( int i=resourceAssetBundleList.Count-1; i >= 0; --i ) {
      result = resourceAssetBundleList[i].Load( path );
      if( result != null ) return result;
    }
    return Resources.Load(path);
  }
  //---------------------------------------------------------------------------
  public static Object Load( string path, System.Type type ) {
    Object result = null;
    for( int i=resourceAssetBundleList.Count-1; i >= 0; --i ) {
      result = resourceAssetBundleList[i].Load( path, type );
      if( result != null ) return result;
    }
    return Resources.Load(path,type);
  }
  
  //---------------------------------------------------------------------------
  public static T Load<T>( string path ) where T : Object {
    T result = null;
    for( int i=resourceAssetBundleList.Count-1; i >= 0; --i ) {
      result = resourceAssetBundleList[i].Load<T>( path );
      if( result != null ) return result;
    }
    return Resources.Load<T>(path);
  }

  //---------------------------------------------------------------------------
  public static IRequestAdapter LoadAsync( string path, System.Type type ) {
    AssetBundleRequest request2 = null;
    for( int i=resourceAssetBundleList.Count-1; i >= 0; --i ) {
      request2 = resourceAssetBundleList[i].LoadAsync( path, type );
      // A non-null request only means the path is in that bundle's manifest; no other bundle is
      // tried even if the asset loads as null.
      if( request2 != null ) {        
        return new AssetBundleRequestAdapter( request2 );
      }
    }

    // Resources is the final fallback.
    ResourceRequest request3 = Resources.LoadAsync(path,type);
    if( request3 != null ) {
      return new ResourceRequestAdapter( request3 );
    }
    return null;
  }
}
