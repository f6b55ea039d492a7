using System.Windows.Controls;

namespace ZENVOFEN.UserControls
{
    /// <summary>
    /// Interaction logic for CircleWaitUserControl.xaml: a turning ring shown while work runs.
    /// </summary>
    public partial class CircleWaitUserControl : UserControl
    {
        public CircleWaitUserControl()
        {
            InitializeComponent();
        }
    }
}
