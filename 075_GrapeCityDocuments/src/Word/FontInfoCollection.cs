using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Holds the document's font table; lookups by name compare ordinally ignoring case, and the
	/// first match wins.
	/// </summary>
	public class FontInfoCollection : IReadOnlyCollection<FontInfo>
	{
		internal FontInfoCollection(DocumentBase document)
		{
			this.document = document;
			this.fonts = new List<FontInfo>();
		}

		/// <summary>
		/// Deep copy: each FontInfo is re-created for the target document, so edits to the copy do
		/// not touch the source collection.
		/// </summary>
		internal FontInfoCollection(DocumentBase document, FontInfoCollection fonts)
			: this(document)
		{
			foreach (var f in fonts)
			{
				this.fonts.Add(new FontInfo(document, f));
			}
		}

		/// <summary>
		/// Gets the document.
		/// </summary>
		public DocumentBase Document => document;

		/// <summary>
		/// Indicates whether this collection is read-only.
		/// </summary>
		public bool IsReadOnly => Document.IsReadOnly;

		/// <summary>
		/// Gets the <see cref="FontInfo"/> with the specified index.
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <returns>The <see cref="FontInfo"/> at the specified index.</returns>
		public FontInfo this[int index] => fonts[index];

		/// <summary>
		/// Gets the <see cref="FontInfo"/>
		/// with the specified name.
		/// </summary>
		/// <param name="name">The name of the font to return.</param>
		/// <returns>
		/// Returns the first font in the collection with the specified name.
		/// </returns>
		public FontInfo this[string name] => fonts.First(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

		/// <summary>
		/// Determines whether the collection contains a font with the specified name.
		/// </summary>
		/// <param name="name">The case-insensitive name of a <see cref="FontInfo"/> to locate
		/// in the collection.</param>
		/// <returns><c>true</c> if the font is found; otherwise, <c>false</c>.</returns>
		public bool Contains(string name)
		{
			return fonts.Exists(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Determines whether the collection contains a font with the specified name.
		/// </summary>
		/// <param name="name">The case-insensitive name of a <see cref="FontInfo"/> to locate
		/// in the collection.</param>
		/// <param name="item">When this method returns successfully, contains the <see cref="FontInfo"/> object
		/// from the collection.</param>
		/// <returns><c>true</c> if the font is found; otherwise, <c>false</c>.</returns>
		public bool TryGetValue(string name, out FontInfo item)
		{
			item = fonts.FirstOrDefault(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			return item != null;
		}
		/// <summary>
		/// Adds font info to the collection.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Returns new font info.</returns>
		/// <exception cref="InReadingModeException">Document is in reading mode.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c> or empty string.</exception>
		/// <exception cref="ArgumentException">Font with specified name already exists.</exception>
		public FontInfo Add(string name)
		{
			if (IsReadOnly)
			{
				throw new InReadingModeException();
			}
			// Whitespace-only names are rejected too, though the documented rule says only null or
			// empty.
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message043, "name"));
			}
			// Names are unique ignoring case, so "Arial" and "arial" cannot both be added.
			if (Contains(name))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message117, name));
			}
			var fi = new FontInfo(Document, name);
			fonts.Add(fi);
			return fi;
		}

		/// <summary>
		/// Adds font info to the collection.
		/// </summary>
		/// <param name="font">The <see cref="GrapeCity.Documents.Text.Font"/>.</param>
		/// <param name="embed">Set to <c>true</c> to embed the specified font.</param>
		/// <returns>Returns new font info.</returns>
		/// <exception cref="InReadingModeException">Document is in reading mode.</exception>
		/// <exception cref="ArgumentException"><paramref name="font"/> cannot be embedded.</exception>
		/// <exception cref="ArgumentException">Font with specified name already exists.</exception>
		internal FontInfo Add(GrapeCity.Documents.Text.Font font, bool embed = false)
		{
			// Without embedding this always adds a new entry and throws if the family name is
			// already present, unlike the embed path, which reuses an existing entry.
			if (!embed)
			{
				return CreateFontInfo(font);
			}
			if (!font.CanEmbed)
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message126, font.FontFamilyName));
			}
			// Font bytes are read before any entry is created, so a read failure leaves the
			// collection unchanged.
			var fontData = FontInfo.ReadFontBytes(font);
			FontInfo fi;
			if (!TryGetValue(font.FontFamilyName, out fi))
			{
				fi = CreateFontInfo(font);
			}
			var type = FontInfo.GetEmbeddedFontTypeOfFont(font);
			// font should not already be embedded
			if (fi.Embedded.Contains(type))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message127, font.FontFamilyName, type.ToString()));
			}
			// Each embedded type is stored at most once per font, and the data is always tagged as
			// TrueType.
			fi.Embedded.Add(type, FontDataType.TrueTypeFont, fontData);
			return fi;
		}

		/// <summary>
		/// Appends fonts from the specified collection.
		/// </summary>
		/// <param name="fonts">The fonts.</param>
		/// <param name="embed">Set to <c>true</c> to embed the specified font.</param>
		internal void Append(IList<GrapeCity.Documents.Text.Font> fonts, bool embed = false)
		{
			AppendEmbedded(fonts, embed, null);
		}

		/// <summary>
		/// Removes specified font from the collection.
		/// </summary>
		/// <param name="item">The <see cref="FontInfo"/>.</param>
		/// <returns><c>false</c> font is not removed or doesn't exists, <c>true</c> otherwise.</returns>
		/// <exception cref="InReadingModeException">Document is in reading mode.</exception>
		public bool Remove(FontInfo item)
		{
			if (IsReadOnly)
			{
				throw new InReadingModeException();
			}
			return fonts.Remove(item);
		}

		/// <summary>
		/// Removes specified font from the collection.
		/// </summary>
		/// <param name="name">The name of the font to remove.</param>
		/// <returns><c>false</c> font is not removed or doesn't exists, <c>true</c> otherwise.</returns>
		/// <exception cref="InReadingModeException">Document is in reading mode.</exception>
		public bool Remove(string name)
		{
			if (IsReadOnly)
			{
				throw new InReadingModeException();
			}
			if (!TryGetValue(name, out var font))
			{
				return false;
			}
			return Remove(font);
		}

		/// <summary>
		/// Removes all fonts from the collection.
		/// </summary>
		/// <exception cref="InReadingModeException">Document is in reading mode.</exception>
		public void Clear()
		{
			if (IsReadOnly)
			{
				throw new InReadingModeException();
			}
			fonts.Clear();
		}

		/// <summary>
		/// Finds font info by specified family name.
		/// </summary>
		/// <param name="name">The name of the font to find.</param>
		/// <returns>Returns font info with specified <paramref name="name"/> name or <c>null</c>.</returns>
		public FontInfo Find(string name)
		{
			// Null or empty names return null here, whereas the indexer and TryGetValue run the
			// comparison on whatever they are given.
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			int count = fonts.Count;
			for (int i = 0; i < count; i++)
			{
				if (string.Compare(name, fonts[i].Name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return fonts[i];
				}
			}
			// Alternate names are searched only after every primary name fails, and they use an
			// exact, case-sensitive match.
			for (int i = 0; i < count; i++)
			{
				var altNames = fonts[i].AlternateNames;
				if(altNames!=null)
				{
					for(int j=0; j< altNames.Count; j++)
					{
						if(altNames[j]==name)
						{
							return fonts[i];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the number of <see cref="FontInfo"/> in the collection.
		/// </summary>
		public int Count => fonts.Count;

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<FontInfo> GetEnumerator()
		{
			return fonts.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return fonts.GetEnumerator();
		}

		internal string EmbeddedKey
		{
			get => headerXml;
			set => headerXml = value;
		}

		/// <summary>
		/// Groups fonts by family so that each family gets a single FontInfo entry. When used is
		/// given, families already named in it keep their entry but get no new embedded data.
		/// </summary>
		internal void AppendEmbedded(IList<GrapeCity.Documents.Text.Font> fonts, bool embed, HashSet<string> used)
		{
			var groups = new Dictionary<string, List<GrapeCity.Documents.Text.Font>>();
			foreach (var f in fonts)
			{
				if (!groups.TryGetValue(f.FontFamilyName, out var fs))
				{
					fs = new List<GrapeCity.Documents.Text.Font>();
					groups.Add(f.FontFamilyName, fs);
				}
				fs.Add(f);
			}
			foreach (var f in groups)
			{
				var name = f.Key;
				// sort fonts, prefer smaller embed type
				var family = f.Value.OrderBy(x => FontInfo.GetEmbeddedFontTypeOfFont(x)).ToArray();
				if (!TryGetValue(name, out var thisFont))
				{
					thisFont = CreateFontInfo(family[0]);
				}
				if (embed)
				{
					// only embed new fonts
					if (used == null || !used.Contains(name))
					{
						foreach (var s in family)
						{
							// Fonts that cannot be embedded are skipped silently here, while
							// Add(font, true) throws for them.
							if (s.CanEmbed)
							{
								var type = FontInfo.GetEmbeddedFontTypeOfFont(s);
								if (!thisFont.Embedded.Contains(type))
								{
									var data = FontInfo.ReadFontBytes(s);
									thisFont.Embedded.Add(type, FontDataType.TrueTypeFont, data);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Goes through Add(string), so it throws in reading mode or when the family name already
		/// exists.
		/// </summary>
		private FontInfo CreateFontInfo(GrapeCity.Documents.Text.Font font)
		{
			var fi = Add(font.FontFamilyName);
			// Panose is copied into a new array so the entry does not share the font's buffer.
			var panose = new byte[font.Panose.Length];
			font.Panose.CopyTo(panose, 0);
			fi.Panose = panose;
			// TrueType is only ever cleared here, never set, so a non-PostScript font keeps the
			// FontInfo default.
			if (font.PostScript)
			{
				fi.TrueType = false;
			}
			fi.Pitch = font.IsFixedPitch ? FontPitch.Fixed : FontPitch.Variable;
			var sig = fi.Signature;
			sig.CodePageRange1 = font.CodePageRange1;
			sig.CodePageRange2 = font.CodePageRange2;
			sig.UnicodeRange1 = font.UnicodeRanges[0];
			sig.UnicodeRange2 = font.UnicodeRanges[1];
			sig.UnicodeRange3 = font.UnicodeRanges[2];
			sig.UnicodeRange4 = font.UnicodeRanges[3];
			for (int i=0; i<font.LocalFamilyNames.Length; i++)
			{
				string localName = font.LocalFamilyNames[i].Name;
				// Local names equal to the primary name, or already listed, are skipped to avoid
				// duplicates; this check is case-sensitive.
				if (localName!=fi.Name && !fi.AlternateNames.Contains(localName))
				{
					fi.AlternateNames.Add(localName);
				}
			}
			return fi;
		}

		private readonly List<FontInfo> fonts;
		private readonly DocumentBase document;
		private string headerXml;
	}
}
