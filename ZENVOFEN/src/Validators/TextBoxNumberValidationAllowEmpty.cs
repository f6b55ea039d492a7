/*
 * Validation rule with the same inclusive integer range check, except that null or empty text
 * counts as valid. A field may therefore be left blank, but any entered value must be an integer
 * between MinimumNumber and MaximumNumber.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ZENVOFEN.Validators
{
    public class TextBoxNumberValidationAllowEmpty : ValidationRule
    {
        private int _minimumNumber = -1;
        public int MinimumNumber
        {
            get { return this._minimumNumber; }
            set { this._minimumNumber = value; }
        }

        private int _maximumNumber = -1;
        public int MaximumNumber
        {
            get { return this._maximumNumber; }
            set { this._maximumNumber = value; }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { this._errorMessage = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(false, ErrorMessage);
            int numVal = -1;
            // The as-cast turns a non-string value into null, so such a value also counts as empty
            // and passes.
            if (string.IsNullOrEmpty(value as string))
            {
                // allow empty
                result = new ValidationResult(true, null);
            }
            else if (int.TryParse((string) value, out numVal))
            {
                // Bounds are inclusive and default to -1. Text made only of whitespace is not
                // empty, fails to parse and is rejected.
                if (numVal >= MinimumNumber && numVal <= MaximumNumber)
                {
                    result = new ValidationResult(true, null);
                }
            }
            return result;
        }
    }
}
