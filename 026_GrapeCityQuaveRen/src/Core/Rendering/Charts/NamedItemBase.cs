/*
 * Defines a base for named chart items that act as both a group and a document map item. A null
 * name is stored as an empty string. Derived names are built from it, and page breaks, visibility
 * and custom text default to off or empty. Derived classes supply the label, the label value,
 * custom properties and data element output.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class NamedItemBase : Extensibility.Rendering.IGroup, Extensibility.Rendering.Components.IDocumentMapItem
    {
        public string Name { get; private set; }

        internal NamedItemBase(string name)
        {
            // A null name is normalized to an empty string, so Name and the names derived from it
            // never contain null.
            if (name == null)
                name = "";
            Name = name;
        }

        /// <summary>
        /// The "_Collection" suffix is appended to Name: for example, a name of "Series1" yields
        /// "Series1_Collection", and an empty name yields just "_Collection".
        /// </summary>
        public virtual string DataCollectionName => Name + "_Collection";

        public virtual string DataElementName => Name;

        public abstract Extensibility.Rendering.Components.DataElementOutput DataElementOutput { get; }

        public virtual bool PageBreakAtEnd => false;

        public virtual bool PageBreakAtStart => false;

        public virtual bool Hidden => false;

        public virtual string Custom => "";

        public abstract string Label { get; }

        public abstract object LabelValue { get; }

        public abstract Extensibility.Rendering.CustomPropertyCollection CustomProperties { get; }
    }
}
