using System;
using System.Collections;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies a collection of Property objects.
    /// </summary>
    [Serializable]
    public sealed class PropertyCollection : CollectionBase
    {
        /// <summary>
        /// The constructor is internal, so property lists come only from model objects in this
        /// assembly.
        /// </summary>
        internal PropertyCollection() { }
        /// <summary>
        /// Gets or sets a Property object located at the specified index in the collection.
        /// </summary>
        public Property this[int index]
        {
            get => (Property)List[index];
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a Property object to the end of the collection.
        /// </summary>
        public int Add(Property value)
        {
            return (List.Add((object)value));
        }

        /// <summary>
        /// Retrieves the index of a specified Property object in the collection.
        /// </summary>
        public int IndexOf(Property value)
        {
            return (List.IndexOf((object)value));
        }

        /// <summary>
        /// Performs additional operations before an object is validated.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Because CollectionBase routes every insert through this method, a wrong element type
            // throws before the list is changed.
            if (!(value is Property))
            {
                // Property object is expected
                throw new ArgumentException(
                    DdrResources.GetString(DdrResources.ResourceKey.InvalidValueType, typeof(Property).FullName));
            }
        }
        /// <summary>
        /// A null source adds nothing; items are added by reference, without copying.
        /// </summary>
        internal void AddRange(PropertyCollection collection)
        {
            if (collection is null)
                return;
            // Copying a collection into itself would change it during enumeration and throw.
            foreach (Property item in collection)
                Add(item);
        }
    }
}
