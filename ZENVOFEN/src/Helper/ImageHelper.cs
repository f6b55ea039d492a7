/*
 * Supplies WPF value converters and small UI helpers for bindings. ResizeImageConverter
 * letterboxes an image file onto a 640×480 black canvas. The multi-value converters read bound
 * values by fixed position in the values array and combine them into an enabled flag, an image or
 * a caption text. The single-value converters map a bool against a numeric converter parameter.
 * BrowserHelper turns a file's icon into a WPF BitmapImage, ComboBoxItemEx holds display data for
 * list items, and ElementValue wraps one string dependency property. The converters share no
 * state, and all ConvertBack methods but two return null, so those bindings work one way only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Diagnostics;
using Logger;
using MAMPCore.Utility;

namespace ZENVOFEN.Helper
{

    /// <summary>
    /// Turns a file path into a 640×480 image that keeps the source aspect ratio, centered between
    /// black bars.
    /// </summary>
    public class ResizeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            string imagePath = value as string;

            float newWidth = 640f;
            float newHeight = 480f;
            SolidBrush backgroundBrush = new SolidBrush(System.Drawing.Color.Black);
            Bitmap bitmapOld = new Bitmap(imagePath);

            // The smaller of the two scale factors makes the whole image fit. Example: a 1280×720
            // source gives min(0.5, 0.667) = 0.5, so it is drawn at 640×360.
            var ratio = Math.Min(newWidth / bitmapOld.Width, newHeight / bitmapOld.Height);

            Bitmap bitmapNew = new Bitmap((int)newWidth, (int)newHeight);

            Graphics graphics = Graphics.FromImage(bitmapNew);

            int width = (int)(bitmapOld.Width * ratio);
            int height = (int)(bitmapOld.Height * ratio);

            // The canvas is filled black first so the bars outside the scaled image are black
            // rather than transparent.
            graphics.FillRectangle(backgroundBrush, new RectangleF(0, 0, newWidth, newHeight));
            // Each centering offset is half the leftover space; for the 640×360 example, x = 0 and
            // y = (480 - 360) / 2 = 60.
            graphics.DrawImage(bitmapOld, new Rectangle(((int)newWidth - width) / 2, ((int)newHeight - height) / 2, width, height));

            // Conversion runs while bitmapNew is still undisposed; moving the Dispose calls above
            // this line would hand it a disposed bitmap.
            var result = MAMPCore.Helpers.ImageHelper.ToBitmapImage(bitmapNew);
            graphics.Dispose();
            bitmapNew.Dispose();
            bitmapOld.Dispose();
            backgroundBrush.Dispose();
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Enables saving only when there are changes, the first tab is selected and file mode is off.
    /// It expects at least three values: modified flag, tab index, file-mode flag.
    /// </summary>
    public class SaveAllowConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool valuesModified = false;
            int tabIndexInt = 0;
            bool contextFileMode = false;
            // File mode is checked first and overrides everything else; a non-bool entry counts as
            // false.
            if (values[2] is bool)
            {
                contextFileMode = (bool)values[2];
            }
            if (contextFileMode)
            {
                return false;
            }
            Debug.WriteLine("values are:" + values[0]);
            if(values[0] is bool)
            {
                valuesModified = (bool)values[0];
            }
            // A non-int tab index leaves 0, so an unset index counts as the first tab. Example:
            // {true, 1, false} gives false, while {true, 0, false} or {true, null, false} gives
            // true.
            if(values[1] is int)
            {
                tabIndexInt = System.Convert.ToInt32(values[1]);
            }
            if (valuesModified && tabIndexInt == 0)
            {
                return true;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Maps one bool onto two options told apart by the converter parameter: option 1 shows the
    /// value as is, any other option shows its negation.
    /// </summary>
    public class WebServerSelectionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a bool and parameter must parse as an integer, otherwise the cast or
            // int.Parse throws.
            bool valueAsBool = (bool)value;
            int parameterAsInt = int.Parse(parameter.ToString());

            if (parameterAsInt == 1)
            {
                if (valueAsBool)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (!valueAsBool)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int parameter_int = 0;

            // In the reverse direction a missing parameter writes false to the source.
            if (parameter == null)
            {
                return false;
            }

            // convert the value to bool:
            bool cbSelected = System.Convert.ToBoolean(value);

            // Only a checked option writes back: option 1 writes true and option 0 writes false.
            // An unchecked option returns Binding.DoNothing, so the source keeps the value set by
            // the other option. A parameter other than 0 or 1 also writes nothing.
            if (Int32.TryParse(parameter.ToString(), out parameter_int))
            {
                if (parameter_int == 1 && cbSelected == true)
                {
                    return true;
                }
                if (parameter_int == 1 && cbSelected == false)
                {
                    return Binding.DoNothing;
                }
                if (parameter_int == 0 && cbSelected == true)
                {
                    return false;
                }
                if (parameter_int == 0 && cbSelected == false)
                {
                    return Binding.DoNothing;
                }
            }

            // Sonst gebe ich einfach nichts zurück:
            return Binding.DoNothing;
        }
        #endregion

    }

    /// <summary>
    /// True when the data is modified and the bound validation error list is empty; values[0] is
    /// the modified flag and values[1] the errors.
    /// </summary>
    class ApplyButtonConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool valuesModified = false;
            bool noValidationErrors = true;

            Debug.WriteLine("values are:" + values[0]);

            if(values[0] is bool)
            {
                valuesModified = (bool)values[0];
            }

            if (values[1] != null)
            {
                // Only an ObservableCollection of ValidationError is examined; null or any other
                // object leaves noValidationErrors true.
                ICollection<System.Windows.Controls.ValidationError> errorsCollection = values[1] as ObservableCollection<System.Windows.Controls.ValidationError>;

                if (errorsCollection != null)
                {
                    if (errorsCollection.Count > 0)
                        noValidationErrors = false;
                }
            }

            bool totalBool = valuesModified && noValidationErrors;

            return totalBool;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns a bool: parameter 0 inverts the value and any other integer passes it through.
    /// Because inversion undoes itself, ConvertBack uses the same rule. Example: with parameter 0,
    /// true shows as false, and false written back stores true.
    /// </summary>
    public class BooleanToIntConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool valueAsBool = (bool)value;
            // parameter is required and must parse as an integer, and value must be a bool.
            int parameterAsInt = int.Parse(parameter.ToString());

            if (parameterAsInt == 0)
            {
                return !valueAsBool;
            }

            return valueAsBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int parameterAsInt = int.Parse(parameter.ToString());
            bool valueAsBool = (bool)value;
            
            if (parameterAsInt == 0)
            {
                return !valueAsBool;
            }

            return valueAsBool;
        }
        #endregion


    }

    class BrowserHelper
    {
        /// <summary>
        /// Returns the Image Source of the File Icon based on a file path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static BitmapImage GetFileIcon(string filePath)
        {
            // The path goes through FileManager.FixIconPathFileName before the lookup, unlike in
            // GetFileIconSimple, which uses it unchanged.
            Icon wrappedIcon = FileManager.IconFromFilePath(FileManager.FixIconPathFileName(filePath));
            if (wrappedIcon != null)
            {
                Bitmap bitmap = wrappedIcon.ToBitmap();
                // The stream stays open because, with the default cache option, BitmapImage may
                // still read from it after EndInit.
                MemoryStream bitmapstream = new MemoryStream();
                bitmap.Save(bitmapstream, System.Drawing.Imaging.ImageFormat.Png);
                BitmapImage bmpImage = new BitmapImage();
                bmpImage.BeginInit();
                // Save leaves the position at the end; rewinding lets the decoder start at the
                // first byte.
                bitmapstream.Seek(0, System.IO.SeekOrigin.Begin);
                bmpImage.StreamSource = bitmapstream;
                bmpImage.EndInit();
                return bmpImage;
            }
            return null;
        }

        /// <summary>
        /// The icon of a program given by its path, as a WPF image; null when the path is empty or
        /// no icon is found.
        /// </summary>
        public static BitmapImage GetFileIconSimple(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            // Empty input has already returned; here the icon goes through ToBitmapImage instead
            // of a PNG stream.
            Icon wrappedIcon = FileManager.IconFromFilePath(filePath);
            if (wrappedIcon == null)
                return null;
            return MAMPCore.Helpers.ImageHelper.ToBitmapImage(wrappedIcon.ToBitmap());
        }
    }

    /// <summary>
    /// An extended <see cref="System.Windows.Controls.ComboBoxItem" /> class. 
    /// By adding extended properties and methods.
    /// </summary>
    public class ComboBoxItemEx
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public object Description { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the extra tag.
        /// </summary>
        /// <value>The extra tag.</value>
        public object ExtraTag { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // A combo box without an item template shows each item's ToString, so it displays
            // Text.
            return this.Text;
        }

    }

    /// <summary>
    /// DependencyObject for Updating Items in XhtmlWpf View.
    /// </summary>
    public class ElementValue : DependencyObject
    {
        /// <summary>
        /// Gets or sets the name of the element at runtime using XamlReader.
        /// </summary>
        /// <value>
        /// The name of the element.
        /// </value>
        public string ElementValueText
        {
            // Reads go through the dependency property system, so GetValue returns the bound value
            // or the default string.Empty.
            get { return (string)GetValue(ElementValueProperty); }
            set { SetValue(ElementValueProperty, value); }
        }

        /// <summary>
        /// The owner type is ElementValue, so the property is registered
        /// against this class.
        /// </summary>
        public static readonly DependencyProperty ElementValueProperty =
            DependencyProperty.Register("ElementValueText", typeof(string), typeof(ElementValue), new PropertyMetadata(string.Empty));

    }

    /// <summary>
    /// True only when all five values are non-empty strings; a null, empty or non-string entry at
    /// any position makes it false. Example: four filled texts and an empty fifth give false.
    /// </summary>
    class EnableForMultipleConverter: IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool anyEntryNonEmpty = false;
            bool cbJobAdded = false;
            bool cbJobSoftAdded = false;
            bool cbJobDriveAdded = false;
            bool cbJobPMAdded = false;
            bool cbJobPMNotificationsAdded = false;

            if (values[0] is string)
            {
                if (!string.IsNullOrEmpty(values[0] as string))
                {
                    cbJobAdded = anyEntryNonEmpty = true;
                }
            }
            if (values[1] is string)
            {
                if (!string.IsNullOrEmpty(values[1] as string))
                {
                    cbJobSoftAdded = anyEntryNonEmpty = true;
                }
            }
            if (values[2] is string)
            {
                if (!string.IsNullOrEmpty(values[2] as string))
                {
                    cbJobDriveAdded = anyEntryNonEmpty = true;
                }
            }
            if (values[3] is string)
            {
                if (!string.IsNullOrEmpty(values[3] as string))
                {
                    cbJobPMAdded = anyEntryNonEmpty = true;
                }
            }
            if (values[4] is string)
            {
                if (!string.IsNullOrEmpty(values[4] as string))
                {
                    cbJobPMNotificationsAdded = anyEntryNonEmpty = true;
                }
            }

            if (cbJobAdded && cbJobSoftAdded && cbJobDriveAdded && cbJobPMAdded && cbJobPMNotificationsAdded)
                return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Picks an image from an int argument (values[0]) and a file name (values[1]). Argument 2
    /// gives a bundled image, any value above 2 gives no image, and any other value loads a cached
    /// image for the file name.
    /// </summary>
    class ExtrasToImageConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int argument = 0;
            string filename = string.Empty;

            // A non-int argument stays 0 and a non-string name stays empty, so both fall through
            // to the cache lookup.
            if (values[0] is int )
            {
                int.TryParse(values[0].ToString(), out argument);
            }
            if(values[1] is string)
            {
                filename = values[1].ToString();
            }

            if (argument == 2)
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri("pack://application:,,,/ZENVOFEN;component/Media/threedots1.png");
                image.EndInit();

                return image;
            }
            else if (argument > 2) return null;



            var value = filename;

            // A new file logger is created on each call, and each step of the lookup is logged.
            ILogger logger = new LoggerToFile();
            logger.AddToLog("I", "Entered convert method.");
            if (value != null)
            {
                logger.AddToLog("I", "Filename is: " + value);
                // The cache file is named by the Base64 form of the file name and sits in the
                // images folder of the cache directory below the base path.
                var base64path = Conversions.EncodeBase64(value);
                logger.AddToLog("I", "Encoded filename is: " + base64path);
                var path = MAMPCore.Settings.Settings.GetBaseMampPath() + @"\" + MAMPCore.Constants.mampinstaller_app + @"\" + MAMPCore.Constants.cachefolder + @"\images\" + base64path;
                logger.AddToLog("I", "Path to filename is: " + path);
                if (System.IO.File.Exists(path))
                {
                    logger.AddToLog("I", string.Format("File exists: {0}", path));
                    var fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = fs;
                    // OnLoad reads the whole file during EndInit, so the bitmap does not depend on
                    // later reads from fs.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.EndInit();

                    logger.AddToLog("I", string.Format("Loaded bitmap."));
                    return bitmap;
                }
                // A missing cache file is logged as an error and yields null, so the bound image
                // stays empty.
                logger.AddToLog("E", "File does not exist: " + path);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion


    }

    /// <summary>
    /// Builds a caption. values[0] must be a bool and decides whether the custom text in values[2]
    /// may replace the default caption; values[1] is shown in parentheses after the default
    /// caption.
    /// </summary>
    class FCGIModeTextPHPVersionMultiConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // When values[0] is false the custom text is ignored. Example: values[1] = "7.4" gives
            // the default caption followed by " (7.4)", and a null values[1] leaves empty
            // parentheses.
            if (!(bool)values[0])
            {
                if(values[1] != null)
                    return Properties.Resources.ControlPanel_HostsDefaultCaption + " (" + values[1].ToString() + ")";
                return Properties.Resources.ControlPanel_HostsDefaultCaption + " ()";
            }

            // use the content of FCGIModeCustomTextBox if it is not empty:
            string fcgiModeCustomTextBoxContent = values[2] as string;
            if (!string.IsNullOrEmpty(fcgiModeCustomTextBoxContent))
            {
                return fcgiModeCustomTextBoxContent;
            }

            // An empty or non-string custom text falls back to the same caption as the false
            // branch.
            if (values[1] != null)
                return Properties.Resources.ControlPanel_HostsDefaultCaption + " (" + values[1].ToString() + ")";
            return Properties.Resources.ControlPanel_HostsDefaultCaption + " ()";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion


    }
}
