/*
 * Plain mutable pair of ints with public fields and no behaviour.
 */
using UnityEngine;

public class IntTuple
{
  public int value1;
  public int value2;
}
