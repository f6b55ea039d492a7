/*
 * Value converter tying a server name string to a pair of toggle buttons, where parameter 1 stands
 * for Constants.nginx_app and any other number for Constants.apache_app. Convert returns true when
 * the bound value equals that button's constant. ConvertBack writes the constant when a button
 * turns true and returns Binding.DoNothing when it turns false, so only the button being checked
 * changes the value.
 */
using System;
using System.Windows.Data;

namespace MAMPCore.Converters
{
    public class WebServerSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string valueSelection = (string)value;
            // Unlike ConvertBack, a null or non-numeric parameter throws here, as does a
            // non-string value.
            Int32 buttonTYPE = Int32.Parse(parameter.ToString());
            if(buttonTYPE == 1)
            {
                if(valueSelection == Constants.nginx_app)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (valueSelection == Constants.apache_app)
                {
                    return true;
                }
            }
            return false;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Apache is default
            if (parameter == null)
                return Constants.apache_app;
            if (string.IsNullOrEmpty(parameter.ToString()))
                return Constants.apache_app;
           
            // Convert to a bool
            bool val = System.Convert.ToBoolean(value);
            Int32 buttonTYPE = 0;
            // Check if we have a parameter value
            if (Int32.TryParse(parameter.ToString(), out buttonTYPE))
            {
                if (buttonTYPE == 1 && val == true)
                    return Constants.nginx_app;

                if (buttonTYPE == 0 && val == false)
                    return Binding.DoNothing;

                if (buttonTYPE == 0 && val == true)
                    return Constants.apache_app;

                if (buttonTYPE == 1 && val == false)
                    return Binding.DoNothing;
            }

            // Reached for a non-numeric parameter or a number other than 0 or 1.
            return Binding.DoNothing;
        }
    }
}
