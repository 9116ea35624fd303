/*
 * Tags an animation prefab and holds its playback length in seconds.
 */
using UnityEngine;

public class JumbotronAnimation : MonoBehaviour 
{
    public float duration; 
}
