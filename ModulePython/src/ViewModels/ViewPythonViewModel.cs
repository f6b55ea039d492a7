/*
 * Exposes the MEF-supplied IModel to bindings as the data property.
 */
using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace ModulePython.ViewModels
{
    [Export(typeof(ViewPythonViewModel))]
    public class ViewPythonViewModel : BindableBase
    {
        public IModel data { get; set; }

        /// <summary>
        /// MEF calls this constructor and passes in the exported IModel.
        /// </summary>
        [ImportingConstructor]
        public ViewPythonViewModel( IModel data)
        {
            this.data = data;
        }
    }
}
