namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// One layer of the grid's style composition (cell, row, column, sheet, alternating row);
    /// the factory's GetCustomizeStyleCompositors gives them. A layer composes its style under the
    /// style above it (CompositorUtils.Compose: what the style above sets wins); a property-only
    /// layer composes only the extended data and the number format.
    /// </summary>
    internal abstract class BaseStyleCompositor : IStyleCompositor
    {
        private readonly bool propertyOnly;

        protected BaseStyleCompositor(bool propertyOnly)
        {
            this.propertyOnly = propertyOnly;
        }

        public abstract void Composite(Worksheet worksheet, int row, int column, ref StyleData currentStyle);

        /// <summary>The filter's data of a cell takes the layer's style as the cell does.</summary>
        public virtual void CompositeFilterData(Worksheet worksheet, int row, int column, ref StyleData aboveStyle)
        {
            Composite(worksheet, row, column, ref aboveStyle);
        }

        protected void ComposeStyleData(Worksheet worksheet, ref StyleData currentStyle, ref StyleData styleData)
        {
            CompositorUtils.Compose(worksheet, ref currentStyle, ref styleData, propertyOnly);
        }
    }
}
