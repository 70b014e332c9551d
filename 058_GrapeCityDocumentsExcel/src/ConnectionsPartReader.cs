/*
 * Copies the whole text of xl/connections.xml, when the package has it, into the workbook's
 * Thumbnail property; otherwise the property is left unchanged.
 */
using System.IO;

namespace GrapeCity.Documents.Excel
{
	internal static class ConnectionsPartReader
	{
		internal static void ReadConnections(IPackageArchive archive, WorkbookDocument workbook)
		{
			IPackageEntry entry = archive.OpenEntry("xl/connections.xml");
			if (entry != null)
			{
				using (Stream stream = entry.OpenStream())
				{
					workbook.Thumbnail = XmlHelper.ReadAllText(stream);
				}
			}
		}
	}
}
