/*
 * Rebinds skinned meshes to a different skeleton by matching bones by name. The public overloads
 * build a name-to-Transform map of the target hierarchy, and the private Retarget swaps each bone
 * and the root bone for the target transform with the same name.
 */
using UnityEngine;
using System.Collections.Generic;

// Helper class to re-target a SkinnedMeshRenderer's skeleton to another skeleton.
public static class SkinnedMeshRendererHelper {
  public static void Retarget( SkinnedMeshRenderer renderer, Transform targetSkeleton ) {
    Retarget( renderer, GetTransformDictionary( targetSkeleton ) );
  }
  
  //-------------------------------------------------------------------------
  public static void Retarget( SkinnedMeshRenderer[] renderers, Transform targetSkeleton ) {
    // The array overload builds the map once and shares it across all renderers.
    Dictionary<string, Transform> dictionary = GetTransformDictionary( targetSkeleton );
    foreach( SkinnedMeshRenderer renderer in renderers )
    {
      Retarget( renderer, dictionary );
    }
  }
  
  //-------------------------------------------------------------------------
  private static Dictionary<string, Transform> GetTransformDictionary( Transform transform ) {
    Dictionary<string, Transform> dictionary = new Dictionary<string, Transform>();
    Transform[] transforms = transform.GetComponentsInChildren<Transform>();
    foreach( Transform t in transforms )
    {
      // The first transform with a given name wins; later duplicates are skipped with a warning.
      if( dictionary.ContainsKey( t.name ) )
      {
        Debug.LogWarning("Duplicate bone name: " + t.name);
        continue;
      }
      dictionary.Add( t.name, t );
    }
    return dictionary;
  }
  
  //-----------------------------------------------------------------------------
  private static void Retarget( SkinnedMeshRenderer r, Dictionary<string, Transform> targetBoneDictionary ) {
    // We need to create a new array of bones where some transforms will have been replaced.
    int numSourceBones = r.bones.Length;
    // The new array is assigned whole at the end, so the renderer receives the full new binding in
    // one step.
    Transform[] targetBones = new Transform[ numSourceBones ];
    
    for( int i = 0; i < numSourceBones; i++ ) {
      string boneName = r.bones[i].name;
      // The indexer throws KeyNotFoundException if the target lacks a bone name, before r.bones is
      // assigned.
      targetBones[i] = targetBoneDictionary[ boneName ];
    }
    
    r.bones = targetBones;
    r.rootBone = targetBoneDictionary[ r.rootBone.name ];
  }
}
