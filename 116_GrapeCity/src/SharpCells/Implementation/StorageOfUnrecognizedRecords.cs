/*
 * Store appends each record to a list keyed by the id of the last recognized record before it,
 * creating that list on first use. Restore returns the list stored under the given id, or null if
 * none was stored.
 */
using System.Collections;
using System.ComponentModel;


namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// Stores records that are unknown to our software,
	/// in case they are read and then rewritten
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StorageOfUnrecognizedRecords
	{
		/// <summary>
		/// Keys are boxed shorts, so a lookup must also pass a short; an int key of the same value
		/// would not match.
		/// </summary>
		Hashtable storage = new Hashtable();

		/// <summary>
		/// Constructor
		/// </summary>
		public StorageOfUnrecognizedRecords()
		{
		}

		public void Store(short id, short size, short lastKnown, byte[] data)
		{
			if(storage[lastKnown]==null)
			{
				storage[lastKnown] = new ArrayList();
			}

			((ArrayList)storage[lastKnown]).Add(new UnrecognizedRecord(size,id,data));
		}

		public ArrayList Restore(short id)
		{
			return (ArrayList)storage[id];
		}

		/// <summary>
		/// Holds the record's size, id and data as given; the data array reference is kept, not
		/// copied.
		/// </summary>
		internal class UnrecognizedRecord
		{
			public UnrecognizedRecord(short size, short id, byte[] data)
			{
				this.data = data;
				this.id = id;
				this.size = size;
			}

			public UnrecognizedRecord()
			{
				size = 0;
				data = null;
				id = 0;
			}

			public short Size
			{
				set
				{
					size = value;
				}
				get
				{
					return size;
				}
			}
			short size;
			public short Id
			{
				set
				{
					id = value;
				}
				get
				{
					return id;
				}
			}
			short id;
			public byte[] Data
			{
				set
				{
					data = value;
				}
				get
				{
					return data;
				}
			}
			byte[] data;
		}
	}
}
