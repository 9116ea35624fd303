/*
 * SkillProc whose movement tween gets its start and end transforms at run time.
 */
using UnityEngine;

public class SkillProcDynamicMovement : SkillProc
{
    /// <summary>
    /// Each setter assigns one end of tweenTransform, so the order does not matter.
    /// </summary>
    public void SetStartAndEndPoint(Transform startPoint, Transform endPoint)
    {
        SetStartPoint(startPoint);
        SetEndPoint(endPoint);
    }

    public void SetStartPoint(Transform startPoint)
    {
        tweenTransform.from = startPoint;
    }

    public void SetEndPoint(Transform endPoint)
    {
        tweenTransform.to = endPoint;
    }
}
