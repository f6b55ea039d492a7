using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace ModuleApache.ViewModels
{
    [Export(typeof(ViewApacheViewModel))]
    public class ViewApacheViewModel : BindableBase
    {
        /// <summary>
        /// The shared IModel, set once by MEF through the importing constructor.
        /// </summary>
        public IModel data { get; set; }

        [ImportingConstructor]
        public ViewApacheViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
