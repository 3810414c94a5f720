// Stand-in for the Windows Network List Manager's interop assembly (Interop.NETWORKLIST), which these machines
// lack. Only the members the code calls; the answers come from this machine's real network state.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace NETWORKLIST
{
    [ComImport, Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkListManager
    {
        bool IsConnectedToInternet { get; }
        bool IsConnected { get; }
    }

    [ComImport, Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
    [CoClass(typeof(NetworkListManagerClass))]
    public interface NetworkListManager : INetworkListManager
    {
    }

    public class NetworkListManagerClass : NetworkListManager
    {
        // Connected: a network interface other than loopback is up.
        public virtual bool IsConnected
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        // Connected to the internet: such an interface also has a default gateway.
        public virtual bool IsConnectedToInternet
        {
            get
            {
                return IsConnected && NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                    n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().GatewayAddresses.Count > 0);
            }
        }
    }
}
