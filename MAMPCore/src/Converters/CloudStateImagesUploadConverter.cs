/*
 * Multi-binding converter that picks the image for the cloud upload button, with the same six
 * bound values and the same choices as the download image converter. Logging together with a
 * finished upload selects the po_ images and anything else the tou_ images. The register image
 * replaces the save-to-cloud image in the unset or error state. A new BitmapImage is built from an
 * application pack URI on each call.
 */
using System;
using System.Windows.Data;
/* https://stackoverflow.com/questions/1932164/multibinding-and-multivalueconverter-in-wpf
 * 
 */
namespace MAMPCore.Converters
{
    public class CloudStateImagesUploadConverter : IMultiValueConverter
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

            if (isLogging && isUploadComplete)
            {

                Uri uriSource = new Uri(@"pack://application:,,,/Media/po_SaveToCloud.png");
                // Read as (no folder and not activated and no error) or error, since && binds
                // tighter than ||; e.g. folder selected, activated and no error keeps the save
                // image.
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    uriSource = new Uri(@"pack://application:,,,/Media/po_RegisterCloud.png");
                }


                System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                return bmp;
            }
            else
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Media/tou_saveToCloud.png");
                if (isDataFolderSelected == false && isActivated == false && isInError == false || isInError == true)
                {
                    uriSource = new Uri(@"pack://application:,,,/Media/tou_registerCloud.png");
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
