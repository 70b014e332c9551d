using GrapeCity.IO.Packaging;
using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes one object into one package part, the counterpart of PackagePartReader.
  /// </summary>
  internal abstract class PackagePartWriter<T> : PackagePartWriterBase
  {
    public abstract void Save(T instance, PackagePart packagePart, ExportContext context);
  }

  internal abstract class PackagePartWriterBase
  {
    /// <summary>
    /// A writer over the part's stream, emptied first: UTF-8 without a byte order mark; disposing
    /// the writer closes the stream.
    /// </summary>
    internal static XmlWriter GetWriter(PackagePart packagePart)
    {
      var settings = new XmlWriterSettings
      {
        Encoding = new UTF8Encoding(false),
        CloseOutput = true
      };
      return XmlWriter.Create(packagePart.GetStream(FileMode.Create, FileAccess.Write), settings);
    }
  }
}
