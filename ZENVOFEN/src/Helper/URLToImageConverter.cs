/*
 * Turns a file name into an image loaded from a local cache folder, returning null when the name
 * is null or no cached file exists. The name is passed through Conversions.EncodeBase64 to form
 * the cached file's name, and each step is logged through a LoggerToFile created per call.
 */
namespace ZENVOFEN.Helper
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    using MAMPCore.Settings;
    using MAMPCore.Utility;

    using Logger;
    using MAMPCore;

    /// <summary>
    /// Loads the cached image that belongs to a file name.
    /// </summary>
    internal class URLToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts directly, so a non-string value throws; null passes and leads to a null
            // result.
            string localpath = (string)value;
            ILogger log = new LoggerToFile();
            log.AddToLog("I", "Entered convert method.");
            if (localpath != null)
            {
                log.AddToLog("I", "Filename is: " + localpath);

                localpath = Conversions.EncodeBase64(localpath);        // this has to be encoded
                log.AddToLog("I", "Encoded filename is: " + localpath);

                // Joins the path from Settings.GetBaseMampPath, the installer app folder, the
                // cache folder and an images subfolder with backslashes, then adds the encoded
                // name as the file name.
                string cachepath = Settings.GetBaseMampPath() + "\\" + Constants.mampinstaller_app + "\\" + Constants.cachefolder + "\\images\\"   // windows only
                    + localpath;
                log.AddToLog("I", "Path to filename is: " + cachepath);
                if (File.Exists(cachepath))
                {
                    log.AddToLog("I", string.Format("File exists: {0}", cachepath));
                    FileStream stream = new FileStream(cachepath, FileMode.Open, FileAccess.Read);
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    // OnLoad decodes the whole image during EndInit, which lets the stream be
                    // closed right after without losing the bitmap.
                    image.CacheOption = BitmapCacheOption.OnLoad;	// load into memory and free file
                    image.EndInit();
                    stream.Close();
                    log.AddToLog("I", string.Format("Loaded bitmap."));
                    return image;
                }
                log.AddToLog("E", "File does not exist: " + cachepath);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ILogger log = new LoggerToFile();
            log.AddToLog("I", "Convert back called.");

            return null;
        }
    }
}
