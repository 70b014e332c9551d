using DataDynamics.Utility;
using System.IO;
using System.Drawing.Design;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents the bookmark in the report.
	/// </summary>
    sealed public class Bookmark
	{
		#region Fields

		private string _label;
		private float _pageOffset;
		private int _pageNumber;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Bookmark"/> class.
		/// </summary>
		public Bookmark() : this(string.Empty, 0f)
		{}

        internal Bookmark(string label, float offset)
        {
            this._label = label;
            this._pageOffset = offset;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the tab label of the bookmark.
		/// </summary>
		public string Label
		{
			get { return _label; }
			set { _label = value; }
        }

		/// <summary>
		/// Gets or sets the page number of the report that should be jumped to when the label is clicked.
		/// </summary>
		public int PageNumber
		{
			get { return _pageNumber; }
			set { _pageNumber = value; }
		}

		/// <summary>
		/// Gets or sets the location of the bookmark on the specifed page.
		/// </summary>
		public float Offset
		{
			get { return _pageOffset; }
			set { _pageOffset = value; }
		}

		#endregion Properties

		#region Methods

		internal bool Load(BinaryReader reader, short version)
		{
			// Older files store a byte length that includes a terminator, a 1-based page and a
			// short offset. For example, stored 10 gives 10/2-1 = 4 characters.
			if(version<161)
			{
				ushort len = reader.ReadUInt16();
				len = (ushort)((len >> 1) - 1);
				char[] chars = reader.ReadChars((int)len);
				_label = new string(chars);
				// This skips the terminator character.
				reader.ReadChar();
				_pageNumber = reader.ReadInt32() + 1;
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

		internal bool Save(BinaryWriter writer, short version)
		{
		    bool ret = true;

			if(version<161)
			{
				// The byte length counts UTF-16 chars plus a terminator. For example, "abc" gives
				// (3+1)*2 = 8.
				ushort len = (ushort)((_label.Length + 1) << 1);
				writer.Write(len); 
				writer.Write(_label.ToCharArray());
				len = 0;
				writer.Write(len);
				// Stored zero-based; Load adds 1 back.
				writer.Write(_pageNumber - 1);

				// The offset is converted to twips here, as Load converts the stored value from
				// twips.
				len = (ushort)Globals.InchesToTwipsY(_pageOffset);
				writer.Write(len);

				return ret;
			}
			// Newer versions store the string, page and offset without conversion.
			writer.Write(_label);
			writer.Write(_pageNumber);
			writer.Write(_pageOffset);
            return ret;
		}

        #endregion Methods
    }
}
