/*
 * Reads a font 'name' table into a list of name records plus a copy of their string bytes, and
 * builds such a table from strings. NameTable.Read must run before lookups, because Count, the
 * indexer and both GetStringData overloads rely on the list and buffer it fills. Strings decode
 * either as single Macintosh bytes through MacEncoding or as two-byte Microsoft characters.
 * NameTableBuilder collects NameEntry records with their text in tag, then serializes them once
 * and caches the bytes until the next Add.
 */
using System;
using System.Collections;

namespace DataDynamics.JaldaFen.Ttf
{
	internal class NameTable
	{
		#region Properties
		/// <summary>
		/// Returns 0 until Read has created the record list.
		/// </summary>
		public int Count
		{
			get
			{
				if (names != null)
				{
					return names.Count;
				}
				return 0;
			}
		}
		#endregion

		#region Public Members
		/// <summary>
		/// The header is 6 bytes with the record count at pos+2, and each record that follows is
		/// six 16-bit values, or 12 bytes.
		/// </summary>
		public void Read(byte[] data,int pos)
		{
			int size = 0;
			int count = Mot.GetUSHORT(data,pos+2);
			int sOffset = Mot.GetUSHORT(data,pos+4);

			pos += 6;

			names = new ArrayList();

			for(int i=0; i<count; ++i)
			{
				NameEntry name = new NameEntry();

				name.PlatformID = Mot.GetUSHORT(data,pos);		pos += 2;
				name.EncodingID = Mot.GetUSHORT(data,pos);		pos += 2;
				name.LangID = Mot.GetUSHORT(data,pos);			pos += 2;
				name.NameID = Mot.GetUSHORT(data,pos);			pos += 2;
				name.Length = Mot.GetUSHORT(data,pos);			pos += 2;
				name.dataOffset = Mot.GetUSHORT(data,pos);		pos += 2;

				// The buffer must reach the end of the farthest string. Records at offset 0 with
				// length 10 and at offset 10 with length 20 give a size of 31.
				int newSize = name.dataOffset + name.Length + 1;
				if(newSize > size)
					size = newSize;

				names.Add(name);
			}

			// Size stays 0 only when there are no records, and then no string buffer is kept.
			if(size == 0)
			{
				stringData = null;
			}
			else
			{
				stringData = new byte[size];
				// String bytes are copied starting right after the last record.
				Array.Copy(data,pos,stringData,0,size);
			}
		}

		/// <summary>
		/// Returns the first record matching platform, encoding and name ID regardless of language,
		/// or an empty string when none matches.
		/// </summary>
		public string GetStringData(int platformID,int encodingID, int nameID)
		{	
			int count = Count;
			for(int i=0;i<count;++i)
			{
				NameEntry nameEntry = this[i];
				if(nameEntry.PlatformID == (ushort)platformID && nameEntry.EncodingID == (ushort)encodingID && nameEntry.NameID == (ushort)nameID)
					return GetStringData(i);
			}
			return "";
		}

		public NameEntry this[int index]
		{
			get
			{
				return (NameEntry)names[index];
			}
		}

		/// <summary>
		/// Decodes only Macintosh records with encoding 0 and language 0, and Microsoft records
		/// with encoding 0 or 1. Every other pair returns the fixed marker text rather than
		/// throwing.
		/// </summary>
		public string GetStringData(int index)
		{
			NameEntry pId = this[index];

			switch(pId.PlatformID)
			{
				case 1:	// Macintosh
				{
					if(pId.EncodingID == 0 && pId.LangID == 0)
					{
						char[] chars = new char[pId.Length];
						for(int i = 0; i < pId.Length; i++)
						{
							chars[i] = MacEncoding.ToUnicode(stringData[pId.dataOffset + i]);
						}
						return new string(chars);
					}
				}
				break;
			
				case 3:	// Microsoft
				{
					if(pId.EncodingID == 1 || pId.EncodingID == 0)
					{
						// Length counts bytes and each character takes two, high byte first, so an
						// odd length drops its last byte.
						int count = pId.Length / 2;
						char[] chars = new char[count];
						int sIdx = pId.dataOffset;
						for(int i = 0; i < count; i++)
						{
							chars[i] = (char)((stringData[sIdx] << 8) + stringData[sIdx + 1]);
							sIdx += 2;
						}
						return new string(chars);
					}
				}
				break;
			}

			return "! Unknown encoding platform/encode pair";
		}
		#endregion

		#region Private Members
		private System.Collections.ArrayList names;
		private byte[] stringData;
		#endregion
		
		#region Constructors
		public NameTable()
		{
			names = null;
			stringData = null;
		}
		#endregion
	
		#region Nested Types
		public class NameEntry
		{
			public ushort PlatformID;
			public ushort EncodingID;
			public ushort LangID;
			public ushort NameID;
			public ushort Length;
			public ushort dataOffset;
			/// <summary>
			/// Carries the text for NameTableBuilder; Read leaves it null.
			/// </summary>
			public string tag = null;
		}
		#endregion
	}

	/// <summary>
	/// Builder for a simple name table with ushort name IDs.
	/// </summary>
    internal sealed class NameTableBuilder
    {
        #region Fields And Constants

        readonly System.Collections.Generic.List<NameTable.NameEntry> _names;
        /// <summary>
        /// Caches the last built table. Add resets it so the next BuildTable rebuilds.
        /// </summary>
        byte[] _data;

        #endregion Fields And Constants

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NameTableBuilder"/> class.
        /// </summary>
        public NameTableBuilder()
        {
            _names = new System.Collections.Generic.List<NameTable.NameEntry>();
        }

        #endregion Constructors

        #region Public Methods

        public void Add(ushort platformID, ushort encodingID, ushort langID, ushort nameID, string str)
        {
            NameTable.NameEntry entry = new NameTable.NameEntry();
            entry.PlatformID = platformID;
            entry.EncodingID = encodingID;
            entry.LangID = langID;
            entry.NameID = nameID;
            entry.tag = str;
            _data = null;
            _names.Add(entry);
        }

        /// <summary>
        /// Returns the same cached array when nothing has been added since the last build.
        /// </summary>
        public byte[] BuildTable()
        {
            if(_data != null)
				return _data;

			// Table size statistics.
			int size = 6 + 12 * _names.Count;	// Table size so far
			// Strings start after the 6-byte header and 12 bytes per record. Microsoft strings
			// take 2 bytes per character and others take 1, so a Microsoft "Ab" plus a Macintosh
			// "Ab" gives 6 + 24 + 4 + 2 = 36 bytes.
			int startStrings = size;			// Start of string constants in the table
			int numNames = _names.Count;
			int i;
			for(i = 0; i < numNames; ++i)
			{
				NameTable.NameEntry nameEntry = _names[i];
				if(nameEntry.PlatformID == 3)
					size = size + 2 * nameEntry.tag.Length;
				else
					size = size + nameEntry.tag.Length;
			}

			_data = new byte[size];

			// Write the table.
			Mot.SetUSHORT(_data, 0, 0);			// Version ID
			Mot.SetUSHORT(_data, 2, (ushort)numNames);
			Mot.SetUSHORT(_data, 4, (ushort)startStrings);

			int curNamePos = 6;					// Current name info position in the table
			int curNameData = startStrings;		// Current data position in the table
			for(i = 0; i < numNames; ++i)
			{
				NameTable.NameEntry nameEntry = _names[i];
				int nameLength = nameEntry.tag.Length;

				Mot.SetUSHORT(_data, curNamePos, nameEntry.PlatformID);
				Mot.SetUSHORT(_data, curNamePos + 2, nameEntry.EncodingID);
				Mot.SetUSHORT(_data, curNamePos + 4, nameEntry.LangID);
				Mot.SetUSHORT(_data, curNamePos + 6, nameEntry.NameID);

				if(nameEntry.PlatformID == 3)
					Mot.SetUSHORT(_data, curNamePos + 8, (ushort)(nameLength * 2));
				else
					Mot.SetUSHORT(_data, curNamePos + 8, (ushort)nameLength);

				// Each string offset is stored relative to the start of the string area, not the
				// table.
				Mot.SetUSHORT(_data, curNamePos + 10, (ushort)(curNameData - startStrings));

				switch(nameEntry.PlatformID)
				{
					case 1:		// Macintosh (1)
						for(int j = 0; j < nameLength; ++j)
						{
							int enc = MacEncoding.Encode(nameEntry.tag[j]);
							// Characters that MacEncoding cannot encode become a space (32).
							if(enc == -1)
								enc = 32;	// Replace unknown chars with spaces
							_data[curNameData++] = (byte)(enc & 0xFF);
						}
						break;
					case 3:			// MS UNICODE (3)
						for(int j = 0; j < nameLength; ++j)
						{
							char c = nameEntry.tag[j];
							// Writes each UTF-16 code unit high byte first, which is the order
							// GetStringData reads Microsoft strings back in.
							_data[curNameData++] = (byte)((c >> 8) & 0xFF);
							_data[curNameData++] = (byte)(c & 0xFF);
						}
						break;
				}

				curNamePos += 12;
			}
			return _data;
        }
        #endregion Public Methods
    }
}
