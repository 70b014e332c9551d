using System;
using System.Collections;
using System.Linq;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// A collection of <see cref="RenderingExtensionInfo"/>.
	/// </summary>
	public class RenderingExtensionInfoCollection : CollectionBase
	{
        /// <summary>
        /// Represents the method invoked when the list has been modified.
        /// </summary>
        /// <param name="sender">Object that sends the signal.</param>
        /// <param name="e">A set of event parameters.</param>
        public delegate void ContentChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Occurs when list has been modified.
        /// </summary>
        public event ContentChangedEventHandler ContentChanged;

        /// <summary>
        /// Raised after every Add, Insert, Remove and indexer set, but not after Clear or RemoveAt
        /// inherited from CollectionBase.
        /// </summary>
        private void OnContentChanged()
        {
            if (ContentChanged != null)
                ContentChanged(this, EventArgs.Empty);
        }

		/// <summary>
		/// Indexer for <see cref="RenderingExtensionInfo"/>.
		/// </summary>
        public RenderingExtensionInfo this[int index]
		{
			get { return (RenderingExtensionInfo)List[index]; }
            // Replacing an item notifies listeners even when the same instance is assigned again.
            set     {
                        List[index] = value;
                        OnContentChanged();
                    }
		}

		/// <summary>
		/// Add a <see cref="RenderingExtensionInfo"/> to the collection.
		/// </summary>
        public int Add(RenderingExtensionInfo value)
		{
		    // Notification fires after the item is stored, so handlers already see the new item
		    // and its position.
		    int pos = List.Add(value);
            OnContentChanged();
            return pos;
        }


		/// <summary>
		/// Test to see if the extension is in the collection.
		/// </summary>
        public bool Contains(RenderingExtensionInfo value)
		{
			// Lookup uses the element's Equals, which RenderingExtensionInfo does not override, so
			// only the same instance matches.
			return List.Contains(value);
		}

		/// <summary>
		/// Insert a <see cref="RenderingExtensionInfo"/> to the collection.
		/// </summary>
        public void Insert(int index, RenderingExtensionInfo value)
		{
			List.Insert(index, value);
            OnContentChanged();
		}

		/// <summary>
		/// Remove a <see cref="RenderingExtensionInfo"/> from the collection.
		/// </summary>
        public void Remove(RenderingExtensionInfo value)
		{
			// Listeners are notified even when the value was absent and nothing was removed.
			List.Remove(value);
            OnContentChanged();
		}

		/// <summary>
		/// Get the position of a <see cref="RenderingExtensionInfo"/> in the configuration
		/// </summary>
		public int IndexOf(RenderingExtensionInfo value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Copy the contents of one <see cref="RenderingExtensionInfo"/> onto another.
		/// </summary>
        public void CopyTo(RenderingExtensionInfo[] array, int index)
		{
			List.CopyTo( array, index);
		}

	}
}
