using System.Linq;
using System.Net;
using System.Net.Sockets;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.MainInterFace
{
    /// <summary>
    /// The device's own IPv4 address, looked up once (empty when it has none).
    /// </summary>
    public class SearchIpAddress : Singleton<SearchIpAddress>
    {
        private string _ipAdd;

        public string IPAdd
        {
            get
            {
                if (_ipAdd == null)
                {
                    IPAddress ip = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    _ipAdd = ip == null ? string.Empty : ip.ToString();
                }
                return _ipAdd;
            }
        }
    }
}
