/*
 * Pairs a default color with the color currently applied during a comparison.
 */
using Microsoft.Maui.Graphics;

namespace Cynolin.AutoDb.Models.App.Comparison;

public class ComparisonColorSettings
{
    public Color DefaultColor { get; set; }
    public Color CurrentColor { get; set; }
}
