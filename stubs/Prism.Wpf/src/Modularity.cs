// Stand-in for Prism.Wpf's module contracts.
namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleManager
    {
        void Run();
    }
}
