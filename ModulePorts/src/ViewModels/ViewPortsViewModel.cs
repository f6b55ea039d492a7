/*
 * The MEF-exported view model for the ports view keeps the IModel service injected through its
 * constructor and exposes it through the data property for binding.
 */
using System.ComponentModel.Composition;
using Prism.Mvvm;
using Infrastructure.Services;

namespace ModulePorts.ViewModels
{
    [Export(typeof(ViewPortsViewModel))]
    public class ViewPortsViewModel : BindableBase
    {
        private IModel _data;

        public IModel data
        {
            get { return _data; }       // get method
            set { _data = value; }  // set method
        }

        [ImportingConstructor]
        public ViewPortsViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
