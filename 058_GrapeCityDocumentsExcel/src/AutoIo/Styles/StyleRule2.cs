namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// A data source column of a cell type as stored in the sjs styles: the value key ("value"),
    /// the shown name ("name") and the width ("width"). Unset members stay null.
    /// </summary>
    internal class StyleRule2
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public double? Weight { get; set; }
    }
}
