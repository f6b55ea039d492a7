/*
 * Maps a boolean SSL flag to combo box index 1 for true and 0 for false, and maps the selected
 * index back.
 */
namespace ZENVOFEN.Helper
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts a boolean SSL setting to a combo box index (1 or 0) and back.
    /// </summary>
    internal class SSLBooleanToComboBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debug.WriteLine(System.Convert.ToString(value));
            Debug.WriteLine(System.Convert.ToString(parameter));

            // A null or non-bool value throws here.
            bool isSet = (bool)value;
            if (isSet == true)
                return 1;
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any parsed index other than 1, such as 0 or 2, gives false; text that is not an
            // integer throws FormatException.
            int isset = int.Parse(value.ToString());
            if (isset == 1)
                return true;
            return false;
        }
    }
}
