using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A data (value) field of a pivot table: the source field, its name, the summary function,
    /// the show-values-as calculation with its base field and item, and the number format.
    /// </summary>
    internal class DataFieldModel
    {
        public DataFieldModel(PivotTable2 owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The pivot table that holds the field.
        /// </summary>
        public PivotTable2 Owner { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// The index of the source field in the pivot table's fields.
        /// </summary>
        public int FieldIndex { get; set; }

        public ConsolidationFunction Function { get; set; }

        public PivotFieldCalculation ShowDataAs { get; set; } = PivotFieldCalculation.NoAdditionalCalculation;

        /// <summary>
        /// The field and item the calculation refers to (-1 = none).
        /// </summary>
        public int BaseField { get; set; } = -1;

        public int BaseItem { get; set; } = -1;

        /// <summary>
        /// The number format's index (-1 = none).
        /// </summary>
        public int NumberFormatId { get; set; } = -1;

        public bool IsLoading { get; set; }

        /// <summary>
        /// The cached field adapter of this data field (PivotFieldCollection).
        /// </summary>
        public object Adapter { get; set; }

        /// <summary>
        /// The source field is a calculated field (it has a formula in the pivot cache).
        /// </summary>
        public bool IsCalculated
        {
            get
            {
                if (Owner == null || FieldIndex < 0 || FieldIndex >= Owner.CacheDefinition.Fields.Count)
                    return false;
                return Owner.CacheDefinition.Fields[FieldIndex].HasFormula;
            }
        }

        /// <summary>
        /// A copy for another pivot table.
        /// </summary>
        public DataFieldModel Clone(PivotTable2 owner)
        {
            var copy = (DataFieldModel)MemberwiseClone();
            copy.Owner = owner;
            return copy;
        }

        /// <summary>
        /// The data body cells of the data field at index in the owner's DataFields, laid out as
        /// PivotField2.GetCellRange lays out the values field: the whole body for one data field,
        /// else the column (or row) strips whose item level is index; level -1 counts for index 0.
        /// </summary>
        public IntervalList GetCellRange(int index)
        {
            IntervalList result = new IntervalList();
            CellRange4 body = Owner.DataBodyRange;
            if (Owner.DataFields.Count <= 1)
            {
                result.AddRegion(body);
                return result;
            }
            bool dataOnColumns = !Owner.ColAxisFields.Exists(f => f < 0);
            System.Collections.Generic.List<PivotFieldSettings> items = dataOnColumns ? Owner.ColItems : Owner.RowItems;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].LevelIndex == index || (items[i].LevelIndex == -1 && index == 0))
                {
                    result.AddRegion(dataOnColumns
                        ? new CellRange4(body.Row, body.Column + i, body.RowCount, 1)
                        : new CellRange4(body.Row + i, body.Column, 1, body.ColumnCount));
                }
            }
            return result;
        }

        /// <summary>
        /// The calculation's name in the file (showDataAs / pivotShowAs).
        /// </summary>
        public static string ToShowDataAsText(PivotFieldCalculation calculation)
        {
            switch (calculation)
            {
                case PivotFieldCalculation.NoAdditionalCalculation:
                    return "normal";
                case PivotFieldCalculation.DifferenceFrom:
                    return "difference";
                case PivotFieldCalculation.PercentDifferenceFrom:
                    return "percentDiff";
                case PivotFieldCalculation.PercentOf:
                    return "percent";
                case PivotFieldCalculation.PercentOfColumn:
                    return "percentOfCol";
                case PivotFieldCalculation.PercentOfParentColumn:
                    return "percentOfParentCol";
                case PivotFieldCalculation.PercentRunningTotal:
                    return "percentOfRunningTotal";
                case PivotFieldCalculation.RankDecending:
                    return "rankDescending";
                case PivotFieldCalculation.RunningTotal:
                    return "runTotal";
                default:
                    return StringHelper.ToCamelCase(calculation.ToString());
            }
        }

        /// <summary>
        /// The calculation of a showDataAs name; an unknown name is no calculation.
        /// </summary>
        public static PivotFieldCalculation ParseShowDataAs(string text)
        {
            foreach (PivotFieldCalculation calculation in Enum.GetValues(typeof(PivotFieldCalculation)))
            {
                if (string.Equals(ToShowDataAsText(calculation), text, StringComparison.OrdinalIgnoreCase))
                    return calculation;
            }
            return PivotFieldCalculation.NoAdditionalCalculation;
        }
    }
}
