/*
 * Holds one IIS site as read back: its id, name, the address, port and host header of its http
 * binding, and its root physical path.
 */
namespace Custom
{
    public sealed class IisSite
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }
        
        public string Header { get; set; }

        public string RootPhysicalPath { get; set; }
    }
}
