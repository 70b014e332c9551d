/*
 * Keeps an indexed list of GDI+ fonts without duplicates and moves it to and from a binary stream.
 * Add and Merge reuse an entry when Font.Equals matches, so earlier indices stay valid as the list
 * grows. Load replaces the list from a version word, a count and LogFont records, and Save writes
 * the same layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.ComponentModel;
namespace GrapeCity.QuaveRen.Document.Section
{
	public class FontsCollection : CollectionBase, IDisposable
	{
		private short _version;
		private bool _disposed;

		internal  FontsCollection()
		{
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// if the object was not disposed yet
			if (!_disposed)
			{
				// if the calling method was Dispose
				if (disposing)
				{
					// release all managed resource here
					foreach (Font f in List)
						f.Dispose();
					// Clearing after disposing drops the dead fonts, so a later indexer call
					// starts over with the default font.
					List.Clear();

					_disposed = true;
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font this[int index]
		{
			get
			{
				// An empty collection lazily gets a default Arial 8pt font so index 0 is readable;
				// other out-of-range indices still throw.
				if (this.List.Count == 0)
				{
					this.List.Add(new Font("Arial", 8f, FontStyle.Regular));
				}
				return (Font) this.List[index];
			}
		}
		/// <param name="inFont"></param>
		/// <returns></returns>
		internal int Add(System.Drawing.Font inFont)
		{
			int j = this.List.Count;
			for (int i = 0; i < j; i++)
			{
				if (((System.Drawing.Font) this.List[i]).Equals(inFont))
					return i;
			}
			// The caller's own instance is stored, so Dispose on this collection disposes it too.
			return this.List.Add(inFont);
		}

		/// <param name="fonts"></param>
		/// <returns></returns>
		internal short[] Merge(FontsCollection fonts)
		{
			if (fonts == null)
				return null;
			int j = fonts.Count;
			// The result maps each index in fonts to one here; e.g. this [A,B] merged with [B,C]
			// gives [1,2] and appends a copy of C.
			short[] rslt = new short[j];

			for (int nFontIndx = 0; nFontIndx < j; nFontIndx++)
			{
				bool bFound = false;
				System.Drawing.Font fnt = fonts[nFontIndx];
				int stop = this.List.Count;
				for (short i = 0; i < stop; i++)
				{
					if (fnt.Equals(this.List[i]))
					{
						rslt[nFontIndx] = i;
						bFound = true;
						break;
					}
				}
				if (!bFound)
					rslt[nFontIndx] = (short) this.List.Add((System.Drawing.Font) fnt.Clone());
			}
			return rslt;
		}
		/// <param name="reader"></param>
		/// <returns></returns>
		internal bool Load(BinaryReader reader)
		{
			List.Clear();

			this._version = reader.ReadInt16();
			uint cfonts;
			cfonts = reader.ReadUInt32();

			for (uint i = 0; i < cfonts; i++)
			{
				LogFont lf = LogFont.Load(reader, this._version);
				if (lf == null)
					return false;

				System.Drawing.Font font = lf.ToFont();
				this.List.Add(font);
			}
			return true;
		}

		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			// 161 selects a length-prefixed face name and 160 a fixed 32-char field; document
			// versions below 3 get 160.
			this._version = 161;
			if (fileVersion < 3)
				this._version = 160;
			writer.Write(this._version);
			uint cFonts = (uint)List.Count;
			writer.Write(cFonts);

			for (int i = 0; i < cFonts; i++)
			{
				LogFont lf = new LogFont(this[i]);
				lf.Save(writer, this._version);
			}
		}
	}
}
