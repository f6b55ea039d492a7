/*
 * Exported through MEF. It receives an IModel via its importing constructor and exposes that
 * instance as the bindable data property.
 */
using System.ComponentModel.Composition;
using Prism.Mvvm;
using Infrastructure.Services;

namespace ZENVOFEN.ViewModels
{
    [Export(typeof(HostsOverviewViewModel))]
    public class HostsOverviewViewModel : BindableBase
    {
        public IModel data { get; set; }

        [ImportingConstructor]
        public HostsOverviewViewModel(IModel data)
        {
            this.data = data;

        }
       
    }
}
