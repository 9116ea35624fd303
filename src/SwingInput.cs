/*
 * Classifies one swing as soon as it is constructed. The vertical aim-to-pitch offset gives the
 * contact position, and the contact time gives both a three-way timing and a two-way timing. The
 * getters can mirror either timing by swapping Early and Late.
 */
using UnityEngine;

public class SwingInput
{
    public enum ContactPosition {
        Normal,
        Below,
        Above,
    }

    public enum ContactTiming {
        Normal,
        Early,
        Late,
    }

    public enum BooleanContactTiming
    {
        Early, //sweet
        Late, //bloop
    }

    public ContactPosition contactPosition;
    public ContactTiming contactTiming;
    public BooleanContactTiming contactTimingBool;

    private Vector2 aimToPitchDelta;
    private float contactTime;

    /// <summary>
    /// Shared static thresholds, so changing them affects every swing created afterwards.
    /// </summary>
    static public float NormalContactMinDelta = 0.15f;
    static public float EarlyTimingThreshold = 0.45f;
    static public float LateTimingThreshold = 0.7f;

    public SwingInput(Vector2 aimToPitchDelta, float contactTime)
    {
        this.aimToPitchDelta = aimToPitchDelta;
        this.contactTime = contactTime;
        ComputeContactPosition();
        ComputeContactTiming();

        if (Application.isEditor) {
            Debug.Log("position: " + contactPosition + ", timing: " + contactTiming);
        }
    }

    public ContactTiming GetContactTiming(bool inversed)
    {
        // When inversed, Normal stays Normal and only Early and Late swap.
        if (!inversed || contactTiming == ContactTiming.Normal) {
            return contactTiming;
        } else if (contactTiming == ContactTiming.Early) {
            return ContactTiming.Late;
        } else {
            return ContactTiming.Early;
        }
    }

    public BooleanContactTiming GetContactTimingBool(bool inversed)
    {
        // The two-way timing has no middle value, so inversion always swaps it.
        if (!inversed)
        {
            return contactTimingBool;
        } 
        else if (contactTimingBool == BooleanContactTiming.Early)
            {
            return BooleanContactTiming.Late;
        }
        else {
                return BooleanContactTiming.Early;
        }
    }

    private void ComputeContactPosition()
    {
        // For example, y = 0.2 gives Below and y = -0.2 gives Above. Exactly ±0.15 stays Normal.
        if (aimToPitchDelta.y > NormalContactMinDelta) {
            contactPosition = ContactPosition.Below;
        } else if (aimToPitchDelta.y < -NormalContactMinDelta) {
            contactPosition = ContactPosition.Above;
        } else {
            contactPosition = ContactPosition.Normal;
        }
    }

    private void ComputeContactTiming()
    {
        Debug.Log(contactTime);
        // For example, a contact time of 0.3 is Early, 0.6 is Normal and 0.8 is Late.
        if (contactTime < EarlyTimingThreshold) {
            contactTiming = ContactTiming.Early;
        } else if (contactTime > LateTimingThreshold) {
            contactTiming = ContactTiming.Late;
        } else {
            contactTiming = ContactTiming.Normal;
        }

        // A fixed 0.5 split that ignores the thresholds above, so a contact time of 0.6 is Normal
        // there but Late here.
        if (contactTime < 0.5f)
        {
            contactTimingBool = BooleanContactTiming.Early;
        } else
        {
            contactTimingBool = BooleanContactTiming.Late;
        }
    }
}
