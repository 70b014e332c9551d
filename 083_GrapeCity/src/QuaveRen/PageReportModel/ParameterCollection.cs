using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides a collection of Parameter objects.
    /// </summary>
    [Serializable]
    public sealed class ParameterCollection : CollectionBase, IList<Parameter>
    {
        /// <summary>
        /// The constructor is internal, so parameter lists come from their owning report.
        /// </summary>
        internal ParameterCollection() { }
        /// <summary>
        /// Gets or sets a Parameter object located at the specified index in the collection.
        /// </summary>
        public Parameter this[int index]
        {
            get => (Parameter)List[index];
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a Parameter object to the end of the collection.
        /// </summary>
        public int Add(Parameter value)
        {
            return (List.Add((object)value));
        }

        /// <summary>
        /// Retrieves the index of a specified Parameter object in the collection.
        /// </summary>
        public int IndexOf(Parameter value)
        {
            return (List.IndexOf((object)value));
        }

        /// <summary>
        /// Inserts a Parameter object into the collection at the specified index.
        /// </summary>
        public void Insert(int index, Parameter value)
        {
            List.Insert(index, (object)value);
        }

        /// <summary>
        /// Performs additional operations before an object is validated.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            // Every insert or set runs through CollectionBase, so this keeps non-Parameter objects
            // out even through the IList interface.
            if (!(value is Parameter))
            {
                // Parameter object is expected
                throw new ArgumentException(
                    DdrResources.GetString(DdrResources.ResourceKey.InvalidValueType, typeof(Parameter).FullName));
            }
        }
        /// <summary>
        /// Adds the specified range of items to the parameters collection of a report.
        /// </summary>
        public void AddRange(ParameterCollection collection)
        {
            // A null source adds nothing instead of throwing.
            if (collection is null)
                return;
            // Passing the collection itself would change it while it is enumerated, and
            // CollectionBase enumeration then throws.
            foreach (Parameter item in collection)
                Add(item);
        }

        /// <summary>
        /// Determines whether a Parameter instance is in the ParameterCollection.
        /// </summary>
        public bool Contains(Parameter item)
        {
            return List.Contains(item);
        }

        /// <summary>
        /// Copies the entire ParameterCollection to a compatible one-dimensional Parameter array, starting at the specified index in the target array.
        /// </summary>
        public void CopyTo(Parameter[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the first occurrence of a specified instance from the ParameterCollection.
        /// </summary>
        public bool Remove(Parameter item)
        {
            // Contains runs first so the result can report whether anything was removed;
            // List.Remove alone returns nothing.
            var isRemoved = List.Contains(item);
            if (isRemoved)
                List.Remove(item);
            return isRemoved;
        }

        /// <summary>
        /// Indicates if ParameterCollection is read only.
        /// </summary>
        public bool IsReadOnly => List.IsReadOnly;

        /// <summary>
        /// The index is checked against Count on each step, so items added during enumeration are
        /// yielded too, without the usual version check.
        /// </summary>
        IEnumerator<Parameter> IEnumerable<Parameter>.GetEnumerator()
        {
            for (int i = 0; i < List.Count; i++)
                yield return this[i];
        }

        /// <summary>
        /// The explicit ICollection Add drops the index the public Add returns; OnValidate still
        /// runs.
        /// </summary>
        void ICollection<Parameter>.Add(Parameter item)
        {
            List.Add(item);
        }
    }
}
