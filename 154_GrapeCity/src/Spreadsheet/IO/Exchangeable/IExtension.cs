/*
 * Describes one Guid-keyed extension of an extensible owner. It can be attached to and detached
 * from that owner. It reads its data from an XML reader together with the source package part, and
 * writes it back to an XML writer on export.
 */
using System;
using System.ComponentModel;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IExtension<T> where T : IExtensibleObject<T>
    {
        Guid Key { get; }
        void Attach(T owner);
        void Detach(T owner);
        void ImportExtensionData(System.Xml.XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<T> extensibleObject, Guid key);
        /// <summary>
        /// A false result tells the exporter that this extension has nothing to write for the given
        /// key.
        /// </summary>
        bool IsRequiredExport(ExportContext context, Guid key);
        void ExportExtensionData(System.Xml.XmlWriter writer, ExportContext context, IExtensibleObject<T> extensibleObject, Guid key);
    }
}
