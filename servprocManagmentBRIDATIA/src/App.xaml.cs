using System.Security.Cryptography;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Media.Media3D;

namespace servprocManagmentBRIDATIA
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
