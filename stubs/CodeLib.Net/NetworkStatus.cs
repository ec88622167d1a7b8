// Stands in for QiHe.CodeLib.Net's NetworkStatus: whether any network connection is up.
using System.Net.NetworkInformation;

namespace QiHe.CodeLib.Net
{
    public static class NetworkStatus
    {
        public static bool IsAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
