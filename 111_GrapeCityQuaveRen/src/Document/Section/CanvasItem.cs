using System;
using System.IO;

using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Core.Document;
using System.ComponentModel;
using System.Globalization;


namespace GrapeCity.QuaveRen.Document.Section
{
	public abstract class CanvasItem : IDisposable, ICloneable
	{
		protected bool _disposed;
		protected int _selectionOffset = -1;
		protected int _selectionLength = -1;

		protected int _searchOffset;
		protected string _searchText;

		internal CanvasItem(CanvasType ctType)
		{
			Type = ctType;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int SelectionOffset
		{
			get { return _selectionOffset; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int SelectionLength
		{
			get { return _selectionLength; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Page Page
		{
			get;
			internal set;
		}

		///<summary>
		/// The Type of the canvas item.
		///</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CanvasType Type
		{
			get;
			private set;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual float PageOffset()
		{
			return default(float);
		}

		internal virtual void Offset(float x, float y)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return string.Format("Type: {0}", this.Type);
		}

		/// <summary>
		/// If the canvas item can be compared for text seacrhing we return true.
		/// </summary>
		internal virtual bool IsTextSearchable
		{
			get { return false; }
		}

		internal void ClearTextSelection()
		{
			_searchOffset = 0;
			_selectionOffset = _selectionLength = -1;
			_searchText = null;
		}

		internal virtual void SearchInit(bool reverse)
		{ }

		/// <summary>
		/// Keeps its position in _searchOffset across calls, so repeated calls find successive
		/// matches. On a miss the state resets, and the next call starts the search over.
		/// </summary>
		internal virtual bool SearchText(string searchString,
			bool matchWholeWord, bool matchCase, bool reverse)
		{
			int pos = 0;

			if (_searchText == null)
			{
				SearchInit(reverse);
				// Make sure init couldn't be done for some reason.
				if (_searchText == null)
					return false;
			}

			string searchText = _searchText;

			if (!matchCase)
			{
				// The invariant culture keeps case folding the same on every machine, so results
				// do not depend on the current culture.
				searchText = searchText.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
				searchString = searchString.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			}

			if (!reverse)
			{
				while (TextSearch.ForwardSearch(searchString, searchText, ref pos, ref _searchOffset))
				{
					if (matchWholeWord)
					{
						if (TextSearch.ForwardMatchWholeWord(searchString, searchText, _searchOffset))
						{
							// In a forward search _searchOffset ends past the match and pos holds
							// its start, so the length is their difference.
							_selectionLength = _searchOffset - pos;
							_selectionOffset = _searchOffset - _selectionLength;
							return true;
						}
						// An empty pattern does not move the offset, so it gets one try.
						if (searchString.Length == 0)
							break;
					}
					else
					{
						_selectionLength = _searchOffset - pos;
						_selectionOffset = _searchOffset - _selectionLength;
						return true;
					}
				}
			}
			else
			{
				if (TextSearch.BackwardSearch(searchString, searchText, ref pos, ref _searchOffset))
				{
					if (matchWholeWord)
					{
						if (TextSearch.BackwardMatchWholeWord(searchString, searchText, _searchOffset))
						{
							_selectionLength = searchString.Length;
							// Point the selection offset to the position after _searchOffset
							_selectionOffset = _searchOffset + 1;
							return true;
						}
					}
					else
					{
						_selectionLength = pos - _searchOffset;
						// Point the selection offset to the position after _searchOffset
						_selectionOffset = _searchOffset + 1;
						return true;
					}
				}
			}

			// A miss resets the search state so that the next search starts afresh.
			_searchText = null;
			_searchOffset = 0;
			_selectionLength = _selectionOffset = -1;
			return false;
		}

		///<summary>
		/// Implement this method to read your data from the reader.
		/// Throw an error if there is a reading error.
		/// Make sure you always re-set all your data to make sure you don't leave in incoherent state
		/// at the end of this method.
		///</summary>
		internal virtual void Read(BinaryReader reader, short fileVersion)
		{
			Type = (CanvasType)reader.ReadInt16();
		}

		///<summary>
		/// Implement this method to write your data in the writer.
		/// Throw an error if there is a writing error.
		/// Note that your Read and Write have to match.			
		///</summary>
		internal virtual void Write(BinaryWriter writer, short fileVersion)
		{
			writer.Write((short)Type);
		}

		/// <summary>
		/// Reads the tagged header, which gives the item type and the length of its record.
		/// </summary>
		internal static void ReadCanvasItemType(BinaryReader reader, out CanvasType canvasItemType, out int length)
		{
			uint type;
			TaggedItemIO.ReadTaggedItemType(reader, out type, out length);
			canvasItemType = (CanvasType)type;
		}

		protected static void WriteCanvasItemType(BinaryWriter writer, CanvasType canvasItemType, int recordLength)
		{
			TaggedItemIO.WriteTaggedItem(writer, (uint)canvasItemType, recordLength);
		}

		#region ICloneable Members
		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract CanvasItem Clone();

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		public virtual void Dispose()
		{ }
	}
}
