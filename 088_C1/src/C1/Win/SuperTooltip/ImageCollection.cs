using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Collection of <see cref="ImageEntry"/> items.
	/// </summary>
    [Editor("C1.Win.SuperTooltip.Design.ImageCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    public class ImageCollection : ObservableCollection<ImageEntry>
    {
		/// <summary>
		/// The object that contains the collection.
		/// </summary>
		Component _owner;
		/// <summary>
		/// The file selection dialog filter string.
		/// Contains filters for the file selection dialog.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const string IMAGE_FILTER =
			"All Image Files|*.bmp;*.png;*.gif;*.jpg;*.dib;*.ico;*.cur;*.wmf;*.emf" +
			"|Bitmaps (*.bmp;*.dib)|*.bmp;*.dib" +
			"|Icons & Cursors (*.ico;*.cur)|*.ico;*.cur" +
			"|Web Images (*.gif;*.jpg;*.png)|*.gif;*.jpg;*.png" +
			"|Metafiles (*.wmf;*.emf)|*.wmf;*.emf" +
			"|All Files (*.*)|*.*";
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="owner">The object that contains this collection.</param>
		public ImageCollection(Component owner)
            : base()
        {
			_owner = owner;
		}
		/// <summary>
		/// Adds an image with specified key to collection.
		/// </summary>
		/// <param name="key">the key used to register the image</param>
		/// <param name="image">the image to register</param>
		public void Add(string key, Image image)
		{
			Add(new ImageEntry(key, image));
        }
		/// <summary>
		/// Adds a Images from System.Windows.Forms.ImageList to this collection 
		/// using the key used in the initial ImageList object.
		/// </summary>
		/// <param name="list">The image list whose images are added.</param>
		public void Add(ImageList list)
		{
			// Each key of the image list is added as a new entry with no duplicate check, so
			// adding the same list twice leaves two entries per key and lookups by key return the
			// first.
			foreach(string key in list.Images.Keys)
				this.Add(key,list.Images[key]);
		}
		/// <summary>
		/// Gets the image registered with the specified key.
		/// </summary>
		public ImageEntry this[string key]
		{
			get
			{
				// Key matching is case-insensitive, so "Logo" and "logo" find the same entry; only
				// the first match is returned.
				int id = this.IndexOf(key);
				// Returns null rather than throwing when the key is absent.
				return id >= 0 ? this.Items[id] : null;
			}
		}

		/// <summary>
		/// Indicates whether an image with the specified key is contained in the collection.
		/// </summary>
		/// <param name="key">The key name of the source image you want to check.</param>
		/// <returns>True if an image with the key is in the collection.</returns>
		public bool Contains(string key)
		{
			return IndexOf(key) > -1;
        }
        /// <summary>
        /// Casts the protected base list to the generic interface so the indexer and IndexOf can
        /// work on it directly.
        /// </summary>
        IList<ImageEntry> Items { get { return (IList<ImageEntry>)base.Items; } }

        /// <summary>
		/// Returns a dictionary of the images in the collection, keyed case-insensitively by their keys.
		/// </summary>
		/// <returns>A dictionary of Images.</returns>
		internal IDictionary ToDictionary()
		{
			// Keys compare case-insensitively here as in IndexOf; when two entries share a key in
			// different case, the later one in the collection overwrites the earlier.
			Hashtable result = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			// Entries with a null Image are left out, so the dictionary may hold fewer items than
			// the collection.
			foreach( ImageEntry entry in this)
				if (entry.Image != null)
					result[entry.Key] = entry.Image;
			return result;
		}
		/// <summary>
		/// Searches for an image with the specified key and returns the zero-based
		/// index of the first occurance within the collection.
		/// </summary>
		/// <param name="key">The key name of the source you want to find.</param>
		/// <returns>The index of the image, or -1 if it is not found.</returns>
		public int IndexOf(string key)
		{
			for(int i=0; i<Items.Count; i++)
			{
				// A case-insensitive compare; a null key on either side matches only another null
				// key.
				if(System.String.Compare(this[i].Key, key, true) == 0)
					return i;
			}
			return -1;
		}

	}
}
