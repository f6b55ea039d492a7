using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace ModulePHP.ViewModels
{
    [Export(typeof(ViewPHPViewModel))]
    public class ViewPHPViewModel : BindableBase
    {
        /// <summary>
        /// The shared IModel, set once by MEF through the importing constructor.
        /// </summary>
        public IModel data { get; set; }

        [ImportingConstructor]
        public ViewPHPViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
