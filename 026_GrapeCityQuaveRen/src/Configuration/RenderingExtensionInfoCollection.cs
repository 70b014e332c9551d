using System;
using System.Collections;
namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// The RenderingExtensionInfoCollection class is a custom collection for RenderingExtensionInfo classes.
    /// </summary>

    public class RenderingExtensionInfoCollection : CollectionBase
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="RenderingExtensionInfoCollection"/> class.
        ///</summary>
        public RenderingExtensionInfoCollection() { }

        /// <summary>
        /// Provides a delegate for event handling methods when the <see cref="RenderingExtensionInfoCollection"/> changes.
        /// </summary>
        public delegate void ContentChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Event is called when <see cref="RenderingExtensionInfoCollection"/> is changed.
        /// </summary>
        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Raised after the change has already been applied, so handlers see the new contents.
        /// </summary>
        void OnContentChanged()
        {
            if (this.ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Get or sets the RenderingExtensionInfo object at the specified position within the collection.
        /// </summary>
        public RenderingExtensionInfo this[int index]
        {
            get { return (RenderingExtensionInfo)List[index]; }
            set
            {
                // The index must already exist; this setter replaces an item and never appends
                // one.
                List[index] = value;
                this.OnContentChanged();
            }
        }
        /// <summary>
        /// Adds a new RenderingExtensionInfo object to the end of the RenderingExtensionInfoCollection collection.
        /// </summary>
        /// <param name="value">The RenderingExtensionInfo to add to the end of the RenderingExtensionInfoCollection.</param>
        /// <returns>The RenderingExtensionInfoCollection index at which the value has been added.</returns>
        public int Add(RenderingExtensionInfo value)
        {
            int ret = List.Add(value);
            this.OnContentChanged();
            return ret;
        }
        /// <summary>
        /// Determines whether a RenderingExtensionInfo object is in the <see cref="RenderingExtensionInfoCollection"/>. 
        /// </summary>
        /// <param name="value">The RenderingExtensionInfo object to locate in the RenderingExtensionInfoCollection.</param>
        /// <returns></returns>
        public bool Contains(RenderingExtensionInfo value)
        {
            // Uses Equals on RenderingExtensionInfo, which by default compares references.
            return List.Contains(value);
        }
        /// <summary>
        /// Insert a RenderingExtensionInfo object into the RenderingExtensionInfoCollection.
        /// </summary>
        /// <param name="index">Index for the new RenderingExtensionInfo object.</param>
        /// <param name="value">The RenderingExtensionInfo object to insert in the RenderingExtensionInfoCollection.</param>
        public void Insert(int index, RenderingExtensionInfo value)
        {
            List.Insert(index, value);
            this.OnContentChanged();
        }
        /// <summary>
        /// Removes the first occurance of a specific RenderingExtensionInfo object from the RenderingExtensionInfoCollection.
        /// </summary>
        /// <param name="value">The RenderingExtensionInfo object to remove from the RenderingExtensionInfoCollection.</param>
        public void Remove(RenderingExtensionInfo value)
        {
            // An absent value causes CollectionBase to throw ArgumentException before
            // ContentChanged can be raised.
            List.Remove(value);
            this.OnContentChanged();
        }
        /// <summary>
        /// Searches for the specified RenderingExtensionInfo and returns the zero-based index of the first occurrence within the entire RenderingExtensionInfoCollection.
        /// </summary>
        /// <param name="value">The RenderingExtensionInfo object to locate in the RenderingExtensionInfoCollection.</param>
        /// <returns></returns>
        public int IndexOf(RenderingExtensionInfo value)
        {
            return List.IndexOf(value);
        }
        /// <summary>
        /// Copies the entire RenderingExtensionInfoCollection to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(RenderingExtensionInfo[] array, int index)
        {
            // The array must have room from index onward, or the copy throws.
            List.CopyTo(array, index);
        }
    }
}
