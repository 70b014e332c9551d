namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Handles the collection editor's FieldsCollectionChanging/FieldsCollectionChanged (add, remove, move of fields).
    /// </summary>
    internal delegate void FieldsCollectionChangeHandler<T>(object sender, FieldsCollectionChangeEventArgs<T> e);

    /// <summary>
    /// Handles the collection editor's FieldsChanged (a property of fields changed).
    /// </summary>
    internal delegate void FieldsChangeHandler<T>(object sender, FieldsChangeEventArgs<T> e);
}
