using UnityEngine;

/// <summary>
/// Keeps track of game time.
/// </summary>
public class ElapsedTime : MonoBehaviour
{
    /// <summary>
    /// A copy of Time.time taken once per frame in Update, so it stays frozen between updates.
    /// </summary>
    public float time;

    void Update()
    {
        time = Time.time;
    }
}
