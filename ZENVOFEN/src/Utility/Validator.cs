using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Tells whether the bound fields of a window hold valid values.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// False when the element or any element of its logical tree has a binding validation
        /// error.
        /// </summary>
        public static bool IsValid(DependencyObject parent)
        {
            if (Validation.GetHasError(parent))
                return false;
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject element = child as DependencyObject;
                if (element != null && !IsValid(element))
                    return false;
            }
            return true;
        }
    }
}
