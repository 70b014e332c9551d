using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Actions
{
    public partial class ActionHide
    {
        /// <summary>An object a hide action can show or hide: a field, a widget or a field name.</summary>
        public interface ILinkedObject : IPdfObject
        {
        }
    }

    public abstract partial class ActionFieldsBase
    {
        /// <summary>A field a form action lists: a field object or a field name.</summary>
        public interface IFieldDef : IPdfObject
        {
        }
    }
}
