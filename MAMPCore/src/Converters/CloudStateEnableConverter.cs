/*
 * Multi-binding converter that returns true when the logging flag (index 0) or the error flag
 * (index 3) is true, and false otherwise. It reads six bound values and the converter parameter,
 * but only those two flags decide the result; a non-bool value counts as false.
 */
using System;
using System.Windows.Data;

namespace MAMPCore.Converters
{
    public class CloudStateEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply at least six values, since every index up to 5 is read and a
            // shorter array throws.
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
            
            if (Int32.TryParse(parameter as string, out type))
            {
                System.Diagnostics.Debug.WriteLine("There was an error in conversion.");
            }


            if (isLogging)
            {
                return true;
            }
            
            if(isInError)
            {
                return true;

            }

            return false;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
