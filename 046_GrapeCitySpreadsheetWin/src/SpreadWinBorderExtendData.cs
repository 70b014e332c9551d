using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a border (its complex borders), kept in the border's extended slot.
    /// The grid keeps its cells' borders itself, so no kind of it is made here: each kind says how
    /// it composes, merges and saves.
    /// </summary>
    internal abstract class SpreadWinBorderExtendData : IBorderCompositeExtendData
    {
        /// <summary>True when the data holds a border the four plain sides cannot show.</summary>
        internal abstract bool ContainsComplexBorder();

        /// <summary>
        /// The part of the complex border the cell (row, column) of the span (spanRow, spanColumn) to
        /// (spanRow2, spanColumn2) shows: only the span's outer edges.
        /// </summary>
        internal abstract IBorderCompositeExtendData CreateComplexBorderForSpanCells(int row, int column, int spanRow, int spanColumn, int spanRow2, int spanColumn2);

        public abstract bool IsReusable { get; }
        public abstract IBorderCompositeExtendData Clone();
        public abstract IBorderCompositeExtendData Clone(BorderSides borderSides);
        public abstract void Composite(IBorderCompositeExtendData aboveBorderExtendData, BorderSides borderSides);
        public abstract void Merge(IBorderCompositeExtendData belowBorderExtendData, BorderSides borderSides);
        public abstract void ClearCached();
        public abstract void GetBorderLine(BordersIndex bordersIndex, out Color color, out int size, out BorderLineStyle borderLineStyle);
        public abstract bool IsEmpty();
        public abstract bool Equals(IExtendedData other);
        public abstract bool Equals(IBorderCompositeExtendData other);
        public abstract void ImportExtensionData(XmlReader reader, ImportContext context);
        public abstract bool IsRequiredExport(ExportContext context);
        public abstract void ExportExtensionData(XmlWriter writer, ExportContext context);
        public abstract Guid Key { get; }
        public abstract void Attach(Styles owner);
        public abstract void Detach(Styles owner);
        public abstract void ImportExtensionData(XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<Styles> extensibleObject, Guid key);
        public abstract bool IsRequiredExport(ExportContext context, Guid key);
        public abstract void ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Styles> extensibleObject, Guid key);
    }
}
