using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Defines a bookmark or a pointer on a <see cref="Page"/> in a <see cref="Document"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Bookmarks are used to identify the position of a <see cref="CanvasItem"/> on the 
	/// <see cref="Page"/> being previewed in a <see cref="Document"/>.  The <see cref="BookmarksCollection"/> class
	/// exposes the bookmarks of a given <see cref="Document"/>.
	/// </para>
	/// <para>
	/// A bookmark can have a label (<see cref="Label"/>), it identifies a bookmark
	/// on a page with the specified number (<see cref="PageNumber"/>).  A
	/// page can have more then one bookmark.  A bookmark can have a lineoffset 
	/// (see <see cref="Offset"/>) into the page specified
	/// by <see cref="PageNumber"/>.
	/// </para>
	/// </remarks>
	public sealed class Bookmark
	{
		private string _label;
		private float _pageOffset;
		private int _pageNumber;

		/// <summary>
		/// Initializes a new instance of the <see cref="Bookmark"/> class.
		/// </summary>
		public Bookmark() : this(string.Empty, 0)
		{
		}

		internal Bookmark(string label, float offset)
		{
			_label = label;
			_pageOffset = offset;
		}

		/// <summary>
		/// Gets or sets the specified name of the <see cref="Bookmark"/> instance on the current page.
		/// </summary>
		public string Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
			}
		}

		/// <summary>
		/// Gets or sets the current page index for this <see cref="Bookmark"/>.
		/// </summary>
		public int PageNumber
		{
			get { return _pageNumber; }
			set { _pageNumber = value; }
		}

		/// <summary>
		/// Gets or sets the Y-Offset, in inches, for the <see cref="Bookmark"/> instance on its current page.
		/// </summary>
		public float Offset
		{
			get { return _pageOffset; }
			set { _pageOffset = value; }
		}

		/// <summary>
		/// Versions below 161 store a byte-length-prefixed, zero-terminated label, a 0-based page
		/// number and the offset in twips. Example: a byte length of 10 means 4 chars plus the
		/// terminator.
		/// </summary>
		internal bool Load(BinaryReader reader, short version)
		{
			if (version < 161)
			{
				ushort lenb = reader.ReadUInt16();
				lenb = (ushort)((lenb >> 1) - 1); //bytes/2 = chars, remove '\0'
				var chars = reader.ReadChars(lenb);
				_label = new string(chars);
				reader.ReadChar();//pbc '\0'
				// The old format is 0-based, while PageNumber is kept 1-based.
				_pageNumber = reader.ReadInt32() + 1;
				// needs to converted from twips to inches
				_pageOffset = Globals.TwipsToInchesY(reader.ReadInt16());
			}
			else
			{
				_label = reader.ReadString();
				_pageNumber = reader.ReadInt32();
				_pageOffset = reader.ReadSingle();
			}

			return true;
		}

		/// <summary>
		/// Must mirror Load for the same version. For the old format, a label of 4 chars writes
		/// length (4+1)*2 = 10.
		/// </summary>
		internal bool Save(BinaryWriter writer, short version)
		{
			var status = true;
			if (version < 161)
			{
				ushort len = (ushort)((_label.Length + 1) << 1);
				writer.Write(len);
				writer.Write(_label.ToCharArray());
				// write the \0 char that was set in the original (PBC) design (i.e. '\0')
				len = 0;
				writer.Write(len);
				writer.Write(_pageNumber - 1); // back to the original design
				// The old format stores the offset in twips, as Read converts it back.
				len = (ushort)Globals.InchesToTwipsY(_pageOffset);
				writer.Write(len);
			}
			else
			{
				writer.Write(_label);
				writer.Write(_pageNumber);
				writer.Write(_pageOffset);
			}

			return status;
		}
	}
}
