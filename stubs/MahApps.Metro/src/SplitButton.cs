// Stand-in for MahApps.Metro.Controls.SplitButton: a button (Command) showing the chosen item,
// beside an arrow that opens the list of choices in a drop-down.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    public class SplitButton : ComboBox
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(SplitButton), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(SplitButton), new PropertyMetadata(null));

        public SplitButton()
        {
            // [ main button: the chosen item ][ ▾ ] with the combo box's own popup below.
            var panel = new FrameworkElementFactory(typeof(DockPanel));

            var arrow = new FrameworkElementFactory(typeof(ToggleButton));
            arrow.SetValue(DockPanel.DockProperty, Dock.Right);
            arrow.SetValue(ContentControl.ContentProperty, "\u25BE");
            arrow.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IsDropDownOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            panel.AppendChild(arrow);

            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsDropDownOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            popup.AppendChild(border);
            panel.AppendChild(popup);

            var main = new FrameworkElementFactory(typeof(Button));
            main.SetBinding(ContentControl.ContentProperty, new Binding(nameof(SelectionBoxItem)) { RelativeSource = RelativeSource.TemplatedParent });
            main.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                e.Handled = true;
                if (Command != null && Command.CanExecute(CommandParameter))
                    Command.Execute(CommandParameter);
            }));
            panel.AppendChild(main);

            Template = new ControlTemplate(typeof(SplitButton)) { VisualTree = panel };
        }

        // Run by the main part of the button, not by the arrow or a choice in the list.
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
