using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace ModuleMySQL.ViewModels
{
    [Export(typeof(ViewMySQLViewModel))]
    public class ViewMySQLViewModel : BindableBase
    {
        /// <summary>
        /// The shared IModel, set once by MEF through the importing constructor.
        /// </summary>
        public IModel data { get; set; }

        [ImportingConstructor]
        public ViewMySQLViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
