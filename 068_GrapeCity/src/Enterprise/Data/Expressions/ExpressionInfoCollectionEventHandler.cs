namespace GrapeCity.Enterprise.Data.Expressions {
    /// <summary>
    /// Represents the method that handles expression info collection events.
    /// </summary>
    public delegate void ExpressionInfoCollectionEventHandler(object sender, ExpressionInfoCollectionEventArgs e);
}
