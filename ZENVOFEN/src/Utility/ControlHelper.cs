/*
 * Adds up the ActualHeight of DataGridRow objects among an element's direct visual children, for
 * callers sizing a grid to its rows; a child counts only if it is both T and DataGridRow.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZENVOFEN.Utility
{
    public  class ControlHelper
    {
        public static double GetHeightForAllChildren<T>(DependencyObject depObj) where T : DependencyObject {
            // Starts at -1, so two matching 20-unit rows give 39, and a null element or one with
            // no matching rows gives -1.
            double height = -1;
            if (depObj != null) {
                for (int i=0;i <VisualTreeHelper.GetChildrenCount(depObj); i++) {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T) {
                        Debug.WriteLine(child.ToString());
                        DataGridRow row = (child as DataGridRow);
                        if (row != null) {
                            Debug.WriteLine(row.ActualHeight.ToString());
                            height += row.ActualHeight;
                        }
                    }
                }
            }
            return height;
        }
    }
}
