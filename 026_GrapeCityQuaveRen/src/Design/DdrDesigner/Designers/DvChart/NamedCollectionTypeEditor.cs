using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Collection dialog for the DV chart's named item lists (encoding values, details, palette
    /// colors, axes, legends): each item is listed under the name its designer shows.
    /// </summary>
    internal class NamedCollectionTypeEditor : CollectionTypeEditor
    {
        public NamedCollectionTypeEditor(System.Type type) : base(type)
        {
        }

        protected override string GetDisplayText(object value) => value?.ToString() ?? base.GetDisplayText(value);
    }
}
