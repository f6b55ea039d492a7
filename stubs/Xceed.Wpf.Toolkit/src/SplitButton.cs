// Stand-in for Xceed.Wpf.Toolkit.SplitButton: a button (Click) beside an arrow that opens DropDownContent in a popup.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class SplitButton : ContentControl
    {
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SplitButton));

        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            nameof(DropDownContent), typeof(object), typeof(SplitButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(SplitButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SplitButton()
        {
            // [ main button: Content ][ ▾ ] with a popup below holding DropDownContent.
            var panel = new FrameworkElementFactory(typeof(DockPanel));

            var arrow = new FrameworkElementFactory(typeof(ToggleButton));
            arrow.SetValue(DockPanel.DockProperty, Dock.Right);
            arrow.SetValue(ContentControl.ContentProperty, "\u25BE");
            arrow.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IsOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            panel.AppendChild(arrow);

            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            var dropDown = new FrameworkElementFactory(typeof(ContentPresenter));
            dropDown.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(DropDownContent)) { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(dropDown);
            popup.AppendChild(border);
            panel.AppendChild(popup);

            var main = new FrameworkElementFactory(typeof(Button));
            main.SetBinding(ContentControl.ContentProperty, new Binding(nameof(Content)) { RelativeSource = RelativeSource.TemplatedParent });
            main.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                e.Handled = true;
                RaiseEvent(new RoutedEventArgs(ClickEvent, this));
            }));
            panel.AppendChild(main);

            // The template is a local value, so a Template set by a Style is ignored here; the
            // real control takes its template from a style.
            Template = new ControlTemplate(typeof(SplitButton)) { VisualTree = panel };
        }

        // Raised by the main part of the button, not by the arrow.
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }
}
