using System.Linq;
using System.Net.NetworkInformation;

namespace milefen.Court.Client.Core
{
    /// <summary>Facts about this machine.</summary>
    public static class GetSystemInfoHelper
    {
        /// <summary>
        /// MAC address of the first working network card that has one (e.g. "00:1A:2B:3C:4D:5E"),
        /// or "" when there is none.
        /// </summary>
        public static string GetMacAddress()
        {
            var cards = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                .OrderBy(n => n.OperationalStatus == OperationalStatus.Up ? 0 : 1);
            var card = cards.FirstOrDefault();
            return card == null ? "" : string.Join(":", card.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }
    }
}
