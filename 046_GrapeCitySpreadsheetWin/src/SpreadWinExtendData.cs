using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a style (its editor and renderer cell types), made by the factory's
    /// CreateExtendData and kept in the style data's extended slot. The grid keeps its cells' types
    /// itself, so no kind of it is made here: each kind says how it composes, merges and saves.
    /// </summary>
    internal abstract class SpreadWinExtendData : ICompositeExtendData
    {
        /// <summary>Sets the editor and the renderer.</summary>
        internal abstract void UpdateEditorRenderer(object editor, object renderer);

        /// <summary>Sets the editor and the renderer from a number format's cell type.</summary>
        internal abstract void UpdateFromFormatter(object cellType);

        /// <summary>The index in the alternating rows' cycle the style is fixed to, or int.MinValue.</summary>
        internal abstract int GetAlterIndex();

        /// <summary>The name of the named style the style is based on, or null.</summary>
        internal abstract string GetParent();

        /// <summary>Marks a composed data as one that may be kept and shared.</summary>
        internal abstract void AllowToReuse();

        /// <summary>Keeps only what this data and the other (a column block's) have alike.</summary>
        internal abstract void ProcessCombineStyle(SpreadWinExtendData other);

        public abstract bool IsReusable { get; }
        public abstract bool CanAffectToPreferredRowHeight { get; }
        public abstract void Composite(ICompositeExtendData other);
        public abstract void Merge(ICompositeExtendData other);
        public abstract void CopyFrom(ICompositeExtendData source);
        public abstract ICompositeExtendData RemoveDifferentData(ICompositeExtendData other);
        public abstract ICompositeExtendData Clone();
        public abstract bool IsEmpty();
        public abstract bool Equals(IExtendedData other);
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
