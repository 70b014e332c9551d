using System;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// Contains index table for images.
	/// </summary>
	internal class ImageTable
	{
		private Hashtable table=new Hashtable();

		private ArrayList indexes=new ArrayList();

		/// <summary>
		/// Adds item to table.
		/// </summary>
		/// <param name="image">The image created from block of data.</param>
		/// <returns>Index of item in table</returns>
		public int Add(UniqueImage image)
		{
			if (image?.Crc == null)
			{
				throw new NullReferenceException("UniqueImageCrc");
			}
			
			// Duplicate image: the reference count goes up and the existing index is returned.
			if(table.Contains(image.Crc))
			{
				((UniqueImage)table[image.Crc]).RefCount++;
				return indexes.IndexOf(image.Crc);
			}
			table.Add(image.Crc,image);
			// ArrayList.Add returns the position of the new item, which becomes the image index.
			return indexes.Add(image.Crc);
		}
		
		/// <summary>
		/// Amount of unique images.
		/// </summary>
		public int Count 
		{
			get 
			{
				return table.Count;
			}
		}

		/// <summary>
		/// Returns unique image by index.
		/// </summary>
		public UniqueImage this[int index]
		{
			get
			{
				if(index<0 || index>=indexes.Count)
				{
					throw new IndexOutOfRangeException("ImageIndexTable");
				}
				return table[indexes[index]] as UniqueImage;
			}
		}

		/// <summary>
		/// Returns unique image by crc.
		/// </summary>
		public UniqueImage this[ImageCrc crc]
		{
			get
			{
				return table[crc] as UniqueImage;
			}
		}
	}
}
