/*
 * Spins its GameObject around the local z axis at speed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class RotateFX : MonoBehaviour {
  public float speed = 0;
  
  //---------------------------------------------------------------------------
  void Update () {
    transform.Rotate(0f, 0f, 1f * speed * Time.deltaTime);
  }
}
