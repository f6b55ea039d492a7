/*
 * Holds an IModel for the editor settings view; MEF passes it in through the importing constructor
 * and bindings read it via data.
 */
using Prism.Commands;
using Prism.Mvvm;
using System.ComponentModel.Composition;
using Infrastructure.Services;

namespace ModuleEditorSettings.ViewModels
{
    [Export(typeof(ViewEditorSettingsViewModel))]
    public class ViewEditorSettingsViewModel : BindableBase
    {
        private IModel _Data;

        public IModel data { get => _Data; set => _Data = value; }

        #region Constructor
        [ImportingConstructor]
        public ViewEditorSettingsViewModel(IModel data)
        {
            this.data = data;
        }
        #endregion
    }
}
