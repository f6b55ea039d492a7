/*
 * An attached property that, when set on a Viewbox, lets Ctrl plus the mouse wheel change the
 * ImageScale of the StartPageViewModel stored in that same property. Setting the value subscribes
 * the wheel handler. The handler reads the view model back from the sender on each event, so it
 * always uses the value currently attached.
 */
using ZENVOFEN.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZENVOFEN.Views.Behavior
{
    public class ViewBoxScaler
    {
        public static StartPageViewModel GetDataContextData(DependencyObject obj)
        {
            return (StartPageViewModel)obj.GetValue(DataContextDataProperty);
        }

        public static void SetDataContextData(DependencyObject obj, StartPageViewModel value)
        {
            obj.SetValue(DataContextDataProperty, value);
        }

        public static readonly DependencyProperty DataContextDataProperty =
            DependencyProperty.RegisterAttached("DataContextData", typeof(StartPageViewModel), typeof(ViewBoxScaler), new PropertyMetadata(null, OnScaleBox));

        /// <summary>
        /// Only a Viewbox gets the wheel handler; on other elements the property just holds the
        /// view model.
        /// </summary>
        private static void OnScaleBox(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Viewbox)
            {
                var view = (Viewbox)d;
                view.PreviewMouseWheel += textEditor_PreviewMouseWheel;
            }
        }

        private static void textEditor_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The comparison is exact, so Ctrl+Shift with the wheel does not zoom.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                var dependencyObject = sender as DependencyObject;

                if (dependencyObject.GetValue(DataContextDataProperty) is StartPageViewModel)
                {
                    var viewModel = dependencyObject.GetValue(
                        DataContextDataProperty) as StartPageViewModel;

                    if (viewModel != null)
                    {
                        // Each wheel event changes the scale by a fixed 0.1, whatever the size of
                        // Delta. For example, 1.0 becomes 1.1 when the wheel moves away from the
                        // user and 0.9 when it moves toward them. The event is not marked handled,
                        // so it keeps routing.
                        if (e.Delta > 0)
                        {
                            viewModel.ImageScale += 0.1f;
                        }
                        else
                        {
                            viewModel.ImageScale -= 0.1f;
                        }
                    }
                }
            }
        }
    }
}
