/*
 * Prism module, exported to MEF, that places the Ruby view into the shell's content region when
 * the module catalog initializes it.
 */
using Infrastructure;
using ModuleRuby.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace ModuleRuby
{
    [ModuleExport(typeof(ModuleRubyModule))]
    public class ModuleRubyModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleRubyModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registers the view type rather than an instance, so the region manager creates
            // ViewRuby itself when the content region appears.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewRuby));
        }
    }
}
