/*
 * Multi-binding converter that returns Visible or Collapsed for parts of the cloud download
 * button, decided by the shared cloud state test and the numeric converter parameter. In the
 * buy/register state only parameter 1 is shown. Otherwise parameter 0 is shown when logging and
 * upload-complete are both true, and parameter 2 in every other case; all remaining combinations
 * collapse.
 */
using System;
using System.Windows.Data;
using System.Windows;

/* https://stackoverflow.com/questions/1932164/multibinding-and-multivalueconverter-in-wpf
 * 
 */
namespace MAMPCore.Converters
{
    public class CloudStateXAMLDownloadConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLogging = values[0] is bool ? (bool)values[0] : false;
            bool isDataFolderSelected = values[1] is bool ? (bool)values[1] : false;
            bool isActivated = values[2] is bool ? (bool)values[2] : false;
            bool isInError = values[3] is bool ? (bool)values[3] : false;

            int PreferencesTabIDCloudOld = 0;

            if (values[4] is int)
            {
                PreferencesTabIDCloudOld = System.Convert.ToInt32(values[1]);
            }

            bool isUploadComplete = values[5] is bool ? (bool)values[5] : false;
            int type = 0;

            // type ends as the parsed number, or 0 when the parameter is absent or not numeric,
            // which then counts as parameter 0.
            if (Int32.TryParse(parameter as string, out type))
            {
                System.Diagnostics.Debug.WriteLine("There was an error in conversion.");
            }

            if (isLogging && isUploadComplete)
            {
                // Example: logging and upload complete, folder selected, no error: the else-if
                // runs, so parameter 0 is Visible and 1 or 2 Collapsed.
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    if (type == 1)
                        return Visibility.Visible;
                }
                else if (type == 0)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            else
            {
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    if (type == 1)
                        return Visibility.Visible;
                }
                else if (type == 2)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
