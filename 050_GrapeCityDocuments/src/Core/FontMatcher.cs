/*
 * Picks the font from a list that best stands in for a PDF font. Each font becomes a FontCandidate
 * scored on how many recorded glyphs it maps, its width error against recorded widths, family-name
 * closeness, italic, weight and stretch distance, and the pitch, serif and script descriptor
 * flags. bt sorts the candidates with CompareTo, which weighs these keys in a fixed order, and
 * returns the first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using Font = GrapeCity.Documents.Text.Font;
using FontWeight = GrapeCity.Documents.Pdf.Text.FontWeight;
using FontStretch = GrapeCity.Documents.Pdf.Text.FontStretch;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
	internal class FontMatcher : FontMatcherBase
	{
		class FontCandidate : IComparable<FontCandidate>
		{
			public Font Font;
			public float WidthScore;
			public int MappedGlyphCount;
			public int FamilyMatchRank;
			public int ItalicMismatch;
			public int WeightDistance;
			public int StretchDistance;
			public int PitchMismatch;
			public int SerifMismatch;
			public int ScriptMismatch;

			public override string ToString()
			{
				return string.Format("{0} {1} {2} {3}",
					Font.FontFamilyName, MappedGlyphCount, WidthScore, FamilyMatchRank);
			}

			/// <summary>
			/// Smaller sorts first, so the best candidate lands at index 0. For example, a font
			/// mapping 30 glyphs beats one mapping 28 even when the latter has the exact weight.
			/// </summary>
			public int CompareTo(FontCandidate other)
			{
				// The operands are reversed so that higher glyph counts sort first.
				int x = other.MappedGlyphCount - MappedGlyphCount;
				if (x != 0)
					return Math.Sign(x);
				x = ItalicMismatch - other.ItalicMismatch;
				if (x != 0)
					return Math.Sign(x);
				x = WeightDistance - other.WeightDistance;
				if (x != 0)
					return Math.Sign(x);
				float y = WidthScore - other.WidthScore;
				// Width scores whose difference FloatComparer.e treats as zero fall through to the
				// family rank.
				if (!FloatComparer.e(y, 0))
					return Math.Sign(y);
				x = FamilyMatchRank - other.FamilyMatchRank;
				if (x != 0)
					return Math.Sign(x);
				x = StretchDistance - other.StretchDistance;
				if (x != 0)
					return Math.Sign(x);
				x = PitchMismatch - other.PitchMismatch;
				if (x != 0)
					return Math.Sign(x);
				x = ScriptMismatch - other.ScriptMismatch;
				if (x != 0)
					return Math.Sign(x);
				x = SerifMismatch - other.SerifMismatch;
				if (x != 0)
					return Math.Sign(x);
				return 0;
			}

			/// <summary>
			/// Lower is closer. 0 is an exact case-insensitive match on the family, typographic or
			/// any local name. 1 is a request without spaces that matches a name with its spaces
			/// removed ("TimesNewRoman" against "Times New Roman"). 2 is one name containing the
			/// other, 4 is an empty request, and 5 is no match.
			/// </summary>
			static int GetFamilyMatchRank(Font font, string familyName)
			{
				if (string.IsNullOrEmpty(familyName))
					return 4;
				var localFamilyNames = font.LocalFamilyNames;
				if (NamesEqual(font.FontFamilyName, familyName) ||
					NamesEqual(font.TypographicFamilyName, familyName))
					return 0;
				foreach (Font.LocalFamilyName x in localFamilyNames)
				{
					if (NamesEqual(x.Name, familyName))
						return 0;
				}
				if (familyName.IndexOf(' ') < 0)
				{
					if (NamesEqual(font.FontFamilyName.Replace(" ", ""), familyName) ||
						NamesEqual(font.TypographicFamilyName.Replace(" ", ""), familyName))
						return 1;
					foreach (Font.LocalFamilyName x in localFamilyNames)
					{
						if (NamesEqual(x.Name.Replace(" ", ""), familyName))
							return 1;
					}
				}
				if (NamesOverlap(font.FontFamilyName, familyName) ||
					NamesOverlap(font.TypographicFamilyName, familyName))
					return 2;
				foreach (Font.LocalFamilyName x in localFamilyNames)
				{
					if (NamesOverlap(x.Name, familyName))
						return 2;
				}
				if (familyName.IndexOf(' ') < 0)
				{
					if (NamesOverlap(font.FontFamilyName.Replace(" ", ""), familyName) ||
						NamesOverlap(font.TypographicFamilyName.Replace(" ", ""), familyName))
						return 2;
					foreach (Font.LocalFamilyName x in localFamilyNames)
					{
						if (NamesOverlap(x.Name.Replace(" ", ""), familyName))
							return 2;
					}
				}
				return 5; // no match
			}

			public static FontCandidate Create(Font font, string familyName,
				FontWeight weight, FontStretch stretch, bool italic,
				Dictionary<uint, FontEntryData> glyphs, FontDescriptor descriptor)
			{
				// A font failing either flag yields no candidate, and bt drops it.
				if (!font.cg || !font.ch)
					return null;
				FontCandidate candidate = new FontCandidate();
				candidate.Font = font;
				candidate.MappedGlyphCount = 0;
				candidate.WidthScore = 0;
				// An empty glyph dictionary leaves MappedGlyphCount and WidthScore at zero, so
				// those keys decide nothing.
				if (glyphs.Count > 0)
				{
					var ft = font.CreateFontTables(
						TableTag.hmtx, TableTag.head);
					foreach (FontEntryData z in glyphs.Values)
					{
						if (!string.IsNullOrEmpty(z.Name))
						{
							var bz = BitFlags.bx(z.Name);
							if (bz != null)
							{
								for (int u = 0; u < bz.Length; u++)
								{
									int ch = bz[u];
									ushort gi = ft.MapChar(ch);
									// Glyph index 0 counts as unmapped.
									if (gi != 0)
									{
										candidate.MappedGlyphCount++;
										if (z.Width.HasValue)
										{
											float ed = z.Width.Value;
											// A zero width becomes 0.01, so the division below
											// never divides by zero.
											if (ed == 0)
												ed = 0.01f;
											float glyphWidth =
												(float) ft.GetGlyphWidth((int) gi) /
												font.UnitsPerEm;
											float dg = Math.Abs(ed - glyphWidth);
											// Relative width error, weighted by z.Index; in
											// GlyphUsageCollector's entries, Index is the
											// occurrence count. For example, expected 0.5, font
											// 0.55 and Index 4 add 0.05 / 0.5 × 4 = 0.4.
											candidate.WidthScore += dg / ed * z.Index;
										}
									}
								}
							}
						}
					}
				}
				candidate.FamilyMatchRank = GetFamilyMatchRank(font, familyName);
				// Italic and oblique fonts both count as italic.
				candidate.ItalicMismatch = (((font.FontItalic || font.FontOblique) == italic) ? 0 : 1);
				candidate.WeightDistance = Math.Abs((int) font.WeightClass - (int) weight);
				// The requested stretch is shifted up by one before it is compared with
				// WidthClass.
				candidate.StretchDistance = Math.Abs((int) font.WidthClass - ((int) stretch + 1));
				if (descriptor == null ||
					!descriptor.Flags.HasValue)
				{
					candidate.PitchMismatch = 0; // no descriptor - ignore features
					candidate.ScriptMismatch = 0;
					candidate.SerifMismatch = 0;
				}
				else
				{
					candidate.PitchMismatch = ((font.IsFixedPitch ==
								((descriptor.Flags.Value & FontDescriptorFlags.FixedPitch) != 0)) ? 0 : 1);
					candidate.SerifMismatch = ((font.IsSerifFont ==
								((descriptor.Flags.Value & FontDescriptorFlags.Serif) != 0)) ? 0 : 1);
					candidate.ScriptMismatch = ((font.IsScriptFont ==
								((descriptor.Flags.Value & FontDescriptorFlags.Script) != 0)) ? 0 : 1);
				}
				return candidate;
			}

			static bool NamesEqual(string name, string familyName)
			{
				return string.Compare(familyName, name, StringComparison.OrdinalIgnoreCase) == 0;
			}

			/// <summary>
			/// Either name containing the other counts as overlap, as "Arial" and "Arial Black" do.
			/// </summary>
			static bool NamesOverlap(string name, string familyName)
			{
				return name.IndexOf(familyName, StringComparison.OrdinalIgnoreCase) >= 0 ||
					familyName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		private FontMatcher()
		{
		}

		/// <summary>
		/// Returns null when no font passes Create; List.Sort is unstable, so among candidates that
		/// compare equal, the one returned is not fixed.
		/// </summary>
		public Font bt(IList<Font> fonts, string familyName, FontWeight weight,
			FontStretch stretch, bool italic, Dictionary<uint, FontEntryData> glyphs, FontDescriptor descriptor)
		{
			List<FontCandidate> ah = new List<FontCandidate>();
			foreach (Font font in fonts)
			{
				FontCandidate x = FontCandidate.Create(font, familyName, weight, stretch, italic, glyphs, descriptor);
				if (x != null)
					ah.Add(x);
			}
			if (ah.Count <= 0)
				return null;
			ah.Sort();
			return ah[0].Font;
		}

		public static readonly FontMatcher Instance = new FontMatcher();
	}
}
