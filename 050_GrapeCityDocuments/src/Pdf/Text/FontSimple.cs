/*
 * Wraps a PDF font dictionary whose character codes are one byte, reading /FirstChar, /LastChar,
 * /Widths, /Encoding and /FontDescriptor only on first use and recording each read in a bit of
 * m_PdfFlags. Widths are expanded into a 256-entry table indexed by code, with the descriptor's
 * missing width as the default. SetWidth keeps that table and the /Widths array in step and widens
 * the FirstChar–LastChar range when needed. Text mapping tries the code-to-Unicode data first and
 * then the encoding table. The nested renderer builds glyph data per byte and lays out TJ arrays,
 * then advances the text matrix.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Text
{
	/// <summary>
	/// Represents PDF font of type Type1, MMType1, Type3, or TrueType.
	/// </summary>
	public partial class FontSimple : Font
	{
		// flags
		private protected const int c_flgEncodingParsed = 4;
		/// <summary>
		/// These bits share m_PdfFlags with the base class; c_flgMax equals the highest bit used
		/// here.
		/// </summary>
		private protected const int c_flgDescriptorParsed = 8;
		private protected const int c_flgWidthsParsed = 0x10;
		private protected const int c_flgMax = 0x10;

		/// <summary>
		/// m_widths always has 256 entries once parseWidths has run; m_PdfWidths and the
		/// FirstChar/LastChar pair are null whenever the /Widths data was absent or inconsistent.
		/// </summary>
		private EncodingWrapper m_encoding;
		private FontDescriptor m_descriptor;
		private float[] m_widths;
		private IPdfArray m_PdfWidths;
		private int? m_firstChar;
		private int? m_lastChar;

		// *******************************************
		// FONTSIMPLE
		// *******************************************

		internal FontSimple( IPdfDict pdfObject ) : base( pdfObject )
		{
		}

		/// <summary>
		/// Merging builds an empty wrapper of the same concrete type, which is why FontTrueType
		/// overrides this.
		/// </summary>
		private protected override PdfWrapperBase CreateWrapper( MergeDocumentsData s )
		{
			return new FontSimple( null );
		}

		// *******************************************
		// WIDTHS
		// *******************************************

		//set this flag when array is created
		private bool EflgWidthParsed
		{
			get => BitFlags.IsSet( m_PdfFlags, c_flgWidthsParsed );
			set => BitFlags.Set( ref m_PdfFlags, c_flgWidthsParsed, value );
		}

		// Translates relative values of /Widths array to an array of 256, indexed by character code.
		// Evaluates /FirstChar and /LastChar
		private void parseWidths()
		{
			// The flag is set before any parsing, so a parse is never repeated, even when it
			// produced no usable widths.
			if( EflgWidthParsed )
				return;
			EflgWidthParsed = true;

			m_firstChar = m_PdfObject.GetInt( PdfName.Std.FirstChar, null );
			m_lastChar = m_PdfObject.GetInt( PdfName.Std.LastChar, null );

			m_PdfWidths = m_PdfObject.Get<IPdfArray>( PdfName.Std.Widths, true );

			m_widths = new float[ 256 ];

			// Codes outside the /Widths range keep this default: the descriptor's MissingWidth, or
			// 0 with no descriptor.
			var def = Descriptor?.m_MissingWidth;
			var defVal = def ?? 0;
			for( int i = 0; i < ( 256 ); i++ )
				m_widths[ i ] = defVal;

			int count = m_PdfWidths == null ? 0 : m_PdfWidths.Count();

			// The array is used only when its length matches the range; for example, FirstChar 32
			// and LastChar 126 need 95 entries, which fill m_widths[32..126].
			if( m_PdfWidths != null && m_firstChar.HasValue && m_lastChar.HasValue && count == m_lastChar.Value - m_firstChar.Value + 1 )
			{
				// fill widths from array
				int j = m_firstChar.Value;
				for( int i = 0; i < count; i++ )
					m_widths[ i + j ] = m_PdfWidths.GetFloat( i, defVal );
			}
			else
			{
				// A warning is logged only if some of the entries were present; clearing all three
				// makes TryGetWidth report no widths.
				if( m_lastChar.HasValue || m_firstChar.HasValue || count > 0 )
					EldeRaDocument.ParserLog?.AddItem(
						new LogEntry( LogEntrySeverity.Warning, "Invalid combination of FirstChar, LastChar and Widths." )
					);

				m_firstChar = null;
				m_lastChar = null;
				m_PdfWidths = null;
			}
		}

		// *******************************************
		// OVERRIDES
		// *******************************************

		private protected override FontRendererBase CreateRenderer( EldeRaDocument doc )
		{
			// Drawing falls back to a substitute system font obtained from the document.
			return new FontSimpleRenderer( this, getDefaultFont( doc, true ) );
		}

		/// <summary>
		/// Returns false when no valid /Widths exists; otherwise the code is cast to byte, so only
		/// its low 8 bits select the entry.
		/// </summary>
		internal bool TryGetWidth( uint code, out float width )
		{
			parseWidths();
			if( m_PdfWidths == null )
			{
				width = 0f;
				return false;
			}
			width = m_widths[ (byte)code ];
			return true;
		}

		/// <summary>
		/// Codes above 0xFF are rejected. With no range yet, a one-entry /Widths array is started
		/// at this code. Otherwise the range grows first so the later index is valid. For example,
		/// with FirstChar 65 and code 60, five copies of code 60's current (default) width are
		/// inserted at the front and FirstChar becomes 60.
		/// </summary>
		internal override bool SetWidth( uint code, float width )
		{
			if( code > 0xFF )
				return false;
			parseWidths();
			if( m_firstChar == null )
			{
				m_firstChar = (int)code;
				m_PdfObject.Set( PdfName.Std.FirstChar, new PdfNumber( code ) );
				m_lastChar = (int)code;
				m_PdfObject.Set( PdfName.Std.LastChar, new PdfNumber( code ) );
				m_PdfWidths = new PdfArray { new PdfNumber( width ) };
				m_PdfObject.Set( PdfName.Std.Widths, m_PdfWidths );
			}
			else
			{
				//pad the array with the current width of the code
				if( m_firstChar.Value > code )
				{
					int nMore = m_firstChar.Value - (int)code;
					var pdfWidthMore = new PdfNumber( m_widths[ code ] );
					for( int i = 0; i < nMore; i++ )
						m_PdfWidths.Insert( 0, pdfWidthMore );
					m_firstChar = (int)code;
					m_PdfObject.Set( PdfName.Std.FirstChar, new PdfNumber( code ) );
				}
				// Growth at the end works the same way: with LastChar 70 and code 72, two entries
				// are appended for codes 71 and 72.
				if( m_lastChar.Value < code )
				{
					int nMore = (int)code - m_lastChar.Value;
					var pdfWidthMore = new PdfNumber( m_widths[ code ] );
					for( int i = 0; i < nMore; i++ )
						m_PdfWidths.Add( pdfWidthMore );
					m_lastChar = (int)code;
					m_PdfObject.Set( PdfName.Std.LastChar, new PdfNumber( code ) );
				}
				// The array entry is rewritten only when the width changes; its index is relative
				// to FirstChar.
				if( !FloatComparer.AreEqual( m_widths[ (byte)code ], width ) )
					m_PdfWidths.Set( (int)code - m_firstChar.Value, new PdfNumber( width ) );
			}
			m_widths[ (byte)code ] = width;

			//update cached glyph width
			GlyphInfo2 r;
			// Cached glyphs store widths in thousandths-of-em divided by 1000, matching
			// CreateGlyph.
			if( m_Renderer != null && m_Renderer.m_glyphCache.TryGetValue( code, out r ) )
				r.width = width / 1000;

			return true;
		}

		/// <summary>
		/// Unlike TryGetWidth, this also succeeds without a /Widths array if the descriptor gives a
		/// MissingWidth.
		/// </summary>
		internal override bool TryGetGlyphWidth( uint code, out float width )
		{
			if( TryGetWidth( code, out width ) )
				return true;

			var defWidth = Descriptor?.m_MissingWidth;
			if( defWidth.HasValue )
			{
				width = defWidth.Value;
				return true;
			}

			width = 0;
			return false;
		}

		/// <summary>
		/// Each code is exactly one byte, so idx advances by 1; at the end of the string it returns
		/// false with length 0.
		/// </summary>
		internal override bool TryReadCode( PdfString s, ref int idx, out uint pdfCode, out int length )
		{
			if( idx >= s.Count )
			{
				pdfCode = 0;
				length = 0;
				return false;
			}
			pdfCode = s[ idx ];
			length = 1;
			++idx;
			return true;
		}

		// *******************************************
		// ENCODING
		// *******************************************

		private bool m_bEncodingParsed
		{
			get => BitFlags.IsSet( m_PdfFlags, c_flgEncodingParsed );
			set => BitFlags.Set( ref m_PdfFlags, c_flgEncodingParsed, value );
		}

		/// <summary>
		/// Gets/sets <see cref="EncodingWrapper"/> object corresponding to the PDF /Encoding entry of the object's dictionary.
		/// </summary>
		internal EncodingWrapper Encoding
		{
			// The /Encoding entry is resolved once, and a null result is cached as well; the
			// setter also writes the value into the dictionary.
			get
			{
				if( !m_bEncodingParsed )
				{
					m_bEncodingParsed = true;

					m_encoding = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<EncodingWrapper, IPdfObject>( m_PdfObject, PdfName.Std.Encoding, null, EncodingWrapper.Wrap );
				}
				return m_encoding;
			}
			set
			{
				m_bEncodingParsed = true;

				m_encoding = value;

				m_PdfObject.Set( PdfName.Std.Encoding, value );
			}
		}

		/// <summary>
		/// The font program lives on the descriptor. Clearing it without a descriptor does nothing,
		/// while setting one without a descriptor throws.
		/// </summary>
		internal override FontWrapperBase EmbeddedProgram
		{
			get => Descriptor?.m_fontFile2;
			set
			{
				var descriptor = Descriptor;
				if( value == null )
				{
					if( descriptor == null )
						return;
					descriptor.m_fontFile2 = null;
					return;
				}
				if( descriptor == null )
					throw new InvalidOperationException();
				descriptor.m_fontFile2 = value;
			}
		}

		// *******************************************
		// DOCUMENT DESCRIPTOR
		// *******************************************

		// /FontDescriptor
		private bool m_descriptorParsed
		{
			get => BitFlags.IsSet( m_PdfFlags, c_flgDescriptorParsed );
			set => BitFlags.Set( ref m_PdfFlags, c_flgDescriptorParsed, value );
		}

		/// <summary>
		/// Gets the font descriptor.
		/// </summary>
		public FontDescriptor Descriptor
		{
			// Resolved from /FontDescriptor once; the internal setter also updates the dictionary
			// entry.
			get
			{
				if( !m_descriptorParsed )
				{
					m_descriptorParsed = true;
					m_descriptor = GrapeCity.Documents.OpenType.PdfResolveHelpers.GetDictWrapperInline<FontDescriptor, IPdfDict>( m_PdfObject, PdfName.Std.FontDescriptor, null, FontDescriptor.FromDictionary );
				}
				return m_descriptor;
			}
			internal set
			{
				m_descriptorParsed = true;
				m_descriptor = value;
				m_PdfObject.Set( PdfName.Std.FontDescriptor, value );
			}
		}

		// *******************************************
		// EMBEDDED FONT
		// *******************************************

		/// <summary>
		/// Gets whether the font is embedded.
		/// </summary>
		public override bool IsEmbedded => Descriptor?.m_fontFile2 != null;

		/// <summary>
		/// Creates an instance of <see cref="GrapeCity.Documents.Text.Font"/> defined by the embedded font file.
		/// </summary>
		/// <returns>Instance of <see cref="GrapeCity.Documents.Text.Font"/> class or null if the font data are not available in the PDF document.</returns>
		public override GrapeCity.Documents.Text.Font CreateNativeFont()
		{
			// Returns null when there is no descriptor or no embedded font file.
			return Descriptor?.m_fontFile2?.LoadFont();
		}

		/// <summary>
		/// Removes embedded font and all associated metrics from the underlying PDF document.
		/// </summary>
		/// <param name="doc"><see cref="EldeRaDocument"/> object that the font belongs to.</param>
		/// <remarks>
		/// Updates /BaseFont and corresponding /FontDescriptor to substitute font names.
		/// </remarks>
		public override void RemoveEmbeddedData( GrapeCity.Documents.Pdf.EldeRaDocument doc )
		{
			// The new /BaseFont comes from the substitute font's family with spaces removed, plus
			// a bold/italic postfix; for example, "Times New Roman" becomes "TimesNewRoman"
			// followed by that postfix. "Unknown" is used when the family is empty. The font file
			// is removed even if no substitute is found.
			if( EmbeddedProgram != null )
			{
				var fontSystem = getDefaultFont( doc, true );
				if( fontSystem is object )
				{
					string fontName = fontSystem.FontFamilyName;
					if( string.IsNullOrEmpty( fontName ) )
						fontName = "Unknown";
					else
						fontName = fontName.Replace( " ", "" );
					fontName += GetFontPostfix( fontSystem.FontBold, fontSystem.FontItalic );
					BaseFont = fontName;

					var fd = Descriptor;
					if( fd != null )
					{
						fd.FontFamily = fontSystem.FontFamilyName;
						fd.m_FontName = fontName;
					}
				}
				EmbeddedProgram = null;
			}
		}

		/// <summary>
		/// The code-to-Unicode data takes priority over the encoding table.
		/// </summary>
		public override bool TryGetUnicode( uint pdfCode, out string unicode )
		{
			if( m_CodeToUnicodeData != null && m_CodeToUnicodeData.TryMapCharacter( pdfCode, out unicode ) )
				return true;

			if( Encoding != null )
			{
				var ue = Encoding.GetEncodingTable();
				if( ue != null && ue.TryMapCharacter( pdfCode, out unicode ) )
					return true;
			}

			unicode = null;
			return false;
        }

		/// <summary>
		/// This is the reverse lookup, in the same priority order as TryGetUnicode.
		/// </summary>
		public override bool TryGetPdfCode( string unicode, out uint pdfCode, out int pdfCodeLength )
		{
			if( m_CodeToUnicodeData != null && m_CodeToUnicodeData.TryFindByString( unicode, out pdfCode, out pdfCodeLength ) )
				return true;

			if( Encoding != null )
			{
				var ue = Encoding.GetEncodingTable();
				if( ue != null && ue.TryFindByString( unicode, out pdfCode, out pdfCodeLength ) )
					return true;
			}

			pdfCode = 0;
			pdfCodeLength = 0;
			return false;
		}

		public override FontDescriptor GetFontDescriptor()
		{
			return Descriptor;
		}

		// *******************************************
		// RENDERER
		// *******************************************

		private protected partial class FontSimpleRenderer : FontRendererBase
		{
			public GrapeCity.Documents.Text.Font font;
			private FontTables m_tables;

			/// <summary>
			/// The glyph is found through the font's character map from the code's Unicode text.
			/// Text that is not a single code point maps to glyph 0.
			/// </summary>
			protected override GlyphInfo2 CreateGlyph( uint code, int codeLength )
			{
				FontSimple pThis = (FontSimple)theFont;
				var rl = new GlyphInfo2();
				rl.pdfCode = code;

				if( !pThis.TryGetUnicode( (byte)code, out rl.m_unicode ) )
					rl.m_unicode = FontRendererBase.PdfCodeToUnicode( (byte)code );

				rl.m_isSpace = !string.IsNullOrEmpty( rl.m_unicode ) && rl.m_unicode.Length == 1 && rl.m_unicode[ 0 ] == ' ';

				int[] unic = BitFlags.ToCodePoints( rl.m_unicode );
				if( unic != null && unic.Length == 1 )
					rl.resolvedGlyphIdx = m_tables.MapChar( unic[ 0 ] );
				else
					rl.resolvedGlyphIdx = 0;

				// advance width - use actual glyph width
				var w = m_tables.GetGlyphWidth( (int)rl.resolvedGlyphIdx );

				// apply font size
				rl.m_glyphWidth = (float)w / font.UnitsPerEm;

				// bbox
				rl.m_GlyphHeight = (float)m_tables.GetGlyphHeight( (int)rl.resolvedGlyphIdx ) / font.UnitsPerEm;

				// prefer the width from PDF font metrics
				float pdfWidth;
				// A PDF width takes precedence and is divided by 1000 to be in em units; for
				// example, 500 becomes 0.5.
				if( pThis.TryGetWidth( code, out pdfWidth ) )
					rl.width = pdfWidth / 1000;
				else
					rl.width = rl.m_glyphWidth;

				// relative scale
				float officialWidth = w == 0 ? 0 : rl.width / rl.m_glyphWidth;

				// scale factor to apply to glyph geometry to stretch it in x direction in order to meet official width
				rl.m_outlineXScale = FontRendererBase.getCompressedSize( m_tables.m_cff, rl.resolvedGlyphIdx, font.UnitsPerEm, officialWidth );
				// The ratio is the PDF width over the glyph's own width; for example, 0.5 over 0.6
				// is about 0.833. It is 0 when the glyph has no width and is used to stretch the
				// outline in x.
				return rl;
			}

			/// <summary>
			/// Ascent and descent come in PDF thousandths; the average width comes in font units.
			/// </summary>
			public override void GetMetrics( out float ascent, out float descent, out float avgWidth )
			{
				ascent = font.AscentPdf / 1000;
				descent = font.DescentPdf / 1000;
				avgWidth = (float)font.AvgCharWidth / font.UnitsPerEm;
			}

			/// <summary>
			/// Widths are per unit font size, so character and word spacing are divided by the font
			/// size to match. A TJ number n shifts by -n/1000; for example, -120 adds 0.12 to the
			/// preceding glyph.
			/// </summary>
			public override void ApplyWidths( PdfCanvasRenderer state, PdfArray tj )
			{
				var shared = state.TextState;
				float convDenom = shared.FontSize;
				float extraCharSpace = shared.CharSpace / convDenom;
				float extraWordSpace = shared.WordSpace / convDenom;

				// get index of the first array item containing a string to draw
				int firstStringIndex;
				state.GetValueAtOrAfterIndex( tj, out firstStringIndex );

				int iFirst = FontRendererBase.GetFirstCharInArray( tj, firstStringIndex );
				initGlyphs( iFirst );

				int charsProcessed = 0;
				float totalTextWidth = 0;

				for( ; firstStringIndex < tj.Count; firstStringIndex++ )
				{
					PdfString ps;
					if( tj.TryGet( firstStringIndex, out ps, false ) )
					{
						for( int j = 0; j < ps.Count; j++ )
						{
							GlyphInfo2 gi = GetCharMetricsAtIndex( ps[ j ], 1 );
							glyphs[ charsProcessed ] = gi.resolvedGlyphIdx;
							float charW = gi.width + extraCharSpace;
							// Word spacing applies only to glyphs whose Unicode text is a single
							// space.
							if( gi.m_isSpace )
								charW += extraWordSpace;
							glyphWidths[ charsProcessed ] = charW;
							mapping[ charsProcessed ] = gi.m_unicode;
							totalTextWidth += charW;
							charsProcessed++;
						}
					}
					else
					{
						// if item is number, make offset
						float offs;
						if( tj.TryGetFloat( firstStringIndex, out offs, true ) )
						{
							offs = -offs / 1000;
							glyphWidths[ charsProcessed - 1 ] += offs; //apply adjustment to the previous char
							totalTextWidth += offs;
						}
					}
				}

				// Invisible text is not drawn, but the text matrix still advances.
				if( shared.RenderingMode != TextRenderingMode.Invisible )
					DrawGlyphs( state, font, charsProcessed );

				// Converts back to text space using the font size and the horizontal scale
				// percentage.
				state.AdvanceTextMatrix( totalTextWidth * convDenom * shared.HorizontalScale / 100 );
			}

			public override bool IsSimpleFont => true;
		}
	}
}
