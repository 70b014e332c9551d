/*
 * Wraps a PDF font dictionary and turns text-showing operands into positioned glyph runs.
 * CreateFromDict picks the concrete font class from the dictionary's Subtype. The font lazily
 * creates a FontRenderer that decodes character codes into cached GlyphInfo2 records. Layout then
 * builds a horizontal or vertical TextRunBase from string and number operands, and can advance the
 * content stream position. Runs map back to quadrilaterals, Unicode text and re-encoded PDF
 * operands, while ResolveFont and GetFontAttributes match the PDF font to a native font using
 * descriptor data and style hints parsed from the font name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using DrawingExtensions = GrapeCity.Documents.Drawing.Extensions;

namespace GrapeCity.Documents.Pdf.Text
{
	[EditorBrowsable]
	public abstract class Font : PdfDictWrapper
	{
		/// <summary>
		/// Bit value stored in the inherited m_PdfFlags; IsToUnicodeParsed tests and sets this same
		/// bit through the literal 2.
		/// </summary>
		private protected const int c_flgToUnicodeParsed = 2;

		private protected const int c_flgMax = 2;

		/// <summary>
		/// Cached ToUnicode wrapper; it is only meaningful once IsToUnicodeParsed is set, because
		/// null here can also mean "not yet read".
		/// </summary>
		private CMapWrapper toUnicode;

		/// <summary>
		/// Created lazily by ApplyRenderParams, GetFontMetrics, CreateVerticalRun or GetRenderer;
		/// TryGetGlyph and RenderBounds dereference it without a null check, so one of those must
		/// run first.
		/// </summary>
		private protected FontRenderer m_Renderer;

		/// <summary>
		/// Depth reported by GetFontMetrics when the renderer's depth compares as zero.
		/// </summary>
		internal const float DefaultDepth = 0.5f;

		/// <summary>
		/// Ascent used by GetFontMetrics when both ascent and descent come back as zero.
		/// </summary>
		internal const float FallbackWidth = 0.8f;

		/// <summary>
		/// Descent used together with FallbackWidth in that same zero case.
		/// </summary>
		internal const float FallbackHeight = 0.2f;

		internal abstract bool TryGetWidth(uint code, out float width);

		/// <summary>
		/// Must advance i past the bytes it consumed and eventually return false, otherwise the
		/// glyph loops in the run builders never end.
		/// </summary>
		internal abstract bool TryReadCode(PdfString text, ref int i, out uint code, out int byteLength);

		internal abstract EmbeddedFont FontFile { get; set; }

		public abstract bool IsEmbedded { get; }

		public abstract void RemoveEmbeddedData(EldeRaDocument doc);

		public abstract FontDescriptor GetFontDescriptor();

		public abstract GrapeCity.Documents.Text.Font CreateNativeFont();

		public abstract bool TryGetUnicode(uint pdfCode, out string unicode);

		public abstract bool TryGetPdfCode(string unicode, out uint pdfCode, out int pdfCodeLength);

		private protected abstract FontRenderer CreateRenderer(EldeRaDocument embeddedDataOwner);

		internal Font(IPdfDict dict)
			: base(dict)
		{
		}

		/// <summary>
		/// Builds the comma style suffix; both flags together give the combined form rather than
		/// two suffixes, and no flags give an empty string.
		/// </summary>
		internal static string GetStyleSuffix(bool bold, bool italic)
		{
			if (bold && italic)
			{
				return ",BoldItalic";
			}
			if (bold)
			{
				return ",Bold";
			}
			if (italic)
			{
				return ",Italic";
			}
			return string.Empty;
		}

		/// <summary>
		/// Fills only the attributes that are still unset from style hints in a font name, so
		/// values supplied by the caller always win. For example, "ABCDEF+Sample-BoldItalic" loses
		/// its prefix up to '+', the leading letter/digit run "Sample" becomes the family if none
		/// is set, and the remaining "-BoldItalic" matches "Bold" (weight Bold) and "It" (italic
		/// true).
		/// </summary>
		internal static void ApplyNameAttributes(string fontName, ref string fontFamily, ref FontWeight? weight, ref FontStretch? stretch, ref bool? italic)
		{
			if (string.IsNullOrEmpty(fontName))
			{
				return;
			}
			// Nothing left to fill, so the name is not parsed at all.
			if (!string.IsNullOrEmpty(fontFamily) && weight.HasValue && stretch.HasValue && italic.HasValue)
			{
				return;
			}
			// This one hyphenated name maps to a spaced family with all-normal attributes and
			// skips suffix parsing.
			if (fontName == "MS-PGothic")
			{
				fontFamily = "MS PGothic";
				weight = FontWeight.Normal;
				stretch = FontStretch.Normal;
				italic = false;
				return;
			}
			// A subset prefix up to '+' is dropped; the leading '/' is only stripped when there is
			// no '+'.
			int num = fontName.IndexOf('+');
			if (num >= 0)
			{
				fontName = fontName.Substring(num + 1);
			}
			else if (fontName.StartsWith("/"))
			{
				fontName = fontName.Substring(1);
			}
			num = 0;
			// Finds the end of the leading alphanumeric run, which is taken as the family part.
			while (num < fontName.Length && char.IsLetterOrDigit(fontName[num]))
			{
				num++;
			}
			// A style suffix exists only if some non-alphanumeric character follows; a name such
			// as "SampleBold" becomes the whole family and yields no style.
			if (num < fontName.Length)
			{
				if (string.IsNullOrEmpty(fontFamily))
				{
					fontFamily = fontName.Substring(0, num);
				}
				string text = fontName.Substring(num);
				// Every rule is tested, but an attribute only takes the first override found, so
				// the order of c_fontStyles decides conflicts.
				foreach (FontNameRule item in c_fontStyles)
				{
					if (text.Contains(item.Pattern))
					{
						if (item.ItalicOverride.HasValue && !italic.HasValue)
						{
							italic = item.ItalicOverride;
						}
						if (item.StretchOverride.HasValue && !stretch.HasValue)
						{
							stretch = item.StretchOverride;
						}
						if (item.WeightOverride.HasValue && !weight.HasValue)
						{
							weight = item.WeightOverride;
						}
					}
				}
			}
			else if (string.IsNullOrEmpty(fontFamily))
			{
				fontFamily = fontName;
			}
		}

		/// <summary>
		/// Dispatches on Subtype first. Dictionaries without a recognised Subtype are classified by
		/// their keys: a FontDescriptor entry makes a simple font, DescendantFonts makes a Type0
		/// font. Anything else returns null, which callers must handle.
		/// </summary>
		internal static Font CreateFromDict(EldeRaDocument doc, IPdfDict dict)
		{
			PdfName pdfName = dict.Get<PdfName>(PdfName.Std.Subtype, true);
			if (pdfName == PdfName.Std.Type1)
			{
				return new FontType1(dict);
			}
			if (pdfName == PdfName.Std.TrueType)
			{
				return new FontTrueType(dict);
			}
			if (pdfName == PdfName.Std.Type0)
			{
				return new FontType0(dict);
			}
			if (pdfName == PdfName.Std.Type3)
			{
				return new FontType3(dict);
			}
			if (pdfName == PdfName.Std.MMType1)
			{
				return new FontMMType1(dict);
			}
			if (dict.ContainsKey(PdfName.Std.FontDescriptor))
			{
				return new FontSimple(dict);
			}
			if (dict.ContainsKey(PdfName.Std.DescendantFonts))
			{
				return new FontType0(dict);
			}
			return null;
		}

		internal virtual bool TryAdjustGlyph(uint code, float width)
		{
			return false;
		}

		/// <summary>
		/// Reads one code at position i, advancing i, and returns the renderer's cached glyph for
		/// it together with the number of bytes read; it fails once TryReadCode reports no more
		/// codes.
		/// </summary>
		internal bool TryGetGlyph(PdfString text, ref int i, out GlyphInfo2 glyph)
		{
			if (!TryReadCode(text, ref i, out var code, out var byteLength))
			{
				glyph = null;
				return false;
			}
			glyph = m_Renderer.GetGlyph(code, byteLength);
			return true;
		}

		/// <summary>
		/// Missing attributes default to normal weight, normal stretch and upright. Matching tries
		/// the document's font collection, or the system fonts when that is null, and passes along
		/// the glyphs the document uses with this font. The fallback to c_standardFonts happens
		/// only when useDefaultNormalFont is true, so the result can be null otherwise.
		/// </summary>
		internal GrapeCity.Documents.Text.Font ResolveFont(EldeRaDocument doc, bool useDefaultNormalFont = true)
		{
			Dictionary<uint, FontGlyphInfo> fontGlyphMetrics = doc.CollectFontGlyphs(this);
			FontDescriptor fontDescriptor = GetFontDescriptor();
			GetFontAttributes(out var fontFamily, out var fontWeight, out var fontStretch, out var fontItalic);
			FontWeight weight = fontWeight ?? FontWeight.Normal;
			FontStretch stretch = fontStretch ?? FontStretch.Normal;
			bool italic = fontItalic ?? false;
			GrapeCity.Documents.Text.Font font = doc.Context.MatchFont(doc.FontCollection ?? GrapeCity.Documents.Text.FontCollection.SystemFonts, fontFamily, weight, stretch, italic, fontGlyphMetrics, fontDescriptor);
			if (font == null && useDefaultNormalFont)
			{
				font = FontMatcher.Instance.MatchFont(c_standardFonts, fontFamily, weight, stretch, italic, fontGlyphMetrics, fontDescriptor);
			}
			return font;
		}

		private bool IsToUnicodeParsed
		{
			get
			{
				return BitFlags.f(m_PdfFlags, 2);
			}
			set
			{
				BitFlags.g(ref m_PdfFlags, 2, value);
			}
		}

		/// <summary>
		/// The dictionary entry is read at most once; the flag is set before the lookup, so a
		/// missing entry is cached as null and not searched again.
		/// </summary>
		internal CMapWrapper ToUnicode
		{
			get
			{
				if (!IsToUnicodeParsed)
				{
					IsToUnicodeParsed = true;
					toUnicode = PdfResolveHelpers.GetDictWrapperInline<CMapWrapper, IPdfObject>(m_PdfObject, PdfName.Std.ToUnicode, null, CMapWrapper.Create);
				}
				return toUnicode;
			}
			set
			{
				// Marking the entry parsed stops the getter from overwriting the assigned value
				// with a fresh read of the dictionary.
				IsToUnicodeParsed = true;
				toUnicode = value;
				IPdfDictExt.Set(m_PdfObject, PdfName.Std.ToUnicode, (IPdfObject)value);
			}
		}

		public PdfName propBaseFont => IPdfDictExt.Get<PdfName>(m_PdfObject, PdfName.Std.BaseFont, true);

		internal RectangleF RenderBounds => m_Renderer.Bounds;

		internal virtual bool UsesVerticalLayout => false;

		public string BaseFont
		{
			get
			{
				return IPdfDictExt.GetName(m_PdfObject, PdfName.Std.BaseFont, null);
			}
			set
			{
				IPdfDictExt.SetName(m_PdfObject, PdfName.Std.BaseFont, value, null);
			}
		}

		public Stream GetEmbeddedData()
		{
			// Returns null when there is no embedded font file.
			return FontFile?.br();
		}

		/// <summary>
		/// Descriptor values come first, italic being true for any non-zero italic angle. The
		/// descriptor's FontName then fills gaps, and BaseFont is parsed only if something is still
		/// missing. Because ApplyNameAttributes never overwrites, the descriptor always takes
		/// priority over names.
		/// </summary>
		public void GetFontAttributes(out string fontFamily, out FontWeight? fontWeight, out FontStretch? fontStretch, out bool? fontItalic)
		{
			fontFamily = null;
			fontWeight = null;
			fontStretch = null;
			fontItalic = null;
			FontDescriptor fontDescriptor = GetFontDescriptor();
			if (fontDescriptor != null)
			{
				fontFamily = fontDescriptor.FontFamily;
				fontWeight = fontDescriptor.FontWeight;
				fontStretch = (FontStretch?)fontDescriptor.FontStretch;
				fontItalic = fontDescriptor.ItalicAngle.HasValue ? new bool?(fontDescriptor.ItalicAngle.Value != 0f) : null;
				ApplyNameAttributes(fontDescriptor.FontName, ref fontFamily, ref fontWeight, ref fontStretch, ref fontItalic);
			}
			if (string.IsNullOrEmpty(fontFamily) || !fontWeight.HasValue || !fontStretch.HasValue || !fontItalic.HasValue)
			{
				ApplyNameAttributes(BaseFont, ref fontFamily, ref fontWeight, ref fontStretch, ref fontItalic);
			}
		}

		internal void ApplyRenderParams(PdfCanvasRenderer context, PdfArray arguments)
		{
			// The renderer is built once, using the document of the processing context; the cast
			// requires the context to be a ContentStreamProcessor.
			if (m_Renderer == null)
			{
				m_Renderer = CreateRenderer(((ContentStreamProcessor)context).Document);
			}
			m_Renderer.ApplyRenderInfo(context, arguments);
		}

		/// <summary>
		/// Drops the renderer and with it its glyph cache and bounds, so the next use rebuilds them
		/// from the current font data.
		/// </summary>
		internal void ResetRenderer()
		{
			m_Renderer = null;
		}

		internal FontRenderer Renderer => m_Renderer;

		/// <summary>The renderer, created on first use (as drawing does).</summary>
		internal FontRenderer GetRenderer(EldeRaDocument doc) => m_Renderer ??= CreateRenderer(doc);

		/// <summary>
		/// The GetFontMetrics call must come first: besides supplying ascent and descent, it
		/// creates m_Renderer, which the run stores next.
		/// </summary>
		private HorizontalTextRun CreateHorizontalRun(ContentStreamRenderer context, PdfArray arguments, bool advancePosition, PdfOperatorPosition pos)
		{
			GetFontMetrics(((ContentStreamProcessor)context).Document, out var ascent, out var descent, out var _);
			HorizontalTextRun run = new HorizontalTextRun();
			run.Matrix = context.GetGlyphTransform();
			run.Baseline = ascent;
			run.Descender = descent;
			run.Renderer = m_Renderer;
			// Both spacing terms are normalised by the bn value; each glyph's Offset gets the
			// first term, and glyphs flagged IsSpace also get the second.
			float fontSize = context.State.bn;
			float num = context.State.bo / fontSize;
			float num2 = context.State.bp / fontSize;
			int num3 = 0;
			int num4 = 0;
			float num5 = 0f;
			// String operands expand into one entry per decoded glyph. Every other operand becomes
			// a glyph-less entry whose advance is the negated number in thousandths; for example
			// 250 gives -0.25, and a non-number gives 0.
			for (int i = 0; i < arguments.Count; i++)
			{
				if (IPdfArrayExt.TryGet(arguments, i, out PdfString value, false))
				{
					int num6 = 0;
					GlyphInfo2 glyph;
					while (TryGetGlyph(value, ref num6, out glyph))
					{
						GlyphPosition item = new GlyphPosition
						{
							Advance = glyph.Width,
							Offset = num + (glyph.IsSpace ? num2 : 0f),
							Glyph = glyph
						};
						run.Add(item);
						// The running total sums advances only; offsets are left to
						// ComputeHorizontalOffset, which receives the glyph and space counts
						// instead.
						num5 += glyph.Width;
						num3++;
						if (glyph.IsSpace)
						{
							num4++;
						}
					}
					continue;
				}
				if (!IPdfArrayExt.TryGetFloat(arguments, i, out float value2, true))
				{
					value2 = 0f;
				}
				value2 = (0f - value2) / 1000f;
				GlyphPosition item2 = new GlyphPosition
				{
					Advance = value2
				};
				run.Add(item2);
				num5 += value2;
			}
			// Only when advancePosition is set does the context's text position move by the run's
			// width.
			if (advancePosition)
			{
				float offset = context.ComputeHorizontalOffset(num5, num3, num4);
				context.ApplyHorizontalShift(offset);
			}
			return run;
		}

		/// <summary>
		/// Same operand handling as the horizontal builder, but glyphs advance by VerticalAdvance.
		/// The run's horizontal extent is tracked from each glyph's vertical origin and width.
		/// </summary>
		private VerticalTextRun CreateVerticalRun(ContentStreamRenderer context, PdfArray arguments, bool advancePosition, PdfOperatorPosition pos)
		{
			if (m_Renderer == null)
			{
				m_Renderer = CreateRenderer(((ContentStreamProcessor)context).Document);
			}
			VerticalTextRun run = new VerticalTextRun();
			run.Matrix = context.GetGlyphTransform();
			run.Renderer = m_Renderer;
			float fontSize = context.State.bn;
			float num = context.State.bo / fontSize;
			float num2 = context.State.bp / fontSize;
			int num3 = 0;
			int num4 = 0;
			float num5 = 0f;
			// With no glyphs, Left stays at float.MaxValue and Right at float.MinValue; numeric
			// operands never change them.
			float val = float.MaxValue;
			float val2 = float.MinValue;
			for (int i = 0; i < arguments.Count; i++)
			{
				if (IPdfArrayExt.TryGet(arguments, i, out PdfString value, false))
				{
					int num6 = 0;
					GlyphInfo2 glyph;
					while (TryGetGlyph(value, ref num6, out glyph))
					{
						// The span runs from -VerticalOrigin to -VerticalOrigin + Width. For
						// example, origin 0.5 and width 1 gives -0.5 to 0.5.
						val = Math.Min(val, 0f - glyph.VerticalOrigin);
						val2 = Math.Max(val2, 0f - glyph.VerticalOrigin + glyph.Width);
						GlyphPosition item = new GlyphPosition
						{
							Advance = glyph.VerticalAdvance,
							Offset = num + (glyph.IsSpace ? num2 : 0f),
							Glyph = glyph
						};
						run.Add(item);
						num5 += glyph.VerticalAdvance;
						num3++;
						if (glyph.IsSpace)
						{
							num4++;
						}
					}
					continue;
				}
				if (!IPdfArrayExt.TryGetFloat(arguments, i, out float value2, true))
				{
					value2 = 0f;
				}
				value2 = (0f - value2) / 1000f;
				GlyphPosition item2 = new GlyphPosition
				{
					Advance = value2
				};
				run.Add(item2);
				num5 += value2;
			}
			run.Left = val;
			run.Right = val2;
			if (advancePosition)
			{
				float offset = context.ComputeVerticalOffset(num5, num3, num4);
				context.ApplyVerticalShift(offset);
			}
			return run;
		}

		/// <summary>
		/// Creates the renderer if needed. When FloatCompare.f matches both ascent and descent to
		/// zero, they are replaced by 0.8 and 0.2. Descent is then made positive, because
		/// horizontal runs place their bottom edge at -Descender. A depth matched to zero becomes
		/// 0.5.
		/// </summary>
		internal void GetFontMetrics(EldeRaDocument doc, out float ascent, out float descent, out float depth)
		{
			if (m_Renderer == null)
			{
				m_Renderer = CreateRenderer(doc);
			}
			m_Renderer.GetMetrics(out ascent, out descent, out depth);
			if (FloatCompare.f(ascent, 0f) && FloatCompare.f(descent, 0f))
			{
				ascent = FallbackWidth;
				descent = FallbackHeight;
			}
			descent = Math.Abs(descent);
			if (FloatCompare.f(depth, 0f))
			{
				depth = 0.5f;
			}
		}

		/// <summary>
		/// Picks the run builder from UsesVerticalLayout, which is false unless a subclass
		/// overrides it.
		/// </summary>
		internal TextRunBase Layout(ContentStreamRenderer context, PdfArray arguments, bool advancePosition, PdfOperatorPosition pos)
		{
			if (UsesVerticalLayout)
			{
				return CreateVerticalRun(context, arguments, advancePosition, pos);
			}
			return CreateHorizontalRun(context, arguments, advancePosition, pos);
		}

		/// <summary>
		/// Substring patterns tested against the name's style suffix. Order matters: "Bold" fills
		/// the weight before "-Narrow-Bold" is reached, so that rule contributes only its condensed
		/// stretch.
		/// </summary>
		private static readonly List<FontNameRule> c_fontStyles = new List<FontNameRule>
		{
			new FontNameRule("Bold", FontWeight.Bold, null, null),
			new FontNameRule("Gras", FontWeight.Bold, null, null),
			new FontNameRule("-Bd", FontWeight.Bold, null, null),
			new FontNameRule("It", null, null, true),
			new FontNameRule("Ob", null, null, true),
			new FontNameRule("-Narrow-Bold", FontWeight.Bold, FontStretch.Condensed, null),
			new FontNameRule("-Narrow", null, FontStretch.Condensed, null)
		};

		/// <summary>
		/// Fallback candidates used by ResolveFont when the document's collection has no match.
		/// </summary>
		private static readonly List<GrapeCity.Documents.Text.Font> c_standardFonts = new List<GrapeCity.Documents.Text.Font>
		{
			StandardFonts.Helvetica,
			StandardFonts.HelveticaBold,
			StandardFonts.HelveticaBoldItalic,
			StandardFonts.HelveticaItalic
		};

		/// <summary>
		/// One name pattern with the attributes it implies; a null override leaves that attribute
		/// for later rules.
		/// </summary>
		private class FontNameRule
		{
			public string Pattern;

			public FontWeight? WeightOverride;

			public FontStretch? StretchOverride;

			public bool? ItalicOverride;

			public FontNameRule(string pattern, FontWeight? weightOverride, FontStretch? stretchOverride, bool? italicOverride)
			{
				Pattern = pattern;
				WeightOverride = weightOverride;
				StretchOverride = stretchOverride;
				ItalicOverride = italicOverride;
			}
		}

		/// <summary>
		/// Decoded data for one character code, cached by FontRenderer.GetGlyph.
		/// </summary>
		internal class GlyphInfo2
		{
			public uint CharCode;

			/// <summary>
			/// Number of bytes the code occupied in the source string; GetGlyph always overwrites
			/// it, and Encode uses it to write the code back with the same width.
			/// </summary>
			public int CodeLength;

			public string Unicode;

			public float Width;

			public bool IsSpace;

			public float VerticalAdvance;

			public float VerticalOrigin;

			public float Ascent;

			public ushort GlyphId;

			public ushort GlyphFlags;

			public float LeftBearing;

			public float RightBearing;

			public RectangleF GlyphBounds;
		}

		internal class FontLabel
		{
			public string Label;
		}

		/// <summary>
		/// Decodes glyphs for one font and caches them per code, and computes font-wide bounds on
		/// first request. It also owns scratch arrays that subclasses fill when drawing or building
		/// paths.
		/// </summary>
		internal abstract class FontRenderer
		{
			private const int DefaultCapacity = 100;

			public readonly Font OwnerFont;

			private RectangleF? bounds;

			protected abstract RectangleF ComputeBounds();

			protected abstract GlyphInfo2 ComputeGlyph(uint code, int codeLength);

			public abstract void DrawGlyph(GcGraphics graphics, int index, Color color, Matrix3x2 matrix);

			public abstract void AppendPath(IPath path, int index);

			public abstract void ApplyRenderInfo(PdfCanvasRenderer context, PdfArray arguments);

			/// <summary>
			/// The five scratch arrays are kept at equal length by EnsureCapacity and are meant to
			/// be indexed in parallel.
			/// </summary>
			protected ushort[] glyphIndexes = new ushort[DefaultCapacity];

			protected string[] unicodes = new string[DefaultCapacity];

			protected float[] widths = new float[DefaultCapacity];

			protected float[] xOffsets = new float[DefaultCapacity];

			protected float[] yOffsets = new float[DefaultCapacity];

			/// <summary>
			/// Keyed by code alone, so a later lookup with a different code length returns the
			/// entry cached first.
			/// </summary>
			private Dictionary<uint, GlyphInfo2> glyphCache = new Dictionary<uint, GlyphInfo2>();

			/// <summary>The glyphs worked out so far, by character code.</summary>
			internal Dictionary<uint, GlyphInfo2> GlyphMap => glyphCache;

			public FontRenderer(Font ownerFont)
			{
				OwnerFont = ownerFont;
			}

			/// <summary>
			/// Unions the extents of all non-null glyphs in font units and divides by unitsPerEm. Y
			/// holds the top edge (yMax), not the minimum. For example, xMin -50, xMax 950, yMin
			/// -200, yMax 800 at 1000 units gives (-0.05, 0.8, 1.0, 1.0).
			/// </summary>
			protected static RectangleF GetTrueTypeBounds(GlyfTable table, int unitsPerEm)
			{
				short xMin = short.MaxValue;
				short xMax = short.MinValue;
				short yMin = short.MaxValue;
				short yMax = short.MinValue;
				foreach (GlyfTable.GlyphData glyph in table.Glyphs)
				{
					if (glyph != null)
					{
						xMin = Math.Min(xMin, glyph.XMin);
						xMax = Math.Max(xMax, glyph.XMax);
						yMin = Math.Min(yMin, glyph.YMin);
						yMax = Math.Max(yMax, glyph.YMax);
					}
				}
				return new RectangleF((float)xMin / unitsPerEm, (float)yMax / unitsPerEm, (float)(xMax - xMin) / unitsPerEm, (float)(yMax - yMin) / unitsPerEm);
			}

			/// <summary>
			/// Each char string's extents are read between its b and c calls, in that order; both
			/// axes are scaled by CharSpaceToEmX.
			/// </summary>
			protected static RectangleF GetCffBounds(CffTable table)
			{
				float xMin = float.MaxValue;
				float xMax = float.MinValue;
				float yMin = float.MaxValue;
				float yMax = float.MinValue;
				foreach (CffTable.CharString charString in table.CharStrings)
				{
					if (charString != null)
					{
						charString.b(table);
						xMin = Math.Min(xMin, charString.XMin);
						xMax = Math.Max(xMax, charString.XMax);
						yMin = Math.Min(yMin, charString.YMin);
						yMax = Math.Max(yMax, charString.YMax);
						charString.c(table);
					}
				}
				return new RectangleF(xMin * table.CharSpaceToEmX, yMax * table.CharSpaceToEmX, (xMax - xMin) * table.CharSpaceToEmX, (yMax - yMin) * table.CharSpaceToEmX);
			}

			/// <summary>
			/// Folds the t, u, v and w values of every char string into minimum and maximum pairs
			/// and scales all four results by s.
			/// </summary>
			protected static RectangleF GetType1Bounds(Type1Font font)
			{
				float xMin = float.MaxValue;
				float xMax = float.MinValue;
				float yMin = float.MaxValue;
				float yMax = float.MinValue;
				for (int i = 0; i < font.n.Length; i++)
				{
					Type1Font.Type1CharString charString = font.n[i];
					xMin = Math.Min(xMin, charString.t);
					xMax = Math.Max(xMax, charString.v);
					yMin = Math.Min(yMin, charString.u);
					yMax = Math.Max(yMax, charString.w);
				}
				return new RectangleF(xMin * font.s, yMax * font.s, (xMax - xMin) * font.s, (yMax - yMin) * font.s);
			}

			/// <summary>
			/// Returns Empty for an index beyond the table or a null glyph. Only X and Width are
			/// scaled by scaleX; for example, glyph 100..600 by 0..700 at 1000 units with scaleX
			/// 0.5 gives (0.05, 0.7, 0.25, 0.7).
			/// </summary>
			protected static RectangleF GetTrueTypeGlyphBounds(GlyfTable table, ushort glyphIndex, int unitsPerEm, float scaleX)
			{
				if (glyphIndex >= table.Glyphs.Length)
				{
					return RectangleF.Empty;
				}
				GlyfTable.GlyphData glyph = table.Glyphs[glyphIndex];
				if (glyph == null)
				{
					return RectangleF.Empty;
				}
				RectangleF result = new RectangleF((float)glyph.XMin / unitsPerEm, (float)glyph.YMax / unitsPerEm, (float)(glyph.XMax - glyph.XMin) / unitsPerEm, (float)(glyph.YMax - glyph.YMin) / unitsPerEm);
				result.X *= scaleX;
				result.Width *= scaleX;
				return result;
			}

			/// <summary>
			/// Returns Empty for an out-of-range index or a null char string; otherwise it scales
			/// by CharSpaceToEmX like GetCffBounds, with Y as the top edge.
			/// </summary>
			protected static RectangleF GetCffGlyphBounds(CffTable table, ushort glyphIndex)
			{
				if (glyphIndex >= table.CharStrings.Length)
				{
					return RectangleF.Empty;
				}
				CffTable.CharString charString = table.CharStrings[glyphIndex];
				if (charString == null)
				{
					return RectangleF.Empty;
				}
				charString.b(table);
				RectangleF result = new RectangleF(charString.XMin * table.CharSpaceToEmX, charString.YMax * table.CharSpaceToEmX, (charString.XMax - charString.XMin) * table.CharSpaceToEmX, (charString.YMax - charString.YMin) * table.CharSpaceToEmX);
				charString.c(table);
				return result;
			}

			/// <summary>
			/// Returns Empty for an out-of-range index or a null char string; the rectangle is
			/// built from t, u, v and w scaled by s.
			/// </summary>
			protected static RectangleF GetType1GlyphBounds(Type1Font font, ushort glyphIndex)
			{
				if (glyphIndex >= font.n.Length)
				{
					return RectangleF.Empty;
				}
				Type1Font.Type1CharString charString = font.n[glyphIndex];
				if (charString == null)
				{
					return RectangleF.Empty;
				}
				return new RectangleF(charString.t * font.s, charString.w * font.s, (charString.v - charString.t) * font.s, (charString.w - charString.u) * font.s);
			}

			/// <summary>
			/// Byte values below 32 give null; others become the char with the same numeric value,
			/// so 65 gives "A".
			/// </summary>
			protected static string ToCharString(byte code)
			{
				if (code >= 32)
				{
					return new string((char)code, 1);
				}
				return null;
			}

			/// <summary>
			/// Sums Count over string operands from index start, skipping numbers and other
			/// operands.
			/// </summary>
			protected static int CountCodes(PdfArray arguments, int start)
			{
				int count = 0;
				for (; start < arguments.Count; start++)
				{
					if (IPdfArrayExt.TryGet(arguments, start, out PdfString value, false))
					{
						count += value.Count;
					}
				}
				return count;
			}

			/// <summary>
			/// Growing replaces all five arrays with fresh ones, so their previous contents are not
			/// kept; callers must size before filling.
			/// </summary>
			protected void EnsureCapacity(int capacity)
			{
				if (glyphIndexes.Length >= capacity)
				{
					return;
				}
				glyphIndexes = new ushort[capacity];
				unicodes = new string[capacity];
				widths = new float[capacity];
				xOffsets = new float[capacity];
				yOffsets = new float[capacity];
			}

			/// <summary>
			/// Computes a glyph once per code and returns the same instance on every later call.
			/// </summary>
			public GlyphInfo2 GetGlyph(uint code, int codeLength)
			{
				if (glyphCache.TryGetValue(code, out var glyph))
				{
					return glyph;
				}
				glyph = ComputeGlyph(code, codeLength);
				glyph.CodeLength = codeLength;
				glyphCache.Add(code, glyph);
				return glyph;
			}

			/// <summary>
			/// All three values stay zero when the font has no descriptor, which makes
			/// Font.GetFontMetrics apply its fallbacks.
			/// </summary>
			public virtual void GetMetrics(out float ascent, out float descent, out float depth)
			{
				ascent = 0f;
				descent = 0f;
				depth = 0f;
				FontDescriptor fontDescriptor = OwnerFont.GetFontDescriptor();
				if (fontDescriptor != null)
				{
					fontDescriptor.GetMetrics(out ascent, out descent, out depth);
				}
			}

			/// <summary>
			/// Computed on first access and then kept for the renderer's lifetime.
			/// </summary>
			public RectangleF Bounds
			{
				get
				{
					if (!bounds.HasValue)
					{
						bounds = ComputeBounds();
					}
					return bounds.Value;
				}
			}

			public virtual bool HasVerticalMetrics => false;

			public Dictionary<uint, GlyphInfo2> GlyphCache => glyphCache;
		}

		internal class GlyphPosition
		{
			/// <summary>
			/// In layout units, the same units as glyph widths; entries without a Glyph carry only
			/// a spacing adjustment.
			/// </summary>
			public float Advance;

			/// <summary>
			/// Extra spacing added after the advance; GetAdvance and GetTotalAdvance include it,
			/// and Encode does not.
			/// </summary>
			public float Offset;

			public GlyphInfo2 Glyph;
		}

		/// <summary>
		/// An ordered list of glyph and spacing entries drawn with one matrix and renderer; the
		/// subclasses decide which axis advances run along.
		/// </summary>
		internal abstract class TextRunBase : List<GlyphPosition>
		{
			public Matrix3x2 Matrix;

			public FontRenderer Renderer;

			public abstract Quadrilateral GetQuadrilateral();

			public abstract Quadrilateral GetQuadrilateral(int start, int count);

			public abstract TextRunBase Clone();

			public abstract Quadrilateral GetGlyphQuad(int index);

			/// <summary>
			/// Rebuilds the run from text: existing entries, including spacing ones, are cleared.
			/// Characters the font cannot map to a PDF code are dropped silently, and each kept
			/// glyph gets a zero offset and an advance on the run's axis.
			/// </summary>
			public void SetText(string text)
			{
				Font ownerFont = Renderer.OwnerFont;
				Clear();
				int[] array = BitFlags.by(text);
				bool isVertical = this is VerticalTextRun;
				for (int i = 0; i < array.Length; i++)
				{
					string str = BitFlags.ca(array, i, 1);
					if (ownerFont.TryGetPdfCode(str, out var pdfCode, out var pdfCodeLength))
					{
						GlyphInfo2 glyph = Renderer.GetGlyph(pdfCode, pdfCodeLength);
						if (glyph != null)
						{
							GlyphPosition item = new GlyphPosition
							{
								Glyph = glyph,
								Offset = 0f
							};
							if (isVertical)
							{
								item.Advance = glyph.VerticalAdvance;
							}
							else
							{
								item.Advance = glyph.Width;
							}
							Add(item);
						}
					}
				}
			}

			/// <summary>
			/// Converts a range back into a text operand. Without glyph-less entries it returns one
			/// string. Otherwise it alternates numbers and strings; for example [g1, g2, gap -0.25,
			/// g3] becomes [&lt;g1 g2&gt; 250 &lt;g3&gt;], reversing the negate-and-divide applied
			/// during layout.
			/// </summary>
			public object Encode(int start, int count)
			{
				ByteList bytes = new ByteList();
				if (FindIndex(start, count, (GlyphPosition item) => item.Glyph == null) >= 0)
				{
					PdfArray pdfArray = new PdfArray();
					int num = start;
					int num2 = start + count;
					while (num < num2)
					{
						// Each glyph-less entry becomes its own number, so adjacent gaps are not
						// merged.
						for (; num < num2 && base[num].Glyph == null; num++)
						{
							pdfArray.Add(new PdfNumber((double)(-base[num].Advance * 1000f)));
						}
						if (num >= num2)
						{
							continue;
						}
						int num3 = num;
						do
						{
							num++;
						}
						while (num < num2 && base[num].Glyph != null);
						pdfArray.Add(EncodeRange(num3, num - num3));
					}
					return pdfArray;
				}
				return EncodeRange(start, count);

				// Writes each code big-endian over its stored length, so code 0x1234 with length 2
				// gives bytes 0x12 then 0x34. The shared buffer is cleared on each call.
				PdfString EncodeRange(int from, int length)
				{
					bytes.Clear();
					for (int i = from; i < from + length; i++)
					{
						uint code = this[i].Glyph.CharCode;
						int codeLength = this[i].Glyph.CodeLength;
						int shift = 8 * (codeLength - 1);
						int j = 0;
						while (j < codeLength)
						{
							bytes.Add((byte)((code >> shift) & 0xFF));
							j++;
							shift -= 8;
						}
					}
					return new PdfString(bytes.Buffer, 0, bytes.Count);
				}
			}

			/// <summary>
			/// Includes offsets, so it can exceed the advance-only total that layout passes to the
			/// context.
			/// </summary>
			public float GetTotalAdvance()
			{
				float num = 0f;
				for (int i = 0; i < Count; i++)
				{
					num += base[i].Advance + base[i].Offset;
				}
				return num;
			}

			/// <summary>
			/// Covers entries start through start + count - 1; for example, GetAdvance(0, start) is
			/// the distance to the start of the range.
			/// </summary>
			public float GetAdvance(int start, int count)
			{
				float num = 0f;
				for (int i = start; i < start + count; i++)
				{
					num += base[i].Advance + base[i].Offset;
				}
				return num;
			}

			/// <summary>
			/// Spacing entries add nothing; glyphs without Unicode text appear as "?".
			/// </summary>
			public string GetText()
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (GlyphPosition item in this)
				{
					if (item.Glyph != null)
					{
						if (string.IsNullOrEmpty(item.Glyph.Unicode))
						{
							stringBuilder.Append("?");
						}
						else
						{
							stringBuilder.Append(item.Glyph.Unicode);
						}
					}
				}
				return stringBuilder.ToString();
			}

			protected TextRunBase()
			{
			}
		}

		internal class HorizontalTextRun : TextRunBase
		{
			/// <summary>
			/// Set from the font ascent, giving the run's top edge.
			/// </summary>
			public float Baseline;

			/// <summary>
			/// Positive descent; the bottom edge lies at -Descender.
			/// </summary>
			public float Descender;

			/// <summary>
			/// The box spans the advance before start to the end of the range, from -Descender to
			/// Baseline. Corners go bottom-left, top-left, top-right, bottom-right and are mapped
			/// through Matrix; for example, advances 0.5 and 0.5 with range (1,1) give x 0.5 to
			/// 1.0.
			/// </summary>
			public override Quadrilateral GetQuadrilateral(int start, int count)
			{
				float num = GetAdvance(0, start);
				PointF top = new PointF(num, Baseline);
				PointF bottom = new PointF(num, -Descender);
				PointF topEnd = new PointF(num + GetAdvance(start, count), Baseline);
				PointF bottomEnd = new PointF(topEnd.X, -Descender);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, bottom), DrawingExtensions.Transform(Matrix, top), DrawingExtensions.Transform(Matrix, topEnd), DrawingExtensions.Transform(Matrix, bottomEnd));
			}

			public override Quadrilateral GetQuadrilateral()
			{
				PointF top = new PointF(0f, Baseline);
				PointF bottom = new PointF(0f, -Descender);
				PointF topEnd = new PointF(GetTotalAdvance(), Baseline);
				PointF bottomEnd = new PointF(topEnd.X, -Descender);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, bottom), DrawingExtensions.Transform(Matrix, top), DrawingExtensions.Transform(Matrix, topEnd), DrawingExtensions.Transform(Matrix, bottomEnd));
			}

			/// <summary>
			/// Copies the geometry settings and renderer but none of the entries, so the clone
			/// starts empty.
			/// </summary>
			public override TextRunBase Clone()
			{
				return new HorizontalTextRun
				{
					Baseline = Baseline,
					Descender = Descender,
					Renderer = Renderer,
					Matrix = Matrix
				};
			}

			/// <summary>
			/// Same box as the range form for the single entry at index, including its offset.
			/// </summary>
			public override Quadrilateral GetGlyphQuad(int index)
			{
				float num = GetAdvance(0, index);
				PointF top = new PointF(num, Baseline);
				PointF bottom = new PointF(num, -Descender);
				PointF topEnd = new PointF(num + base[index].Advance + base[index].Offset, Baseline);
				PointF bottomEnd = new PointF(topEnd.X, -Descender);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, bottom), DrawingExtensions.Transform(Matrix, top), DrawingExtensions.Transform(Matrix, topEnd), DrawingExtensions.Transform(Matrix, bottomEnd));
			}
		}

		internal class VerticalTextRun : TextRunBase
		{
			/// <summary>
			/// Smallest horizontal extent over the run's glyphs, set by CreateVerticalRun.
			/// </summary>
			public float Left;

			public float Right;

			/// <summary>
			/// Along y, the box runs from the advance before start to the end of the range; across
			/// x, it runs from Left to Right. Corners start at left-end and go to left-start,
			/// right-start, then right-end before mapping through Matrix.
			/// </summary>
			public override Quadrilateral GetQuadrilateral(int start, int count)
			{
				float num = GetAdvance(0, start);
				PointF leftStart = new PointF(Left, num);
				PointF rightStart = new PointF(Right, num);
				PointF rightEnd = new PointF(Right, num + GetAdvance(start, count));
				PointF leftEnd = new PointF(Left, rightEnd.Y);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, leftEnd), DrawingExtensions.Transform(Matrix, leftStart), DrawingExtensions.Transform(Matrix, rightStart), DrawingExtensions.Transform(Matrix, rightEnd));
			}

			public override Quadrilateral GetQuadrilateral()
			{
				PointF leftStart = new PointF(Left, 0f);
				PointF rightStart = new PointF(Right, 0f);
				PointF rightEnd = new PointF(Right, GetTotalAdvance());
				PointF leftEnd = new PointF(Left, rightEnd.Y);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, leftEnd), DrawingExtensions.Transform(Matrix, leftStart), DrawingExtensions.Transform(Matrix, rightStart), DrawingExtensions.Transform(Matrix, rightEnd));
			}

			/// <summary>
			/// Copies Left, Right, the renderer and the matrix into an empty run.
			/// </summary>
			public override TextRunBase Clone()
			{
				return new VerticalTextRun
				{
					Left = Left,
					Right = Right,
					Renderer = Renderer,
					Matrix = Matrix
				};
			}

			/// <summary>
			/// Single-entry version of the range quadrilateral; its length on the run's axis is the
			/// entry's advance plus offset.
			/// </summary>
			public override Quadrilateral GetGlyphQuad(int index)
			{
				float num = GetAdvance(0, index);
				PointF leftStart = new PointF(Left, num);
				PointF rightStart = new PointF(Right, num);
				PointF rightEnd = new PointF(Right, num + base[index].Advance + base[index].Offset);
				PointF leftEnd = new PointF(Left, rightEnd.Y);
				return new Quadrilateral(DrawingExtensions.Transform(Matrix, leftEnd), DrawingExtensions.Transform(Matrix, leftStart), DrawingExtensions.Transform(Matrix, rightStart), DrawingExtensions.Transform(Matrix, rightEnd));
			}
		}
	}
}
