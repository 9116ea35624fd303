using UnityEngine;

/// <summary>
/// Controls a pair of spin buttons bound to numerical settings.
/// </summary>
public class SpinSettingsEntry : SettingsEntry
{
    public UIButton buttonIncrease;
    public UIButton buttonDecrease;
    public UILabel labelValue;
    public string labelFormat;

    public float step;
    public Mode mode;

    private Acceleration[] accelerations;

    private float currentValue;

    private int direction; // +1 or -1

    // Acceleration state:
    private float pressTime;
    private AccelEvent? nextAccelEvent;
    private System.Collections.Generic.IEnumerator<AccelEvent> accelEventEnumerator;

    /// <summary>
    /// The current value of the setting.
    /// </summary>
    public float value
    {
        get { return currentValue; }
        set
        {
            currentValue = value;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Each entry gives the press age in seconds when a phase begins, the seconds between
        // repeats and the steps per repeat. The first phase starts at 0.25 s and repeats every
        // 0.125 s, one step at a time. At 1.5 s it moves to 10 steps every 0.25 s, and from 2.5 s
        // on it adds 10 steps every 0.05 s.
        accelerations = new Acceleration[] {
            new Acceleration(0.25f, 0.125f, 1),
            new Acceleration(1.5f, 0.25f,  10),
            new Acceleration(2.5f, 0.05f,  10)
        };
        UIEventListener.Get(buttonIncrease.gameObject).onPress += OnPressIncrease;
        UIEventListener.Get(buttonDecrease.gameObject).onPress += OnPressDecrease;
        UpdateLabel();
    }

    /// <summary>
    /// On press handler for increase button.
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    private void OnPressIncrease(GameObject go, bool isPressed)
    {
        HandlePress(isPressed, 1);
    }

    /// <summary>
    /// On press handler for decrease button.
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    private void OnPressDecrease(GameObject go, bool isPressed)
    {
        HandlePress(isPressed, -1);
    }

    /// <summary>
    /// Handles the button press.
    /// </summary>
    /// <param name="isPressed">Is the button being pressed?</param>
    /// <param name="direction">The direction indicator. +1 for increase button, -1 for decrease button.</param>
    private void HandlePress(bool isPressed, int direction)
    {
        if (isPressed)
        {
            this.direction = direction;
            StartAccelerating();
        }
        else
        {
            // A release only counts if it belongs to the button that set the direction, so letting
            // go of the other button leaves a hold in progress running.
            if (this.direction == direction)
            {
                // A release before the first phase time (0.25 s) counts as a tap and adds one
                // step. After that time the held steps have already moved the value, so no extra
                // step is added.
                if (!IsAccelerationActive())
                {
                    // Single stepping is always active:
                    value += step * direction;
                }
                StopAccelerating();
                this.direction = 0;
            }
        }
    }

    /// <summary>
    /// Call this when a button is first pressed.
    /// </summary>
    private void StartAccelerating()
    {
        pressTime = Time.time;
        accelEventEnumerator = GenerateAccelerationEvents();
        UpdateNextAccelEvent();
    }

    /// <summary>
    /// Call this when a button is released.
    /// </summary>
    private void StopAccelerating()
    {
        pressTime = 0.0f;
        accelEventEnumerator = null;
    }

    /// <summary>
    /// Determines whether acceleration steps are active.
    /// </summary>
    /// <returns>True if acceleration is active, false otherwise.</returns>
    private bool IsAccelerationActive()
    {
        // The hold counts as accelerating once its age passes the first phase start. With no
        // phases this is always false, so every release adds exactly one step.
        return accelerations != null && accelerations.Length > 0 && Time.time - pressTime > accelerations[0].time;
    }

    /// <summary>
    /// Updates the next acceleration event.
    /// </summary>
    private void UpdateNextAccelEvent()
    {
        // Once the sequence runs out, nextAccelEvent becomes null and LateUpdate stops adding
        // steps. This cannot happen with the last phase, whose end time is infinite.
        if (accelEventEnumerator.MoveNext())
        {
            nextAccelEvent = accelEventEnumerator.Current;
        }
        else
        {
            nextAccelEvent = null;
        }
    }

    /// <summary>
    /// Generates the acceleration events.
    /// </summary>
    /// <returns>An enumerable collection of AccelEvents.</returns>
    private System.Collections.Generic.IEnumerator<AccelEvent> GenerateAccelerationEvents()
    {
        if (accelerations == null || accelerations.Length == 0)
        {
            yield break;
        }

        var n = accelerations.Length;
        for (int i = 0; i < n; ++i)
        {
            var a = accelerations[i];
            var time = a.time;
            // The last phase has no end time, so the sequence never runs out while the button is
            // held. Each earlier phase stops at the next phase's start; for example, times 0.25,
            // 0.375 … 1.375 come before 1.5.
            var endTime = (i < n - 1) ? accelerations[i + 1].time : float.PositiveInfinity;

            while (time < endTime)
            {
                yield return new AccelEvent(time, a.steps);
                time += a.period;
            }
        }

    }

    /// <summary>
    /// LateUpdate is called every frame, if the Behaviour is enabled.
    /// </summary>
    private void LateUpdate()
    {
        if (direction != 0)
        {
            var elapsedTime = Time.time - pressTime;
            // This loop catches up on every event due by now, so a slow frame applies all of its
            // missed steps and none are lost.
            while (nextAccelEvent.HasValue && nextAccelEvent.Value.time <= elapsedTime)
            {
                value += step * direction * nextAccelEvent.Value.steps;
                UpdateNextAccelEvent();
            }
        }
    }

    /// <summary>
    /// Load the specified reader.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public override void Load(IReader reader)
    {
        switch (this.mode)
        {
            case Mode.Int:
                this.value = reader.ReadInt(this.id);
                break;

            case Mode.Float:
                this.value = reader.ReadFloat(this.id);
                break;
        }
    }

    /// <summary>
    /// Save the specified writer.
    /// </summary>
    /// <param name="writer">Writer.</param>
    public override void Save(IWriter writer)
    {
        switch (this.mode)
        {
            case Mode.Int:
                // Values are floored, not rounded: -0.5 is saved as -1 and 2.9 as 2.
                writer.WriteInt(this.id, Mathf.FloorToInt(value));
                break;

            case Mode.Float:
                writer.WriteFloat(this.id, this.value);
                break;
        }
    }

    /// <summary>
    /// Updates the label.
    /// </summary>
    private void UpdateLabel()
    {
        // labelFormat is a standard .NET numeric format string. When it is empty, the default
        // float formatting is used.
        this.labelValue.text = this.currentValue.ToString(this.labelFormat);
    }

    /// <summary>
    /// How do we round the value of this setting?
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Setting is neither loaded nor saved.
        /// </summary>
        None,
        /// <summary>
        /// Setting is an integer number.
        /// </summary>
        Int,
        /// <summary>
        /// Setting is a floating point number.
        /// </summary>
        Float,
    }

    /// <summary>
    /// Describes a range of acceleration.
    /// </summary>
    public class Acceleration
    {
        public float time;
        public float period;
        public int steps;

        public Acceleration(float time, float period, int steps)
        {
            this.time = time;
            this.period = period;
            this.steps = steps;
        }
    }

    /// <summary>
    /// Describes an acceleration step event.
    /// </summary>
    private struct AccelEvent
    {
        public float time;
        public int steps;

        public AccelEvent(float time, int steps)
        {
            this.time = time;
            this.steps = steps;
        }
    }
}
