namespace GrapeCity.Drawing
{
    /// <summary>
    /// The item NamedItemCollection keeps (Drawing.cs): looked up by its name, copied by its own copy method when the
    /// collection is cloned.
    /// </summary>
    internal abstract class NamedItem
    {
        internal abstract string Name { get; }

        /// <summary>Returns a copy of this item that shares nothing with it.</summary>
        internal abstract NamedItem _b();

        /// <summary>Deletes the item from its owner (the collection's DeleteAll calls it for each item, last first).</summary>
        internal abstract void Delete();
    }
}
