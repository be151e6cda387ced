using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Common
{
    /// <summary>
    /// Machine identity sent to the web service.
    /// </summary>
    public class cHardwareInfo
    {
        /// <summary>
        /// The address of the first network card that is not a loopback, as 12 hex digits, or
        /// an empty string when there is none.
        /// </summary>
        public string GetMacAddress()
        {
            NetworkInterface oCard = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback && x.GetPhysicalAddress().GetAddressBytes().Length > 0);
            return oCard == null ? string.Empty : oCard.GetPhysicalAddress().ToString();
        }
    }
}
