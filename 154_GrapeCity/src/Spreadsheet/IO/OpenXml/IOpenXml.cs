/*
 * Pairs OpenXML writing and reading for one type: CanExport gates Export to an XmlWriter, and
 * CanImport gates Import from an XmlReader, which yields a T.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IOpenXml<T>
    {
        bool CanExport(ExportContext context);

        void Export(System.Xml.XmlWriter writer, ExportContext context);

        bool CanImport();

        T Import(System.Xml.XmlReader reader, ImportContext context);
    }
}
