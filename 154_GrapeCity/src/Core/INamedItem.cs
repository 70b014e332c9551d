namespace GrapeCity.Core{
    /// <summary>
    /// Contract for items found by Name that can be cloned and deleted.
    /// </summary>
    interface INamedItem {
        // Summary:
        //     Returns name of the item.
        string Name { get; }
        INamedItem Clone();
        void Delete();
    }
}
