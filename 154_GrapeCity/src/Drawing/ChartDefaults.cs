// In the global namespace: the chart styles name it global::ChartDefaults.
/// <summary>How a text body fits its shape (TextBodyProperties.AutoFit): a:noAutofit, a:normAutofit, a:spAutoFit.</summary>
internal enum ChartDefaults : byte
{
    /// <summary>noAutofit: neither text nor shape changes.</summary>
    None = 0,
    /// <summary>normAutofit: the text shrinks (fontScale, lnSpcReduction) to fit the shape.</summary>
    Normal = 1,
    /// <summary>spAutoFit: the shape grows to fit the text.</summary>
    Rect = 2,
}
