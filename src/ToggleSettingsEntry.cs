using UnityEngine;

/// <summary>
/// Settings entry view for boolean settings.
/// </summary>
/// <remarks>
/// Unfortunately we can't drag-and-drop UIToggles in prefabs. This class simplifies things.
/// </remarks>
public class ToggleSettingsEntry : SettingsEntry
{
    public UIToggle toggle;

    private bool currentValue;

    /// <summary>
    /// The current value of the setting.
    /// </summary>
    public bool value
    {
        get { return currentValue; }
        set
        {
            currentValue = value;
            UpdateToggle();
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        UpdateToggle();
    }

    /// <summary>
    /// Callback for UIToggle activity on this entry.
    /// </summary>
    public void OnToggleChange()
    {
        // Only the field is written here, not the value property, which would call UpdateToggle
        // and set toggle.value again inside its own change callback.
        this.currentValue = this.toggle.value;
    }

    /// <summary>
    /// Updates the toggle view based on the current settings.
    /// </summary>
    private void UpdateToggle()
    {
        toggle.value = currentValue;
    }

    /// <summary>
    /// Load the specified reader.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public override void Load(IReader reader)
    {
        value = reader.ReadBool(id);
    }

    /// <summary>
    /// Save the specified writer.
    /// </summary>
    /// <param name="writer">Writer.</param>
    public override void Save(IWriter writer)
    {
        // This writes the stored field. It matches the toggle only after OnToggleChange has run,
        // so that callback must be wired to the toggle's change event.
        writer.WriteBool(id, currentValue);
    }
}
