using System.Windows.Controls;
using Infrastructure.Services;

namespace ModuleDynDNS.Views
{
    /// <summary>
    /// The providers' password boxes of the DynDNS view and of the control panel's DynDNS page: a
    /// PasswordBox has no binding, so the boxes take the model's passwords (Show) and their changes
    /// go back to the model (Store).
    /// </summary>
    public sealed class DynDNSPasswords
    {
        private readonly PasswordBox dnsomatic, noip, dyndns, easydyndns;
        private bool filling;

        public DynDNSPasswords(PasswordBox dnsomatic, PasswordBox noip, PasswordBox dyndns, PasswordBox easydyndns)
        {
            this.dnsomatic = dnsomatic;
            this.noip = noip;
            this.dyndns = dyndns;
            this.easydyndns = easydyndns;
        }

        public void Show(IModel data)
        {
            if (data == null)
                return;
            filling = true;
            dnsomatic.Password = data.DnsOMaticPassword ?? string.Empty;
            noip.Password = data.NoIpPassword ?? string.Empty;
            dyndns.Password = data.DynDnsPassword ?? string.Empty;
            easydyndns.Password = data.EasyDynDnsPassword ?? string.Empty;
            filling = false;
        }

        public void Store(IModel data)
        {
            if (data == null || filling)
                return;
            data.DnsOMaticPassword = dnsomatic.Password;
            data.NoIpPassword = noip.Password;
            data.DynDnsPassword = dyndns.Password;
            data.EasyDynDnsPassword = easydyndns.Password;
        }
    }
}
