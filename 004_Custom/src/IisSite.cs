/*
 * Holds a site's id, name, address, port, header and root physical path as plain settable values.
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
