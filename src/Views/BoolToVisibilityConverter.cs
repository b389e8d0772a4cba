using System.Globalization;

namespace App.Views;

/// <summary>
/// Turns a flag into an element's visibility: shown when true.
/// </summary>
public sealed class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is true;
}
