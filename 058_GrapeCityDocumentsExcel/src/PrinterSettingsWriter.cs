/*
 * Copies each entry of the workbook's BinaryParts3 list into its own part,
 * xl/printerSettings/printerSettingsN.bin.
 */
using System.IO;

namespace GrapeCity.Documents.Excel;

#nullable disable
internal static class PrinterSettingsWriter
{
  internal static void WritePrinterSettings(IPackageArchive archive, WorkbookDocument workbook)
  {
    for (int index = 0; index < workbook.BinaryParts3.Count; ++index)
    {
      // N counts from 1, so list index 0 goes to printerSettings1.bin.
      using (Stream stream = archive.GetEntry("xl/printerSettings/printerSettings" + (index + 1).ToString() + ".bin").OpenStream())
      {
        BinaryWriter binaryWriter = new BinaryWriter(stream);
        binaryWriter.Write(workbook.BinaryParts3[index]);
        // Flushing pushes any buffered bytes into the entry stream before the using block disposes
        // that stream.
        binaryWriter.Flush();
      }
    }
  }
}
