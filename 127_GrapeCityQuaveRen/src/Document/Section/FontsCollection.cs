using System.Collections;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Fonts are deduplicated by Font.Equals and referenced by index. Dispose disposes every font
	/// in the list, including instances shared with a collection they were merged from.
	/// </summary>
	public class FontsCollection : CollectionBase, System.IDisposable
	{
		short _version;
        bool _disposed;

		internal FontsCollection() : base()
		{
		}

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                foreach (Font f in this.List)
                    f.Dispose();
                List.Clear();
            }

            _disposed = true;
        }

		/// <summary>
		/// Indexer returning a font at a given position in the collection
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font this[int index]
		{
			get
			{
				// Reading an empty collection adds a default 8-point Arial. After that, index 0
				// exists, so this getter can change the collection.
				if (List.Count == 0)
					List.Add(new Font("Arial", 8f, FontStyle.Regular));
				return (Font)List[index];
			}
		}

		/// <summary>
		/// Add a font to the collection
		/// </summary>
		/// <param name="inFont">Font to add</param>
		/// <returns>Index of the font in the collection</returns>
		internal int Add(Font inFont)
		{
			int count = List.Count;
			for (int i = 0; i < count; i++)
				if (((Font)List[i]).Equals(inFont))
					return i;
			return List.Add(inFont);
		}

		/// <summary>
		/// Adds the font specified fonts collection to the collection if it's not present
		/// </summary>
		/// <param name="fonts">The fonts to add</param>
		/// <returns>Returns the collection of indices of the added fonts.</returns>
		internal short[] Merge(FontsCollection fonts)
		{
			if (null == fonts)
				return null;

			// Maps each incoming index to its index here. Example: if this holds [B], incoming [A,
			// B] gives [1, 0] and appends A. Null input gives null.
			short[] indexes = new short[fonts.Count];
			for (int fontId = 0; fontId < fonts.Count; ++fontId)
			{
				bool found = false;
				Font font = fonts[fontId];
				int count = List.Count;
				for (short i = 0; i < count; i++)
				{
					if (font.Equals(List[i]))
					{
						indexes[fontId] = i;
						found = true;
						break;
					}
				}
				if (!found)
					indexes[fontId] = (short) List.Add(font);
			}
			return indexes;
		}

		/// <summary>
		/// Initialize the collection from the stream
		/// </summary>
		/// <param name="reader">Stream to read from</param>
		/// <returns>True if successful</returns>
		internal bool Load(BinaryReader reader)
		{
			List.Clear();
			_version = (short)reader.ReadInt16();

			uint nFontCount = (uint)reader.ReadUInt32();
			for (uint i = 0; i < nFontCount; i++)
			{
				ce element = ce.Load(reader, _version);
				// On a failed element, the list keeps the fonts read so far.
				if (element == null)
					return false;
				Font font = element.ToFont();
				List.Add(font);
			}
			return true;
		}

		/// <summary>
		/// Saves the collection to the stream
		/// </summary>
		/// <param name="writer">Stream to write to</param>
		/// <param name="fileVersion">version of the format</param>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// The font block version is written first and selects the element layout: 161 for file
			// versions below 3, 160 otherwise.
			_version = 161;
			if (fileVersion >= 3)
				_version = 160;
			writer.Write(_version);

			uint nFontCount = (uint)List.Count;
			writer.Write(nFontCount);
			for (int index = 0; index < (int) nFontCount; index++)
			{
				ce element = new ce(this[index]);
				element.Save(writer, _version);
			}
		}
	}
}
