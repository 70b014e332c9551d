using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    /// <summary>
    /// A node in the library tree; Children is a mutable list that the model changes under its
    /// lock.
    /// </summary>
    internal abstract class ReportsLibraryItem
    {
        protected ReportsLibraryItem(string name)
        {
            Name = name;
            Children = new List<ReportsLibraryItem>();
        }

        public string Name { get; private set; }

        public ICollection<ReportsLibraryItem> Children { get; private set; }

    }

    internal class ReportsLibraryRoot : ReportsLibraryItem
    {
        public ReportsLibraryRoot(string name) : base(name)
        {
        }
    }
}
