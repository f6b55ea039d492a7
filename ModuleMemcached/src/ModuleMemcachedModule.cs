/*
 * Plugs the Memcached screen into the shell: when Prism initializes this MEF-exported module, it
 * registers ViewMemcached so that it appears in the content region, using the region manager
 * injected through the constructor.
 */
using System.ComponentModel.Composition;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using Infrastructure;
using ModuleMemcached.Views;

namespace ModuleMemcached
{
    [ModuleExport(typeof(ModuleMemcachedModule))]
    public class ModuleMemcachedModule : IModule
    {
        IRegionManager _regionManager;
        [ImportingConstructor]
        public ModuleMemcachedModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewMemcached));
        }
    }
}
