using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
    /// <summary>
    /// A collection for Context Attributes - names for data available in the Context Bag.
    /// </summary>
    public sealed class ContextAttributeCollection : ReadOnlyCollectionBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ContextAttributeCollection()
        {
        }

        /// <summary>
        /// Gets a Context Attribute from collection by index.
        /// </summary>
        /// <param name="index">Attribute index.</param>
        /// <returns>Context Attribute.</returns>
        public ContextAttribute this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException. An element that
                // is not a ContextAttribute comes back as null, because AddRange and the base list
                // accept any object.
                return this.InnerList[index] as ContextAttribute;
            }
        }

        /// <summary>
        /// Gets a Context Attribute from collection by name.
        /// </summary>
        /// <param name="name">Attribute name.</param>
        /// <returns>Context Attribute if found the attribute in the collection; otherwise null.</returns>
        public ContextAttribute this[string name]
        {
            get
            {
                // The loop is a linear scan in insertion order, so when names repeat the first
                // match wins. Elements of another type make this foreach throw
                // InvalidCastException.
                foreach (ContextAttribute attribute in this.InnerList)
                {
                    // Null entries are skipped. Comparison is ordinal and case-sensitive, and a
                    // null name matches an entry whose Name is also null.
                    if (attribute != null && attribute.Name == name)
                    {
                        return attribute;
                    }
                }

                // A missing name returns null instead of throwing, so callers must check the
                // result.
                return null;
            }
        }

        /// <summary>
        /// Determines whether an attribute is in the collection.
        /// </summary>
        /// <param name="attribute">Attribute to locate.</param>
        /// <returns>True if the attribute is found in the collection; otherwise false.</returns>
        public bool Contains(ContextAttribute attribute)
        {
            // Membership uses Equals, so it follows whatever equality ContextAttribute defines.
            return this.InnerList.Contains(attribute);
        }

        /// <summary>
        /// Determines the index of a specific attribute in the collection.
        /// </summary>
        /// <param name="attribute">Attribute to locate.</param>
        /// <returns>The index of the attribute if found in the collection; otherwise, -1.</returns>
        public int IndexOf(ContextAttribute attribute)
        {
            return this.InnerList.IndexOf(attribute);
        }

        /// <summary>
        /// Adds an attribute with the specified value to the collection.
        /// </summary>
        /// <param name="attribute">Attribute to add.</param>
        /// <returns>The index at which the value has been added.</returns>
        public int Add(ContextAttribute attribute)
        {
            // Duplicates and null are accepted. The return value is the new zero-based index.
            return this.InnerList.Add(attribute);
        }

        /// <summary>
        /// Inserts an attribute into the collection at the specified index.
        /// </summary>
        /// <param name="index">Insert index.</param>
        /// <param name="attribute">Attribute to insert.</param>
        public void Insert(int index, ContextAttribute attribute)
        {
            // Index may equal Count to append. Anything past that throws
            // ArgumentOutOfRangeException.
            this.InnerList.Insert(index, attribute);
        }

        /// <summary>
        /// Removes the first occurrence of an attribute from the collection.
        /// </summary>
        /// <param name="attribute">The attribute to remove.</param>
        public void Remove(ContextAttribute attribute)
        {
            // Only the first equal entry is removed. An absent attribute is ignored without error.
            this.InnerList.Remove(attribute);
        }

        /// <summary>
        /// Adds the elements of an object that implements the ICollection interface to the end of the collection.
        /// </summary>
        /// <param name="attributes">The collection whose elements should be added to the collection.</param>
        public void AddRange(ICollection attributes)
        {
            // The source items are not type-checked, so foreign objects can enter the list and
            // later read as null through the int indexer. A null collection throws.
            this.InnerList.AddRange(attributes);
        }
    }
}
