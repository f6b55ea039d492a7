/*
 * Binding-group validation rule that rejects settings whose Apache, SSL and MySQL ports are not
 * all different, using the port-already-used resource text as its message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Infrastructure.Services;

namespace ZENVOFEN.Validators
{
    using Model = Infrastructure.Services.Model;

    public class ValidatePortsConverter : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            BindingGroup myBindingGroup = value as BindingGroup;
            // Only the first item of the binding group is checked; if that item is not a Model,
            // the failure result is returned.
            Model modelfirst = myBindingGroup.Items[0] as Model;
            ValidationResult returnresult = new ValidationResult(false, Properties.Resources.Validators_PortAlreadyUsed);

            if (modelfirst == null)
                return returnresult;

            Model modelsecond = value as Model;


            int apacheport = modelfirst.apacheport;
            int sslport = modelfirst.sslport;
            int mysqlport = modelfirst.mysqlport;

            // Example: ports 80, 443 and 3306 pass; ports 80, 80 and 3306 fail.
            if (apacheport != sslport && apacheport != mysqlport && sslport != mysqlport)
            {
                returnresult = new ValidationResult(true, null);
            }

            return returnresult;
        }
    }
}
