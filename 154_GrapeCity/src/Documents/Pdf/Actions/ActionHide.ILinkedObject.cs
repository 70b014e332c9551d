using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal partial class ActionHide
    {
        /// <summary>An object a hide action can show or hide: a field, a widget or a field name.</summary>
        internal interface ILinkedObject : IPdfObject
        {
        }
    }

    internal abstract partial class ActionFieldsBase
    {
        /// <summary>A field a form action lists: a field object or a field name.</summary>
        internal interface IFieldDef : IPdfObject
        {
        }
    }
}
