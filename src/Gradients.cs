/// <summary>
/// Groups the dynamic gradients for the main, horizontal and vertical backgrounds and for items.
/// </summary>
public class Gradients
{
    public DynamicGradient backgroundMainGradient;
    public DynamicGradient backgroundHorizontalGradient;
    public DynamicGradient backgroundVerticalGradient;
    public DynamicGradient itemsGradient;
}
