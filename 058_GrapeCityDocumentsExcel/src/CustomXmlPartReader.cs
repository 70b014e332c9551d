/*
 * Loads numbered customXml/itemN.xml and itemPropsN.xml pairs, starting at 1, as raw byte arrays
 * into BinaryParts1 and BinaryParts2.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.Excel
{
	internal static class CustomXmlPartReader
	{
		internal static void ReadCustomXmlParts(IPackageArchive archive, WorkbookDocument workbook)
		{
			int num = 1;
			for (;;)
			{
				IPackageEntry entry = archive.OpenEntry("customXml/item" + num.ToString() + ".xml");
				if (entry == null)
				{
					break;
				}
				using (Stream stream = entry.OpenStream())
				{
					MemoryStream memoryStream = new MemoryStream();
					stream.CopyTo(memoryStream);
					workbook.BinaryParts1.Add(memoryStream.ToArray());
				}
				// The scan ends at the first missing item or itemProps part. If itemN exists
				// without itemPropsN, BinaryParts1 ends one entry longer than BinaryParts2.
				entry = archive.OpenEntry("customXml/itemProps" + num.ToString() + ".xml");
				if (entry == null)
				{
					break;
				}
				using (Stream stream2 = entry.OpenStream())
				{
					MemoryStream memoryStream2 = new MemoryStream();
					stream2.CopyTo(memoryStream2);
					workbook.BinaryParts2.Add(memoryStream2.ToArray());
				}
				num++;
			}
		}
	}
}
