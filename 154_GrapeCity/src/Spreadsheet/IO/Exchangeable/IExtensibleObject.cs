/*
 * Contract for an object that owns a collection of extensions and builds one from XML during
 * import, chosen by a Guid key. The self-referencing constraint ties each extension type to a
 * single owner type.
 */
using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IExtensibleObject<T> where T : IExtensibleObject<T>
    {
        IExtensionCollection<T> Extensions { get; }

        IExtension<T> CreateExtension(System.Xml.XmlReader reader, ImportContext context, Guid key);
    }
}
