namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// An item of a named collection (KeyedCollection2: table styles, pivot fields): looked up by
    /// its name, copied when the collection is cloned and told when it is removed.
    /// </summary>
    public interface CopyableElement
    {
        string Name { get; }

        CopyableElement Clone();

        void Delete();
    }
}
