/*
 * Gradient overlay with flip flags, color strings and alpha values.
 */
using System.Collections.Generic;

public class GradientOverlay
{
    public bool flipVertical;
    public bool flipHorizontal;
    public List<string> colors;
    public List<float> alphas;
}
