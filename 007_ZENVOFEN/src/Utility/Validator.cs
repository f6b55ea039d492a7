using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Tells whether the bound fields of a window hold valid values.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// False when the element or any element below it (in the visual and logical trees) has
        /// a validation error on one of its bindings.
        /// </summary>
        public static bool IsValid(DependencyObject parent)
        {
            return IsValid(parent, new HashSet<DependencyObject>());
        }

        private static bool IsValid(DependencyObject element, HashSet<DependencyObject> seen)
        {
            if (element == null || !seen.Add(element))
                return true;
            if (Validation.GetHasError(element))
                return false;

            var children = new List<DependencyObject>();
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                    children.Add(VisualTreeHelper.GetChild(element, i));
            }
            children.AddRange(LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>());
            return children.All(child => IsValid(child, seen));
        }
    }
}
