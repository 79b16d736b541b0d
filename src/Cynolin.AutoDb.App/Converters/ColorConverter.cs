using System.Globalization;

namespace Cynolin.AutoDb.App.Converters;

/// <summary>
/// Adapts a bound colour to the theme: in dark mode black and white swap places, so black text
/// stays readable and a white "no rating" marker does not glare on the dark background. Every
/// other colour, and every colour in light mode, passes through unchanged.
/// </summary>
public class ColorConverter : IValueConverter
{
    /// <summary>
    /// Set by the hosting view from the current theme; false until then.
    /// </summary>
    public bool DarkMode { get; set; }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => SwapForTheme(value);

    /// <summary>
    /// The swap is its own inverse, so converting back applies it once more.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => SwapForTheme(value);

    private object? SwapForTheme(object? value)
    {
        if (!DarkMode || value is not Color color)
        {
            return value;
        }

        if (color.Equals(Colors.White))
        {
            return Colors.Black;
        }

        if (color.Equals(Colors.Black))
        {
            return Colors.White;
        }

        return color;
    }
}
