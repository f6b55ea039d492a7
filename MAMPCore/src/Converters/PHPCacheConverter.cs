/*
 * Value converter for the PHP version selection that, while converting, keeps the cache choice in
 * static state on Windows.Preferences. Convert takes the cache entry chosen under the previous
 * version and finds the entry with the same name in the new version's CacheUnit list. It passes
 * that entry's index to requestChange, or 0 when none matches, and then stores the new version as
 * previous for the next call.
 */
using System;
using System.Windows.Data;

namespace MAMPCore.Converters
{
    /// <summary>
    /// Changes the value of index of chache (-1 == disabled) when PHP version is changed
    /// </summary>
    public class PHPCacheConverter : IValueConverter
    {
        /// <summary>
        /// Changes the value of index of chache (-1 == disabled) when PHP version is changed
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Int32 PHPVersionSelection = Int32.Parse(value.ToString());
            
            bool didChange = false;
            int i = 0;

            if (PHPVersionSelection >= 0)
            {
                // The selection indexes PHPData directly, so it must be within its range; a
                // negative selection skips the search and ends in index 0.
                foreach (Model.PHPCacheSingle single in Windows.Preferences.statData.PHPData[PHPVersionSelection].CacheUnit)
                {
                    if (Windows.Preferences.PreviousPHPCacheID >= 0)
                    {
                        if (Windows.Preferences.statData.PHPData[Windows.Preferences.PreviousPHPVersionID].CacheUnit[Windows.Preferences.PreviousPHPCacheID].name == single.name)
                        {
                            if (Windows.Preferences.requestChange != null)
                            {
                                didChange = true;
                                Windows.Preferences.requestChange(i);
                                break;
                            }
                        }
                    }
                    i++;
                }
            }
            if (didChange == false)
            {
                i = 0;
                // requestChange is called here without a null check, so it must be assigned
                // whenever no name matched.
                Windows.Preferences.requestChange(i);
            }
            Windows.Preferences.PreviousPHPVersionID = PHPVersionSelection;
            return PHPVersionSelection;

        }
        /// <summary>
        /// Only value
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Int32 PHPVersionSelection = Int32.Parse(value.ToString());
            if (PHPVersionSelection < 0)
                PHPVersionSelection = 0;
            return PHPVersionSelection;
        }

    }
}
