namespace GrapeCity.Documents.OpenType
{
    /// <summary>Told by the text layout recognition each time a stage is done (the sender is the layout).</summary>
    internal delegate void ProgressHandler(object sender, ProcessingStage2 stage);
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Told by the text layout analysis each time a step is done: 0 after duplicates are removed,
    /// 1 after tokens are merged, 2 after overlays are found.
    /// </summary>
    internal delegate void ProgressCallback(TextLayoutAnalyzer analyzer, int step);
}
