/*
 * Prism loads this module through MEF, which injects the region manager. Initialize then places
 * the Python view into the shell's content region.
 */
using Infrastructure;
using ModulePython.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace ModulePython
{
    [ModuleExport(typeof(ModulePythonModule))]
    public class ModulePythonModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModulePythonModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;

        }

        public void Initialize()
        {
            // Prism builds the view when the content region appears, not during this call.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewPython));
        }
    }
}
