/*
 * A Prism module exported through MEF that, when initialized, attaches the SMTP settings view to
 * the shell's content region.
 */
using ModulesSMTP.Views;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;
using Infrastructure;
using Prism.Mef.Modularity;

namespace ModulesSMTP
{
    [ModuleExport(typeof(ModuleSMTPModule))]
    public class ModuleSMTPModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleSMTPModule(IRegionManager regionManager)
        {
            this._regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registering by type leaves creating ViewSMTP to the container when the content
            // region is built.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewSMTP));
        }
    }
}
