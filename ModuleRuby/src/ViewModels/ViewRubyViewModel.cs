/*
 * View model that MEF composes, with an IModel instance injected through the constructor and
 * exposed publicly as data.
 */
using Infrastructure.Services;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace ModuleRuby.ViewModels
{
    [Export(typeof(ViewRubyViewModel))]
    public class ViewRubyViewModel : BindableBase
    {
        public IModel data { get; set; }

        [ImportingConstructor]
        public ViewRubyViewModel(IModel data)
        {
            this.data = data;
        }
    }
}
