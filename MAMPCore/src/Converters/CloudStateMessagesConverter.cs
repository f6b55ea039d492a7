/*
 * Multi-binding converter that turns the cloud state into button text. The state test shared with
 * the image converters splits into a buy/register branch and a save/load branch. The numeric
 * converter parameter then picks one of four strings in that branch: 1 and 3 give longer
 * sentences, 2 the load or buy label, and any other value the save or register label.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace MAMPCore.Converters
{
    public class CloudStateMessagesConverter : IMultiValueConverter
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

            // A missing, non-string or non-numeric parameter leaves type at 0, so it gets the last
            // else of each branch.
            Int32.TryParse(parameter as string, out type);

            string result = string.Empty;

            // With && binding tighter than ||, isInError true picks the buy/register texts
            // whatever the other flags are; example: folder selected, not activated and no error
            // gives the save/load texts.
            if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
            {
                if (type == 1)
                {
                    result = "Insert your Cloud Serial Number key and start using cloud feature now.";
                }
                else if (type == 2)
                {
                    result = "Buy Cloud";
                }
                else if (type == 3)
                {
                    result = "Access our shop and buy your Cloud Feature serial number now.";
                }
                else
                {
                    result = "Register Cloud";
                }
            }
            else
            {
                if (type == 1)
                {
                    result = "Save your current document root and selected database to Cloud.";

                }
                else if (type == 2)
                {
                    result = "Load from Cloud";
                }
                else if (type == 3)
                {
                    result = "Load your archived document root and database from Cloud.";
                }
                else
                {
                    result = "Save to Cloud";
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
