using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides a collection of ParameterValue objects.
    /// </summary>
    [Serializable]
    public sealed class ParameterValueCollection : CollectionBase
    {
        /// <summary>
        /// The constructor is internal, so instances are made only inside this assembly.
        /// </summary>
        internal ParameterValueCollection() { }
        /// <summary>
        /// Gets or sets a ParameterValue object located at the specified index in the collection.
        /// </summary>
        public ParameterValue this[int index]
        {
            get => (ParameterValue)List[index];
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a ParameterValue object to the end of the collection.
        /// </summary>
        public int Add(ParameterValue value)
        {
            return (List.Add((object)value));
        }

        /// <summary>
        /// Retrieves the index of a specified ParameterValue object in the collection.
        /// </summary>
        public int IndexOf(ParameterValue value)
        {
            return (List.IndexOf((object)value));
        }

        /// <summary>
        /// Performs additional operations before an object is validated.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Inserts and index sets both pass through here, so only ParameterValue objects can
            // enter the list.
            if (!(value is ParameterValue))
            {
                // ParameterValue object is expected
                throw new ArgumentException(
                    DdrResources.GetString(DdrResources.ResourceKey.InvalidValueType, typeof(ParameterValue).FullName));
            }
        }
        /// <summary>
        /// A null source is ignored; the method is internal, so only this assembly can bulk-copy
        /// values.
        /// </summary>
        internal void AddRange(ParameterValueCollection collection)
        {
            if (collection is null)
                return;
            // Items are shared, not cloned, so both collections then point to the same
            // ParameterValue objects.
            foreach (ParameterValue item in collection)
                Add(item);
        }
    }
}
