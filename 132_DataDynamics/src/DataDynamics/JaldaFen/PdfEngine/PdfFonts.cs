/*
 * Collects the fonts a PDF export needs and writes their PDF objects. PdfFonts gives each caller
 * font index a FontInfo record (base font, size, style and scaled metrics). Its FontManager turns
 * each name/style/vertical triple into one shared PdfFont, which is a subset-embedded
 * TrueTypeFull, a name-only TrueTypeNoEmbed or a standard Type 1 font. Text is registered through
 * AddCharUsage so each base font learns which characters it must cover. PreBuildFontDescriptors
 * must run before any writing; for multibyte text it routes characters to linked fallback fonts
 * and EUDC subsets, then has every font build its subset. After that,
 * GetFontDescriptorObjectCount, GetFontObjectId and WriteFontDescriptors emit the objects, with
 * GDI GetCharacterPlacement and Uniscribe supplying shaped glyphs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DataDynamics.QuaveRen;
using DataDynamics.ZLib;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility;
using GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender;
using GrapeCity.QuaveRen.Export.Pdf.Win.Tools;
using AdobeCmap = GrapeCity.PDF.Font.AdobeCmap;
using SafeGraphics = GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.SafeGraphics;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// This class stores fonts' information.
	/// </summary>
	internal sealed class PdfFonts : IDisposable
	{
		public const string DefEUDC = "";
		/// <summary>
		/// Appended to a font name to ask for an embedded subset of a link font;
		/// StripSuffixesFromFontName removes it before the font is located, and IsEmbedFont detects
		/// it.
		/// </summary>
		private const string SufEMBED = ":EMBED";
		/// <summary>
		/// Marks a name whose font data is loaded in EUDC mode; used alone as a name, it keys the
		/// plain EUDC subset that PrepareFontLinks builds.
		/// </summary>
		public const string SufEUDC = ":EUDC";

		/// <summary>
		/// Masks the GetFontLanguageInfo result before it is passed as the GetCharacterPlacement
		/// flags in GetGdiCharGlyphIndices.
		/// </summary>
		private const uint GcpFlagsMask = 0x153B;

		public static TraceHelper Tr = TraceHelper.PdfFonts;

		/// <summary>
		/// There is one FontInfo per distinct (base font, point size, full style). Style may
		/// include underline or strikeout, which the base font never carries, so several FontInfos
		/// can share one BaseFontId. The metric fields are filled once by PdfFonts.AddFont.
		/// </summary>
		public sealed class FontInfo : IDisposable
		{
			public readonly BaseFontId BaseFontId;
			public readonly float Size;
			public readonly FontStyle FontStyle;

			public float UnderlinePosition;
			public float UnderlineThickness;
			public float StrikeOutPosition;
			public float StrikeOutThickness;
			public float BaseLinePosition;
			public float Ascent;
			public float Descent;
			public float LineGap;

			/// <summary>
			/// A GDI Font built lazily by GetReferenceFont and released by Dispose; it belongs to
			/// this FontInfo.
			/// </summary>
			internal Font _cachedFont;

			public FontInfo(BaseFontId baseFontId, float sizeInPoints, FontStyle style)
			{
				BaseFontId = baseFontId;
				Size = sizeInPoints;
				FontStyle = style;
			}

			#region IDisposable Members

			public void Dispose()
			{
				if (_cachedFont != null)
				{
					_cachedFont.Dispose();
					_cachedFont = null;
				}
			}

			#endregion

			public override bool Equals(object obj)
			{
				var pdfInfo = obj as FontInfo;
				return Equals(pdfInfo);
			}

			public bool Equals(FontInfo other)
			{
				if (other == null)
					return false;
				if (ReferenceEquals(this, other))
					return true;

				// Only id, style and size take part, so a freshly built key with empty metrics can
				// find an existing entry in _reversedMap; GetHashCode hashes the same three
				// fields.
				return
					Equals(other.BaseFontId, BaseFontId) &&
					Equals(other.FontStyle, FontStyle) &&
					other.Size == Size;
			}

			public override int GetHashCode()
			{
				// The usual multiply-by-397-and-xor combine over the same three fields that Equals
				// compares.
				return (((BaseFontId.GetHashCode() * 397) ^ FontStyle.GetHashCode()) * 397) ^ Size.GetHashCode();
			}

			public static bool operator ==(FontInfo left, FontInfo right)
			{
				return Equals(left, right);
			}

			public static bool operator !=(FontInfo left, FontInfo right)
			{
				return !Equals(left, right);
			}
		}

		#region private class RawStringBinaryWriter
		/// <summary>
		/// BinaryWriter.Write(string) normally writes a length prefix before the text; this writer
		/// outputs only the characters, so CMap text reaches the stream as raw bytes in the chosen
		/// encoding.
		/// </summary>
		private sealed class RawStringBinaryWriter : BinaryWriter
		{
			public RawStringBinaryWriter(Stream stream, Encoding encoding)
				: base(stream, encoding)
			{
			}

			private const string EndLine = "\r\n";

			/// <summary>
			/// Writing the char array skips the length prefix, giving plain text bytes.
			/// </summary>
			public override void Write(string value)
			{
				Write(value.ToCharArray());
			}

			/// <summary>
			/// Formats with the invariant culture so numbers never pick up locale separators, then
			/// ends the line with CRLF.
			/// </summary>
			public void WriteLine(string str, params object[] args)
			{
				Write(string.Format(CultureInfo.InvariantCulture, str, args));
				Write(EndLine);
			}
		}
		#endregion

		#region class FontKey
		/// <summary>
		/// Key for the link-font table built during PreBuildFontDescriptors; one LinkFontData
		/// exists per name, style and vertical flag.
		/// </summary>
		[DebuggerDisplay("FontKey: {Name}, Style: {Style}, Vertical: {Vertical}")]
		internal struct FontKey
		{
			public readonly string Name;
			public readonly FontStyle Style;
			public readonly bool Vertical;

			public FontKey(string name, FontStyle style, bool vertical)
			{
				this.Name = name;
				this.Style = style;
				Vertical = vertical;
			}

			#region Equality

			public override bool Equals(object obj)
			{
				return obj is FontKey && this == (FontKey)obj;
			}

			public bool Equals(FontKey other)
			{
				return
					other.Name == Name &&
					other.Style == Style &&
					other.Vertical == Vertical;
			}

			public override int GetHashCode()
			{
				// Name hash shifted left by 5, plus style shifted left by 1, plus 1 when vertical;
				// equal keys always give equal hashes.
				return (Name.GetHashCode() << 5) + ((int)Style << 1) + (Vertical ? 1 : 0);
			}

			public static bool operator ==(FontKey left, FontKey right)
			{
				return left.Equals(right);
			}

			public static bool operator !=(FontKey left, FontKey right)
			{
				return !left.Equals(right);
			}

			#endregion
		}
		#endregion

		/// <summary>
		/// Gates the multibyte link-font path in PreBuildFontDescriptors; without it, every font
		/// takes the short path.
		/// </summary>
		private readonly bool _isProFeaturesEnabled;

		/// <summary>
		/// Owns the base fonts. A BaseFontId is an index into _pdfFonts, and _fontNameStyleHash
		/// maps string keys to those ids. Several keys can point at one id when bold or italic
		/// falls back to the plain face, which is why FontsIds applies Distinct.
		/// </summary>
		internal sealed class FontManager : IDisposable
		{
			private readonly bool _isProFeaturesEnabled;

			public FontManager(bool enableProFeatures, FontFactory fontFactory)
			{
				if (fontFactory == null)
					throw new ArgumentNullException("fontFactory");

				_isProFeaturesEnabled = enableProFeatures;
				_fontFactory = fontFactory;

				_pdfFonts = new List<PdfFont>();
				_fontNameStyleHash = new Dictionary<string, BaseFontId>();
				_type1Fonts = new Type1Fonts();
				_skipAllEmbedding = false;
			}

			#region IDisposable Members

			/// <summary>
			/// Disposes every base font and drops both tables; the manager must not be used
			/// afterward.
			/// </summary>
			public void Dispose()
			{
				if (_pdfFonts != null)
				{
					foreach (var f in _pdfFonts)
					{
						if (f != null)
							f.Dispose();
					}
					_pdfFonts.Clear();
					_pdfFonts = null;
				}
				_fontNameStyleHash = null;
				_type1Fonts = null;
			}

			#endregion

			private IList<PdfFonts.PdfFont> _pdfFonts;
			private bool _skipAllEmbedding;
			private IDictionary<string, BaseFontId> _fontNameStyleHash;
			/// <summary>
			/// Stays null until SetNeverEmbedList is given something other than "*".
			/// IsNeverEmbedFont reads it whenever embedding is not switched off globally, so the
			/// list is expected to be set before fonts are created.
			/// </summary>
			private Hashtable _neverEmbedHash;
			private Type1Fonts _type1Fonts;
			private readonly FontFactory _fontFactory;

			/// <summary>
			/// The four CJK code pages (Japanese, Simplified Chinese, Korean, Traditional Chinese)
			/// checked by ContainsJPCodePage.
			/// </summary>
			private static readonly int[] JpCodePages = new[] { 932, 936, 949, 950 };

			public FontFactory Factory
			{
				get { return _fontFactory; }
			}

			public IEnumerable<PdfFont> Fonts
			{
				get { return _pdfFonts; }
			}

			/// <summary>
			/// Yields each distinct id once, in dictionary value order rather than sorted order;
			/// WriteFontDescriptors names each font /F(id+1).
			/// </summary>
			public IEnumerable<BaseFontId> FontsIds
			{
				get
				{
					return _fontNameStyleHash.Values.Distinct();
				}
			}
			
			public PdfFont GetFont(BaseFontId fontId)
			{
				// The id's numeric value indexes the list directly; BaseFontId.Empty (0xFFFF) is
				// never a valid index.
				return _pdfFonts[(ushort)fontId];
			}

			public BaseFontId AddFont(string fontName, FontStyle fontStyle, bool isVertical)
			{
				// Underline and strikeout do not change the glyphs, so they are dropped here and
				// recorded only in the caller's FontInfo.
				fontStyle &= ~(FontStyle.Underline | FontStyle.Strikeout);
				
				// Builds the key from the name, style and vertical flag by string concatenation;
				// for example "Arial", Bold and false give "ArialBoldFalse".
				var key = fontName + fontStyle + isVertical;
				BaseFontId fontId;
				if (_fontNameStyleHash.TryGetValue(key, out fontId))
					return fontId;

				fontId = CreateTrueTypeFont(fontName, fontStyle, isVertical) ?? BaseFontId.Empty;

				// PDF Spec says Always support (but not Embed) 14 fonts.
				PdfFont pdfFont;
				// Falls back to a standard Type 1 font only when TrueType resolution failed, the
				// name is in the Type 1 table and the style matches exactly. A font already in the
				// list is reused at its existing index.
				if (fontId == BaseFontId.Empty &&
					_type1Fonts.Type1Names.TryGetValue(fontName, out pdfFont) &&
					pdfFont.Style == fontStyle)
				{
					var index = _pdfFonts.IndexOf(pdfFont);
					if (index < 0)
					{
						_pdfFonts.Add(pdfFont);
						index = _pdfFonts.Count - 1;
					}
					fontId = new BaseFontId((ushort) index);
				}

				// Only successes are cached, so a name that fails is resolved again on every call.
				return fontId == BaseFontId.Empty ? BaseFontId.Empty : (_fontNameStyleHash[key] = fontId);
			}

			/// <summary>
			/// If the face lacks bold or italic, the missing flags are removed from the style and
			/// the key is rebuilt. An id already cached under the reduced key is returned;
			/// otherwise the font is rebuilt with the reduced style. AddFont then caches the
			/// original key as well.
			/// </summary>
			private BaseFontId CreateTrueTypeFont(string fontName, FontStyle fontStyle, bool isVertical)
			{
				var pdfFont = CreateTrueTypeFontImpl(fontName, fontStyle, isVertical);
				if (pdfFont == null)
					return BaseFontId.Empty;
 
				var key = fontName + fontStyle + isVertical;

				// Sometimes bold and/or italics can't be found and are being replaced with normal font versions. 
				// We need to check if key with modified fontStyle is in a hash dictionary.
				var modifyBold = !pdfFont.IsSupportsBold && (fontStyle & FontStyle.Bold) != 0;
				var modifyItalic = !pdfFont.IsSupportsItalic && (fontStyle & FontStyle.Italic) != 0;
				if (modifyBold || modifyItalic)
				{
					if (modifyBold)
						fontStyle &= ~FontStyle.Bold;
					if (modifyItalic)
						fontStyle &= ~FontStyle.Italic;
					key = fontName + fontStyle + isVertical;

					BaseFontId fontId;
					if (_fontNameStyleHash.TryGetValue(key, out fontId))
						return fontId;

					// The first instance was built for a style the face cannot supply, so it is
					// discarded before the rebuild.
					pdfFont.Dispose();
					pdfFont = CreateTrueTypeFontImpl(fontName, fontStyle, isVertical);
					if (pdfFont == null)
						return BaseFontId.Empty;
				}

				// The id is taken from Count before Add, so it always equals the new font's list
				// position.
				var result = _fontNameStyleHash[key] = new BaseFontId((ushort)_pdfFonts.Count);
				_pdfFonts.Add(pdfFont);
				return result;
			}

			private PdfFont CreateTrueTypeFontImpl(string fontName, FontStyle fontStyle, bool isVertical)
			{
				// Suffixes are stripped only for locating the face; EUDC and embed detection below
				// still read the full suffixed name.
				var realName = StripSuffixesFromFontName(fontName);
				var fd = _fontFactory.LocateFont(realName, fontStyle.ToSection(), false);
				if (fd.IsEmpty)
					return null;
				
				// Font data is loaded in EUDC mode only for names that carry :EUDC without :EMBED.
				var fontData = _fontFactory.GetFontData(fd, IsEudcFont(fontName) && !IsEmbedFont(fontName));

				if (fontData == null || !fontData.Metrics.Valid)
				{
					return null;
				}
				
				PdfFont pdfFont;
				// Reads as (never-embed and not EUDC) or no glyph extraction. EUDC names are
				// therefore embedded even when listed as never-embed, and nothing is embedded when
				// the factory cannot extract glyphs.
				if (IsNeverEmbedFont(fd.FaceName) && !IsEudcFont(fontName) || !_fontFactory.CanExtractGlyphs)
				{
					pdfFont = new TrueTypeNoEmbed(fd, fontData.Metrics, isVertical);
				}
				else
				{
					pdfFont = new TrueTypeFull(fd, fontData.Metrics, isVertical, _isProFeaturesEnabled);
				}
				var ansiFontName = AnsiFontName(fd, IsEudcFont(fontName));

				pdfFont.PdfFriendlyFontName = EncodeUnicodeName(ansiFontName);

				// Name keeps its suffixes; LookupFontId and PreBuildFontDescriptors match link
				// fonts by this full name.
				pdfFont.Name = fontName;
				pdfFont.Style = fontStyle;
				// Runs last because TrueTypeNoEmbed's SupportsBoldInit may read
				// PdfFriendlyFontName.
				pdfFont.SupportsBoldInit(_fontFactory);

				return pdfFont;
			}

			/// <summary>
			/// A name with any character above 255 is written as #XX escapes of its UTF-16LE bytes,
			/// two hex digits each, so that it can stand as a PDF name. A name with no such
			/// characters is returned unchanged.
			/// </summary>
			private static string EncodeUnicodeName(string pdfFriendlyFontName)
			{
				var hasUnicode = pdfFriendlyFontName.Any(c => c > 255);
				if (!hasUnicode)
					return pdfFriendlyFontName;
				var result = new StringBuilder();
				// Every byte is escaped, ASCII ones included; for example U+6587 becomes the
				// UTF-16LE bytes 87 65, written as "#87#65".
				var bytes = Encoding.Unicode.GetBytes(pdfFriendlyFontName);
				foreach (var b in bytes)
				{
					result.Append("#");
					result.Append(b.ToString("X2"));
				}
				return result.ToString();
			}

			/// <summary>
			/// Builds the PDF font name: the face name with spaces removed and any EUDC suffix kept
			/// at the end. A face name that is not plain ASCII is replaced by the first nameID 6
			/// string from the font's TrueType name table.
			/// </summary>
			private string AnsiFontName(FontDesc font, bool isEudcFont)
			{
				var result = font.FaceName;
				var eudcSufix = isEudcFont ? SufEUDC : "";

				// If the face name already carries a suffix, everything from the first suffix
				// onward becomes the tail, replacing the one chosen from isEudcFont.
				if (IsEudcFont(result))
				{
					var newName = StripSuffixesFromFontName(result);
					eudcSufix = result.Substring(newName.Length);
					result = newName;
				}

				// Code page 20127 is US-ASCII, so any character outside ASCII fails the round
				// trip, comes back as '?' and triggers the name-table lookup.
				var win1252 = Encoding.GetEncoding(20127);
				if (win1252.GetString(win1252.GetBytes(result)) != result)
				{
					var nameTable = GetFontData(font, Ttf.TtfTableId.Name);
					if (nameTable != null)
					{
						// The name table header holds a record count at byte 2 and the string
						// storage offset at byte 4. Records start at byte 6 and are 12 bytes each,
						// so record i's nameID sits at 12*i+12, its length at 12*i+14 and its
						// offset at 12*i+16.
						var count = Ttf.Mot.GetUSHORT(nameTable, 2);
						var dataOffset = Ttf.Mot.GetUSHORT(nameTable, 4);
						for (var i = 0; i < count; i++)
						{
							// Takes the first record with nameID 6 whatever its platform. Platform
							// 1, read at 12*i+6, is decoded as ASCII and any other platform as
							// big-endian UTF-16.
							if (Ttf.Mot.GetUSHORT(nameTable, 12 * i + 12) == 6)
							{
								var encoding = Ttf.Mot.GetUSHORT(nameTable, 12 * i + 6) == 1
									? Encoding.ASCII
									: Encoding.BigEndianUnicode;
								var length = Ttf.Mot.GetUSHORT(nameTable, 12 * i + 14);
								var offset = Ttf.Mot.GetUSHORT(nameTable, 12 * i + 16);
								result = encoding.GetString(nameTable, dataOffset + offset, length);
								break;
							}
						}
					}
				}

				// For example "Foo Bar" with isEudcFont set becomes "FooBar:EUDC".
				return result.Replace(" ", "") + eudcSufix;
				
			}

			internal static string StripSuffixesFromFontName(string name)
			{
				// Cuts at whichever suffix comes first; for example "Name:EUDC:EMBED" and
				// "Name:EMBED" both give "Name", and a name without suffixes is returned
				// unchanged.
				var eudcIndex = name.IndexOf(SufEUDC);
				var embedIndex = name.IndexOf(SufEMBED);
				if (embedIndex >= 0 && (eudcIndex < 0 || embedIndex < eudcIndex))
					eudcIndex = embedIndex;
				return eudcIndex < 0 ? name : name.Substring(0, eudcIndex);
			}

			internal static bool IsEudcFont(string fontName)
			{
				return fontName.IndexOf(SufEUDC) != -1;
			}
			
			internal static bool IsEmbedFont(string fontName)
			{
				return fontName.IndexOf(SufEMBED) != -1;
			}

			public void AddCharUsage(BaseFontId fontID, String outputString)
			{
				GetFont(fontID).AddChars(outputString);
			}

			public void SetNeverEmbedList(string listStr)
			{
				// "*" turns off all embedding and leaves any earlier list in place.
				if (listStr == "*")
				{
					_skipAllEmbedding = true;
					return;
				}

				// A null list leaves an empty table, so no font is excluded by name.
				_neverEmbedHash = new Hashtable();
				if (listStr == null)
					return;
				
				// Entries are split on ';' and trimmed, and empty ones are skipped. The
				// GDI-normalized spelling is stored too, so either form matches later lookups.
				foreach (var font in listStr.Split(';').Select(font => font.Trim()))
				{
					if (!string.IsNullOrEmpty(font))
					{
						_neverEmbedHash[font] = true;
						var gdiFontName = GdiFontFactory.NormalizeFontName(font);
						if (font != gdiFontName)
							_neverEmbedHash[gdiFontName] = true;
					}
				}
			}

			public bool IsNeverEmbedFont(string fontName)
			{
				// Without pro features, a font supporting any of the four CJK code pages is never
				// treated as never-embed, even when all embedding is switched off.
				if (!_isProFeaturesEnabled && ContainsJPCodePage(fontName))
					return false;
				return _skipAllEmbedding || _neverEmbedHash.Contains(fontName);
			}

			private bool ContainsJPCodePage(string fontName)
			{
				var fontData = _fontFactory.GetFontData(fontName, IsEudcFont(fontName) && !IsEmbedFont(fontName));
				if (fontData == null)
					return false;

				var codePages = fontData.CodePages;
				foreach (var jpCodePage in JpCodePages)
				{
					if (codePages.Contains(jpCodePage))
						return true;
				}
				return false;
			}

			public IEnumerable<int> GetCodePages(string fontName, FontStyle style)
			{
				var fontData = _fontFactory.GetFontData(fontName, style.ToSection(), IsEudcFont(fontName) && !IsEmbedFont(fontName));
				if (fontData != null) return fontData.CodePages;

				return Enumerable.Empty<int>();
			}

			/// <summary>
			/// Reads one raw TrueType table for the font, or returns null when the face cannot be
			/// loaded or the reader throws InvalidOperationException.
			/// </summary>
			internal byte[] GetFontData(FontDesc font, Ttf.TtfTableId id)
			{
				try
				{
					var realName = StripSuffixesFromFontName(font.FaceName);
					var fontData = _fontFactory.GetFontData(realName, font.Style, IsEudcFont(font.FaceName) && !IsEmbedFont(font.FaceName));
					if (fontData == null)
						return null;
					using (var reader = fontData.CreateReader())
						return reader.ReadTable(id);
				}
				catch (InvalidOperationException)
				{
					return null;
				}
			}

			public TtfFontEmbedding.TtfEmbeddingInfo GetPartialFontFile(FontDesc font, string newFontName, IList<uint> charList,
																		IDictionary<ushort, ushort> glyphMap, bool buildEmpty = false)
			{
				// Takes what follows the first '+' in the name. With no '+', IndexOf returns -1,
				// so the whole name is used.
				var realName = newFontName.Substring(newFontName.IndexOf("+") + 1);
				var fontData = _fontFactory.GetFontData(font, IsEudcFont(realName) && !IsEmbedFont(realName));

				if (fontData == null)
					return null;

				var reader = fontData.CreateReader();
				
				// Serializes subset creation across all managers; both the font data and its
				// reader are disposed after the subset is built.
				lock (typeof(TtfFontEmbedding))
				using (fontData)
				using (reader)
				{
					return TtfFontEmbedding.CreatePartialFontFile(newFontName, charList, reader, glyphMap, buildEmpty);
				}
			}
		}

		private readonly FontManager _fontManager;

		/// <summary>
		/// Maps a caller font index to its FontInfo. Different indexes may share one FontInfo
		/// instance, as AddFont shows.
		/// </summary>
		private readonly IDictionary<int, FontInfo> _fontMap;
		/// <summary>
		/// Maps a FontInfo to the first caller index assigned to it; entries are added only for new
		/// FontInfos.
		/// </summary>
		private readonly IDictionary<FontInfo, int> _reversedMap;
		/// <summary>
		/// Caller indexes of link fonts whose TtfInfo was first set during PreBuildFontDescriptors;
		/// GetAddFontIDs returns them.
		/// </summary>
		private readonly List<int> _addFonts = new List<int>();
		/// <summary>
		/// One past the highest caller index used; it equals the number of fonts only while indexes
		/// run contiguously from 0.
		/// </summary>
		private int _nextFontIndex;
		private bool _disposed;

		/// <summary>
		/// 全フォント数
		/// </summary>
		internal int NextFontIndex
		{
			get { return _nextFontIndex; }
		}

		public PdfFonts(bool enableProFeatures, FontFactory fontFactory)
		{
			_isProFeaturesEnabled = enableProFeatures;

			_fontMap = new Dictionary<int, FontInfo>();
			_reversedMap = new Dictionary<FontInfo, int>();
			_nextFontIndex = 0;
			_fontManager = new FontManager(enableProFeatures, fontFactory);

			_disposed = false;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		~PdfFonts()
		{
			// The finalizer runs only Dispose(false), which marks the object disposed without
			// touching managed fonts.
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				foreach (var entry in _fontMap)
				{
					var fi = entry.Value;
					if (fi != null)
					{
						fi.Dispose();
						fi = null;
					}
				}
				_fontMap.Clear();
				_reversedMap.Clear();
				if (_fontManager != null)
				{
					_fontManager.Dispose();
				}
			}

			_disposed = true;
		}

		public PdfFont GetBaseFont(BaseFontId baseFontId)
		{
			return _fontManager.GetFont(baseFontId);
		}

		/// <summary>
		/// Returns the caller index for the font, or -1 when it cannot be resolved. A negative
		/// fontIndex means "reuse a matching index or take the next free one". For example,
		/// AddFont(-1, "Arial", Regular, 10, false) returns 0 the first time and 0 again on a
		/// repeat. AddFont(5, same) stores that same FontInfo under 5 and moves _nextFontIndex to
		/// 6.
		/// </summary>
		public int AddFont(int fontIndex, string fontName, FontStyle fontStyle, float sizeInPoints, bool vertical)
		{
			var baseFontId = _fontManager.AddFont(fontName, fontStyle, vertical);

			if (baseFontId == BaseFontId.Empty)
				return -1;

			var key = new FontInfo(baseFontId, sizeInPoints, fontStyle);
			int existedFontIndex;
			var newFont = false;
			if (!_reversedMap.TryGetValue(key, out existedFontIndex))
			{
				var pdfFont = _fontManager.GetFont(baseFontId);
				// Metrics are scaled once per new FontInfo. Underline and strikeout values are
				// computed only when the style asks for them and stay 0 otherwise.
				key.BaseLinePosition = pdfFont.GetBaseLinePosition(sizeInPoints);
				key.Ascent = pdfFont.GetAscent(sizeInPoints);
				key.Descent = pdfFont.GetDescent(sizeInPoints);
				key.LineGap = pdfFont.GetLineGap(sizeInPoints);
				if ((fontStyle & FontStyle.Underline) != 0)
				{
					key.UnderlinePosition = pdfFont.GetUnderlinePosition(sizeInPoints);
					key.UnderlineThickness = pdfFont.GetUnderlineThickness(sizeInPoints);
				}

				if ((fontStyle & FontStyle.Strikeout) != 0)
				{
					key.StrikeOutPosition = pdfFont.GetStrikeOutPosition(sizeInPoints);
					key.StrikeOutThickness = pdfFont.GetStrikeOutThickness(sizeInPoints);
				}

				newFont = true;
			}
			else
			{
				if (fontIndex < 0)
					return existedFontIndex;
				key = _fontMap[existedFontIndex]; // replacing temp calc object with real one
			}

			if (fontIndex < 0)
				fontIndex = _nextFontIndex;

			_nextFontIndex = Math.Max(fontIndex + 1, _nextFontIndex);
			// Add throws ArgumentException if the caller passes an index that is already taken.
			_fontMap.Add(fontIndex, key);
			if (newFont)
				_reversedMap.Add(key, fontIndex);

			return fontIndex;
		}

		public void AddCharUsage(int fontIndex, String outputString)
		{
			var fi = _fontMap[fontIndex];
			_fontManager.AddCharUsage(fi.BaseFontId, outputString);
		}

		/// <summary>
		/// Builds a GDI Font at the FontInfo's point size using the base font's name and style, so
		/// underline and strikeout are absent; the instance is cached on the FontInfo.
		/// </summary>
		public Font GetReferenceFont(int fontIndex)
		{
			var fi = GetFontInfo(fontIndex);
			if (fi._cachedFont == null)
			{
				var pdfFont = _fontManager.GetFont(fi.BaseFontId);
				fi._cachedFont = new Font(pdfFont.Name, fi.Size, pdfFont.Style);
			}
			return fi._cachedFont;
		}

		public float GetLineHeight(int fontIndex)
		{
			var font = GetReferenceFont(fontIndex);
			var sizeInPoints = font.SizeInPoints;
			var family = font.FontFamily;
			// Line spacing over em height gives lines per em; times points, divided by 72, gives
			// inches. For example 2355/2048 × 12 / 72 ≈ 0.19.
			return (float)(family.GetLineSpacing(font.Style) / (float)family.GetEmHeight(font.Style) * sizeInPoints / 72f);
		}

		public FontInfo GetFontInfo(int fontIndex)
		{
			return _fontMap[fontIndex];
		}

		public void SetNeverEmbedList(string listStr)
		{
			Tr.Info("SetNeverEmbedFonts to '{0}'", listStr);
			_fontManager.SetNeverEmbedList(listStr);
		}

		private static bool ContainsMultiChar(PdfFont font)
		{
			return font != null && font.IsContainMultiChar();
		}

		public void PreBuildFontDescriptors()
		{
			Tr.Info("PreBuildFontDescriptors");
			Tr.Indent();
			// A copy into a List lets Exists test whether any base font holds multibyte or EUDC
			// text.
			var hasMultibyte = new List<PdfFont>(_fontManager.Fonts).Exists(ContainsMultiChar);
			if (!hasMultibyte || !_isProFeaturesEnabled || !_fontManager.Factory.CanExtractGlyphs)
			{
				var reason = !hasMultibyte
					? "no extended chars"
					: !_isProFeaturesEnabled
					  	? "pro features are disabled"
					  	: !_fontManager.Factory.CanExtractGlyphs
					  	  ? "limited font factory facilities (MediumTrust)"
					  	  : "other reason";
				Tr.Info("short way because of " + reason);
				foreach (var pdfFont in _fontManager.Fonts)
				{
					// Short path: EUDC characters are moved into the ordinary char list with
					// disableEudc set, so each font builds its descriptor from its own characters
					// without link fonts.
					if (pdfFont.HasEudc)
					{
						var sb = new string(Array.ConvertAll(pdfFont.GetEUDCChars(), ToChar));
						pdfFont.AddChars(sb, true);
					}
					pdfFont.PreBuildDescriptor(_fontManager);
				}
				Tr.Unindent();
				return;
			}

			var linkFontItems = new Dictionary<FontKey, LinkFontData>();
			foreach (var pdfFont in _fontManager.Fonts)
			{
				// Only fonts that have multibyte text and no link data yet get link preparation.
				if (pdfFont.LinkFonts.Count <= 0 && pdfFont.IsContainMultiChar())
					PrepareFontLinks(linkFontItems, pdfFont);
			}

			// only prebulild base fonts with links
			var processed = new HashSet<PdfFont>();
			// Visits caller indexes from 0 and handles each base font once. Count is read on every
			// pass, so link fonts added by AddFont below are visited too. LookupFontId makes the
			// same assumption that indexes run from 0 with no gaps.
			for (var i = 0; i < _fontMap.Count; i++)
			{
				var fontInfo = _fontMap[i];
				var pdfFont = _fontManager.GetFont(fontInfo.BaseFontId);
				if (processed.Contains(pdfFont))
					continue;
				processed.Add(pdfFont);
				// Iterates a copy because entries are removed or replaced inside the loop. Names
				// reserved by PrepareFontLinks that never received LinkFontData are dropped here.
				foreach (var linkFontName in new ArrayList(pdfFont.LinkFontsOrder))
				{
					LinkFontData linkFontData;
					if (!pdfFont.LinkFonts.TryGetValue((string)linkFontName, out linkFontData))
					{
						pdfFont.LinkFonts.Remove((string)linkFontName);
						pdfFont.LinkFontsOrder.Remove(linkFontName);
						continue;
					}
					// Reuses an index already registered for this name, style and orientation;
					// otherwise the link font is added at the base font's size.
					linkFontData.FontIndex = LookupFontId((string)linkFontName, pdfFont.Style, pdfFont.IsVertical);
					if (linkFontData.FontIndex == -1)
					{
						var key = new FontKey((string) linkFontName, pdfFont.Style, pdfFont.IsVertical);
						linkFontData = linkFontItems[key];
						linkFontData.FontIndex = AddFont(-1, (string)linkFontName, pdfFont.Style, fontInfo.Size,
																		pdfFont.IsVertical);
						var fi = _fontMap[linkFontData.FontIndex];
						linkFontData.BaseFont = _fontManager.GetFont(fi.BaseFontId);
						pdfFont.LinkFonts[(string)linkFontName] = linkFontData;
					}
					else
					{
						linkFontData.BaseFont = _fontManager.GetFont(GetFontInfo(linkFontData.FontIndex).BaseFontId);
					}

					// The link font takes the LinkFontData's TtfInfo only if it has none yet, and
					// only that first time is its index recorded in _addFonts.
					if (linkFontData.BaseFont.TtfInfo == null) // isn't defined yet
					{
						linkFontData.BaseFont.TtfInfo = linkFontData.TtfInfo;
						_addFonts.Add(linkFontData.FontIndex);
					}
					// Converts code points back to UTF-16 for AddChars. For example 0x20000 gives
					// code 0x10000 and the pair D840 DC00.
					var sb = new StringBuilder(linkFontData.ChkUseChars.Keys.Count*2);
					foreach (var ch in linkFontData.ChkUseChars.Keys)
					{
						if (ch > 0xffff)
						{
							var code = ch - 0x10000;
							sb.Append((char) (0xd800 + (code >> 10)));
							sb.Append((char) (0xdc00 + (code & 0x3ff)));
						}
						else
							sb.Append((char) ch);
					}
					// disableEudc keeps private-use characters in charList, so they are written in
					// this link font rather than split off again.
					linkFontData.BaseFont.AddChars(sb.ToString(), true);
					linkFontData.BaseFont.UpdateLinkFont(pdfFont);
					linkFontData.BaseFont.CodePage = linkFontData.UseCodePage;
					// A non-embedded link font used for a non-CJK code page is marked single-byte,
					// so it is written as TrueType with WinAnsi encoding.
					if (!linkFontData.BaseFont.IsFontEmbedded && !linkFontData.IsCjkCode)
						linkFontData.BaseFont._containsMultiChar = false;
					// The name in the order list is replaced by its LinkFontData, which is why
					// LinkFontsOrder holds objects.
					pdfFont.LinkFontsOrder[pdfFont.LinkFontsOrder.IndexOf(linkFontName)] = linkFontData;
				}
			}

			foreach (var pdfFont in _fontManager.Fonts)
				pdfFont.PreBuildDescriptor(_fontManager);
		}

		private static char ToChar(uint ch)
		{
			return (char)ch;
		}

		private void PrepareFontLinks(IDictionary<FontKey, LinkFontData> linkFontItems, PdfFont baseFont)
		{
			Tr.Info("PrepareFontLinks for '{0}'", baseFont.Name);

			// Fills LinkFontsOrder with the fallback names first: the embedded EUDC subset of the
			// base face, its plain EUDC subset, the bare EUDC key, then the system link fonts.
			// Embedded copies found below are appended after these.
			var linkFontNames = _fontManager.Factory.GetFontLinks(baseFont.Name, baseFont.Style.ToSection());

			var cidFallbackName = baseFont.Name + SufEUDC + SufEMBED;
			var cidFallbackSufEUDC = baseFont.Name + SufEUDC;

			baseFont.LinkFontsOrder.Add(cidFallbackName);
			baseFont.LinkFontsOrder.Add(cidFallbackSufEUDC);
			baseFont.LinkFontsOrder.Add(SufEUDC);
			baseFont.LinkFontsOrder.AddRange(linkFontNames);

			// Sorting fixes the order in which characters are offered to link fonts and logged.
			baseFont.charList.Sort();
			if (Tr.TraceVerbose)
				Tr.Verbose("used chars '{0}'", new string(baseFont.charList.ConvertAll(ToChar).ToArray()));

			// After this, charList holds only characters that no link font accepted.
			FindLinkFontItems(linkFontItems, linkFontNames, baseFont);

			// Characters that a never-embed link font has glyphs for (but that failed its
			// code-page test) are gathered per font. Each such font then gets an embedded subset
			// named fontName + ":EMBED" that carries them.
			if (baseFont.charList.Count > 0)
			{
				var chars2fonts = new Dictionary<string, IList<uint>>();
				foreach (var ch in baseFont.charList)
				{
					foreach (var fontName in linkFontNames)
					{
						// Only never-embed fonts are considered, because an embeddable font would
						// already have taken every character it has a glyph for.
						if (!_fontManager.IsNeverEmbedFont(fontName))
							continue;
						var key = new FontKey(fontName, baseFont.Style, baseFont.IsVertical);
						if (!linkFontItems[key].ChkContainChar(ch))
							continue;

						IList<uint> list;
						if (!chars2fonts.TryGetValue(fontName, out list))
							chars2fonts[fontName] = list = new List<uint>();
						list.Add(ch);
						break;
					}
				}

				foreach (var fontName in chars2fonts.Keys)
				{
					var embedFontName = fontName + SufEMBED;
					var key = new FontKey(embedFontName, baseFont.Style, baseFont.IsVertical);
					LinkFontData embedLinkFont;
					if (!linkFontItems.TryGetValue(key, out embedLinkFont))
					{
						var linkFont = new FontDesc(fontName, baseFont.Style.ToSection(), false);
						embedLinkFont = new LinkFontData(_fontManager, fontName, baseFont.Style, _fontManager.GetPartialFontFile(
							linkFont, embedFontName, chars2fonts[fontName], null));
						linkFontItems.Add(key, embedLinkFont);
					}
					baseFont.LinkFonts.Add(embedFontName, embedLinkFont);
					baseFont.LinkFontsOrder.Add(embedFontName);
					embedLinkFont.AddUseChars(chars2fonts[fontName]);
				}
			}
			// Clears the base font's own characters and multibyte flag. It writes text again only
			// if it appears as its own link font in PreBuildFontDescriptors and gets characters
			// back there.
			baseFont.RemoveCharAll();
			if (!baseFont.HasEudc)
				return;
			
			var eudcChars = baseFont.GetEUDCChars();
			Tr.Verbose("EUDC count is {0}", eudcChars.Length);
			foreach (var ch in eudcChars)
			{
				// find font containing char
				var linkFont = _fontManager.Factory.LocateFont(baseFont.Name, baseFont.Style.ToSection(), false);
				if (linkFont.IsEmpty || !linkFontNames.Contains(linkFont.FaceName))
					continue;
				
				// try to find char in baseFont
				var linkFontKey = new FontKey(linkFont.FaceName, baseFont.Style, baseFont.IsVertical);
				var linkFontData = linkFontItems[linkFontKey];
				// An embedded base face that has the glyph keeps the character in its own link
				// entry.
				if (baseFont.IsFontEmbedded && linkFontData.ChkContainChar(ch))
				{
					linkFontData.AddUseChar(ch);
					continue;
				}

				//	Make a font subset to which to move a character.
				//	1. cidfallbackEUDC
				//	2. cidfallback
				//	3. EUDC

				if (!baseFont.IsFontEmbedded || linkFontData.ChkUseChars.Count == 0)
				{
					if (linkFontData.ChkContainChar(ch))
					{
						var key = new FontKey(cidFallbackName, baseFont.Style, baseFont.IsVertical);
						// TryGetValue sets linkFontData to null when the key is absent, which the
						// null checks below depend on.
						if (!linkFontItems.TryGetValue(key, out linkFontData))
						{
							var linkFont2 = new FontDesc(baseFont.Name, baseFont.Style.ToSection(), false);
							linkFontData = new LinkFontData(_fontManager, baseFont.Name, baseFont.Style,
								_fontManager.GetPartialFontFile(linkFont2, cidFallbackName, eudcChars, null));
							linkFontItems.Add(key, linkFontData);
						}
						if (linkFontData == null || !linkFontData.ChkContainChar(ch))
							continue;
						if (!baseFont.LinkFonts.ContainsKey(cidFallbackName))
							baseFont.LinkFonts.Add(cidFallbackName, linkFontData);
						linkFontData.AddUseChar(ch);
						continue;
					}
				}
				var cidFallbackEUDCkey = new FontKey(cidFallbackSufEUDC, baseFont.Style, baseFont.IsVertical);
				// The subset is created only when GetPartialFontFile returns data; otherwise
				// linkFontData stays null and the next candidate is tried.
				if (!linkFontItems.TryGetValue(cidFallbackEUDCkey, out linkFontData))
				{
					var linkFont2 = new FontDesc(baseFont.Name, baseFont.Style.ToSection(), false);
					var ttfEmbeddingInfo = _fontManager.GetPartialFontFile(linkFont2, cidFallbackSufEUDC, eudcChars, null);
					if (ttfEmbeddingInfo != null)
					{
						linkFontData = new LinkFontData(_fontManager, cidFallbackSufEUDC, baseFont.Style, ttfEmbeddingInfo);
						linkFontItems.Add(cidFallbackEUDCkey, linkFontData);
					}
				}
				if (linkFontData != null && linkFontData.ChkContainChar(ch))
				{
					if (!baseFont.LinkFonts.ContainsKey(cidFallbackSufEUDC))
						baseFont.LinkFonts.Add(cidFallbackSufEUDC, linkFontData);
					linkFontData.AddUseChar(ch);
					continue;
				}
				var eudcKey = new FontKey(SufEUDC, baseFont.Style, baseFont.IsVertical);
				if (!linkFontItems.TryGetValue(eudcKey, out linkFontData))
				{
					var linkFont2 = new FontDesc(baseFont.Name, baseFont.Style.ToSection(), false);
					var ttfEmbeddingInfo = _fontManager.GetPartialFontFile(linkFont2, SufEUDC, eudcChars, null);
					if (ttfEmbeddingInfo != null)
					{
						linkFontData = new LinkFontData(_fontManager, SufEUDC, baseFont.Style, ttfEmbeddingInfo);
						linkFontItems.Add(eudcKey, linkFontData);
					}
				}
				if (linkFontData != null && linkFontData.ChkContainChar(ch))
				{
					if (!baseFont.LinkFonts.ContainsKey(SufEUDC))
						baseFont.LinkFonts.Add(SufEUDC, linkFontData);
					linkFontData.AddUseChar(ch);
					continue;
				}
			}
			Tr.Info("/PrepareFontLinks for '{0}'", baseFont.Name);
		}

		private void FindLinkFontItems(
			IDictionary<FontKey, LinkFontData> linkFontItems,
			IEnumerable<string> linkFontNames,
			PdfFont baseFont)
		{
			// Offers the remaining characters to each link font in turn, stopping early once none
			// are left. ChkContainChars returns the characters the font lacks and fills
			// unusedChars with those it covers. A never-embed font must also encode a character in
			// one of its code pages.
			foreach (var linkFontName in linkFontNames)
			{
				LinkFontData linkFontData;
				var key = new FontKey(linkFontName, baseFont.Style, baseFont.IsVertical);
				if (!linkFontItems.TryGetValue(key, out linkFontData))
				{
					var linkFont = new FontDesc(linkFontName, baseFont.Style.ToSection(), false);
					TtfFontEmbedding.TtfEmbeddingInfo ttfEmbeddingInfo = null;
					// A link font already registered with the manager shares its TtfInfo, so the
					// same face is not subset twice.
					var fontIndex = LookupFontId(linkFontName, baseFont.Style, baseFont.IsVertical);
					if (fontIndex != -1)
					{
						// sharing ttf info for same fonts
						var fi = GetFontInfo(fontIndex);
						ttfEmbeddingInfo = _fontManager.GetFont(fi.BaseFontId).TtfInfo;
					}
					if (ttfEmbeddingInfo == null)
					{
						// Otherwise an empty subset is built under a ":CHECK" name only to obtain
						// the cmap used for coverage tests.
						ttfEmbeddingInfo = _fontManager.GetPartialFontFile(linkFont, linkFontName + ":CHECK", new uint[0], null, true);
					}
					linkFontData = new LinkFontData(_fontManager, linkFontName, baseFont.Style, ttfEmbeddingInfo);
					linkFontItems.Add(key, linkFontData);
				}
				var unusedChars = new List<uint>();
				baseFont.charList = linkFontData.ChkContainChars(
					baseFont.charList, unusedChars, !_fontManager.IsNeverEmbedFont(linkFontName));
				if (unusedChars.Count > 0)
				{
					Tr.Verbose("Found in '{0}' : '{1}'", linkFontName, new string(unusedChars.ConvertAll(ToChar).ToArray()));
					// The first link font to cover any character is registered under its name;
					// later characters only add to its usage set.
					if (!baseFont.LinkFonts.ContainsKey(linkFontName))
						baseFont.LinkFonts[linkFontName] = linkFontData;
					linkFontData.AddUseChars(unusedChars);
				}
				if (baseFont.charList.Count == 0)
					break;
			}
			Tr.Verbose("Left characters {{{0}}}", new string(baseFont.charList.ConvertAll(ToChar).ToArray()));
		}

		public int GetFontDescriptorObjectCount(bool withCIDset)
		{
			// Totals the PDF objects all base fonts will write; it has to agree with what
			// WriteFontDescriptors produces for the same withCIDset.
			return _fontManager.Fonts.Sum(pdfFont => pdfFont.GetDescriptorCount(withCIDset));
		}

		public void WriteFontDescriptors(PdfStreamWriter writer, bool withCIDset)
		{
			foreach (var baseFontId in _fontManager.FontsIds)
			{
				var pdfFont = _fontManager.GetFont(baseFontId);
				// Font resource names are 1-based: base font id 0 is written as /F1.
				pdfFont.WriteDescriptor(baseFontId.Id + 1, writer, withCIDset);
			}
		}

		public int[] GetAddFontIDs()
		{
			return _addFonts.ToArray();
		}

		/// <summary>
		/// Returns the first caller index whose base font matches name, orientation and style
		/// exactly, or -1; it reads _fontMap keys 0 through Count-1.
		/// </summary>
		private int LookupFontId(string fontName, FontStyle fontStyle, bool vertical)
		{
			for (var i = 0; i < _fontMap.Count; i++)
			{
				var fi = _fontMap[i];
				var pdfFont = _fontManager.GetFont(fi.BaseFontId);
				if (pdfFont.Name == fontName && pdfFont.IsVertical == vertical && fontStyle == pdfFont.Style)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Sums the object counts of every lower base font id to give this font's offset among the
		/// font objects. For example, if ids 0 and 1 write 2 and 6 objects, id 2 starts at offset
		/// 8.
		/// </summary>
		public int GetFontObjectId(BaseFontId id, bool withCIDset)
		{
			var objId = 0;
			for (ushort i = 0; i < (ushort)id; i++)
			{
				objId += GetBaseFont(new BaseFontId(i)).GetDescriptorCount(withCIDset);
			}
			return objId;
		}

		#region CMAP
		private static void WriteCIDSystemInfo(PdfStreamWriter writer, string ordering)
		{
			writer.WriteLine("/CIDSystemInfo <<");
			writer.WriteLine("/Registry (Adobe)");
			writer.WriteLine("/Ordering ({0})", ordering);
			writer.WriteLine("/Supplement 0");
			writer.WriteLine(">>");
		}
		#endregion

		/// <summary>
		/// Maps text to pairs of (source run, glyph id) for the font at 80 units. A run that GDI
		/// cannot place (glyph 0 or 0xFFFF) is reshaped with Uniscribe. Each shaped glyph becomes
		/// its own pair carrying the run text, and a run with no glyphs becomes one pair with glyph
		/// 0.
		/// </summary>
		private static ICollection<KeyValuePair<string, ushort>> GetCharGlyphIndices(string text, FontDesc fontDesc)
		{
			var result = new List<KeyValuePair<string, ushort>>();
			if (string.IsNullOrEmpty(text))
				return result;

			using (var font = new Font(fontDesc.FaceName, 80f, fontDesc.Style.ToGdi()))
			using (var bmp = new Bitmap(1, 1))
			using (var g = Graphics.FromImage(bmp))
			{
				var hfont = font.ToHfont();
				var hdc = g.GetHdc();
				var oldFont = PdfUnsafe.SelectObject(hdc, hfont);
				try
				{
					// GetGdiCharGlyphIndices is a lazy iterator, so it runs inside this try while
					// the font is still selected into the DC.
					foreach (var glyph in GetGdiCharGlyphIndices(text, hdc))
					{
						if (glyph.Value == 0 || glyph.Value == 0xFFFF)
						{
							foreach (var shaped in UniscribeShaper.GetCharGlyphIndices(glyph.Key, hdc))
							{
								if (shaped.Value != null && shaped.Value.Length != 0)
								{
									foreach (var gi in shaped.Value)
										result.Add(new KeyValuePair<string, ushort>(shaped.Key, gi));
								}
								else if (!string.IsNullOrEmpty(shaped.Key))
								{
									result.Add(new KeyValuePair<string, ushort>(shaped.Key, 0));
								}
							}
							continue;
						}
						result.Add(glyph);
					}
					return result;
				}
				finally
				{
					// Restores the previous font before deleting the HFONT and releasing the DC.
					PdfUnsafe.SelectObject(hdc, oldFont);
					PdfUnsafe.DeleteObject(hfont);
					g.ReleaseHdc(hdc);
				}
			}
		}

		/// <summary>
		/// Calls GetCharacterPlacement once and splits the text into chunks: a character with a
		/// nonzero glyph starts a new chunk, and a character with glyph 0 joins the previous one.
		/// For example "abc" with glyphs [5,0,7] gives ("ab",5) and ("c",7), and "ab" with glyphs
		/// [0,7] gives ("a",0) and ("b",7).
		/// </summary>
		private static IEnumerable<KeyValuePair<string, ushort>> GetGdiCharGlyphIndices(string text, IntPtr hdc)
		{
			if (string.IsNullOrEmpty(text))
				yield break;

			var len = text.Length;
			var order = new int[len];
			var dx = new int[len];
			var caretPos = new int[len];
			var classes = new byte[len];
			var glyphs = new ushort[len];
			// The arrays are pinned because their addresses are handed to native code through the
			// GCP results structure; the finally block unpins them.
			var orderHandle = GCHandle.Alloc(order, GCHandleType.Pinned);
			var dxHandle = GCHandle.Alloc(dx, GCHandleType.Pinned);
			var caretHandle = GCHandle.Alloc(caretPos, GCHandleType.Pinned);
			var classHandle = GCHandle.Alloc(classes, GCHandleType.Pinned);
			var glyphHandle = GCHandle.Alloc(glyphs, GCHandleType.Pinned);
			try
			{
				var results = new PdfUnsafe.GcpResults();
				results.StructSize = Marshal.SizeOf(typeof(PdfUnsafe.GcpResults));
				results.OutString = new string('\0', len + 2);
				results.Order = orderHandle.AddrOfPinnedObject();
				results.Dx = dxHandle.AddrOfPinnedObject();
				results.CaretPos = caretHandle.AddrOfPinnedObject();
				results.Class = classHandle.AddrOfPinnedObject();
				results.Glyphs = glyphHandle.AddrOfPinnedObject();
				results.GlyphCount = len;
				results.MaxFit = 0;

				var flags = (PdfUnsafe.GcpFlags)(GcpFlagsMask & PdfUnsafe.GetFontLanguageInfo(hdc));
				// When placement fails, the whole text comes back as one run with glyph 0, which
				// sends it to Uniscribe in the caller.
				if (PdfUnsafe.GetCharacterPlacement(hdc, text, text.Length, 0, ref results, flags) == 0)
				{
					yield return new KeyValuePair<string, ushort>(text, 0);
					yield break;
				}

				var chunk = new List<char>();
				ushort glyph = 0;
				for (var i = 0; i < len; i++)
				{
					if (glyphs[i] != 0)
					{
						if (chunk.Count > 0)
						{
							yield return new KeyValuePair<string, ushort>(new string(chunk.ToArray()), glyph);
							chunk.Clear();
						}
						glyph = glyphs[i];
					}
					chunk.Add(text[i]);
				}
				if (chunk.Count > 0)
					yield return new KeyValuePair<string, ushort>(new string(chunk.ToArray()), glyph);
			}
			finally
			{
				orderHandle.Free();
				dxHandle.Free();
				caretHandle.Free();
				classHandle.Free();
				glyphHandle.Free();
			}
		}

		/// <summary>
		/// Candidate link font for a base font. It holds the cmap of a subset (TtfInfo), the font's
		/// loca table for spotting empty outlines, and the set of characters routed to it. It also
		/// records the code page chosen for non-embedded output.
		/// </summary>
		internal sealed class LinkFontData
		{
			public readonly Dictionary<uint, bool> ChkUseChars = new Dictionary<uint, bool>();
			public readonly string FontName;
			public readonly FontStyle Style;
			private readonly byte[] _locaData;
			private readonly FontManager _fontManager;
			private bool _isCjkCode;
			private int _useCodePage;
			public int FontIndex;
			private IList<int> _codePages;
			public PdfFonts.PdfFont BaseFont;
			public TtfFontEmbedding.TtfEmbeddingInfo TtfInfo;

			public LinkFontData(FontManager fontManager, string fontName, FontStyle style, TtfFontEmbedding.TtfEmbeddingInfo ttf)
			{
				if (fontManager == null)
					throw new ArgumentNullException("fontManager");
				_fontManager = fontManager;
				TtfInfo = ttf;
				_locaData = _fontManager.GetFontData(new FontDesc(fontName, style.ToSection(), false), Ttf.TtfTableId.Loca);
				FontName = fontName;
				Style = style;
			}

			public bool IsCjkCode
			{
				get { return _isCjkCode; }
			}

			public int UseCodePage
			{
				get { return _useCodePage; }
			}

			public IList<int> CodePages
			{
				get
				{
					if (_codePages == null)
					{
						// The font's own code pages plus 1252 are computed once and cached
						// read-only; 1252 is checked last.
						var pages = new List<int>();
						pages.AddRange(_fontManager.GetCodePages(FontName, Style));
						pages.Add(1252);
						_codePages = pages.AsReadOnly();
					}
					return _codePages;
				}
			}

			/// <summary>
			/// With no cmap, every character is assumed present, and a character missing from the
			/// cmap is absent. The ASCII space, the ideographic space and U+2000 to U+200A count as
			/// present even with empty outlines. Any other glyph needs a nonzero length in the
			/// 4-byte loca entries; for example glyph 3 compares the offsets at bytes 16 and 12.
			/// </summary>
			public bool ChkContainChar(uint ch)
			{
				if (TtfInfo != null && TtfInfo.CmapMs4 != null)
				{
					var gi = TtfInfo.CmapMs4.GetGlyphIndex(ch);
					if (gi == -1)
						return false;
					switch (ch)
					{
						case 0x20:
						case 0x3000:
							return true;
					}
					if (ch >= 0x2000 && ch <= 0x200A)
						return true;
					return _locaData == null || gi == 0 || gi == -1 || _locaData.Length < (gi * 4 + 8) ||
					       ((Ttf.Mot.GetULONG(_locaData, (gi + 1) * 4) - Ttf.Mot.GetULONG(_locaData, gi * 4)) != 0);
				}
				return true;
			}

			/// <summary>
			/// Returns the characters this font cannot take and appends those it can to useChars.
			/// Without TtfInfo, nothing is taken; without a cmap, everything is taken and an empty
			/// list is returned. CR and LF are dropped from both lists.
			/// </summary>
			public List<uint> ChkContainChars(IList<uint> chkChars, IList<uint> useChars, bool embed)
			{
				if (Tr.TraceVerbose)
				{
					char[] chks = (new List<uint>(chkChars)).ConvertAll(ToChar).ToArray();
					Tr.Verbose("ChkContainChars '{0}' in {2}, embedded={1}", new string(chks), embed, FontName);
				}
				if (TtfInfo == null)
					return new List<uint>(chkChars);

				var lst = new List<uint>();
				if (TtfInfo.CmapMs4 == null)
				{
					foreach (var ch in chkChars)
					{
						useChars.Add(ch);
					}
				}
				else
				{
					var carry = 0;
					// The number of glyph slots whose next loca entry can still be read; indexes
					// outside 1 to this bound skip the empty-outline check.
					var locaTableLen = _locaData != null ? (_locaData.Length / 4 - 2) : 0;
					foreach (var ch in chkChars)
					{
						if (ch == 13 || ch == 10)	// Don't Add Control
							continue;

						// BMP whitespace is accepted without a cmap lookup.
						var chkFlg = ch <= 65535 && char.IsWhiteSpace((char)ch);
						if (!chkFlg)
						{
							var gi = TtfInfo.CmapMs4.GetGlyphIndex(ch, ref carry);
							chkFlg = gi != -1;
							if (chkFlg && (gi > 0 && gi < locaTableLen))
							{
								chkFlg = (Ttf.Mot.GetULONG(_locaData, (gi + 1) * 4) - Ttf.Mot.GetULONG(_locaData, gi * 4)) != 0;
							}

							// A never-embed font must also encode the character in one of its code
							// pages. A code page whose encoding is unavailable throws and is
							// skipped.
							if (!embed & chkFlg)
							{
								chkFlg = false;
								if (ch < 0x10000)
								{
									foreach (int checkPage in CodePages)
									{
										byte[] boffset = null;
										try
										{
											boffset = Encoding.GetEncoding(checkPage).GetBytes(new char[] { (char)ch });
										}
										catch (Exception)
										{
											continue;
										}

										// A code page counts when the character encodes to more
										// than one byte, encodes to its own value, or, for 932,
										// encodes to anything but '?'. For example U+3042 encodes
										// to two bytes in 932, which makes 932 the code page and
										// marks the font as CJK.
										if (boffset.Length != 1 || boffset[0] == ch || (checkPage == 932 && boffset[0] != '?'))
										{
											switch (checkPage)
											{
												case 932:
												case 936:
												case 949:
												case 950:
													// The first CJK code page found is kept; a later
													// 1252 match never overrides it.
													if (!_isCjkCode)
													{
														_useCodePage = checkPage;
														_isCjkCode = true;
													}
													break;
												case 1252:
													if (!_isCjkCode)
													{
														_useCodePage = checkPage;
													}
													break;
												// Code pages other than the four CJK ones and 1252
												// are ignored even when they encode the character.
												default:
													continue;
											}
											chkFlg = true;
											break;
										}
									}
								}
								if (!chkFlg && Tr.TraceWarning)
								{
									var pages = new List<int>(CodePages).ConvertAll(ToStr).ToArray();
									Tr.Warning("char '{0}' was font but not in font codepages, will be skipped", ch);
									Tr.Verbose("codepages in font: {{{0}}}", String.Join(", ", pages));
								}
							}
						}
						if (chkFlg)
						{
							useChars.Add(ch);
						}
						else
						{
							lst.Add(ch);
						}
					}
				}
				return lst;
			}

			private static String ToStr(int v)
			{
				return Convert.ToString(v);
			}

			public void AddUseChar(uint ch)
			{
				// Usage is a set: repeated characters are stored once.
				if (!ChkUseChars.ContainsKey(ch))
					ChkUseChars.Add(ch, true);
			}

			public void AddUseChars(IEnumerable<uint> chs)
			{
				foreach (var ch in chs)
				{
					if (!ChkUseChars.ContainsKey(ch))
						ChkUseChars.Add(ch, true);
				}
			}
		}

		/// <summary>
		/// Value wrapper: equality, hash and the explicit conversion all go through Id, so two
		/// instances with the same Id compare equal.
		/// </summary>
		internal class Ident<T> where T : IComparable<T>
		{
			public readonly T Id;

			public Ident(T id)
			{
				Id = id;
			}

			public override bool Equals(object obj)
			{
				return obj is Ident<T> && Id.Equals(((Ident<T>)obj).Id);
			}

			public bool Equals(Ident<T> other)
			{
				return other.Id.Equals(Id);
			}

			public override int GetHashCode()
			{
				return Id.GetHashCode();
			}

			public static bool operator ==(Ident<T> fontId, Ident<T> anotherId)
			{
				return fontId.Equals(anotherId);
			}

			public static bool operator !=(Ident<T> fontId, Ident<T> anotherId)
			{
				return !(fontId == anotherId);
			}

			public static explicit operator T(Ident<T> fontId)
			{
				return fontId.Id;
			}
		}

		internal class BaseFontId : Ident<ushort>
		{
			public BaseFontId(ushort id)
				: base(id)
			{
			}

			public bool IsEmpty
			{
				// 0xFFFF is reserved to mean "no font"; real ids are list indexes below it.
				get { return Id == 0xffff; }
			}

			/// <summary>
			/// One shared sentinel. Since == compares Id, any instance holding 0xFFFF also equals
			/// Empty.
			/// </summary>
			public static BaseFontId Empty = new BaseFontId(0xffff);
		}

		/// <summary>
		/// Base for PDF fonts. The metric scalers are per-point multipliers (metric = scaler ×
		/// size). Characters are collected into charList or the EUDC set, and subclasses decide how
		/// descriptors and text codes are written.
		/// </summary>
		internal abstract class PdfFont : IDisposable
		{
			/// <summary>
			/// Bit values written to the font descriptor's /Flags entry by GetFontDescriptorFlags.
			/// </summary>
			[Flags]
			protected enum FontFlags : uint
			{
				/// <summary>
				/// Fixed Width
				/// </summary>
				FixedWidth = 1,

				/// <summary>
				/// Serif Design
				/// </summary>
				Serif = 2,

				/// <summary>
				/// Symbolic Font
				/// </summary>
				Symbolic = 4,

				/// <summary>
				/// Script Font
				/// </summary>
				Script = 8,

				/// <summary>
				/// Use Adobe RomanCharset
				/// </summary>
				UseAdobeRomanCharset = 32,

				/// <summary>
				/// Italic
				/// </summary>
				Italic = 64,

				/// <summary>
				/// All Cap
				/// </summary>
				AllCap = 65536,

				/// <summary>
				/// Small Cap
				/// </summary>
				SmallCap = 131072,

				/// <summary>
				/// Force Bold At Small Font Size
				/// </summary>
				ForceBoldAtSmallFontSize = 262144
			}

			/// <summary>
			/// Code range written as /FirstChar and /LastChar; _widths holds one entry per code in
			/// this range for single-byte output.
			/// </summary>
			protected readonly int _firstChar;
			protected readonly int _lastChar;

			protected float _ascentScaler;
			protected float _descentScaler;
			protected float _baseLineScaler;
			protected float _baseStrikeOutPositionScaler;
			protected float _baseStrikeOutThicknessScaler;
			protected float _baseUnderlinePositionScaler;
			protected float _baseUnderlineThicknessScaler;
			protected int _italicAngle;
			protected float _lineGapScaler;
			/// <summary>
			/// Set from LinkFontData.UseCodePage during link processing. When nonzero, character
			/// codes are passed through unchanged, and TrueTypeNoEmbed picks its CJK encoding from
			/// it.
			/// </summary>
			public int CodePage;
			/// <summary>
			/// Becomes true when added text does not survive a Windows-1252 round trip;
			/// RemoveCharAll resets it, and link processing may clear it.
			/// </summary>
			internal bool _containsMultiChar;
			
			private readonly Dictionary<string, LinkFontData> _linkFonts = new Dictionary<string, LinkFontData>();
			/// <summary>
			/// Private-use characters U+E000 to U+F8FF, kept apart from charList unless AddChars is
			/// called with disableEudc.
			/// </summary>
			private readonly HashSet<uint> _eudcChars = new HashSet<uint>();
			private readonly HashSet<uint> _charsHash = new HashSet<uint>();

			public string Name;
			
			public string PdfFriendlyFontName;

			public FontStyle Style;

			public TtfFontEmbedding.TtfEmbeddingInfo TtfInfo;

			public readonly bool IsVertical;

			/// <summary>
			/// Unique characters in the order first seen, deduplicated through _charsHash; link
			/// processing sorts it and may replace it.
			/// </summary>
			public List<uint> charList = new List<uint>();

			/// <summary>
			/// Holds link font names before PreBuildFontDescriptors and their LinkFontData objects
			/// afterward.
			/// </summary>
			public List<Object> LinkFontsOrder = new List<Object>();

			protected PdfFont(int firstChar, int lastChar, bool isVertical)
			{
				_firstChar = firstChar;
				_lastChar = lastChar;
				IsVertical = isVertical;
			}

			protected FontFlags GetFontDescriptorFlags(OutlineMetricBase otm)
			{
				// UseAdobeRomanCharset (32) is always set; for example a fixed-pitch italic face
				// gives 32 | 1 | 64 = 97.
				var flags = FontFlags.UseAdobeRomanCharset;
				if (otm.FixedPitch)
					flags |= FontFlags.FixedWidth;

				if (otm.RomanFontFamily)
					flags |= FontFlags.Serif;

				if (otm.UsesSymbolCharSet)
					flags |= FontFlags.Symbolic;

				if (otm.ScriptFontFamily)
					flags |= FontFlags.Script;

				if ((Style & FontStyle.Italic) != 0)
					flags |= FontFlags.Italic;

				return flags;
			}


			public virtual bool IsFontEmbedded
			{
				get { return false; }
			}
			
			public virtual bool NeedsMapping
			{
				get { return false; }
			}
			
			public IDictionary<string, LinkFontData> LinkFonts
			{
				get
				{
					return _linkFonts;
				}
			}

			public int EMSquare { get; protected set; }
			
			public bool UsesSymbolCharSet { get; protected set; }

			#region IDisposable Members

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			#endregion

			protected virtual void Dispose(bool disposing)
			{
			}

			public abstract void SupportsBoldInit(FontFactory fontFactory);

			public abstract bool IsSupportsBold { get; }

			public virtual void WriteDescriptor(int fontId, PdfStreamWriter writer, bool withCIDset)
			{
			}
			
			protected virtual ushort UnicodeToPDFChar(uint ch)
			{
				// With a code page, the Unicode value is the code. Otherwise a multibyte font with
				// a cmap uses the glyph index, where a missing glyph (-1) becomes 0xFFFF, and
				// every other font uses the Unicode value truncated to 16 bits.
				if (CodePage != 0)
					return (ushort) ch;
				
				if (TtfInfo != null && TtfInfo.CmapMs4 != null && _containsMultiChar)
					return (ushort)TtfInfo.CmapMs4.GetGlyphIndex(ch);
				return (ushort) ch;
			}

			public virtual void PreBuildDescriptor(FontManager fmgr)
			{
			}

			public virtual int GetDescriptorCount(bool withCIDset)
			{
				return 2;
			}

			public float GetBaseLinePosition(float fontSizeInPoints)
			{
				return _baseLineScaler * fontSizeInPoints;
			}

			public float GetAscent(float fontSizeInPoints)
			{
				return _ascentScaler * fontSizeInPoints;
			}

			public float GetDescent(float fontSizeInPoints)
			{
				return _descentScaler * fontSizeInPoints;
			}

			public int GetItalicAngle()
			{
				return _italicAngle;
			}

			public float GetLineGap(float fontSizeInPoints)
			{
				return _lineGapScaler * fontSizeInPoints;
			}

			public float GetUnderlinePosition(float fontSizeInPoints)
			{
				return _baseUnderlinePositionScaler * fontSizeInPoints;
			}

			public float GetUnderlineThickness(float fontSizeInPoints)
			{
				return _baseUnderlineThicknessScaler * fontSizeInPoints;
			}

			public float GetStrikeOutPosition(float fontSizeInPoints)
			{
				return _baseStrikeOutPositionScaler * fontSizeInPoints;
			}

			public float GetStrikeOutThickness(float fontSizeInPoints)
			{
				return _baseStrikeOutThicknessScaler*fontSizeInPoints;
			}

			internal Boolean IsContainMultiChar()
			{
				// True only when the font has characters and has seen non-1252 text.
				return (_eudcChars.Count != 0 || charList.Count != 0) && _containsMultiChar;
			}

			public uint[] GetEUDCChars()
			{
				var list = new uint[_eudcChars.Count];
				_eudcChars.CopyTo(list, 0);
				return list;
			}

			public bool HasEudc
			{
				get { return _eudcChars.Count > 0; }
			}

			public virtual void AddChars(String outputString, bool disableEudc)
			{
				if (outputString == null) return;
				UInt32 hsgh = 0;
				var hasNotAscii = false;
				for (var i = 0; i < outputString.Length; i++)
				{
					// Surrogate pairs are joined: for example D840 then DC00 gives (0x40 × 0x400)
					// + 0 + 0x10000 = 0x20000. A high surrogate followed by a non-low unit yields
					// 0, and a trailing high surrogate is dropped.
					var ch = (UInt32)outputString[i];
					if (ch >= 0xD800 && ch <= 0xDBFF)
					{
						hsgh = ch;
						continue;
					}
					if (hsgh != 0)
					{
						ch = ch < 0xDC00 || ch > 0xDFFF ? 0 : (((hsgh - 0xD800) * 0x400) + (ch - 0xDC00) + 0x10000);
						hsgh = 0;
					}
					hasNotAscii = hasNotAscii || ch > 127;
					if (!disableEudc && ch >= 0xE000 && ch <= 0xF8FF)
					{
						_eudcChars.Add(ch);
						continue;
					}
					if (_charsHash.Contains(ch)) continue;
					_charsHash.Add(ch);
					charList.Add(ch);
				}
				// The 1252 round trip runs only when a character above 127 was seen, and once true
				// the flag stays set until RemoveCharAll.
				if (hasNotAscii && !_containsMultiChar)
				{
					_containsMultiChar = PdfUtil.Win1252.GetString(PdfUtil.Win1252.GetBytes(outputString)) != outputString;
				}

			}
			public void AddChars(String outputString)
			{
				AddChars(outputString, false);
			}

			public void RemoveCharAll()
			{
				charList.Clear();
				_charsHash.Clear();
				_containsMultiChar = false;
			}

			public bool IsSupportsItalic
			{
				get { return GetItalicAngle() != 0; }
			}

			/// <summary>
			/// Joins surrogate pairs as AddChars does, then maps each code point with
			/// UnicodeToPDFChar. CR and LF are skipped, codes mapping to 0xFFFF are dropped, and a
			/// null result means nothing could be mapped.
			/// </summary>
			public virtual ICollection<ushort> UnicodeToPDFString(string text)
			{
				
				var uChars = new List<uint>();
				uint hsgh = 0;
				int i;
				for (i = 0; i < text.Length; i++)
				{
					var ch = (UInt32)text[i];
					if (ch >= 0xD800 && ch <= 0xDBFF)
					{
						hsgh = ch;
						continue;
					}
					if (hsgh != 0)
					{
						ch = ch < 0xDC00 || ch > 0xDFFF ? 0 : (((hsgh - 0xD800) * 0x400) + (ch - 0xDC00) + 0x10000);
						hsgh = 0;
					}
					uChars.Add(ch);
				}
				for (i = 0; i < uChars.Count; i++)
				{
					if (UnicodeToPDFChar(uChars[i]) != 0xFFFF) break;
				}
				if (i == text.Length) return null;
				var pdfChars = new List<ushort>();
				foreach (var ch in uChars)
				{
					if (ch == 13 || ch == 10) continue;
					// Under code page 932 a backslash is written as 0xA5, the Yen sign position.
					var ch2 = ch == '\\' && CodePage == 932 ? 0xA5 : ch;
					var pc = UnicodeToPDFChar(ch2);
					if (pc != 0xFFFF) pdfChars.Add(pc);
				}
				return pdfChars; 
				
			}
			public virtual void UpdateLinkFont(PdfFonts.PdfFont pdfFont)
			{
			}
		} // PdfFont


		/// <summary>
		/// Embedded TrueType subset. When no CID mapping is needed it is written as a simple
		/// TrueType font with WinAnsi widths. Otherwise it becomes a Type0 font with Identity-H, a
		/// CIDFontType2, a ToUnicode CMap, the compressed font file and an optional CIDSet. Strings
		/// that Uniscribe shaped are kept so their glyphs can be mapped back to text.
		/// </summary>
		internal class TrueTypeFull : PdfFont
		{
			/// <summary>
			/// Subset tag put before the font name in the subset file and in the written names when
			/// a font file is embedded.
			/// </summary>
			private const string Prefix = "DDACTR+";

			private readonly OutlineMetricBase _otm;
			private TtfFontEmbedding.TtfEmbeddingInfo _embedInfo;
			private readonly FontDesc _font;
			private readonly bool _allowUniscribe;

			private int[] _widths;
			private IDictionary<ushort, ushort> _glyphMap;
			private bool _useShaping;
			private bool _supportsBold;

			public readonly HashSet<String> _originalStrings = new HashSet<string>();

			public TrueTypeFull(FontDesc font, OutlineMetricBase otm, bool isVertical, bool allowUniscribe)
				: base(otm.FirstChar, otm.LastChar, isVertical)
			{
				_otm = otm;
				EMSquare = otm.EMSquare;
				UsesSymbolCharSet = otm.UsesSymbolCharSet;
				// For a metric in 1000-unit em space, scaler × point size is inches; for example
				// an ascent of 905 at 12 points gives 905/1000/72 × 12 ≈ 0.151. The baseline uses
				// the text-metric ascent when it is nonzero.
				_baseLineScaler = ((otm.TextMetricAscent != 0 ? otm.TextMetricAscent : otm.Ascent) / 1000f) / 72f;
				_ascentScaler = (otm.Ascent / 1000f) / 72f;
				_descentScaler = (otm.Descent / 1000f) / 72f;
				_lineGapScaler = (otm.LineGap / 1000f) / 72f;
				_baseUnderlinePositionScaler = (otm.UnderscorePosition / 1000f) / 72f;
				_baseUnderlineThicknessScaler = (otm.UnderscoreSize / 1000f) / 72f;
				_baseStrikeOutPositionScaler = (otm.StrikeOutPosition / 1000f) / 72f;
				_baseStrikeOutThicknessScaler = (otm.StrikeOutSize / 1000f) / 72f;
				_italicAngle = otm.ItalicAngle;
				_font = font;
				_allowUniscribe = allowUniscribe;
			}

			public override bool IsFontEmbedded
			{
				get { return true; }
			}
			
			public override bool NeedsMapping
			{
				get { return _embedInfo != null && _embedInfo.RequiresCidMapping; }
			}
			
			protected override ushort UnicodeToPDFChar(uint ch)
			{
				// With CID mapping, the code is the subset glyph index, replaced by its vertical
				// substitute when a vertical glyph map exists.
				if (NeedsMapping)
				{
					var gi = (ushort)_embedInfo.CmapMs4.GetGlyphIndex(ch);
					ushort pos;
					if (_glyphMap != null && _glyphMap.TryGetValue(gi, out pos)) gi = pos;
					return gi;
				}
				return (ushort)ch;
			}

			/// <summary>
			/// Widths are in 1000-unit em space. Codes up to 0xFF are first mapped through the
			/// Windows-1252 table. An hmtx advance from the subset is preferred (for example 1229
			/// at 2048 units per em gives 600), and otherwise the width is measured with GDI at
			/// 1000 pixels.
			/// </summary>
			private void CalculateWidths()
			{
				var len = _lastChar - _firstChar + 1;
				_widths = new int[len];

				using (var bmp = new Bitmap(1, 1))
				using (var g = Graphics.FromImage(bmp))
				using (var font = new Font(Name, 1000F, Style, GraphicsUnit.Pixel))
				{
					var sf = new StringFormat(StringFormat.GenericTypographic);
					sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

					var winChars = Win1252.GetWin1252Chars();
					for (var i = 0; i < len; i++)
					{
						var ch = (char)(_firstChar + i);
						if (ch >= 0 && ch <= 0xFF)
						{
							var winCh = winChars[ch];
							if (winCh != 0)
								ch = winCh;
						}
						var s = new string(ch, 1);
						var width = -1;
						if (_embedInfo != null && _embedInfo.CmapMs4 != null && _embedInfo.AdvanceGlyphs != null
							&& _embedInfo.AdvanceWidths != null)
						{
							var gi = _embedInfo.CmapMs4.GetGlyphIndex(ch);
							var index = Array.IndexOf(_embedInfo.AdvanceGlyphs, gi);
							if (index >= 0)
								width = (_embedInfo.AdvanceWidths[index] * 1000) / _embedInfo.UnitsPerEm;
						}
						if (width < 0)
							width = (int)g.MeasureString(s, font, 16777215, sf).Width;
						_widths[i] = width;
					}
				}
			}

			public override void AddChars(String outputString, bool disableEudc)
			{
				if (String.IsNullOrEmpty(outputString)) return;

				base.AddChars(outputString, disableEudc);
				if (disableEudc)
					return;

				// Shaping is recorded only for horizontal text that prefers GDI rendering, and
				// only when Uniscribe is allowed or the process runs in full trust.
				if ((!_allowUniscribe && !SafeGraphics.IsFullTrust) || IsVertical || !outputString.PreferGdiRendering())
					return;

				_useShaping = true;
				// Each run that got a real glyph is remembered so WriteBfcharMap can emit a
				// ToUnicode entry for it.
				foreach (var glyph in GetCharGlyphIndices(outputString, _font))
				{
					if (glyph.Value != 0 && !String.IsNullOrEmpty(glyph.Key))
						_originalStrings.Add(glyph.Key);
				}
			}

			/// <summary>
			/// Called on a link font with the base font it serves; the cast relies on an embedded
			/// font here being a TrueTypeFull. The base font's shaping state and shaped strings are
			/// merged in, so the link font's ToUnicode covers them.
			/// </summary>
			public override void UpdateLinkFont(PdfFonts.PdfFont pdfFont)
			{
				base.UpdateLinkFont(pdfFont);
				if (!_allowUniscribe || !pdfFont.IsFontEmbedded)
					return;

				var lfd = (TrueTypeFull)pdfFont;
				if (lfd._useShaping) _useShaping = true;
				foreach (var str in lfd._originalStrings)
					_originalStrings.Add(str);
			}

			public override void PreBuildDescriptor(FontManager fmgr)
			{
				// A font with no characters builds nothing and later writes no objects.
				if (charList.Count == 0) return;

				var fontName = Prefix + Name;
				_glyphMap = IsVertical ? fmgr.Factory.GetFontData(_font, FontManager.IsEudcFont(_font.FaceName)).VerticalSubstGlyphMap : null;
				// With shaping on, the subset is requested with an empty char list instead of
				// charList, and the vertical glyph map is passed in for vertical fonts.
				_embedInfo = fmgr.GetPartialFontFile(_font, fontName, _useShaping ? new uint[0] : (IList<uint>)charList, _glyphMap);

				// If no subset could be built, a full font file is taken through GDI, but only in
				// full trust with the GDI font factory.
				var allowGdi = SafeGraphics.IsFullTrust && fmgr.Factory is GdiFontFactory;
				if (_embedInfo == null && allowGdi)
				{
					using (var font = new Font(_font.FaceName, 80f, _font.Style.ToGdi()))
						_embedInfo = TtfFontEmbedding.GetFullFontFile(font);
				}
			}
			
			/// <summary>
			/// Without shaping, or for text not preferring GDI, this falls back to the base
			/// mapping. Otherwise it emits shaped glyph ids directly, and runs without a glyph are
			/// mapped code by code.
			/// </summary>
			public override ICollection<ushort> UnicodeToPDFString(string text)
			{
				if (String.IsNullOrEmpty(text))
					return null;
				if (!_useShaping)
					return base.UnicodeToPDFString(text);
				
				if (!text.PreferGdiRendering())
					return base.UnicodeToPDFString(text);

				var chain = GetCharGlyphIndices(text, _font);
				var result = new List<ushort>();
				foreach (var glyph in chain)
				{
					if (glyph.Value == 0)
					{
						if (!string.IsNullOrEmpty(glyph.Key))
							result.AddRange(base.UnicodeToPDFString(glyph.Key) ?? new ushort[0]);
					}
					else
					{
						result.Add(glyph.Value);
					}
				}
				return result;
			}
			
			/// <summary>
			/// The simple TrueType form writes font, descriptor and font file (3). The Type0 form
			/// writes Type0 font, descriptor, CIDFont, ToUnicode and font file (5), plus a CIDSet
			/// when requested.
			/// </summary>
			public override int GetDescriptorCount(bool withCIDset)
			{
				if (charList.Count == 0)
					return 0;
				if (_embedInfo == null)
					return 2;
				if (_embedInfo.IsSymbolFont || _embedInfo.RequiresCidMapping)
					return 5 + (withCIDset ? 1 : 0);
				return 3;
			}
			
			public override void WriteDescriptor(int fontid, PdfStreamWriter writer, bool withCIDset)
			{
				if (charList.Count == 0)
					return;

				var embedded = _embedInfo == null ? null : _embedInfo.Stream;

				// The simple TrueType form is chosen whenever subset data exists and needs no CID
				// mapping.
				if (_embedInfo != null && !_embedInfo.RequiresCidMapping)
				{
					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /Font");
					writer.WriteLine("/Subtype /TrueType");
					writer.WriteLine("/Name /F{0}", fontid);

					var fontName = PdfFriendlyFontName;
					var boldItalic = Style & (FontStyle.Bold | FontStyle.Italic);
					if (embedded != null)
						fontName = Prefix + fontName;

					if (boldItalic == (FontStyle.Bold|FontStyle.Italic))
						writer.WriteLine("/BaseFont /{0},BoldItalic", fontName);
					else if (boldItalic == FontStyle.Bold)
						writer.WriteLine("/BaseFont /{0},Bold", fontName);
					else if (boldItalic == FontStyle.Italic)
						writer.WriteLine("/BaseFont /{0},Italic", fontName);
					else
						writer.WriteLine("/BaseFont /{0}", fontName);

					writer.WriteLine("/FirstChar {0}", _firstChar);
					writer.WriteLine("/LastChar {0}", _lastChar);

					if (_widths == null)
						CalculateWidths();

					writer.WriteLine("/Widths [");

					for (var i = 0; i <= _lastChar - _firstChar; i++)
					{
						// Eight widths per line: after every eighth entry, (i & 7) == 7 ends the
						// line.
						if ((i & 7) == 7)
							writer.WriteLine("{0}", _widths[i]);
						else
							writer.Write("{0} ", _widths[i]);
					}
					writer.WriteLine(" ]");

					writer.WriteLine("/Encoding /WinAnsiEncoding");
					// The descriptor is the very next object, so its id is the current id + 1; the
					// objects must be written in this order.
					writer.WriteLine("/FontDescriptor {0} 0 R", writer.GetCurrentObjectID() + 1);
					writer.WriteLine(">>");
					writer.EndObj();

					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /FontDescriptor");
					writer.WriteLine("/FontName /{0}", fontName);

					var fontFlags = GetFontDescriptorFlags(_otm);
					writer.WriteLine("/Flags {0}", (uint)fontFlags);
					
					var rc = _otm.FontBBox;
					writer.WriteLine("/FontBBox [ {0} {1} {2} {3} ]", rc.Left, rc.Bottom, rc.Right, rc.Top);
					writer.WriteLine("/ItalicAngle {0}", _otm.ItalicAngle);
					writer.WriteLine("/CapHeight {0}", _otm.CapHeight);
					writer.WriteLine("/Ascent {0}", _otm.Ascent);
					writer.WriteLine("/Descent {0}", -_otm.Descent);
					writer.WriteLine("/StemV 0");
					writer.WriteLine("/XHeight 519");

					if (embedded != null)
						writer.WriteLine("/FontFile2 {0} 0 R", writer.GetCurrentObjectID() + 1);

					writer.WriteLine(">>");
					writer.EndObj();

					if (embedded != null)
					{
						var compressed = embedded.Compress();

						var len = (int)compressed.Length;
						// /Length is the compressed size and /Length1 the uncompressed size, read
						// from the embedded stream's position where subset writing finished.
						var len1 = (int)embedded.Position;
						embedded.Close();

						writer.StartObj();
						writer.WriteLine("<< /Filter /FlateDecode /Length {0} /Length1 {1} >>", len, len1);
						writer.WriteLine("stream");

						var data = compressed.ToArray();
						writer.Write(data);

						writer.WriteEndStreamLine();

						writer.EndObj();

						compressed.Close();
					}
				}
				else
				{
					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /Font");
					writer.WriteLine("/Subtype /Type0");

					var fontName = PdfFriendlyFontName;
					var boldItalic = Style & (FontStyle.Bold | FontStyle.Italic);
					if (embedded != null)
						fontName = Prefix + fontName;

					if(boldItalic == (FontStyle.Bold|FontStyle.Italic))
						writer.WriteLine("/BaseFont /{0},BoldItalic", fontName);
					else if (boldItalic == FontStyle.Bold)
						writer.WriteLine("/BaseFont /{0},Bold", fontName);
					else if (boldItalic == FontStyle.Italic)
						writer.WriteLine("/BaseFont /{0},Italic", fontName);
					else
						writer.WriteLine("/BaseFont /{0}", fontName);

					writer.WriteLine("/Encoding /Identity-H");

					// Object ids are planned ahead as descriptor, CIDFont, ToUnicode, font file,
					// CIDSet, and the objects below are written in exactly that order.
					int startObjId = writer.GetCurrentObjectID() + 1;
					int descendantFontObjId = startObjId + 1;
					int toUnicodeObjId = descendantFontObjId + 1;
					int streamObjId = toUnicodeObjId + 1;
					int cidsetObjId = streamObjId + 1;

					writer.WriteLine("/DescendantFonts [{0} 0 R]", descendantFontObjId);
					writer.WriteLine("/ToUnicode {0} 0 R", toUnicodeObjId);
					writer.WriteLine(">>");
					writer.EndObj();

					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /FontDescriptor");
					writer.WriteLine("/FontName /{0}", fontName);

					var fontFlags = GetFontDescriptorFlags(_otm);
					writer.WriteLine("/Flags {0}", (uint)fontFlags);
					
					var rc = _otm.FontBBox;
					writer.WriteLine("/FontBBox [ {0} {1} {2} {3} ]", rc.Left, rc.Bottom, rc.Right, rc.Top);
					writer.WriteLine("/ItalicAngle {0}", _otm.ItalicAngle);
					writer.WriteLine("/CapHeight {0}", _otm.CapHeight);
					writer.WriteLine("/Ascent {0}", _otm.Ascent);
					writer.WriteLine("/Descent {0}", -_otm.Descent);
					writer.WriteLine("/StemV 0");
					if (embedded != null)
						writer.WriteLine("/FontFile2 {0} 0 R", streamObjId);
					if (withCIDset)
						writer.WriteLine("/CIDSet {0} 0 R", cidsetObjId);

					writer.WriteLine(">>");
					writer.EndObj();

					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /Font");
					writer.WriteLine("/Subtype /CIDFontType2");
					writer.WriteLine("/BaseFont /{0}", fontName);
					writer.WriteLine("/FontDescriptor {0} 0 R", startObjId);

					WriteCIDSystemInfo(writer, "Identity");

					if (_embedInfo != null && _embedInfo.AdvanceGlyphs != null && _embedInfo.AdvanceWidths != null)
					{
						var len = _embedInfo.AdvanceGlyphs.Length;
						if (len > 0)
						{
							var widths = _embedInfo.AdvanceWidths;
							var glyphs = _embedInfo.AdvanceGlyphs;
							writer.WriteLine("/W [");
							for (var i = 0; i < len; i++)
							{
								// Each glyph gets its own entry "gid [w]", with the advance scaled
								// to 1000 units per em.
								writer.Write("{0} [", glyphs[i]);
								var width = (widths[i] * 1000)/_embedInfo.UnitsPerEm;
								writer.Write("{0}", width);
								writer.WriteLine(" ]");
							}
							writer.WriteLine("]");
						}
					}

					writer.WriteLine("/CIDToRENREVOMap /Identity");

					writer.WriteLine(">>");
					writer.EndObj();

					// The ToUnicode CMap is built in memory first so its exact byte length can be
					// written in /Length.
					using (var strm = new MemoryStream())
					{
						using (var cMapStreamDataWriter = new RawStringBinaryWriter(strm, Encoding.ASCII))
						{
							cMapStreamDataWriter.WriteLine("/CIDInit /ProcSet findresource begin 12 dict begin begincmap /CIDSystemInfo <<");
							// The CMap name is the subset tag followed by "F", the font id and
							// "+0"; the format strings below use only argument {1}.
							var cidName = String.Format(CultureInfo.InvariantCulture, "{0}F{1}+0", Prefix, fontid);
							cMapStreamDataWriter.WriteLine("/Registry ({1}) /Ordering (0) /Supplement 0 >> def", fontid, cidName);
							cMapStreamDataWriter.WriteLine("/CMapName /{1} def\n", fontid, cidName);
							cMapStreamDataWriter.WriteLine("/CMapType 2 def");
							cMapStreamDataWriter.WriteLine("1 begincodespacerange <0000> <FFFF> endcodespacerange");

							WriteBfcharMap(cMapStreamDataWriter);

							cMapStreamDataWriter.WriteLine("endcmap CMapName currentdict /CMap defineresource pop end end");
							cMapStreamDataWriter.Flush();

							var len = (int) strm.Length;
							var bytes = new byte[len];
							// GetBuffer can be longer than the data, so exactly Length bytes are
							// copied before the streams are closed.
							Buffer.BlockCopy(strm.GetBuffer(), 0, bytes, 0, len);

							cMapStreamDataWriter.Close();

							strm.Close();

							writer.StartObj();
							writer.WriteLine("<< /Length {0} >>", len);
							writer.WriteLine("stream");
							writer.Write(bytes);
							writer.WriteEndStreamLine();
							writer.EndObj();
						}
					}

					if (embedded != null)
					{
						var compressed = embedded.Compress();

						var len = (int)compressed.Length;
						var len1 = (int)embedded.Position;
						embedded.Close();

						writer.StartObj();
						writer.WriteLine("<< /Filter /FlateDecode /Length {0} /Length1 {1} >>", len, len1);
						writer.WriteLine("stream");

						var data = compressed.ToArray();
						writer.Write(data);

						writer.WriteEndStreamLine();

						writer.EndObj();

						compressed.Close();
					}

					if (withCIDset)
					{
						writer.StartObj();

						var data = CreateCIDsetData();
						data = data.Compress();
						writer.WriteLine("<< /Filter /FlateDecode /Length {0} >>", data.Length);
						writer.WriteLine("stream");
						writer.Write(data);
						writer.WriteEndStreamLine();

						writer.EndObj();
					}
				}
			}

			/// <summary>
			/// One bit per CID, most significant bit first. With no glyph data, only CID 0 is
			/// marked (0x80). For example glyphs {0, 9} give 9/8 + 1 + 1 = 3 bytes, with 0x80 in
			/// byte 0 and 0x40 in byte 1.
			/// </summary>
			private byte[] CreateCIDsetData()
			{
				if (_embedInfo == null || _embedInfo.AdvanceGlyphs == null || _embedInfo.AdvanceGlyphs.Length == 0)
					return new byte[] { 0x80 };

				var maxIndex = 0;
				foreach (var gi in _embedInfo.AdvanceGlyphs)
					maxIndex = Math.Max(maxIndex, gi);

				var len = maxIndex / 8 + ((maxIndex % 8) != 0 ? 1 : 0) + 1;
				var data = new byte[len];
				for (var i = 0; i < data.Length; i++) data[i] = 0;

				foreach (var gi in _embedInfo.AdvanceGlyphs)
				{
					var index = gi / 8;
					var ofs = gi % 8;
					data[index] |= (byte)(0x80 >> ofs);
				}
				
				return data;
			}

			public override void SupportsBoldInit(FontFactory fontFactory)
			{
				_supportsBold = fontFactory.CheckBoldSupport(_font);
			}

			public override bool IsSupportsBold
			{
				get { return _supportsBold; }
			}

			/// <summary>
			/// The count on the beginbfchar line must equal the entries written. It counts charList
			/// codes whose glyph index is not 0xFFFF, plus shaped runs with a nonzero glyph, and
			/// the same filters are applied when the entries are written.
			/// </summary>
			private void WriteBfcharMap(RawStringBinaryWriter cMapStreamDataWriter)
			{
				if (_embedInfo == null)
					return;
				
				var cm = _embedInfo.CmapMs4;
				var recCount = 0;
				foreach (uint ch in charList)
				{
					if (cm.GetGlyphIndex(ch) != 0xFFFF) // skip undefined chars
						recCount++;
				}

				var shaped = new List<KeyValuePair<string, ushort>>();
				if (_useShaping)
				{
					foreach (var orgStr in _originalStrings)
						shaped.AddRange(GetCharGlyphIndices(orgStr, _font));
					recCount += shaped.Count(gl => gl.Value != 0);
				}
				cMapStreamDataWriter.WriteLine("{0} beginbfchar", recCount);

				// Shaped entries map one glyph to its whole source run, so a ligature maps back to
				// several characters; supplementary characters in the run are written as UTF-16
				// pairs.
				foreach (var glyph in shaped)
				{
					if (glyph.Value != 0)
					{
						cMapStreamDataWriter.Write("<");
						cMapStreamDataWriter.Write(glyph.Value.ToString("x4"));
						cMapStreamDataWriter.Write("> <");
						uint hsgh = 0;
						foreach (var tmp in glyph.Key)
						{
							var ch = (UInt32)tmp;
							if (ch >= 0xD800 && ch <= 0xDBFF)
							{
								hsgh = ch;
								continue;
							}
							if (hsgh != 0)
							{
								ch = ch < 0xDC00 || ch > 0xDFFF ? 0 : (((hsgh - 0xD800) * 0x400) + (ch - 0xDC00) + 0x10000);
								hsgh = 0;
							}
							if (ch < 0x10000)
							{
								cMapStreamDataWriter.Write(((ushort)ch).ToString("x4"));
								continue;
							}
							var code = ch - 0x10000;
							// For example 0x20000 gives code 0x10000, written as d840 followed by
							// dc00.
							cMapStreamDataWriter.Write((0xD800 + (code >> 10)).ToString("x4"));
							cMapStreamDataWriter.Write((0xDC00 + (code & 0x3FF)).ToString("x4"));
						}
						cMapStreamDataWriter.Write(">\r\n");
					}
				}

				foreach (var ch in charList)
				{
					var gi = cm.GetGlyphIndex(ch);
					if (gi != 0xFFFF) // skip undefined chars
					{
						ushort pos;
						// For vertical fonts the substituted glyph is mapped, matching what
						// UnicodeToPDFChar writes in the content.
						if (_glyphMap != null && _glyphMap.TryGetValue((ushort) gi, out pos)) gi = pos;
						if (ch < 0x10000)
							cMapStreamDataWriter.WriteLine("<{0:x4}> <{1:x4}>",
								gi, ch);
						else
						{
							var code = ch - 0x10000;
							cMapStreamDataWriter.WriteLine("<{0:x4}> <{1:x4}{2:x4}>",
								gi, 0xD800 + (code >> 10), 0xDC00 + (code & 0x3FF));
						}
					}
				}

				cMapStreamDataWriter.WriteLine("endbfchar");

			}
		}

		/// <summary>
		/// Wraps the Uniscribe calls used to shape runs GDI could not place. Text is split into
		/// script items, each item is shaped, and glyphs are grouped per character cluster. The
		/// bit-field structs are packed and unpacked by hand because they cannot be laid out
		/// directly.
		/// </summary>
		private static class UniscribeShaper
		{
			[StructLayout(LayoutKind.Sequential)]
			private struct SCRIPT_ANALYSIS
			{
				public ushort eScript;
				public bool fRTL;
				public bool fLayoutRTL;
				public bool fLinkBefore;
				public bool fLinkAfter;
				public bool fLogicalOrder;
				public bool fNoGlyphIndex;
				public SCRIPT_STATE s;
			}

			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
			private struct SCRIPT_CONTROL
			{
				public ushort uDefaultLanguage;
				public SCRIPT_CONTROL_Flag Flag;
			}

			private enum SCRIPT_CONTROL_Flag : ushort
			{
				fContextDigits = 0x8000,
				fInvertPreBoundDir = 0x4000,
				fInvertPostBoundDir = 0x2000,
				fLinkStringBefore = 0x1000,
				fLinkStringAfter = 0x0800,
				fNeutralOverride = 0x0400,
				fNumericOverride = 0x0200,
				fLegacyBidiClass = 0x0100,
				fMergeNeutralItems = 0x0080,
				fUseStandardBidi = 0x0040
			}

			[StructLayout(LayoutKind.Sequential)]
			private struct SCRIPT_ITEM
			{
				public Int32 iCharPos;
				public SCRIPT_ANALYSIS a;
				public UInt32 aValue;
			}

			[StructLayout(LayoutKind.Sequential)]
			private struct SCRIPT_STATE
			{
				public byte uBidiLevel;
				public bool fOverrideDirection;
				public bool fInhibitSymSwap;
				public bool fCharShape;
				public bool fDigitSubstitute;
				public bool fInhibitLigate;
				public bool fDisplayZWG;
				public bool fArabicNumContext;
				public bool fGcpClusters;
				public bool fReserved;
				public byte fEngineReserved;
			}

			/// <summary>
			/// Packs the state into 16 bits: the bidi level in the low 5 bits of byte 0 plus three
			/// flags, and six flags and the engine bits in byte 1. The default state packs to 0.
			/// </summary>
			private static UInt16 FromSCRIPT_STATE(SCRIPT_STATE s)
			{
				const byte mask2 = 0x20;
				const byte mask3 = 0x40;
				const byte mask4 = 0x80;

				const byte mask5 = 0x01;
				const byte mask6 = 0x02;
				const byte mask7 = 0x04;
				const byte mask8 = 0x08;
				const byte mask9 = 0x10;
				const byte mask10 = 0x20;
				const byte mask11 = 0xC0;

				byte b0 = 0, b1 = 0;
				if (s.uBidiLevel != 0)
					b0 ^= s.uBidiLevel;
				if (s.fOverrideDirection)
					b0 ^= (byte)(1 * mask2);
				if (s.fInhibitSymSwap)
					b0 ^= (byte)(1 * mask3);
				if (s.fCharShape)
					b0 ^= (byte)(1 * mask4);

				if (s.fDigitSubstitute)
					b1 ^= (byte)(1 * mask5);
				if (s.fInhibitLigate)
					b1 ^= (byte)(1 * mask6);
				if (s.fDisplayZWG)
					b1 ^= (byte)(1 * mask7);
				if (s.fArabicNumContext)
					b1 ^= (byte)(1 * mask8);
				if (s.fGcpClusters)
					b1 ^= (byte)(1 * mask9);
				if (s.fReserved)
					b1 ^= (byte)(1 * mask10);
				if (s.fEngineReserved != 0)
					b1 ^= (byte)((s.fEngineReserved << 6) & mask11);
				
				return BitConverter.ToUInt16(new [] { b0, b1 }, 0);
			}

			/// <summary>
			/// Inverse of FromSCRIPT_STATE over the same masks.
			/// </summary>
			private static SCRIPT_STATE ToSCRIPT_STATE(UInt16 value)
			{
				var bytes = BitConverter.GetBytes(value);
				var b0 = bytes[0];
				var b1 = bytes[1];
				const byte mask1 = 0x1f;
				const byte mask2 = 0x20;
				const byte mask3 = 0x40;
				const byte mask4 = 0x80;

				const byte mask5 = 0x01;
				const byte mask6 = 0x02;
				const byte mask7 = 0x04;
				const byte mask8 = 0x08;
				const byte mask9 = 0x10;
				const byte mask10 = 0x20;
				const byte mask11 = 0xC0;

				return new SCRIPT_STATE
				{
					uBidiLevel = (byte) (b0 & mask1),
					fOverrideDirection = (b0 & mask2) != 0,
					fInhibitSymSwap = (b0 & mask3) != 0,
					fCharShape = (b0 & mask4) != 0,

					fDigitSubstitute = (b1 & mask5) != 0,
					fInhibitLigate = (b1 & mask6) != 0,
					fDisplayZWG = (b1 & mask7) != 0,
					fArabicNumContext = (b1 & mask8) != 0,
					fGcpClusters = (b1 & mask9) != 0,
					fReserved = (b1 & mask10) != 0,
					fEngineReserved = (byte) ((b1 & mask11) >> 6)
				};
			}

			/// <summary>
			/// The low 10 bits hold eScript and the next six bits the flags; the upper 16 bits
			/// carry a packed SCRIPT_STATE.
			/// </summary>
			private static SCRIPT_ANALYSIS ToSCRIPT_ANALYSIS(UInt32 value)
			{
				var bytes = BitConverter.GetBytes(value);
				var b0 = bytes[0];
				var b1 = bytes[1];
				var b2 = bytes[2];
				var b3 = bytes[3];

				const byte mask1 = 0x03;
				const byte mask2 = 0x04;
				const byte mask3 = 0x08;
				const byte mask4 = 0x10;
				const byte mask5 = 0x20;
				const byte mask6 = 0x40;
				const byte mask7 = 0x80;

				return new SCRIPT_ANALYSIS
				{
					eScript = BitConverter.ToUInt16(new [] {b0, (byte)(b1 & mask1)}, 0),
					fRTL = (b1 & mask2) != 0,
					fLayoutRTL = (b1 & mask3) != 0,
					fLinkBefore = (b1 & mask4) != 0,
					fLinkAfter = (b1 & mask5) != 0,
					fLogicalOrder = (b1 & mask6) != 0,
					fNoGlyphIndex = (b1 & mask7) != 0,
					s = ToSCRIPT_STATE(BitConverter.ToUInt16(new [] { b2, b3 }, 0))
				};
			}

			/// <summary>
			/// Each 8-byte item holds iCharPos in its low half and the packed analysis in its high
			/// half. After the halves are swapped, the upper 32 bits give iCharPos and the lower 32
			/// bits give the analysis, which is also kept raw for ScriptShape.
			/// </summary>
			private static SCRIPT_ITEM ToSCRIPT_ITEM(UInt64 value)
			{
				var bytes = BitConverter.GetBytes(value);
				var bytes2 = new byte[bytes.Length];
				for (var i = 0; i < 4; i++)
				{
					bytes2[i] = bytes[i + 4];
					bytes2[i + 4] = bytes[i];
				}
				value = BitConverter.ToUInt64(bytes2, 0);
				var si = new SCRIPT_ITEM();
				si.iCharPos = (int) (value >> 32);
				value <<= 32;
				value >>= 32;
				si.a = ToSCRIPT_ANALYSIS((UInt32) value);
				si.aValue = (UInt32) value;
				return si;
			}

			[DllImport("usp10.dll", EntryPoint = "ScriptShape", ExactSpelling = true, CharSet = CharSet.Unicode)]
			private static extern int ScriptShape(
				IntPtr hdc,
				ref IntPtr psc,
				IntPtr pwcChars,
				Int32 cChars,
				Int32 cMaxGlyphs,
				IntPtr psa,
				IntPtr pwOutGlyphs,
				IntPtr pwLogClust,
				IntPtr psva,
				IntPtr pcGlyphs);

			[DllImport("usp10.dll", EntryPoint = "ScriptItemize", ExactSpelling = true, CharSet = CharSet.Unicode)]
			private static extern int ScriptItemize(
				IntPtr pwcInChars,
				Int32 cInChars,
				Int32 cMaxItems,
				IntPtr psControls,
				IntPtr psState,
				IntPtr pItems, 
				IntPtr pcItems
				);
			
			[DllImport("usp10.dll", EntryPoint = "ScriptFreeCache", ExactSpelling = true, CharSet = CharSet.Unicode)]
			private static extern int ScriptFreeCache(ref IntPtr psc);

			public static IList<KeyValuePair<string, ushort[]>> GetCharGlyphIndices(string text, IntPtr hdc)
			{
				var result = new List<KeyValuePair<string, ushort[]>>();
				if (String.IsNullOrEmpty(text))
					return result;
				
				var psc = IntPtr.Zero;
				var gp = new SCRIPT_CONTROL();
				var pc = Marshal.AllocHGlobal(4);
				Marshal.StructureToPtr(gp, pc, true);

				var gs = FromSCRIPT_STATE(new SCRIPT_STATE());
				var pcs = Marshal.AllocHGlobal(2);
				Marshal.WriteInt16(pcs, unchecked((Int16) gs));

				var i = text.Length;
				// Room for len + 1 items: Uniscribe adds a final item whose iCharPos is the text
				// length, so each item's length is the next item's start minus its own.
				var srcItems = new Int64[i + 1];
				var handle = GCHandle.Alloc(srcItems, GCHandleType.Pinned);
				var pitems = handle.AddrOfPinnedObject();
				var pcitems = Marshal.AllocHGlobal(4);

				var ptext = Marshal.StringToHGlobalUni(text);
				
				try
				{
					var si = ScriptItemize(
						ptext,
						i,
						i + 1,
						pc,
						pcs,
						pitems,
						pcitems);

					// If itemizing fails, the whole text is returned as one run with no glyphs.
					if (si != 0)
					{
						result.Add(new KeyValuePair<string, ushort[]>(text, new ushort[0]));
						return result;
					}

					var items = Marshal.ReadInt32(pcitems);

					var saitems = new SCRIPT_ITEM[items + 1];
					for (var ci = 0; ci < (items + 1); ci++)
						saitems[ci] = ToSCRIPT_ITEM((ulong)srcItems[ci]);

					for (var ch = 0; ch < (saitems.Length - 1); ch++)
					{
						ScriptShapeImpl(
							text.Substring(saitems[ch].iCharPos, saitems[ch + 1].iCharPos - saitems[ch].iCharPos),
							saitems[ch],
							hdc,
							ref psc,
							result);
					}
					return result;
				}
				finally
				{
					Marshal.FreeHGlobal(pc);
					Marshal.FreeHGlobal(pcs);
					Marshal.FreeHGlobal(pcitems);
					Marshal.FreeHGlobal(ptext);
					handle.Free();
					// The script cache filled by the ScriptShape calls is shared across all items
					// and freed once at the end.
					if (psc != IntPtr.Zero)
					{
						ScriptFreeCache(ref psc);
					}
				}
			}

			private static void ScriptShapeImpl(string text, SCRIPT_ITEM scriptItem, IntPtr hdc, ref IntPtr psc,
				List<KeyValuePair<string, ushort[]>> indices)
			{
				var lpwstr = Marshal.StringToHGlobalUni(text);
				var cChars = text.Length;
				// Glyph buffer of 1.5 × chars + 16; for example 10 characters allow 31 glyphs.
				var maxLen = (int) (1.5f * cChars + 16);
				var psa = scriptItem.aValue;
				var pPsa = Marshal.AllocHGlobal(4);
				Marshal.WriteInt32(pPsa, unchecked((Int32) psa));

				var outGlyphs = new UInt16[maxLen];
				var outHandle = GCHandle.Alloc(outGlyphs, GCHandleType.Pinned);
				var pouts = outHandle.AddrOfPinnedObject();
				var logClust = new short[cChars];
				var logClustsHandle = GCHandle.Alloc(logClust, GCHandleType.Pinned);
				var pLogClust = logClustsHandle.AddrOfPinnedObject();
				var visAttrsHandle = GCHandle.Alloc(new short[maxLen], GCHandleType.Pinned);
				var pVisAttrs = visAttrsHandle.AddrOfPinnedObject();

				var glyphCount = 0;
				var pGlyphCount = Marshal.AllocHGlobal(4);
				Marshal.WriteInt32(pGlyphCount, unchecked((Int32) glyphCount));
				var ptr = Marshal.AllocHGlobal(12);
				
				try
				{
					var si = ScriptShape(
						hdc,
						ref psc,
						lpwstr,
						cChars,
						maxLen,
						pPsa,
						pouts,
						pLogClust,
						pVisAttrs,
						pGlyphCount);
					var success = false;
					if (si == 0)
					{
						psa = unchecked((UInt32) Marshal.ReadInt32(pPsa));
						var sa = ToSCRIPT_ANALYSIS(psa);
						glyphCount = Marshal.ReadInt32(pGlyphCount);
						// The shape counts as successful only when no produced glyph is 0, the
						// missing-glyph index.
						success = Array.IndexOf(outGlyphs, 0, 0, glyphCount) < 0;
						if (success)
						{
							// For right-to-left items, text and cluster map are reversed so
							// clusters run in glyph order. Each run is then inserted at idx, which
							// leaves the runs in logical order.
							if (sa.fRTL)
							{
								// Special handling for RTL
								var rchars = text.ToCharArray();
								Array.Reverse(rchars);
								text = new string(rchars);
								Array.Reverse(logClust);
							}

							var idx = indices.Count;
							var nextCharIndex = 0;
							// Characters sharing one logClust value form a cluster, whose glyphs
							// run from the previous cluster's end to the next cluster's first
							// glyph. For example logClust [0,0,1] with 2 glyphs gives chars 0–1
							// with glyph 0 and char 2 with glyph 1.
							for (var k = 0; k < cChars; k++)
							{
								// Found pair
								var j = k;

								// Find run end
								while ((k + 1 < cChars) && (logClust[k + 1] == logClust[k]))
									++k;

								var chEnd = (k + 1 < cChars) ? logClust[k + 1] : glyphCount;
								var rs = text.ToCharArray(j, (k - j) + 1);
								var gs = new ushort[chEnd - nextCharIndex];
								Array.Copy(outGlyphs, nextCharIndex, gs, 0, gs.Length);
								nextCharIndex = chEnd;

								if (sa.fRTL)
								{
									Array.Reverse(rs);
									Array.Reverse(gs);
									indices.Insert(idx, new KeyValuePair<string, ushort[]>(new string(rs), gs));
								}
								else
								{
									indices.Add(new KeyValuePair<string, ushort[]>(new string(rs), gs));
								}
							}
						}
					}
					if (!success)
						indices.Add(new KeyValuePair<string, ushort[]>(text, new ushort[0]));
				}
				finally
				{
					outHandle.Free();
					logClustsHandle.Free();
					visAttrsHandle.Free();
					Marshal.FreeHGlobal(ptr);
					Marshal.FreeHGlobal(pGlyphCount);
					Marshal.FreeHGlobal(pPsa);
					Marshal.FreeHGlobal(lpwstr);
				}
			}
		}

		/// <summary>
		/// Font referenced by name without embedding. Single-byte text is written as TrueType with
		/// WinAnsi widths. Multibyte text is written as Type0 with a predefined UCS-2 CMap chosen
		/// from CodePage and a CIDFontType2 carrying /DW and /W.
		/// </summary>
		internal sealed class TrueTypeNoEmbed : PdfFont
		{
			private readonly OutlineMetricBase _otm;
			private int _defaultWidth;
			private int[] _widths;
			private readonly FontDesc _font;
			private bool _supportsBold;

			public TrueTypeNoEmbed(FontDesc font, OutlineMetricBase otm, bool isVertical)
				: base(Math.Max(otm.FirstChar, 32), otm.LastChar, isVertical)
			{
				_font = font;
				_otm = otm;
				EMSquare = otm.EMSquare;
				UsesSymbolCharSet = otm.UsesSymbolCharSet;
				// Here the baseline scaler is the ascent itself.
				_baseLineScaler = ((_otm.Ascent / 1000F) / 72.0F);
				_ascentScaler = ((_otm.Ascent / 1000F) / 72.0F);
				_descentScaler = ((_otm.Descent / 1000F) / 72.0F);
				_lineGapScaler = ((_otm.LineGap / 1000F) / 72.0F);
				_baseUnderlinePositionScaler = ((_otm.UnderscorePosition / 1000F) / 72.0F);
				_baseUnderlineThicknessScaler = ((_otm.UnderscoreSize / 1000F) / 72.0F);
				_baseStrikeOutPositionScaler = ((_otm.StrikeOutPosition / 1000F) / 72.0F);
				_baseStrikeOutThicknessScaler = ((_otm.StrikeOutSize / 1000F) / 72.0F);
				_italicAngle = _otm.ItalicAngle;
			}

			private void CalculateWidths()
			{
				// In multibyte form, there is one width per charList entry and a default width
				// measured from U+25A1. Each value is measured at EM-square pixel size and scaled
				// to 1000; for example 1024 at 2048 gives 500.
				if (IsContainMultiChar())
				{
					_widths = new int[charList.Count];
					using (var bmp = new Bitmap(1, 1))
					using (var g = Graphics.FromImage(bmp))
					using (var font = new Font(Name, _otm.EMSquare, Style, GraphicsUnit.Pixel))
					using (var sf = new StringFormat(StringFormat.GenericTypographic))
					{
						sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
						for (var i = 0; i < charList.Count; i++)
						{
							_widths[i] = (int)(1000F * (g.MeasureString(((char)charList[i]).ToString(), font, 16777215, sf).Width / _otm.EMSquare));
						}
						_defaultWidth = (int)(1000F * (g.MeasureString("□", font, 16777215, sf).Width / _otm.EMSquare));
					}
				}
				else
				{
					var len = _lastChar - _firstChar + 1;
					_widths = new int[len];
					using (var bmp = new Bitmap(1, 1))
					using (var g = Graphics.FromImage(bmp))
					using (var font = new Font(Name, _otm.EMSquare, Style, GraphicsUnit.Pixel))
					using (var sf = new StringFormat(StringFormat.GenericTypographic))
					{
						sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
						var winChars = Win1252.GetWin1252Chars();
						for (var i = 0; i < len; i++)
						{
							var ch = (char)(_firstChar + i);
							if (ch >= 0 && ch <= 0xFF)
							{
								var winCh = winChars[ch];
								if (winCh != 0)
									ch = winCh;
							}
							var s = new string(ch, 1);
							_widths[i] = (int)(1000F * (g.MeasureString(s, font, 16777215, sf).Width / _otm.EMSquare));
						}
					}
				}
			}

			public override int GetDescriptorCount(bool withCIDset)
			{
				if (charList.Count == 0)
					return 0;
				// Type0 form writes font, CIDFont and descriptor (3); single-byte form writes font
				// and descriptor (2).
				return IsContainMultiChar() ? 3 : 2;
			}
			
			public override void WriteDescriptor(int fontid, PdfStreamWriter writer, bool withCIDset)
			{
				if (charList.Count == 0)
					return;

				var isMulbyte = IsContainMultiChar();
				writer.StartObj();
				writer.WriteLine("<<");
				writer.WriteLine("/Type /Font");
				writer.WriteLine("/Subtype /{0}", isMulbyte ? "Type0" : "TrueType");
				writer.WriteLine("/Name /F{0}", fontid);

				var boldItalic = Style & (FontStyle.Bold | FontStyle.Italic);
				var fontName = PdfFriendlyFontName; 
						
				if (boldItalic == (FontStyle.Bold | FontStyle.Italic))
					writer.WriteLine("/BaseFont /{0},BoldItalic", fontName);
				else if (boldItalic == FontStyle.Bold)
					writer.WriteLine("/BaseFont /{0},Bold", fontName);
				else if (boldItalic == FontStyle.Italic)
					writer.WriteLine("/BaseFont /{0},Italic", fontName);
				else
					writer.WriteLine("/BaseFont /{0}", fontName);

				if (isMulbyte)
				{
					if (_widths == null)
						CalculateWidths();
					// Code pages other than the four CJK ones fall back to the Japanese CMap.
					if (CodePage == 932)
						writer.WriteLine("/Encoding /UniJIS-UCS2-H");
					else if (CodePage == 936)
						writer.WriteLine("/Encoding /UniGB-UCS2-H");
					else if (CodePage == 949)
						writer.WriteLine("/Encoding /UniKS-UCS2-H");
					else if (CodePage == 950)
						writer.WriteLine("/Encoding /UniCNS-UCS2-H");
					else
						writer.WriteLine("/Encoding /UniJIS-UCS2-H");

					// The CIDFont is the next object and the descriptor the one after it, so the
					// write order below must not change.
					writer.WriteLine("/DescendantFonts [ {0} 0 R ]", writer.GetCurrentObjectID()+1);
				}
				else
				{
					writer.WriteLine("/FirstChar {0}", _firstChar);
					writer.WriteLine("/LastChar {0}", _lastChar);

					if (_widths == null)
						CalculateWidths();

					writer.WriteLine("/Widths [");
					for (var i = 0; i <= _lastChar - _firstChar; i++)
					{
						if ((i & 7) == 7)
							writer.WriteLine("{0} ", _widths[i]);
						else
							writer.Write("{0} ", _widths[i]);
					}
					writer.WriteLine(" ]");

					writer.WriteLine("/Encoding /WinAnsiEncoding");
					writer.WriteLine("/FontDescriptor {0} 0 R", writer.GetCurrentObjectID()+1);
				}

				writer.WriteLine(">>");
				writer.EndObj();

				if (isMulbyte)
				{
					writer.StartObj();
					writer.WriteLine("<<");
					writer.WriteLine("/Type /Font");
					writer.WriteLine("/Subtype /CIDFontType2");
					writer.WriteLine("/BaseFont /{0}", fontName);
					WriteCIDSystemInfo(writer, GetOrdering(CodePage));
					writer.WriteLine("/FontDescriptor {0} 0 R", writer.GetCurrentObjectID()+1);
					writer.WriteLine("/DW {0}", _defaultWidth);
					var ws = "";
					// Only widths that differ from /DW are listed, each as "CID[w]". The CID comes
					// from the Adobe CMap for the ordering, and _widths must line up with charList
					// as it was when widths were computed.
					for (var i = 0; i < _widths.Length; i++)
					{
						if (_widths[i] != _defaultWidth)
						{
							ws += AdobeCmap.GetCode((ushort) charList[i], (AdobeCmap.OrderingType) Enum.Parse(typeof(AdobeCmap.OrderingType), GetOrdering(CodePage))).ToString() + "[" + _widths[i] + "]";
						}
					}
					if (ws != "")
						writer.WriteLine("/W [{0}]", ws);
					writer.WriteLine(">>");
					writer.EndObj();
				}

				writer.StartObj();
				writer.WriteLine("<<");
				writer.WriteLine("/Type /FontDescriptor");
				writer.WriteLine("/FontName /{0}", fontName);
				writer.WriteLine("/Ascent {0}", _otm.Ascent);
				writer.WriteLine("/CapHeight {0}", _otm.CapHeight);
				if (isMulbyte)
				{
					writer.WriteLine("/Descent {0}", _otm.DescentOrg);
				}
				else
				{
					writer.WriteLine("/Descent {0}", _otm.Descent);
				}
				var fontFlags = GetFontDescriptorFlags(_otm);
				writer.WriteLine("/Flags {0}", (uint)fontFlags);

				var rc = _otm.FontBBox;
				writer.WriteLine("/FontBBox [ {0} {1} {2} {3} ]", rc.Left, rc.Bottom, rc.Right, rc.Top);
				writer.WriteLine("/ItalicAngle {0}", _otm.ItalicAngle);
				writer.WriteLine("/StemV 0");
				writer.WriteLine(">>");
				writer.EndObj();
			}

			public override void SupportsBoldInit(FontFactory fontFactory)
			{
				// When glyphs cannot be read, bold support is guessed from "bold" appearing in the
				// PDF name, ignoring case.
				_supportsBold = fontFactory.CanExtractGlyphs 
					? fontFactory.CheckBoldSupport(_font) 
					: PdfFriendlyFontName.IndexOf("bold", StringComparison.InvariantCultureIgnoreCase) >= 0;
			}

			public override bool IsSupportsBold
			{
				get { return _supportsBold; }
			}

			/// <summary>
			/// The returned string must match a member name of AdobeCmap.OrderingType, because
			/// WriteDescriptor passes it to Enum.Parse.
			/// </summary>
			private static string GetOrdering(int codePage)
			{
				if (codePage == 932)
					return "Japan1";
				if (codePage == 936)
					return  "GB1";
				if (codePage == 949)
					return  "Korea1";
				if (codePage == 950)
					return  "CNS1";
				return "Japan1";
			}
		}
	}
}
