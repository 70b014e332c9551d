/*
 * Holds table, pivot and slicer style names, starting at the three default constants, along with a
 * style id, a selection flag and a TableStyleDefinitionCollection built from the given manager.
 * Members are plain accessors with no checks.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class TableStyleOptions
    {
        public const String DefaultTableStyle = "TableStyleMedium2";
        public const String DefaultSlicerStyle = "SlicerStyleLight1";
        public const String DefaultPivotStyle = "PivotStyleLight16";
        TableStyleDefinitionCollection context;
        int styleId;
        bool isSelected;
        string tableStyle;
        string pivotStyle;
        string slicerStyle;

        public TableStyleOptions(CustomStyleManager manager)
        {
            // Each instance builds its own collection; instances share one only if Context is
            // assigned.
            this.context = new TableStyleDefinitionCollection(manager);
            this.tableStyle = DefaultTableStyle;
            slicerStyle = DefaultSlicerStyle;
            pivotStyle = DefaultPivotStyle;
        }

        public TableStyleDefinitionCollection Context
        {
            get { return context; }
            set { context = value; }
        }

        public int StyleId
        {
            get { return styleId; }
            set { styleId = value; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public string TableStyle
        {
            get { return tableStyle; }
            set { tableStyle = value; }
        }

        public string PivotStyle
        {
            get { return pivotStyle; }
            set { pivotStyle = value; }
        }

        public string SlicerStyle
        {
            get { return slicerStyle; }
            set { slicerStyle = value; }
        }
    }
}
