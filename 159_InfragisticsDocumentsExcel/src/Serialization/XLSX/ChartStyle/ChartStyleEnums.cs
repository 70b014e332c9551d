namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    /// <summary>How a chart color style applies its colors to the series (the chart style schema's ST_ColorStyleMethodEnum).</summary>
    internal enum ST_ColorStyleMethodEnum { cycle, withinLinear, acrossLinear, withinLinearReversed, acrossLinearReversed }

    /// <summary>The named value of a style color (ST_StyleColorEnum).</summary>
    internal enum ST_StyleColorEnum { auto }

    /// <summary>The modifiers of a chart style entry (ST_StyleEntryModifierEnum).</summary>
    internal enum ST_StyleEntryModifierEnum { allowNoFillOverride, allowNoLineOverride }

    /// <summary>The modifiers of a chart style reference (ST_StyleReferenceModifierEnum).</summary>
    internal enum ST_StyleReferenceModifierEnum { ignoreCSTransforms }
}
