// Stand-in for MahApps.Metro.Controls.SplitButton: a list of choices in a drop-down, the chosen one shown.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class SplitButton : ComboBox
    {
    }
}
