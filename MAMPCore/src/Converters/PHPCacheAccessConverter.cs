using System;
using System.Windows.Data;

namespace MAMPCore.Converters
{
    /// <summary>
    /// Changes the value of index of chache (-1 == disabled) when PHP version is changed
    /// </summary>
    public class PHPCacheAccessConverter : IValueConverter
    {
        /// <summary>
        /// Changes the value of index of chache (-1 == disabled) when PHP version is changed
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if value is null or not an integer string.
            Int32 PHPVersionSelection = Int32.Parse(value.ToString());
            
            // Records the selected index in the static Preferences field as a side effect of the
            // binding. PHPCacheConverter reads this field later to find the previous cache entry.
            Windows.Preferences.PreviousPHPCacheID = PHPVersionSelection;
            return PHPVersionSelection;

        }
        /// <summary>
        /// Only value
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            Int32 PHPVersionSelection = Int32.Parse(value.ToString());
            return PHPVersionSelection;
        }

    }
}
