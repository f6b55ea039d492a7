/*
 * WPF validation rule that accepts text only when it parses as an integer within MinimumNumber and
 * MaximumNumber inclusive, and otherwise fails with ErrorMessage.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ZENVOFEN.Validators
{
    public class TextBoxNumberValidation : ValidationRule
    {
        private int _minimumNumber = -1;
        public int MinimumNumber
        {
            get { return _minimumNumber; }
            set { _minimumNumber = value; }
        }
        private int _maximumNumber = -1;
        public int MaximumNumber
        {
            get { return _maximumNumber; }
            set { _maximumNumber = value; }
        }
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The result starts as a failure, so text that fails to parse and out-of-range numbers
            // both end with ErrorMessage.
            ValidationResult result = new ValidationResult(false, ErrorMessage);
            int numVal = -1;
            if (int.TryParse((string) value, out numVal))
            {
                // Both bounds default to -1, so until they are set only -1 passes. Example: bounds
                // 1 and 65535 accept "80" and reject "0".
                if (numVal >= MinimumNumber && numVal <= MaximumNumber)
                {
                    result = new ValidationResult(true, null);
                }
            }
            return result;
        }
    }
}
