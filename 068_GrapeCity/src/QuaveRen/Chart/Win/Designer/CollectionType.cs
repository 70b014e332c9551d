namespace GrapeCity.QuaveRen.Chart.Win.Designer {
    /// <summary>
    /// Tells designer callbacks whether the chart area collection or the legend collection changed.
    /// </summary>
    internal enum CollectionType {
        ChartAreas,
        Legends
    }
}
