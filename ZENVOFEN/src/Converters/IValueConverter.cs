/*
 * WPF binding converters that turn server state, file names and tree view items into visibility
 * values, images and button captions. The three ActiveServers converters share one rule, applied
 * either to three parsed numbers or to the first three entries of a server list. The panel and
 * header converters build pack URIs to bundled images and return null on input they cannot use.
 * None converts back: the first three return null from ConvertBack and the last two throw
 * NotSupportedException.
 */
namespace ZENVOFEN.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    using MAMPCore.Model;
    using MAMPCore.Helpers;

    using ZENVOFEN.Properties;

    /// <summary>
    /// Convert array of started/stopped instances
    /// </summary>
    public class ActiveServersToStateXAMLConverter : IMultiValueConverter
    {
        /// <summary>
        /// Reads only values[1] to values[3], so values[0] is ignored and fewer than four bound
        /// values throws on indexing. The result is a Visibility, except that an entry whose text
        /// is not an integer returns the bool false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Int32 value1 = 0; Int32 value2 = 0; Int32 value3 = 0;
            if (!Int32.TryParse(values[1].ToString(), out value1))
            {
                return false;
            }
            if (!Int32.TryParse(values[2].ToString(), out value2))
            {
                return false;
            }
            if (!Int32.TryParse(values[3].ToString(), out value3))
            {
                return false;
            }

            int condition = 0;
            // A missing or non-numeric parameter leaves condition at 0, so only a parameter of 1
            // inverts the result. Example: values {x, "0", "2", "0"} give Visible with parameter
            // "1" and Collapsed with no parameter.
            int.TryParse(parameter != null ? parameter.ToString() : null, out condition);
            if ((value1 == 2) || (value3 == 2) || (value2 == 2))
            {
                if (condition == 1)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            if (condition == 1)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)            
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the start or stop image depending on the state of the first three servers
    /// </summary>
    public class ActiveServersToStateImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SortableBindingList<Server> sv = value as SortableBindingList<Server>;
            Uri uri = new Uri("pack://application:,,,/Media/start.png");        // default is to start
            if (sv != null)
            {
                // Both tests must hold: more than four servers in the list, and at least one of
                // the first three running. Five servers with only sv[1] running give stop2.png,
                // while a list of three running servers keeps start.png.
                if ((sv.Count > 4) && (sv[0].serverstate == ServerState.Running || sv[1].serverstate == ServerState.Running || sv[2].serverstate == ServerState.Running))
                    uri = new Uri("pack://application:,,,/Media/stop2.png");
            }
            BitmapImage bi = new BitmapImage(uri);
            return bi;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class ActiveServersToStateStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SortableBindingList<Server> sv = value as SortableBindingList<Server>;
            if (sv != null)
            {
                // Same test as the image converter, so the StopAll caption appears exactly when
                // that converter picks stop2.png.
                if ((sv.Count > 4) && (sv[0].serverstate == ServerState.Running || sv[1].serverstate == ServerState.Running || sv[2].serverstate == ServerState.Running))
                    return Resources.ControlPanel_StopAll;
            }
            return Resources.ControlPanel_StartAll;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class PanelImageConverter : IValueConverter
    {
        // in xaml: Image Source="{Binding IconImageName}" Converter = "{x:Static conv:HeaderToImageConverter.Instance}"

        public static HeaderToImageConverter Instance = new HeaderToImageConverter();

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The value's string form is appended to /Media/, so "start.png" maps to that file in
            // the Media folder; any exception from building the Uri or the BitmapImage returns
            // null and the image stays empty.
            if (value == null) return null;
            try
            {
                Uri uri = new Uri("pack://application:,,,/Media/" + value.ToString());
                BitmapImage bi = new BitmapImage(uri);
                return bi;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

    }

    /// <summary>
    /// Returns a drive, folder or file icon for a tree view item
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class HeaderToImageConverter : IValueConverter
    {
        // in xaml: Image Source="{Binding IconImageName}" Converter = "{x:Static conv:HeaderToImageConverter.Instance}"

        public static HeaderToImageConverter Instance = new HeaderToImageConverter();

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {

            // Only a TreeViewItem produces an image; null and every other type return null.
            if (value == null) return null;
            else if (value is TreeViewItem)
            {
                var e = value as TreeViewItem;
                // A header containing a backslash, such as "C:\", gets the drive icon. Otherwise
                // Tag is read as a path and checked on disk on every conversion: an existing
                // directory gets the folder icon, anything else, including a null Tag, the file
                // icon.
                if (e.Header != null && (e.Header as string).Contains("\\"))
                {
                    Uri uri = new Uri("pack://application:,,,/Images/diskdrive.png");
                    BitmapImage bi = new BitmapImage(uri);
                    return bi;
                }
                else
                {
                    Uri uri;
                    if (e.Tag != null && System.IO.Directory.Exists(e.Tag as string))
                    {
                        uri = new Uri("pack://application:,,,/Images/folder.png");
                    }
                    else
                    {
                        uri = new Uri("pack://application:,,,/Images/file_icon.png");
                    }
                    BitmapImage bi = new BitmapImage(uri);
                    return bi;
                }
            }
            else return null;
        }

        public object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

    }
}
