/*
 * Holds public Transform references for the batterRH spot, home plate, the three bases and the
 * nine fielder spots; it has no behaviour.
 */
using UnityEngine;


public class FieldPositions : MonoBehaviour 
{
    public Transform batterRH;
    public Transform homePlate;
    public Transform firstBase;
    public Transform secondBase;
    public Transform thirdBase;
    public Transform fielderP;
    public Transform fielderC;
    public Transform fielder1B;
    public Transform fielder2B;
    public Transform fielder3B;
    public Transform fielderSS;
    public Transform fielderLF;
    public Transform fielderCF;
    public Transform fielderRF;
}
