/*
 * Wraps a Unity AssetBundle whose assets are stored under generated names, together with a JSON
 * text asset named Manifest that maps resource paths to those names. Manifest.Create builds the
 * mapping and EncodeJson writes it out; the outer Create loads that text asset from the bundle and
 * decodes it. Each Load variant translates a path through FindName and returns null, or default,
 * when the path is not in the manifest.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceAssetBundle {
  public const string kManifestName = "Manifest";

  public class Manifest {
    Dictionary<string,string> pathToNameDictionary = new Dictionary<string,string>();

    public static Manifest Create( List<string> paths ) {
      Manifest m = new Manifest();

      int pathCount = paths.Count;

      // An empty list yields an empty manifest, and this guard also keeps Log10 from seeing zero.
      if( pathCount > 0 ) {
        // Names are zero-padded to the digit count of the path count; e.g. 150 paths gives Log10
        // 2.17, floor 2, plus 1 = 3 digits, so the names run from Asset000 to Asset149.
        int numDigits = Mathf.FloorToInt( Mathf.Log10(pathCount) ) + 1;
        string formatString = "D" + numDigits;
      
        for ( int i=0; i < paths.Count; ++i ) {
          // A duplicate is only logged here; the Add below then throws ArgumentException because
          // the key already exists.
          if( m.pathToNameDictionary.ContainsKey(paths[i]) ) {
            Debug.Log("Dupe path: " + paths[i]);
          }
          m.pathToNameDictionary.Add( paths[i], "Asset" + i.ToString(formatString) );
        }      
      }
      return m;
    }

    //-------------------------------------------------------------------------
    private class JsonRep {
      /// <summary>
      /// Each inner array is a two-element path and name pair.
      /// </summary>
      public string[][] data;
    }


    //-------------------------------------------------------------------------
    public static Manifest DecodeJson( string json ) {
      JsonRep rep = Prime31.Json.decode<JsonRep>(json);
      // Returns null for undecodable JSON, a missing data field, or any entry that is not exactly
      // two strings; a repeated path makes Add throw.
      if ( rep == null || rep.data == null ) return null;
    
      Manifest m = new Manifest();
      for ( int i=0; i < rep.data.Length; ++i ) {
        string[] asset = rep.data[i];
        if( asset.Length != 2 ) return null;
        m.pathToNameDictionary.Add( asset[0], asset[1] );
      }

      return m;
    }
    

    //-------------------------------------------------------------------------
    public string EncodeJson() {
      JsonRep rep = new JsonRep();
      // The array is sized up front from the dictionary count and filled in enumeration order.
      rep.data = new string[pathToNameDictionary.Count][];

      int index = 0;
      foreach( KeyValuePair<string,string> p in pathToNameDictionary ) {
        rep.data[index++] = new string[2] { p.Key, p.Value };
      }
      return Prime31.Json.encode( rep );
    }
    
    //-------------------------------------------------------------------------
    public string FindName( string path ) {
      string name = null;
      pathToNameDictionary.TryGetValue( path, out name ); // returns null if not found
      return name;
    }
  }
  
  AssetBundle assetBundle;
  Manifest manifest;
 
  
  //---------------------------------------------------------------------------
  ResourceAssetBundle( AssetBundle assetBundle, Manifest manifest ) {
    this.assetBundle = assetBundle;
    this.manifest = manifest;
  }

  //---------------------------------------------------------------------------
  public static ResourceAssetBundle Create( AssetBundle assetBundle ) {
    // Create logs an error and returns null, rather than throwing, when the manifest asset is
    // missing or fails to decode.
    TextAsset manifestAsset = assetBundle.Load( kManifestName, typeof(TextAsset) ) as TextAsset;
    if ( manifestAsset == null ) {
      Debug.LogError( "Unable to load manifest asset." );
      return null;
    }
    Manifest manifest = Manifest.DecodeJson( manifestAsset.text );
    if ( manifest == null ) {
      Debug.LogError( "Unable to decode manifest." );
      return null;
    }


    ResourceAssetBundle b = new ResourceAssetBundle( assetBundle, manifest );
    return b;
  }


  //---------------------------------------------------------------------------
  public Object Load( string path ) {      
    string name = manifest.FindName( path );
    // Returning null for unknown paths lets ResourceLoader move on to the next bundle.
    if( name == null ) return null;
      
    return assetBundle.Load( name );
  }

  //---------------------------------------------------------------------------
  public Object Load( string path, System.Type type ) {
    string name = manifest.FindName( path );
    if( name == null ) return null;
      
    return assetBundle.Load(name, type);
  }

  //---------------------------------------------------------------------------
  public T Load<T>( string path ) where T : Object {
    string name = manifest.FindName( path );
    if( name == null ) return default(T);

    return assetBundle.Load(name, typeof(T)) as T;
  }

  //---------------------------------------------------------------------------
  public AssetBundleRequest LoadAsync( string path, System.Type type ) {
    string name = manifest.FindName( path );
    if( name == null ) return null;

    return assetBundle.LoadAsync(name, type);
  }

  //---------------------------------------------------------------------------
  public void Unload( bool unloadAllLoadedObjects ) {
    // Passes straight to AssetBundle.Unload; true also destroys objects already loaded from this
    // bundle.
    assetBundle.Unload( unloadAllLoadedObjects );
  }
}
