/*
 * Holds facial-hair prefabs assigned in the inspector and maps each PlayerFacialHairType to one of
 * them for AvatarAppearance, which spawns the result.
 */
using UnityEngine;

public class AvatarFacialHairCatalog : MonoBehaviour {

    public GameObject fullBeard;
    public GameObject goatee;
    public GameObject mustache;
    public GameObject rapscallion;
    public GameObject stubble;
    
    /// <summary>
    /// Returns null when no prefab applies, and AvatarAppearance then adds no facial hair object.
    /// </summary>
    public GameObject GetPrefab(PlayerFacialHairType t) {
        switch (t) {
        case PlayerFacialHairType.FullBeard:
            return fullBeard;
        case PlayerFacialHairType.Goatee:
            return goatee;
        case PlayerFacialHairType.Mustache:
            return mustache;
        case PlayerFacialHairType.Rapscallion:
            return rapscallion;
        case PlayerFacialHairType.Stubble:
            return null;
        default:
            return null;
        }
    }
}
