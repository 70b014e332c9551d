using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
	/// <summary>
	/// Provides access to and manipulation of individual Mime message headers
	/// </summary>
	internal class Header
	{ 
		/// <summary>
		/// Provides a constuctor allowing you to specify a <see cref="Name"/>
		/// and <see cref="Value"/> for the Mime <see cref="Header"/>
		/// </summary>
		/// <param name="name">The Mime <see cref="Header"/> name</param>
		/// <param name="value">The Mime <see cref="Header"/> value</param>
		public Header(string name, string value)
		{
			this.name = name;
			this.value = value;
		}
		#region Properties
		/// <summary>
		/// Provides access to the Mime <see cref="Header"/> name
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		/// <summary>
		/// Provides access to the Mime <see cref="Header"/> value
		/// </summary>
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		#endregion
		#region Methods

		/// <summary>
		/// Provides a string representation of the property values
		/// within this Mime <see cref="Header"/>
		/// </summary>
		/// <returns>A string representation of the Mime Header</returns>
		public override string ToString()
		{
			// Each header is serialised as "Name: Value" followed by CRLF. Exists and IndexOf
			// compare against this exact form, terminator included.
			return Name + ": " + Value + "\r\n";
		}
		#endregion

		#region Members
		/// <summary>
		/// Mime <see cref="Header"/> name
		/// </summary>
		private string name;

		/// <summary>
		/// Mime <see cref="Header"/> value
		/// </summary>
		private string value;
		#endregion


	}

	/// <summary>
	/// An ordered list of MIME headers, where duplicate names are allowed. Lookup by name returns
	/// the first match, ignoring case.
	/// </summary>
	internal class HeaderList : IEnumerable, ICollection
	{

		#region Properties
		/// <summary>
		/// Provides the ability to clear the arraylist holding
		/// a list of <see cref="Header"/>s
		/// </summary>
		public void Clear()
		{
			headers.Clear();
		}
		/// <summary>
		/// Returns the number of <see cref="Header"/>s
		/// in this HeaderList
		/// </summary>
		public int Count
		{
			get
			{
				return headers.Count;
			}
		}
		/// <summary>
		/// Provides an indexer into this HeaderList allows you
		/// to retrieve or modify the <see cref="Header"/> at a given index,
		/// int "index"
		/// </summary>
		public Header this[int index]
		{
			get
			{
				return (Header)headers[index];
			}
			set
			{
				headers[index] = value;
			}
		}
		/// <summary>
		/// Provides an index to <see cref="Header"/>s inside the
		/// HeaderList via their name
		/// </summary>
		public Header this[string headerName]
		{
			get
			{
				foreach (Header h in headers)
				{
					// Name lookup always ignores case, unlike the string-based search methods.
					if (String.Compare(h.Name, headerName, true) == 0)
						return h;
				}
				return null;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides support for enumeration of this HeaderList
		/// </summary>
		/// <returns>An enumerator in the form of an IEnumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return headers.GetEnumerator();
		}
		/// <summary>
		/// Adds a new <see cref="Header"/> to the end of the HeaderList
		/// </summary>
		/// <returns>The int index of the added <see cref="Header"/></returns>
		public int Add(Header header)
		{
			return headers.Add(header);
		}
		/// <summary>
		/// Adds a number of <see cref="Header"/>s to the end of the HeaderList
		/// </summary>
		/// <returns>The number of headers in the list</returns>
		public int Add(Header[] headers)
		{
			foreach (Header h in headers)
			{
				if (h != null)
					this.headers.Add(h);
			}
			return this.headers.Count;
		}
		/// <summary>
		/// Returns the index of a given item in the list store
		/// as an int. If the <see cref="Header"/> passed in does
		/// not exist in this list, -1 (an invalid index value)
		/// is returned
		/// </summary>
		public int IndexOf(Header header)
		{
			return headers.IndexOf(header);
		}
		/// <summary>
		/// Returns the index of a given item in the list as int,
		/// based on the full header string combining both Name and Value
		/// or invalid index if not present.
		/// 
		/// This overload also provides the ability to set a case
		/// insensitive match
		/// <param name="fullHeader">The header name and value combined, eg name + ": " + value</param>
		/// <param name="ignoreCase">Setting this to true, causes case insensitive matching to be made</param>
		/// </summary>
		public int IndexOf(string fullHeader, bool ignoreCase)
		{
			// A null or empty header string counts as not found.
			if (fullHeader == null || fullHeader == @"")
				return -1;
			int index = 0;
			foreach (Header h in this)
			{
				if (string.Compare(fullHeader, h.ToString(), ignoreCase) == 0)
					return index;
				index++;
			}
			return -1;
		}
		/// <summary>
		/// Removes a given <see cref="Header"/> from the HeaderList
		/// </summary>
		public void Remove(Header header)
		{
			headers.Remove(header);
		}
		/// <summary>
		/// Removes a <see cref="Header"/> at a given index within the HeaderList
		/// </summary>
		public void RemoveAt(int index)
		{
			// An out-of-range index is ignored, which lets Remove(string) pass -1 from a failed
			// lookup.
			if (index < 0 || index >= headers.Count)
				return;
			headers.RemoveAt(index);
		}
		/// <summary>
		/// Takes a string and returns true or false whether the HeaderList
		/// contains the <see cref="Header"/> described by the string. This method
		/// is provided with an option for case insensitive searching.
		/// <param name="fullHeader">The header name and value combined, eg name + ": " + value</param>
		/// <param name="ignoreCase">Setting this to true, causes case insensitive matching to be made</param>
		/// </summary>
		public bool Exists(string fullHeader, bool ignoreCase)
		{
			if (fullHeader == null || fullHeader == @"")
				return false;
			foreach (object h in this)
			{
				if (String.Compare(h.ToString(), fullHeader, ignoreCase) == 0)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Takes a <see cref="Header"/> and returns true or false whether the HeaderList
		/// contains the given <see cref="Header"/>
		/// </summary>
		public bool Exists(Header header)
		{
			return headers.Contains(header);
		}
		/// <summary>
		/// Takes a string that describes the name for a Header and removes
		/// all <see cref="Header"/>s of that name held in the HeaderList.
		/// CaseInsensitive search option provided
		/// <param name="name">Header name to remove in the HeaderList</param>
		/// <param name="ignoreCase">Setting this to true, causes case insensitive matching to be made</param>
		/// </summary>
		public void RemoveAll(string name, bool ignoreCase)
		{
			// Matches are collected first, because removing from the list during foreach would
			// invalidate the enumerator.
			ArrayList rh = new ArrayList();
			foreach (Header h in this)
			{
				if (String.Compare(name, h.Name, ignoreCase) == 0)
					rh.Add(h);
			}
			foreach (Header h in rh)
			{
				headers.Remove(h);
			}
		}
		/// <summary>
		/// Removes a <see cref="Header"/> from the HeaderList based
		/// on a whole header string e.g. name + ": " + value.
		/// </summary>
		public void Remove(string fullHeader, bool ignoreCase)
		{
			RemoveAt(IndexOf(fullHeader, ignoreCase));
		}
		/// <summary>
		/// Returns a string representation of all the property values
		/// within all the <see cref="Header"/>s stored within the HeaderList
		/// </summary>
		public override string ToString()
		{
			// Output is all headers in list order, each ending with CRLF. An empty list gives an
			// empty string.
			string msg = "";
			foreach (Header h in this)
			{
				msg += h.ToString();
			}
			return msg;
		}

		/// <summary>
		/// Provides the ability to copy the HeaderList
		/// to a specific index inside a destination array
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			headers.CopyTo(array, index);
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public HeaderList()
		{
		}
		/// <summary>
		/// Constructor providing the ability to add a <see cref="Header"/>
		/// at instantiation time.
		/// <param name="header">Take a Mime <see cref="Header"/> and copy it to the Headers ArrayList</param>
		/// </summary>
		public HeaderList(Header header)
		{
			headers.Add(header);
		}
		/// <summary>
		/// Constructor providing the ability to add an array of <see cref="Header"/>
		/// at instantiation time.
		/// <param name="headers">Takes an array of Mime <see cref="Header"/> and copies them to the Headers ArrayList</param>
		/// </summary>
		public HeaderList(Header[] headers)
		{
			foreach (Header h in headers)
			{
				if (h != null)
					this.headers.Add(h);
			}
		}

		/// <summary>
		/// Provides a copy constructor
		/// </summary>
		public HeaderList(HeaderList headers)
		{
			// This copies references, so both lists share the same Header objects.
			foreach (Header h in headers)
			{
				if (h != null)
					this.headers.Add(h);
			}
		}
		#endregion

		#region Members

		/// <summary>
		/// ArrayList used to hold the list of
		/// <see cref="Header"/> objects
		/// </summary>
		private ArrayList headers = new ArrayList();
		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return headers.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return headers.SyncRoot;
			}
		}

		#endregion
	}
}
