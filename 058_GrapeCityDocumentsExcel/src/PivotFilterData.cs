namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A filter of a pivot table (the file's pivot filter): the field it filters, its kind,
    /// evaluation order and id, the measure it uses, its name, description and values, and the
    /// auto filter column that holds its criteria.
    /// </summary>
    internal class PivotFilterData
    {
        /// <summary>fld (-1 = none).</summary>
        public int FieldIndex { get; set; } = -1;

        /// <summary>The field's index in the pivot table, beside FieldIndex in the data source.</summary>
        public int OldFieldIndex { get; set; } = -1;

        /// <summary>mpFld (-1 = none).</summary>
        public int MemberPropertyFieldIndex { get; set; } = -1;

        public PivotFilterKind Kind { get; set; } = PivotFilterKind.Unknown;

        /// <summary>evalOrder (0 = default).</summary>
        public int EvaluationOrder { get; set; }

        /// <summary>id (-1 = none).</summary>
        public int Id { get; set; } = -1;

        /// <summary>iMeasureHier (-1 = none).</summary>
        public int MeasureHierarchyIndex { get; set; } = -1;

        /// <summary>iMeasureFld: the data field a value filter uses (-1 = none).</summary>
        public int MeasureFieldIndex { get; set; } = -1;

        public string Name { get; set; }

        public string Description { get; set; }

        public string StringValue1 { get; set; }

        public string StringValue2 { get; set; }

        public AutoFilterColumn AutoFilter { get; set; }

        /// <summary>
        /// Date filters compare whole days (the x15 filter extension).
        /// </summary>
        public bool UseWholeDay { get; set; }
    }
}
