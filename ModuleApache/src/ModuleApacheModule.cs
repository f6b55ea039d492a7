using Infrastructure;
using ModuleApache.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace ModuleApache
{
    /// <summary>
    /// Exported through MEF so Prism discovers and loads this module; Initialize registers the
    /// Apache settings view with the content region.
    /// </summary>
    [ModuleExport(typeof(ModuleApacheModule))]
    public class ModuleApacheModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleApacheModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewApache));
        }
    }
}
