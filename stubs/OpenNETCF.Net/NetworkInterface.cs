// Stand-in for OpenNETCF.Net.NetworkInformation (OpenNETCF Smart Device Framework), which no package registry
// serves. Only the members the Command Module calls, handed on to System.Net.NetworkInformation.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace OpenNETCF.Net.NetworkInformation
{
    public interface INetworkInterface
    {
        IPAddress CurrentIpAddress { get; }
        IPAddress CurrentSubnetMask { get; }
    }

    public class NetworkInterface : INetworkInterface
    {
        private NetworkInterface(IPAddress address, IPAddress mask)
        {
            CurrentIpAddress = address;
            CurrentSubnetMask = mask;
        }

        public IPAddress CurrentIpAddress { get; private set; }
        public IPAddress CurrentSubnetMask { get; private set; }

        // Every interface that is up and has an IPv4 address, with that address and its mask.
        public static INetworkInterface[] GetAllNetworkInterfaces()
        {
            List<INetworkInterface> result = new List<INetworkInterface>();
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up) continue;
                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (unicast.Address.AddressFamily == AddressFamily.InterNetwork && unicast.IPv4Mask != null)
                    {
                        result.Add(new NetworkInterface(unicast.Address, unicast.IPv4Mask));
                        break;
                    }
                }
            }
            return result.ToArray();
        }
    }
}
