/*
 * Multi-binding converter that enables a control only when four bound values agree: logging (index
 * 0) is false, the security preference ID (index 3) is zero or less, and both pass-phrases
 * (indexes 1 and 2) are non-empty strings. A value of the wrong type takes a default that leads to
 * false.
 */
using System;
using System.Windows.Data;
/* https://stackoverflow.com/questions/1932164/multibinding-and-multivalueconverter-in-wpf
 * 
 */
namespace MAMPCore.Converters
{
    public class CloudEncryptionKeyEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLogging = values[0] is bool ? (bool)values[0] : false;
            string passPhraseA = values[1] is string ? values[1] as string : null;
            string passPhraseB = values[2] is string ? values[2] as string : null;
            // A non-int value defaults to 1, which the next check turns into false.
            int defaultSecurityPreferenceID = values[3] is int ? (int)values[3] : 1;

            if (isLogging)
                return false;
            if (defaultSecurityPreferenceID > 0)
                return false;
            if (passPhraseA == null)
                return false;
            if (passPhraseB == null)
                return false;
            if (passPhraseA.Length != 0 && passPhraseB.Length != 0)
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
