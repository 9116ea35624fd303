/*
 * Plain mutable pair of int fields with no behaviour, the same shape as IntTuple.
 */
using UnityEngine;

public class Tuple
{
  public int value1;
  public int value2;
}
