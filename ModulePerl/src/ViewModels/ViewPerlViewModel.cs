/*
 * MEF-exported view model that holds the IModel service given to its constructor.
 */
using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;
using System.Reflection.Emit;

namespace ModulePerl.ViewModels
{
    [Export(typeof(ViewPerlViewModel))]
    public class ViewPerlViewModel : BindableBase
    {
        public IModel data { get; set; }

        /// <summary>
        /// MEF supplies the exported IModel when it composes this view model.
        /// </summary>
        [ImportingConstructor]
        public ViewPerlViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
