using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Implements a collection of MIME headers.
	/// </summary>
	/// <remarks>
	/// This class is a collection if basic MIME headers - i.e. each item within this collection is a MimeHeader object. This object itself is basicaly neat data storage for MIME header name and value pair. This object can be manipulated quite easy as it has some basic methods to manage this header collectoin.
	/// </remarks>
	internal class MimeHeaderCollection : ICollection
	{
		#region Private members
		private ArrayList _headers = new ArrayList();
		#endregion

		#region Construction
		/// <summary>
		/// Default constructor - does nothing.
		/// </summary>
		public MimeHeaderCollection(){}

		/// <summary>
		/// This constructor will create collection with the one header already in it.
		/// </summary>
		/// <param name="header">The header to add into collection.</param>
		public MimeHeaderCollection(MimeHeader header)
		{
			this._headers.Add(header);
		}


		/// <summary>
		/// This constructor will create collection with array of headers already in it.
		/// </summary>
		/// <param name="headers">The array of headers to add into collection.</param>
		public MimeHeaderCollection(MimeHeader[] headers)
		{
			// Null entries are dropped here and in Add(MimeHeader[]); the single-header
			// constructor, Add(MimeHeader) and the indexer do not drop them.
			foreach(MimeHeader header in headers)
				if(header != null)
					this._headers.Add(header);
		}


		/// <summary>
		/// This constructor creates collection with copy of headers in the given collection.
		/// </summary>
		/// <param name="headers">The collection to add into this.</param>
		public MimeHeaderCollection(MimeHeaderCollection headers)
		{
			// Only references are copied, so both collections share the same MimeHeader objects.
			foreach(MimeHeader  header in  headers)
				if(header != null)
					this._headers.Add(header);
		}
		#endregion

		#region Methods implementation
		/// <summary>
		/// Clears the collection (removes all elements).
		/// </summary>
		public void Clear()
		{
			this._headers.Clear();
		}

		/// <summary>
		/// Gets the number of MIME headers in collection.
		/// </summary>
		public int Count
		{
			get {return this._headers.Count;}
		}


		/// <summary>
		/// Gets the MIME header of given index.
		/// </summary>
		public MimeHeader this[int index]
		{
			get {return (MimeHeader)this._headers[index];}
			set {this._headers[index] = value;}
		}


		/// <summary>
		/// Gets MIME header of given name.
		/// </summary>
		/// <remarks>
		/// If there are more headers of the given name, first one in order will be returned. If there is no header with given name this returns null.
		/// </remarks>
		public MimeHeader this[string headerName]
		{
			get
			{
				// Matching ignores case, and the first match in insertion order wins.
				foreach(MimeHeader  header in  this )
					if(string.Compare(header.Name, headerName, true) == 0)
						return header;
				return null;
			}			
		}


		/// <summary>
		/// Gets an enumerator of the list of headers.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this._headers.GetEnumerator();
		}

		/// <summary>
		/// Adds a MIME header at the end of this collection.
		/// </summary>
		public int Add(MimeHeader header)
		{
			return this._headers.Add(header);
		}

		/// <summary>
		/// Adds an array of MIME headers at the end of this collection.
		/// </summary>
		/// <returns>The new number of headers in this collection.</returns>
		public int Add(MimeHeader[] headers)
		{
			foreach(MimeHeader header in headers)
				if(header != null)
					this._headers.Add(header);
			return this._headers.Count;
		}


		/// <summary>
		/// Gets the lowest index of given MIME header in collection.
		/// </summary>
		public int IndexOf(MimeHeader header)
		{
			return this._headers.IndexOf(header);
		}


		/// <summary>
		/// Finds the lowest index of given header.
		/// </summary>
		/// <remarks>
		/// If the MIME header is not int the collection this returns -1.
		/// </remarks>
		public int IndexOf(string fullHeader, bool ignoreCase)
		{
            // Matching is against the whole "Name: Value\r\n" line, so the caller has to include
            // the trailing CRLF.
            if (fullHeader == "" || fullHeader==null)
                return -1;
			int i = 0;
			foreach(MimeHeader  header in  this )
			{
				if(string.Compare(fullHeader, header.ToString(), ignoreCase) == 0)
					return i;
				i++;
			}
			return -1;
		}


		/// <summary>
		/// Removes the lowest occurance of given MIME header from collection.
		/// </summary>
		public void Remove(MimeHeader header)
		{
			this._headers.Remove(header);
		}


		/// <summary>
		/// Removes MIME header with given index.
		/// </summary>
		public void RemoveAt(int index)
		{
			// Out-of-range indexes are ignored, so Remove(string, bool) does nothing when IndexOf
			// returns -1.
			if(index < 0 || index >= this._headers.Count)
				return;
			this._headers.RemoveAt(index);
		}
	
		/// <summary>
		/// Determines whether given MIME header is in this collection.
		/// </summary>
		/// <param name="fullHeader">Full MIME header (including ":" and value).</param>
		/// <param name="ignoreCase">Specifies whether search will be case sensitive.</param>
		/// <returns>True if the MIME header is in this collection, else false.</returns>
		public bool Exists(string fullHeader, bool ignoreCase)
		{
            if (fullHeader == "" || fullHeader == null)
                return false;
			foreach(object  var in  this )
				if(string.Compare(((MimeHeader)var).ToString(), fullHeader, ignoreCase) == 0)
					return true;
			return false;
		}

		/// <summary>
		/// Determines whether given MIME header is in this collection.
		/// </summary>
		public bool Exists(MimeHeader header)
		{
			return this._headers.Contains(header);
		}


		/// <summary>
		/// Removes all headers of given name from this collection.
		/// </summary>
		/// <param name="name">Name of MIME header(s) to be removed.</param>
		/// <param name="ignoreCase">Specifies whether compare option is caseSensitive or not.</param>
		public void RemoveAll(string name, bool ignoreCase)
		{
			// Matches are gathered first because removing items while enumerating an ArrayList
			// would make the enumerator throw.
			ArrayList toRemove = new ArrayList();
			foreach(MimeHeader  header in  this )
				if(string.Compare(name, header.Name, ignoreCase) == 0)
					toRemove.Add(header);
			foreach(MimeHeader  header in  toRemove )
				this._headers.Remove(header);
		}


		/// <summary>
		/// Removes the header with given full name.
		/// </summary>
		public void Remove(string fullHeader, bool ignoreCase)
		{
			RemoveAt(IndexOf(fullHeader, ignoreCase));
		}
	
		/// <summary>
		/// Dumps the whole collection into MHT.
		/// </summary>
		/// <returns>The MHT creation part for headers in this collection.</returns>
		public override string ToString()
		{
			// Concatenates the header lines in insertion order; an empty collection gives an empty
			// string.
			string ret = "";
			foreach(MimeHeader  header in  this )
				ret += header.ToString();
			return ret;
		}
		#endregion

		#region ICollection Members

		/// <summary>
		/// Copies whole collection into Array.
		/// </summary>
		/// <param name="array">Destination for elements</param>
		/// <param name="index">Number of element from which the copy should start</param>
		public void CopyTo(Array array, int index)
		{
			_headers.CopyTo(array, index);
		}

		/// <summary>
		/// Gets boolean value which represent whether collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return _headers.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets SyncRoot for this collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return _headers.SyncRoot;
			}
		}

		#endregion
	}
}
