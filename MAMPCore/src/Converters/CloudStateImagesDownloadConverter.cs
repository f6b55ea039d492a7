/*
 * Multi-binding converter that picks the image for the cloud download button from six bound
 * values. The logging and upload-complete flags choose between the po_ and tou_ image sets. Within
 * a set, the buy image replaces the load-from-cloud image when no folder is selected, nothing is
 * activated and there is no error, or whenever there is an error. Each call builds a new
 * BitmapImage from an application pack URI.
 */
using System;
using System.Windows.Data;
using MAMPCore.Model;

/* https://stackoverflow.com/questions/1932164/multibinding-and-multivalueconverter-in-wpf
 * 
 */
namespace MAMPCore.Converters
{
    public class CloudStateImagesDownloadConverter : IMultiValueConverter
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

            // Both flags must be true for the po_ set; any other mix, including non-bool values
            // read as false, uses tou_.
            if (isLogging && isUploadComplete)
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Media/po_LoadFromCloud.png");
                // && binds tighter than ||, so isInError true alone picks the buy image, e.g. with
                // a folder selected and activated.
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    uriSource = new Uri(@"pack://application:,,,/Media/po_BuyCloud.png");
                }


                System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                return bmp;
            }
            else
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Media/tou_loadFromCloud.png");
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    uriSource = new Uri(@"pack://application:,,,/Media/tou_buyCloud.png");
                }

                System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                return bmp;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
