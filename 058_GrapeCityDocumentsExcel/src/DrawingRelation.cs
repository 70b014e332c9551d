namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// One relationship a drawing, VML or rich-data part needs: its kind and the model object that
    /// carries the relationship id (a chart binding, a picture fill, a hyperlink...). The writers
    /// collect them, number them "rId1", "rId2", ... onto the items, and write the .rels part from them.
    /// </summary>
    internal class DrawingRelation
    {
        public DrawingRelation(ChartPartKind kind, object item)
        {
            this.Kind = kind;
            this.Item = item;
        }

        public ChartPartKind Kind { get; }

        public object Item { get; }
    }
}
