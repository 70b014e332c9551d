namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// The button cell type of the styles JSON (SjsButtonCellType): type name, the four margins,
    /// text and back colour.
    /// </summary>
    internal class ChartOptions
    {
        /// <summary>typeName.</summary>
        public string Title { get; set; }

        /// <summary>marginTop.</summary>
        public double? Left { get; set; }

        /// <summary>marginRight.</summary>
        public double? Top { get; set; }

        /// <summary>marginBottom.</summary>
        public double? Width { get; set; }

        /// <summary>marginLeft.</summary>
        public double? Height { get; set; }

        /// <summary>text.</summary>
        public string Caption { get; set; }

        /// <summary>buttonBackColor.</summary>
        public string Footer { get; set; }
    }
}
