/*
 * Binding converter: forward gives whether the value equals the parameter; back returns the
 * parameter only for true, otherwise Binding.DoNothing, leaving the source unchanged.
 */
using System.Globalization;

namespace Cynolin.AutoDb.Services.Helpers;

public class ComparisonConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        => value?.Equals(parameter);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null || !value.Equals(true))
        {
            return Binding.DoNothing;
        }
        
        return parameter!;
    }
}
