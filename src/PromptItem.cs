/// <summary>
/// Holds a prompt's description text and asset url.
/// </summary>
public class PromptItem
{
    public string description;
    public string assetUrl;
}
