using Infrastructure;
using ModuleMySQL.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace ModuleMySQL
{
    /// <summary>
    /// Exported through MEF so Prism discovers and loads this module; Initialize registers the
    /// MySQL settings view with the content region.
    /// </summary>
    [ModuleExport(typeof(ModuleMySQLModule))]
    public class ModuleMySQLModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleMySQLModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewMySQL));
        }
    }
}
