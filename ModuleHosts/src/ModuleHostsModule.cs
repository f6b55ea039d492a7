/*
 * Registers the hosts view with the content region when the module loads, using the region manager
 * passed in by MEF composition.
 */
using ModuleHosts.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;
using Infrastructure;

namespace ModuleHosts
{
    [ModuleExport(typeof(ModuleHostsModule))]
    public class ModuleHostsModule : IModule
    {
        private IRegionManager _regionManager;
        [ImportingConstructor]
        public ModuleHostsModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registers the view type rather than an instance, so Prism creates the view when the
            // content region is shown.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewHosts));
        }
    }
}
