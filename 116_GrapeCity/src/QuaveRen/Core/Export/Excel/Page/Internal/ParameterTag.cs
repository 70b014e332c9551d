/*
 * Wraps an already resolved parameter value as a template tag, handing the base an empty name and
 * returning the stored object unchanged as its Value.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Represents a parameter value
    /// </summary>
    using GrapeCity.SharpCells.Implementation.Biff;
    internal class ParameterTag : TemplateTag
    {
        private object value;

        public ParameterTag(ExportContext context, object value) : base(context, string.Empty)
        {
            this.value = value;
        }

        public override object Value
        {
            get { return value; }
        }
    }
}
