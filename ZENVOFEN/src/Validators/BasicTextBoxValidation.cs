/*
 * WPF validation rule that checks the length of the bound value's text against optional bounds,
 * and fails with ErrorMessage when the length falls outside them.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ZENVOFEN.Validators
{
    public class BasicTextBoxValidation : ValidationRule
    {
        private int _minimumLength = -1;
        public int MinimumLength
        {
            get { return _minimumLength; }
            set { _minimumLength = value; }
        }
        private int _maximumLength = -1;
        public int MaximumLength
        {
            get { return _maximumLength; }
            set { _maximumLength = value; }
        }
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, null);

            string inputString = (value ?? string.Empty).ToString();

            // A null value becomes empty text. With the default of -1 the minimum never fails, and
            // a maximum of zero or less turns off the upper bound. Example: minimum 3 and maximum
            // 5 reject "ab" and accept "abcd".
            if (inputString.Length < MinimumLength || (MaximumLength > 0 && inputString.Length > MaximumLength))
            {
                result = new ValidationResult(false, ErrorMessage);
            }

            return result;
        }
    }
}
