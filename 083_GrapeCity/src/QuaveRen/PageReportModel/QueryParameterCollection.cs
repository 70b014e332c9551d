using System;
using System.Collections;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides a collection of QueryParameter objects.
    /// </summary>
    [Serializable]
    public sealed class QueryParameterCollection : CollectionBase
    {
        /// <summary>
        /// The constructor is internal, so query parameter lists come only from their owning model
        /// objects.
        /// </summary>
        internal QueryParameterCollection() { }
        /// <summary>
        /// Gets or sets a QueryParameter object located at the specified index in the collection.
        /// </summary>
        public QueryParameter this[int index]
        {
            get => (QueryParameter)List[index];
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a QueryParameter object to the end of the collection.
        /// </summary>
        public int Add(QueryParameter value)
        {
            return (List.Add((object)value));
        }

        /// <summary>
        /// Retrieves the index of a specified QueryParameter object in the collection.
        /// </summary>
        public int IndexOf(QueryParameter value)
        {
            return (List.IndexOf((object)value));
        }

        /// <summary>
        /// Performs additional operations before an object is validated.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Each insert or set must be a QueryParameter, otherwise an ArgumentException is
            // thrown before the list changes.
            if (!(value is QueryParameter))
            {
                // QueryParameter object is expected
                throw new ArgumentException(
                    DdrResources.GetString(DdrResources.ResourceKey.InvalidValueType, typeof(QueryParameter).FullName));
            }
        }
        /// <summary>
        /// A null source is ignored; items are shared by reference with the source collection.
        /// </summary>
        internal void AddRange(QueryParameterCollection collection)
        {
            if (collection is null)
                return;
            foreach (QueryParameter item in collection)
                Add(item);
        }
    }
}
