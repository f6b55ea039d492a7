using Infrastructure;
using ModulePHP.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace ModulePHP
{
    /// <summary>
    /// Exported through MEF so Prism discovers and loads this module; Initialize registers the
    /// PHP settings view with the content region.
    /// </summary>
    [ModuleExport(typeof(ModulePHPModule))]
    public class ModulePHPModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModulePHPModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewPHP));
        }
    }
}
