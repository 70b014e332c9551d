namespace GrapeCity.QuaveRen.Chart.Win.Designer {
    /// <summary>
    /// Tells designer callbacks whether the series collection or the item collection changed.
    /// </summary>
    internal enum CollectionType {
        Series,
        Items
    }
}
