/*
 * Binds the dialog's fields to the given shared model by making it the DataContext, so edits made
 * in the window land directly on that object.
 */
namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for MySQLEnterTransferParameters.xaml
    /// </summary>
    public partial class MySQLEnterTransferParameters : WindowBase
    {

        private Infrastructure.Services.IModel data;

        public MySQLEnterTransferParameters(Infrastructure.Services.IModel data)
        {
            InitializeComponent();

            this.data = data;

            this.DataContext = this.data;

        }
    }
}
