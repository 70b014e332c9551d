using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a row or column, kept as the extended data of the worksheet's axis
    /// (SpreadWorksheetAxisStorage stores only this kind). The grid keeps its rows' and columns'
    /// settings itself, so no kind of it is made here.
    /// </summary>
    internal abstract class SpreadWinAxisExtendData : IExtendedData
    {
        /// <summary>The row's or column's merge policy, or null when it sets none.</summary>
        internal abstract MergePolicy? GetMergePolicy();

        /// <summary>True when the data holds no setting (it is then not stored).</summary>
        internal abstract bool IsEmptyInternal();

        /// <summary>Writes the data into the axis data's element.</summary>
        internal abstract void Serialize(XmlWriter writer);

        public abstract bool IsEmpty();

        public abstract void ImportExtensionData(XmlReader reader, ImportContext context);

        public abstract bool IsRequiredExport(ExportContext context);

        public abstract void ExportExtensionData(XmlWriter writer, ExportContext context);

        public abstract bool Equals(IExtendedData other);
    }
}
