using System.Collections;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Represents a strongly typed collection of RenderingExtensionInfo objects
    /// </summary>
	public class RenderingExtensionInfoCollection : CollectionBase
	{
        /// <summary>
        /// Represents the method to handle notifications that occur when content is changing
        /// </summary>
        public delegate void ContentChangedEventHandler(object sender, System.EventArgs e);

        /// <summary>
        /// Backing delegate for ContentChanged; null while there are no subscribers.
        /// </summary>
        private ContentChangedEventHandler ContentChangedEvent;

        /// <summary>
        /// Occurs when content is changed
        /// </summary>
        public event ContentChangedEventHandler ContentChanged
        {
            // Lock-free subscribe. If another thread swaps the field between the read and the
            // exchange, the loop retries with the new value, so no handler is lost.
            add
            {
                ContentChangedEventHandler current, original, combined;
                current = this.ContentChangedEvent;
                do
                {
                    original = current;
                    combined = global::System.Delegate.Combine(original, value) as ContentChangedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.ContentChangedEvent, combined, original);
                }
                while (current != original);
            }
            // Same retry loop as add. Removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                ContentChangedEventHandler current, original, reduced;
                current = this.ContentChangedEvent;
                do
                {
                    original = current;
                    reduced = global::System.Delegate.Remove(original, value) as ContentChangedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.ContentChangedEvent, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Only the indexer setter, Add, Insert and Remove raise this. Clear and RemoveAt,
        /// inherited from CollectionBase, change the list without notifying.
        /// </summary>
        private void OnContentChanged()
        {
            if (this.ContentChangedEvent != null)
            {
                this.ContentChangedEvent(this, System.EventArgs.Empty);
            }
        }
 
        /// <summary>
        /// Gets or sets the rendering extension information stored at the specified index
        /// </summary>
		public RenderingExtensionInfo this[int index]
		{
            // Items added through the non-generic IList can be of another type, and then this cast
            // throws.
            get { return (RenderingExtensionInfo)List[index]; }
            set 
			{ 
				List[index] = value; 
				// Raised only after the change succeeds. A bad index or a null value throws first,
				// so no event fires.
				OnContentChanged();	
			}
		}

        /// <summary>
        /// Adds a RenderingExtensionInfo object to the end of the collection
        /// </summary>
        public int Add(RenderingExtensionInfo value)
        {
			int result = List.Add(value);
			OnContentChanged();
			return result;	
		}

        /// <summary>
        /// Determines whether a RenderingExtensionInfo object is in the collection
        /// </summary>
        public bool Contains(RenderingExtensionInfo value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Inserts a RenderingExtensionInfo object into the collection at the specified index
        /// </summary>
        public void Insert(int index, RenderingExtensionInfo value)
        {
            List.Insert(index, value);
			OnContentChanged();
        }

        /// <summary>
        /// Removes the specific RenderingExtensionInfo object from the collection
        /// </summary>
        public void Remove(RenderingExtensionInfo value)
        {
            // CollectionBase throws ArgumentException when the value is not in the list, so the
            // event fires only on an actual removal.
            List.Remove(value);
			OnContentChanged();
        }
        
        /// <summary>
        /// Gets the index of a specified RenderingExtensionInfo object in the collection
        /// </summary>
        public int IndexOf(RenderingExtensionInfo value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Copies the collection to an array, starting at the specified index
        /// </summary>
        public void CopyTo(RenderingExtensionInfo[] array, int index)
        {
            ((ICollection)this).CopyTo(array, index);
        }
    }
}
