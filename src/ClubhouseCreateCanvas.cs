/*
 * MonoBehaviour with empty Start and Update methods; it does nothing when run.
 */
using UnityEngine;

public class ClubhouseCreateCanvas : MonoBehaviour
{
    void Start ()
    {
    }
	
    void Update ()
    {
    }
}
