/*
 * Prism module found through its MEF export. The constructor keeps the injected region manager so
 * that Initialize can register ViewPerl with the shared content region.
 */
using Infrastructure;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using ModulePerl.Views;

namespace ModulePerl
{
    [ModuleExport(typeof(ModulePerlModule))]
    public class ModulePerlModule : IModule
    {
        IRegionManager _regionManager;

        [ImportingConstructor]
        public ModulePerlModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Prism creates the view from this type and adds it once the content region exists.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewPerl));
        }
    }
}
