/*
 * Specialises the one-byte font wrapper for TrueType. A newly created dictionary gets /Type /Font
 * and /Subtype /TrueType. Its renderer maps each byte code straight to a glyph index instead of
 * going through Unicode. It takes widths, outline scale and drawing from either CFF or glyf
 * tables, depending on which the supplied FontTables holds. TJ layout matches the base renderer,
 * except that a number before the first glyph moves the text start rather than a glyph's width.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Text
{
	/// <summary>
	/// Represents PDF font of type TrueType.
	/// </summary>
	public partial class FontTrueType : FontSimple
	{
		internal FontTrueType( IPdfDict pdfObject ) : base( pdfObject )
		{
		}

		/// <summary>
		/// Used when building a new font rather than wrapping an existing dictionary.
		/// </summary>
		internal FontTrueType() : this( new PdfDictObject() )
		{
			m_PdfObject.Set( PdfName.Std.Type, PdfName.Std.Font );
			m_PdfObject.Set( PdfName.Std.Subtype, PdfName.Std.TrueType );
		}

		/// <summary>
		/// Keeps the TrueType type when documents are merged, instead of the base FontSimple
		/// wrapper.
		/// </summary>
		private protected override PdfWrapperBase CreateWrapper( MergeDocumentsData s )
		{
			return new FontTrueType( null );
		}

		private protected partial class TrueTypeFontRenderer : FontRendererBase
		{
			public readonly GrapeCity.Documents.Text.Font font;
			private FontTables m_tables;

			/// <summary>
			/// The approximate character width is computed from CFF outlines when they are present,
			/// and otherwise from the glyf table.
			/// </summary>
			public TrueTypeFontRenderer( FontTrueType font, GrapeCity.Documents.Text.Font systemFont, FontTables cff ) : base( font )
			{
				this.font = systemFont;
				m_tables = cff;

				if( m_tables.m_cff is object )
					m_approxCharWidth = FontRendererBase.CalcAverageCharWidth( m_tables.m_cff, this.font.UnitsPerEm );
				else
					m_approxCharWidth = FontRendererBase.CalcAvgCharWidth( m_tables.m_glyf );
			}

			/// <summary>
			/// Unlike the base renderer, the glyph index comes from the byte code itself; the
			/// Unicode text is kept only for spacing tests and text mapping.
			/// </summary>
			protected override GlyphInfo2 CreateGlyph( uint code, int codeLength )
			{
				FontTrueType pThis = (FontTrueType)theFont;

				var rl = new GlyphInfo2();
				rl.pdfCode = code;

				if( !pThis.TryGetUnicode( (byte)code, out rl.m_unicode ) )
					rl.m_unicode = FontRendererBase.PdfCodeToUnicode( (byte)code );

				rl.m_isSpace = !string.IsNullOrEmpty( rl.m_unicode ) && rl.m_unicode.Length == 1 && rl.m_unicode[ 0 ] == ' ';

				rl.resolvedGlyphIdx = this.glyphIndexFromPdfCode( (byte)code );

				// advance width - use actual glyph width
				rl.m_glyphWidth = (float)m_tables.GetGlyphWidth( (int)rl.resolvedGlyphIdx ) / font.UnitsPerEm;

				// bbox
				rl.m_GlyphHeight = (float)m_tables.GetGlyphHeight( (int)rl.resolvedGlyphIdx ) / font.UnitsPerEm;

				// prefer the width from PDF font metrics
				float pdfWidth;
				// A PDF width, divided by 1000, takes precedence over the glyph's own advance.
				if( pThis.TryGetWidth( code, out pdfWidth ) )
					rl.width = pdfWidth / 1000;
				else
					rl.width = rl.m_glyphWidth;

				// geometry is normalized with UnitsPerEm
				if( m_tables.m_cff is object )
				{
					// CFF outlines use a fixed ratio of 1, while glyf outlines get their x scale
					// from the glyf data.
					rl.m_outlineXScale = FontRendererBase.getCompressedSize( m_tables.m_cff, rl.resolvedGlyphIdx, font.UnitsPerEm, 1 );
				}
				else
				{
					rl.m_outlineXScale = FontRendererBase.GetGlyfOutlineXScale( m_tables.m_glyf, rl.resolvedGlyphIdx );
				}

				return rl;
			}

			public override void GetMetrics( out float ascent, out float descent, out float avgWidth )
			{
				ascent = font.AscentPdf / 1000;
				descent = font.DescentPdf / 1000;
				avgWidth = (float)font.AvgCharWidth / font.UnitsPerEm;
			}

			/// <summary>
			/// Follows the same layout as the base renderer: spacing is divided by font size and a
			/// TJ number n adds -n/1000 to the preceding glyph.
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

				int iFirst = GetFirstCharInArray( tj, firstStringIndex );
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
							// An adjustment before any character moves the text start instead.
							if( charsProcessed == 0 )
							{
								// With no glyph yet there is no width to adjust, so the start
								// moves directly; for example, -250 at size 12 and 100% scale
								// moves it by 3 units.
								state.AdvanceTextMatrix( offs * convDenom * shared.HorizontalScale / 100 );
								continue;
							}
							glyphWidths[ charsProcessed - 1 ] += offs; //apply adjustment to the previous char
							totalTextWidth += offs;
						}
					}
				}

				// Invisible text skips drawing but still advances the text matrix below; the
				// drawing routine is chosen to match the outline tables.
				if( shared.RenderingMode != TextRenderingMode.Invisible )
				{
					if( m_tables.m_cff is object )
						DrawGlyphs( state, font, charsProcessed );
					else
						drawGlyphs( state, m_tables.m_glyf, charsProcessed );
				}

				state.AdvanceTextMatrix( totalTextWidth * convDenom * shared.HorizontalScale / 100 );
			}

			//mapping table for glyphs typically present in PDFs with TrueType fonts
			private static readonly System.Collections.Generic.Dictionary<string, byte> s_pdfCodeMapping = new System.Collections.Generic.Dictionary<string, byte>()
			{
				{ "notequal", 173 },
				{ "infinity", 176 },
				{ "lessequal", 178 },
				{ "greaterequal", 179 },
				{ "partialdiff", 182 },
				{ "summation", 183 },
				{ "product", 184 },
				{ "pi", 185 },
				{ "Omega", 189 },
				{ "approxequal", 197 },
				{ "Delta", 198 },
				{ "lozenge", 215 },
				{ "Euro", 219 },
				{ "apple", (byte)240 },
			};
		}
	}
}
