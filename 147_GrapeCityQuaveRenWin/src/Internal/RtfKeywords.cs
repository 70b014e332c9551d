/*
 * Maps the text of an RTF control word to a fixed descriptor: a property, destination or
 * special-function id, a KeywordType category, an optional built-in value and two flags. The
 * descriptors sit in one static array filled by the type initializer. The private integer
 * constants supply the built-in values for families of keywords that share one id and differ only
 * by that value, such as the border-style or cell-side keywords. Lookup is the only entry point:
 * on its first call it builds a hash map from keyword text to array index, under a lock, and after
 * that each call answers from the map and returns a copy of the matching descriptor. Nothing in
 * this class changes the array after initialization, so the indexes stored in the map stay valid.
 */
using DataDynamics.EvviRio.Decoder;
namespace GrapeCity.QuaveRen.Win.Internal
{
	using GrapeCity.QuaveRen.Win.EvviRio;

	/// <summary>
	/// Table of RTF control words.
	/// </summary>
	internal class RtfKeywords
	{
		/// <summary>
		/// Row justification values 0–2, chosen by trql, trqr and trqc under the single id
		/// ipropTableRowJustify. Because these are private consts, the compiler places their values
		/// straight into the table entries.
		/// </summary>
		private const int TROWJUST_LEFT = 0;
		private const int TROWJUST_RIGHT = 1;
		private const int TROWJUST_CENTER = 2;
		/// <summary>
		/// Cell side indices for the four clbrdr keywords under ipropTCellBorder. Entries pick a
		/// value by constant name, not by position, so clbrdrl still gets 2 and clbrdrb gets 1 even
		/// though clbrdrl comes first in the table.
		/// </summary>
		private const int TCELLBORDER_TOP = 0;
		private const int TCELLBORDER_BOTTOM = 1;
		private const int TCELLBORDER_LEFT = 2;
		private const int TCELLBORDER_RIGHT = 3;
		/// <summary>
		/// Row border locations 0–5 for the six trbrdr keywords, which all share
		/// ipropTableRowBorderLoc and differ only in this value; trbrdrh and trbrdrv take the last
		/// two values, 4 and 5.
		/// </summary>
		private const int TROWBORDER_TOP = 0;
		private const int TROWBORDER_BOTTOM = 1;
		private const int TROWBORDER_LEFT = 2;
		private const int TROWBORDER_RIGHT = 3;
		private const int TROWBORDER_HORZ = 4;
		private const int TROWBORDER_VERT = 5;
		/// <summary>
		/// Twelve cell background pattern codes 0–11, one for each clbg keyword, all under
		/// ipropCellPattern. The dark variants go on from 6 instead of reusing 0–5, so the value
		/// alone tells clbghoriz (0) from clbgdkhor (6).
		/// </summary>
		private const int TCELLPATTERN_HORIZ = 0;
		private const int TCELLPATTERN_VERT = 1;
		private const int TCELLPATTERN_FDIAG = 2;
		private const int TCELLPATTERN_BDIAG = 3;
		private const int TCELLPATTERN_CROSS = 4;
		private const int TCELLPATTERN_DCROSS = 5;
		private const int TCELLPATTERN_DARKHORZ = 6;
		private const int TCELLPATTERN_DARKVERT = 7;
		private const int TCELLPATTERN_DARKFDIAG = 8;
		private const int TCELLPATTERN_DARKBDIAG = 9;
		private const int TCELLPATTERN_DARKCROSS = 10;
		private const int TCELLPATTERN_DARKDCROSS = 11;
		/// <summary>
		/// Side indices for the clpad keywords under ipropTCellPadding. This group and the five
		/// below all use the same order, top 0, bottom 1, left 2, right 3. Only the id tells an
		/// amount keyword from its unit keyword: clpadt and clpadft both carry 0.
		/// </summary>
		private const int TCELLPAD_TOP = 0;
		private const int TCELLPAD_BOTTOM = 1;
		private const int TCELLPAD_LEFT = 2;
		private const int TCELLPAD_RIGHT = 3;
		/// <summary>
		/// Sides for the clpadf unit keywords under ipropTCellPaddingUnit; clpadfl gives 2 and
		/// clpadfb gives 1 whatever their order in the table.
		/// </summary>
		private const int TCELLPADU_TOP = 0;
		private const int TCELLPADU_BOTTOM = 1;
		private const int TCELLPADU_LEFT = 2;
		private const int TCELLPADU_RIGHT = 3;
		/// <summary>
		/// Used by the trspd keywords, which carry the row-level id ipropTRowSpacing even though
		/// these constants have a cell prefix; trspdr gives 3.
		/// </summary>
		private const int TCELLSPACING_TOP = 0;
		private const int TCELLSPACING_BOTTOM = 1;
		private const int TCELLSPACING_LEFT = 2;
		private const int TCELLSPACING_RIGHT = 3;
		/// <summary>
		/// Sides for the trspdf unit keywords under ipropTRowSpacingUnit, in the same 0–3 order as
		/// the amount keywords above.
		/// </summary>
		private const int TCELLSPACINGU_TOP = 0;
		private const int TCELLSPACINGU_BOTTOM = 1;
		private const int TCELLSPACINGU_LEFT = 2;
		private const int TCELLSPACINGU_RIGHT = 3;
		/// <summary>
		/// Sides for the trpadd keywords under ipropTRowPadding; trpaddt gives 0 and trpaddr gives
		/// 3.
		/// </summary>
		private const int TROWPAD_TOP = 0;
		private const int TROWPAD_BOTTOM = 1;
		private const int TROWPAD_LEFT = 2;
		private const int TROWPAD_RIGHT = 3;
		/// <summary>
		/// Sides for the trpaddf unit keywords under ipropTRowPaddingUnit; the same value as the
		/// matching trpadd keyword, told apart only by id.
		/// </summary>
		private const int TROWPADU_TOP = 0;
		private const int TROWPADU_BOTTOM = 1;
		private const int TROWPADU_LEFT = 2;
		private const int TROWPADU_RIGHT = 3;
		/// <summary>
		/// Values 0–2 are the vertical alignments chosen by clvertalt, clvertalc and clvertalb.
		/// </summary>
		private const int TCELLVERTALIGN_TOP = 0;
		private const int TCELLVERTALIGN_CENTER = 1;
		private const int TCELLVERTALIGN_BOTTOM = 2;
		/// <summary>
		/// Values 3–7 go to the five cltx keywords. These share ipropCellVertAlign with the
		/// alignment keywords, so one id carries both kinds and only the range of the value
		/// separates them: clvertalc gives 1 while cltxlrtb gives 3.
		/// </summary>
		private const int TCELLVERTALIGN_LRTB = 3;
		private const int TCELLVERTALIGN_RLTB = 4;
		private const int TCELLVERTALIGN_LRBT = 5;
		private const int TCELLVERTALIGN_LRTBV = 6;
		private const int TCELLVERTALIGN_RLTBV = 7;
		/// <summary>
		/// Border styles 0–24, one for each of the 25 brdr style keywords under ipropBorderStyle.
		/// The _M and _L groups go on from 14 to 19 after the plain thick/thin group at 11–13. For
		/// example brdrdb gives 3, brdrtnthmg gives 14 and brdrengrave gives 24.
		/// </summary>
		private const int BORDERSTYLE_SINGLETH = 0;
		private const int BORDERSTYLE_DOUBLETH = 1;
		private const int BORDERSTYLE_SHADOWED = 2;
		private const int BORDERSTYLE_DOUBLE = 3;
		private const int BORDERSTYLE_DOTTED = 4;
		private const int BORDERSTYLE_DASHED = 5;
		private const int BORDERSTYLE_HAIR = 6;
		private const int BORDERSTYLE_DASHSMALL = 7;
		private const int BORDERSTYLE_DOTDASH = 8;
		private const int BORDERSTYLE_DOTDOTDASH = 9;
		private const int BORDERSTYLE_TRIPLE = 10;
		private const int BORDERSTYLE_THICKTHIN = 11;
		private const int BORDERSTYLE_THINTHICK = 12;
		private const int BORDERSTYLE_THINTHICKTHIN = 13;
		private const int BORDERSTYLE_THICKTHIN_M = 14;
		private const int BORDERSTYLE_THINTHICK_M = 15;
		private const int BORDERSTYLE_THINTHICKTHIN_M = 16;
		private const int BORDERSTYLE_THICKTHIN_L = 17;
		private const int BORDERSTYLE_THINTHICK_L = 18;
		private const int BORDERSTYLE_THINTHICKTHIN_L = 19;
		private const int BORDERSTYLE_WAVY = 20;
		private const int BORDERSTYLE_DOUBLEWAVY = 21;
		private const int BORDERSTYLE_STRIPED = 22;
		private const int BORDERSTYLE_EMBOSS = 23;
		private const int BORDERSTYLE_ENGRAVE = 24;
		/// <summary>
		/// Section break kinds 0–4 for sbknone, sbkcol, sbkeven, sbkodd and sbkpage, all under
		/// ipropSbk; sbkpage gives 4.
		/// </summary>
		private const int SECTIONBREAK_NONE = 0;
		private const int SECTIONBREAK_COL = 1;
		private const int SECTIONBREAK_EVEN = 2;
		private const int SECTIONBREAK_ODD = 3;
		private const int SECTIONBREAK_PAGE = 4;
		/// <summary>
		/// Page-number formats 0–4 for pgndec, pgnucrm, pgnlcrm, pgnucltr and pgnlcltr under
		/// ipropPgnFormat; pgnucrm gives 1 and pgnlcltr gives 4.
		/// </summary>
		private const int PGNUM_DEC = 0;
		private const int PGNUM_UROM = 1;
		private const int PGNUM_LROM = 2;
		private const int PGNUM_ULTR = 3;
		private const int PGNUM_LLTR = 4;
		/// <summary>
		/// Tab leader kinds; the table maps tldot, tlhyph, tlul, tlth and tleq to 1–5 under
		/// ipropTabLead.
		/// </summary>
		private const int TABLEAD_NONE = 0;
		private const int TABLEAD_DOTTED = 1;
		private const int TABLEAD_HYPHEN = 2;
		private const int TABLEAD_UNDERLINE = 3;
		private const int TABLEAD_THICKLINE = 4;
		private const int TABLEAD_EQUALS = 5;

		/// <summary>
		/// One table entry. As a value type, every copy is independent, including the copy Lookup
		/// writes into its caller's variable, so changing that copy leaves the table as it was.
		/// Argument types decide which constructor runs. A bool literal can't convert to int, so a
		/// true fourth argument selects the (id, keyword, type, bool) form. A char such as '{'
		/// converts to int implicitly, so it selects the fixed-value form.
		/// </summary>
		internal struct RtfKeyword
		{
			/// <summary>
			/// Property, destination or special-function id. Many entries share one id: par, line,
			/// and the newline and carriage-return keys all carry ipfnEndOfParagraph, and cb and
			/// highlight both carry ipropBackColor.
			/// </summary>
			public IPROP Id;
#pragma warning disable
			/// <summary>
			/// Key of the lookup map. It is matched exactly, so it must be unique across the whole
			/// table.
			/// </summary>
			public string m_keyword;
#pragma warning restore
			/// <summary>
			/// Category of the entry: property, destination, plain or wide character, special
			/// function or global setting.
			/// </summary>
			public KeywordType m_type;
			/// <summary>
			/// True only for entries built by a constructor that takes an int value. ulwave and b
			/// set it; fs, sb and colortbl leave it false.
			/// </summary>
			public bool m_bIsConst;
			/// <summary>
			/// True only where true was passed explicitly to the five-argument or the bool
			/// constructor: b, i, strike, caps, facingp, landscape, pgnstart, the paper and margin
			/// keywords, pgnx, pgny, sb, sa, sl and slmult.
			/// </summary>
			public bool m_bParseParam;
			/// <summary>
			/// Built-in value. It is 0 whenever m_bIsConst is false. Examples: ulwave 11, caps 2,
			/// paperw 12240, margl 1800, margt 1440, tab 9.
			/// </summary>
			public int m_paramValue;

			/// <summary>
			/// Fixed value together with a chosen parse flag: m_bIsConst is always true and the
			/// value is defaultValue. For b this gives Id ipropBold, value 1 and both flags true;
			/// for paperh it gives value 15480 with both flags true.
			/// </summary>
			public RtfKeyword(IPROP id, string keyword, KeywordType type, int defaultValue, bool bParseParam)
			{
				this.Id = id;
				this.m_keyword = keyword;
				this.m_type = type;
				this.m_bIsConst = true;
				this.m_bParseParam = bParseParam;
				this.m_paramValue = defaultValue;
			}

			/// <summary>
			/// No built-in value: m_bIsConst is false and the value is 0, with only the parse flag
			/// chosen. sb, sa, sl, slmult, pgnx and pgny use it with true.
			/// </summary>
			public RtfKeyword(IPROP id, string keyword, KeywordType type, bool bParseParam)
			{
				this.Id = id;
				this.m_keyword = keyword;
				this.m_type = type;
				this.m_bIsConst = false;
				this.m_bParseParam = bParseParam;
				this.m_paramValue = 0;
			}

			/// <summary>
			/// Fixed value with the parse flag off. qr gives 2, brdrs gives BORDERSTYLE_SINGLETH
			/// (0), and the "{" entry gives the code point of '{' after the implicit char-to-int
			/// conversion. All the kwdCharW entries and the tab entry (9) use this form as well.
			/// </summary>
			public RtfKeyword(IPROP id, string keyword, KeywordType type, int constValue)
			{
				this.Id = id;
				this.m_keyword = keyword;
				this.m_type = type;
				this.m_bIsConst = true;
				this.m_paramValue = constValue;
				this.m_bParseParam = false;
			}

			/// <summary>
			/// Bare entry: m_bIsConst false, value 0, no parse flag. Most properties, such as fs,
			/// f, cf and trowd, most destinations, such as fonttbl and the idestSkip group, and the
			/// kwdGlobal entries use this form.
			/// </summary>
			public RtfKeyword(IPROP id, string keyword, KeywordType type)
			{
				this.Id = id;
				this.m_keyword = keyword;
				this.m_type = type;
				this.m_bIsConst = false;
				this.m_paramValue = 0;
				this.m_bParseParam = false;
			}
		}

		/// <summary>
		/// Finds the entry whose key is exactly keyword. On a hit it copies that entry into item
		/// and returns true; on a miss it returns false and leaves item unchanged, so the caller's
		/// previous contents survive. The default Hashtable comparison is ordinal and
		/// case-sensitive: "uldb" finds the entry with value 3, but "ULDB" misses, and "clFitText"
		/// only matches with that capital F and T. A null keyword makes the Hashtable indexer throw
		/// ArgumentNullException.
		/// </summary>
		internal static bool Lookup(string keyword, ref RtfKeyword item)
		{
			// The table array itself is the lock object, and nothing in this class reassigns it.
			// Building the map and reading from it both happen under the same lock, so no thread
			// can read a half-built map. The static initializers have run before Lookup can read
			// keywordTable, so the lock never gets null.
			lock (keywordTable)
			{
				// The map is built once, on the first call. Every later call skips this block and
				// pays only a hash lookup.
				if (null == keywordMap)
				{
					// Maps keyword text to a boxed int index into keywordTable, not to a copy of
					// the entry, so the array stays the one source of entry data.
					keywordMap = new System.Collections.Hashtable();
					// Walks every entry once. With the array unchanged afterwards, each stored
					// index stays in range.
					for (int i = 0; i < keywordTable.Length; i++)
					{
						// Hashtable.Add throws ArgumentException on a duplicate key, so every
						// m_keyword in the table must be distinct: a second "par" entry would make
						// the first Lookup throw here. Entries that only share an Id, such as the
						// four ipfnEndOfParagraph keys, are fine, because only the text is the
						// key.
						keywordMap.Add(keywordTable[i].m_keyword, i);
					}
				}
				// The Hashtable indexer returns null for a missing key instead of throwing, and
				// that null is what the next test uses to detect a miss.
				object keywordTableIndex = keywordMap[keyword];
				// A miss is null only because indexes are stored boxed. The first entry, ulnone at
				// index 0, is stored as a non-null boxed 0, so it is still found.
				if (null == keywordTableIndex)
					return false;
				// Unboxes the index and assigns the struct, which copies every field into the
				// caller's variable. Later changes to item don't reach the table.
				item = keywordTable[(int)keywordTableIndex];
			}
			// Reached only on a hit, after the lock has been released. A miss returns false from
			// inside the lock and never gets here.
			return true;
		}
		/// <summary>
		/// Keyword table; indexed by keyword on the first lookup.
		/// </summary>
		private static RtfKeyword[] keywordTable = new RtfKeyword[]
		{
			new RtfKeyword(IPROP.ipropUnderline, "ulnone", KeywordType.kwdProp, 0),
			new RtfKeyword(IPROP.ipropUnderline, "ulwave", KeywordType.kwdProp, 11),
			new RtfKeyword(IPROP.ipropUnderline, "uldash", KeywordType.kwdProp, 7),
			new RtfKeyword(IPROP.ipropUnderline, "uldashd", KeywordType.kwdProp, 9),
			new RtfKeyword(IPROP.ipropUnderline, "uldashdd", KeywordType.kwdProp, 10),
			new RtfKeyword(IPROP.ipropUnderline, "ulhair", KeywordType.kwdProp, 5),
			new RtfKeyword(IPROP.ipropUnderline, "ulth", KeywordType.kwdProp, 6),
			new RtfKeyword(IPROP.ipropUnderline, "uldb", KeywordType.kwdProp, 3),
			new RtfKeyword(IPROP.ipropUnderline, "ulw", KeywordType.kwdProp, 2),
			new RtfKeyword(IPROP.ipropUnderline, "uld", KeywordType.kwdProp, 4),
			new RtfKeyword(IPROP.ipropUnderline, "ul", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropSkipAnsi, "uc", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropUnicode, "u", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropDefLangFe, "deflangfe", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropLeftInd, "li", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropRightInd, "ri", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropFirstInd, "fi", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropFontSize, "fs", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropFontSelect, "f", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropItalic, "i", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropBold, "b", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropHidden, "v", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropRevDeleted, "deleted", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropProtect, "protect", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropStrike, "strike", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropPlain, "plain", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCaps, "caps", KeywordType.kwdProp, 2, true),
			new RtfKeyword(IPROP.ipropNoCWrap, "nocwrap", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropNoWWrap, "nowwrap", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropOverflowPunc, "nooverflow", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropRightToLeft, "rtlpar", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropRightToLeft, "ltrpar", KeywordType.kwdProp, 0),
			new RtfKeyword(IPROP.ipropSubscript, "sub", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropSuperscript, "super", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropNosubsuper, "nosupersub", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropVPositionDown, "dn", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropVPositionUp, "up", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTextColor, "cf", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropBackColor, "cb", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropBackColor, "highlight", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCols, "cols", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropTRowStart, "trowd", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTRowEnd, "row", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCell, "cell", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropInTable, "intbl", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowJustify, "trql", KeywordType.kwdProp, TROWJUST_LEFT),
			new RtfKeyword(IPROP.ipropTableRowJustify, "trqr", KeywordType.kwdProp, TROWJUST_RIGHT),
			new RtfKeyword(IPROP.ipropTableRowJustify, "trqc", KeywordType.kwdProp, TROWJUST_CENTER),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrt", KeywordType.kwdProp, TROWBORDER_TOP),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrb", KeywordType.kwdProp, TROWBORDER_BOTTOM),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrl", KeywordType.kwdProp, TROWBORDER_LEFT),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrr", KeywordType.kwdProp, TROWBORDER_RIGHT),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrh", KeywordType.kwdProp, TROWBORDER_HORZ),
			new RtfKeyword(IPROP.ipropTableRowBorderLoc, "trbrdrv", KeywordType.kwdProp, TROWBORDER_VERT),
			new RtfKeyword(IPROP.ipropTableRowGap, "trgaph", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowLeftOffset, "trleft", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowHeight, "trrh", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowKeepTogether, "trkeep", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellX, "cellx", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPrefCellW, "clwWidth", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPrefCellWUnit, "clftsWidth", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellMergeF, "clmgf", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellMergeG, "clmrg", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTablePosY, "tposy", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTablePosX, "tposx", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableTextLeft, "tdfrmtxtLeft", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableTextRight, "tdfrmtxtRight", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableTextTop, "tdfrmtxtTop", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableTextBottom, "tdfrmtxtBottom", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableWidthValue, "tableWidthValue", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableWidthUnit, "tableWidthUnit", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidth, "trwWidth", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidthUnit, "trftsWidth", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidthB, "trwWidthB", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidthBUnit, "trftsWidthB", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidthA, "trwWidthA", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTableRowWidthAUnit, "trftsWidthA", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellVMergeF, "clvmgf", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellVMergeG, "clvmrg", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellBorder, "clbrdrt", KeywordType.kwdProp, TCELLBORDER_TOP),
			new RtfKeyword(IPROP.ipropTCellBorder, "clbrdrl", KeywordType.kwdProp, TCELLBORDER_LEFT),
			new RtfKeyword(IPROP.ipropTCellBorder, "clbrdrb", KeywordType.kwdProp, TCELLBORDER_BOTTOM),
			new RtfKeyword(IPROP.ipropTCellBorder, "clbrdrr", KeywordType.kwdProp, TCELLBORDER_RIGHT),
			new RtfKeyword(IPROP.ipropTableRowAutoFit, "trautofit", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTRowSpacing, "trspdt", KeywordType.kwdProp, TCELLSPACING_TOP),
			new RtfKeyword(IPROP.ipropTRowSpacing, "trspdb", KeywordType.kwdProp, TCELLSPACING_BOTTOM),
			new RtfKeyword(IPROP.ipropTRowSpacing, "trspdl", KeywordType.kwdProp, TCELLSPACING_LEFT),
			new RtfKeyword(IPROP.ipropTRowSpacing, "trspdr", KeywordType.kwdProp, TCELLSPACING_RIGHT),
			new RtfKeyword(IPROP.ipropTRowSpacingUnit, "trspdft", KeywordType.kwdProp, TCELLSPACINGU_TOP),
			new RtfKeyword(IPROP.ipropTRowSpacingUnit, "trspdfb", KeywordType.kwdProp, TCELLSPACINGU_BOTTOM),
			new RtfKeyword(IPROP.ipropTRowSpacingUnit, "trspdfl", KeywordType.kwdProp, TCELLSPACINGU_LEFT),
			new RtfKeyword(IPROP.ipropTRowSpacingUnit, "trspdfr", KeywordType.kwdProp, TCELLSPACINGU_RIGHT),
			new RtfKeyword(IPROP.ipropCellFitText, "clFitText", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellNoWrap, "clNoWrap", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTCellPadding, "clpadt", KeywordType.kwdProp, TCELLPAD_TOP),
			new RtfKeyword(IPROP.ipropTCellPadding, "clpadb", KeywordType.kwdProp, TCELLPAD_BOTTOM),
			new RtfKeyword(IPROP.ipropTCellPadding, "clpadl", KeywordType.kwdProp, TCELLPAD_LEFT),
			new RtfKeyword(IPROP.ipropTCellPadding, "clpadr", KeywordType.kwdProp, TCELLPAD_RIGHT),
			new RtfKeyword(IPROP.ipropTCellPaddingUnit, "clpadft", KeywordType.kwdProp, TCELLPADU_TOP),
			new RtfKeyword(IPROP.ipropTCellPaddingUnit, "clpadfl", KeywordType.kwdProp, TCELLPADU_LEFT),
			new RtfKeyword(IPROP.ipropTCellPaddingUnit, "clpadfb", KeywordType.kwdProp, TCELLPADU_BOTTOM),
			new RtfKeyword(IPROP.ipropTCellPaddingUnit, "clpadfr", KeywordType.kwdProp, TCELLPADU_RIGHT),
			new RtfKeyword(IPROP.ipropTRowPadding, "trpaddt", KeywordType.kwdProp, TROWPAD_TOP),
			new RtfKeyword(IPROP.ipropTRowPadding, "trpaddb", KeywordType.kwdProp, TROWPAD_BOTTOM),
			new RtfKeyword(IPROP.ipropTRowPadding, "trpaddl", KeywordType.kwdProp, TROWPAD_LEFT),
			new RtfKeyword(IPROP.ipropTRowPadding, "trpaddr", KeywordType.kwdProp, TROWPAD_RIGHT),
			new RtfKeyword(IPROP.ipropTRowPaddingUnit, "trpaddft", KeywordType.kwdProp, TROWPADU_TOP),
			new RtfKeyword(IPROP.ipropTRowPaddingUnit, "trpaddfl", KeywordType.kwdProp, TROWPADU_LEFT),
			new RtfKeyword(IPROP.ipropTRowPaddingUnit, "trpaddfb", KeywordType.kwdProp, TROWPADU_BOTTOM),
			new RtfKeyword(IPROP.ipropTRowPaddingUnit, "trpaddfr", KeywordType.kwdProp, TROWPADU_RIGHT),
			new RtfKeyword(IPROP.ipropNestCell, "nestcell", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropNestRow, "nestrow", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropNestTableProps, "nesttableprops", KeywordType.kwdDest),
			new RtfKeyword(IPROP.ipropNoNestTables, "nonesttables", KeywordType.kwdDest),
			new RtfKeyword(IPROP.ipropItap, "itap", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellPattern, "clbghoriz", KeywordType.kwdProp, TCELLPATTERN_HORIZ),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgvert", KeywordType.kwdProp, TCELLPATTERN_VERT),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgfdiag", KeywordType.kwdProp, TCELLPATTERN_FDIAG),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgbdiag", KeywordType.kwdProp, TCELLPATTERN_BDIAG),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgcross", KeywordType.kwdProp, TCELLPATTERN_CROSS),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdcross", KeywordType.kwdProp, TCELLPATTERN_DCROSS),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkhor", KeywordType.kwdProp, TCELLPATTERN_DARKHORZ),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkvert", KeywordType.kwdProp, TCELLPATTERN_DARKVERT),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkfdiag", KeywordType.kwdProp, TCELLPATTERN_DARKFDIAG),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkbdiag", KeywordType.kwdProp, TCELLPATTERN_DARKBDIAG),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkcross", KeywordType.kwdProp, TCELLPATTERN_DARKCROSS),
			new RtfKeyword(IPROP.ipropCellPattern, "clbgdkdcross", KeywordType.kwdProp, TCELLPATTERN_DARKDCROSS),
			new RtfKeyword(IPROP.ipropCellPatternForeColor, "clcfpat", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellPatternBackColor, "clcbpat", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellShadeLevel, "clshdng", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellBGColor, "clcbpatraw", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropCellVertAlign, "clvertalt", KeywordType.kwdProp, TCELLVERTALIGN_TOP),
			new RtfKeyword(IPROP.ipropCellVertAlign, "clvertalc", KeywordType.kwdProp, TCELLVERTALIGN_CENTER),
			new RtfKeyword(IPROP.ipropCellVertAlign, "clvertalb", KeywordType.kwdProp, TCELLVERTALIGN_BOTTOM),
			new RtfKeyword(IPROP.ipropCellVertAlign, "cltxlrtb", KeywordType.kwdProp, TCELLVERTALIGN_LRTB),
			new RtfKeyword(IPROP.ipropCellVertAlign, "cltxtbrl", KeywordType.kwdProp, TCELLVERTALIGN_RLTB),
			new RtfKeyword(IPROP.ipropCellVertAlign, "cltxbtlr", KeywordType.kwdProp, TCELLVERTALIGN_LRBT),
			new RtfKeyword(IPROP.ipropCellVertAlign, "cltxlrtbv", KeywordType.kwdProp, TCELLVERTALIGN_LRTBV),
			new RtfKeyword(IPROP.ipropCellVertAlign, "cltxtbrlv", KeywordType.kwdProp, TCELLVERTALIGN_RLTBV),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrs", KeywordType.kwdProp, BORDERSTYLE_SINGLETH),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrth", KeywordType.kwdProp, BORDERSTYLE_DOUBLETH),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrsh", KeywordType.kwdProp, BORDERSTYLE_SHADOWED),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdb", KeywordType.kwdProp, BORDERSTYLE_DOUBLE),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdot", KeywordType.kwdProp, BORDERSTYLE_DOTTED),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdash", KeywordType.kwdProp, BORDERSTYLE_DASHED),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrhair", KeywordType.kwdProp, BORDERSTYLE_HAIR),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdashsm", KeywordType.kwdProp, BORDERSTYLE_DASHSMALL),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdashd", KeywordType.kwdProp, BORDERSTYLE_DOTDASH),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdashdd", KeywordType.kwdProp, BORDERSTYLE_DOTDOTDASH),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtriple", KeywordType.kwdProp, BORDERSTYLE_TRIPLE),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthsg", KeywordType.kwdProp, BORDERSTYLE_THICKTHIN),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrthtnsg", KeywordType.kwdProp, BORDERSTYLE_THINTHICK),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthtnsg", KeywordType.kwdProp, BORDERSTYLE_THINTHICKTHIN),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthmg", KeywordType.kwdProp, BORDERSTYLE_THICKTHIN_M),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrthtnmg", KeywordType.kwdProp, BORDERSTYLE_THINTHICK_M),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthtnmg", KeywordType.kwdProp, BORDERSTYLE_THINTHICKTHIN_M),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthlg", KeywordType.kwdProp, BORDERSTYLE_THICKTHIN_L),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrthtnlg", KeywordType.kwdProp, BORDERSTYLE_THINTHICK_L),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrtnthtnlg", KeywordType.kwdProp, BORDERSTYLE_THINTHICKTHIN_L),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrwavy", KeywordType.kwdProp, BORDERSTYLE_WAVY),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrwavydb", KeywordType.kwdProp, BORDERSTYLE_DOUBLEWAVY),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrdashdotstr", KeywordType.kwdProp, BORDERSTYLE_STRIPED),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdremboss", KeywordType.kwdProp, BORDERSTYLE_EMBOSS),
			new RtfKeyword(IPROP.ipropBorderStyle, "brdrengrave", KeywordType.kwdProp, BORDERSTYLE_ENGRAVE),
			new RtfKeyword(IPROP.ipropBorderWidth, "brdrw", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropBorderForeColor, "brdrcf", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropBorderSpace, "brsp", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropSbk, "sbknone", KeywordType.kwdProp, SECTIONBREAK_NONE),
			new RtfKeyword(IPROP.ipropSbk, "sbkcol", KeywordType.kwdProp, SECTIONBREAK_COL),
			new RtfKeyword(IPROP.ipropSbk, "sbkeven", KeywordType.kwdProp, SECTIONBREAK_EVEN),
			new RtfKeyword(IPROP.ipropSbk, "sbkodd", KeywordType.kwdProp, SECTIONBREAK_ODD),
			new RtfKeyword(IPROP.ipropSbk, "sbkpage", KeywordType.kwdProp, SECTIONBREAK_PAGE),
			new RtfKeyword(IPROP.ipropPgnX, "pgnx", KeywordType.kwdProp, true),
			new RtfKeyword(IPROP.ipropPgnY, "pgny", KeywordType.kwdProp, true),
			new RtfKeyword(IPROP.ipropFacingp, "facingp", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropLandscape, "landscape", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropPgnStart, "pgnstart", KeywordType.kwdProp, 1, true),
			new RtfKeyword(IPROP.ipropPgnFormat, "pgndec", KeywordType.kwdProp, PGNUM_DEC),
			new RtfKeyword(IPROP.ipropPgnFormat, "pgnucrm", KeywordType.kwdProp, PGNUM_UROM),
			new RtfKeyword(IPROP.ipropPgnFormat, "pgnlcrm", KeywordType.kwdProp, PGNUM_LROM),
			new RtfKeyword(IPROP.ipropPgnFormat, "pgnucltr", KeywordType.kwdProp, PGNUM_ULTR),
			new RtfKeyword(IPROP.ipropPgnFormat, "pgnlcltr", KeywordType.kwdProp, PGNUM_LLTR),
			new RtfKeyword(IPROP.ipropJust, "qc", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropJust, "ql", KeywordType.kwdProp, 0),
			new RtfKeyword(IPROP.ipropJust, "qr", KeywordType.kwdProp, 2),
			new RtfKeyword(IPROP.ipropJust, "qj", KeywordType.kwdProp, 3),
			new RtfKeyword(IPROP.ipropJust, "qd", KeywordType.kwdProp, 6),
			new RtfKeyword(IPROP.ipropXaPage, "paperw", KeywordType.kwdProp, 12240, true),
			new RtfKeyword(IPROP.ipropYaPage, "paperh", KeywordType.kwdProp, 15480, true),
			new RtfKeyword(IPROP.ipropXaLeft, "margl", KeywordType.kwdProp, 1800, true),
			new RtfKeyword(IPROP.ipropXaRight, "margr", KeywordType.kwdProp, 1800, true),
			new RtfKeyword(IPROP.ipropYaTop, "margt", KeywordType.kwdProp, 1440, true),
			new RtfKeyword(IPROP.ipropYaBottom, "margb", KeywordType.kwdProp, 1440, true),
			new RtfKeyword(IPROP.ipropPard, "pard", KeywordType.kwdProp),

			new RtfKeyword(IPROP.idestPn, "pn", KeywordType.kwdDest),
			new RtfKeyword(IPROP.ipropPnLvl, "pnlvl", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnLvlblt, "pnlvlblt", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnLvlBody, "pnlvlbody", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnLvlCont, "pnlvlcont", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnIndent, "pnindent", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnStart, "pnstart", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnF, "pnf", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnFs, "pnfs", KeywordType.kwdProp),
			new RtfKeyword(IPROP.idestPnText, "pntext", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestPnTxtb, "pntxtb", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestPnTxta, "pntxta", KeywordType.kwdDest),
			new RtfKeyword(IPROP.ipropPnCard, "pncard", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDec, "pndec", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnUcltr, "pnucltr", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnUcrm, "pnucrm", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnLcltr, "pnlcltr", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnLcrm, "pnlcrm", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnOrd, "pnord", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnOrdt, "pnordt", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnChosung, "pnchosung", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDbnum, "pndbnum", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDbnumd, "pndbnumd", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDbnumk, "pndbnumk", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDbnuml, "pndbnuml", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDbnumt, "pndbnumt", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnDecd, "pndecd", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnGanada, "pnganada", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnGbnum, "pngbnum", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnGbnumd, "pngbnumd", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnGbnumk, "pngbnumk", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnGbnuml, "pngbnuml", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnZodiac, "pnzodiac", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnZodiacd, "pnzodiacd", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropPnZodiacl, "pnzodiacl", KeywordType.kwdProp),

			new RtfKeyword(IPROP.ipropSpaceBefore, "sb", KeywordType.kwdProp, true),
			new RtfKeyword(IPROP.ipropSpaceAfter, "sa", KeywordType.kwdProp, true),
			new RtfKeyword(IPROP.ipropLineSpacing, "sl", KeywordType.kwdProp, true),
			new RtfKeyword(IPROP.ipropLineSpacingMult, "slmult", KeywordType.kwdProp, true),

			new RtfKeyword(IPROP.None, "~", KeywordType.kwdCharW, (int)'\xA0'),
			new RtfKeyword(IPROP.None, "bullet", KeywordType.kwdCharW, (int)'\x2022'),
			new RtfKeyword(IPROP.None, "lquote", KeywordType.kwdCharW, (int)'\x2018'),
			new RtfKeyword(IPROP.None, "rquote", KeywordType.kwdCharW, (int)'\x2019'),
			new RtfKeyword(IPROP.None, "endash", KeywordType.kwdCharW, (int)'\x2013'),
			new RtfKeyword(IPROP.None, "emdash", KeywordType.kwdCharW, (int)'\x2014'),
			new RtfKeyword(IPROP.None, "ldblquote", KeywordType.kwdCharW, (int)'\x201C'),
			new RtfKeyword(IPROP.None, "rdblquote", KeywordType.kwdCharW, (int)'\x201D'),

			new RtfKeyword(IPROP.idestSkip, "author", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "buptim", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "comment", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "creatim", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "doccomm", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestColorTable, "colortbl", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestFontTable, "fonttbl", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestPict, "pict", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "footer", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "footerf", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "footerl", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "footerr", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "footnote", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "ftncn", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "ftnsep", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "ftnsepc", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "header", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "headerf", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "headerl", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "headerr", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "info", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "keywords", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "operator", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "printim", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "private1", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "revtim", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "rxe", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestStyleSheet, "stylesheet", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "subject", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "tc", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "title", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "txe", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestSkip, "xe", KeywordType.kwdDest),
			
			new RtfKeyword(IPROP.idestField, "field", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestFieldInstruction, @"*\fldinst", KeywordType.kwdDest),
			new RtfKeyword(IPROP.idestFieldResult, "fldrslt", KeywordType.kwdDest),

			new RtfKeyword(IPROP.None, "{", KeywordType.kwdChar, '{'),
			new RtfKeyword(IPROP.None, "}", KeywordType.kwdChar, '}'),
			new RtfKeyword(IPROP.None, "\\", KeywordType.kwdChar, '\\'),

			new RtfKeyword(IPROP.iGlobalRTFVersion, "rtf", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalCharset0, "ansi", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalCharset1, "mac", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalCharset2, "pc", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalCharset3, "pca", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalUnicodeCP, "ansicpg", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalDefaultFont, "deff", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.iGlobalDefaultLang, "deflang", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.ipropLang, "lang", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropLangfe, "langfe", KeywordType.kwdProp),
			new RtfKeyword(IPROP.iGlobalDefaultTabWidth, "deftab", KeywordType.kwdGlobal),
			new RtfKeyword(IPROP.ipropTab, "tx", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropBarTab, "tb", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropTabKind, "tqr", KeywordType.kwdProp, 2),
			new RtfKeyword(IPROP.ipropTabKind, "tqc", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropTabKind, "tqdec", KeywordType.kwdProp, 3),
			new RtfKeyword(IPROP.ipropTabLead, "tldot", KeywordType.kwdProp, TABLEAD_DOTTED),
			new RtfKeyword(IPROP.ipropTabLead, "tlhyph", KeywordType.kwdProp, TABLEAD_HYPHEN),
			new RtfKeyword(IPROP.ipropTabLead, "tlul", KeywordType.kwdProp, TABLEAD_UNDERLINE),
			new RtfKeyword(IPROP.ipropTabLead, "tlth", KeywordType.kwdProp, TABLEAD_THICKLINE),
			new RtfKeyword(IPROP.ipropTabLead, "tleq", KeywordType.kwdProp, TABLEAD_EQUALS),
			new RtfKeyword(IPROP.ipropDOPKeepTogether, "widowctrl", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropKeepTogether, "nowidctlpar", KeywordType.kwdProp, 0),
			new RtfKeyword(IPROP.ipropKeepTogether, "widctlpar", KeywordType.kwdProp, 1),

			new RtfKeyword(IPROP.iAutoSpaceAlpha, "aspalpha", KeywordType.kwdProp),
			new RtfKeyword(IPROP.iAutoSpaceNum, "aspnum", KeywordType.kwdProp),
			new RtfKeyword(IPROP.ipropParFontAlignment, "faauto", KeywordType.kwdProp, 0),
			new RtfKeyword(IPROP.ipropParFontAlignment, "fahang", KeywordType.kwdProp, 1),
			new RtfKeyword(IPROP.ipropParFontAlignment, "facenter", KeywordType.kwdProp, 2),
			new RtfKeyword(IPROP.ipropParFontAlignment, "faroman", KeywordType.kwdProp, 3),
			new RtfKeyword(IPROP.ipropParFontAlignment, "favar", KeywordType.kwdProp, 4),
			new RtfKeyword(IPROP.ipropParFontAlignment, "fafixed", KeywordType.kwdProp, 5),

			new RtfKeyword(IPROP.ipfnPageBreak, "page", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnBin, "bin", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnSkipDest, "*", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnHex, "'", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnEndOfParagraph, "par", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnEndOfParagraph, "line", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnEndOfParagraph, "\n", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.ipfnEndOfParagraph, "\r", KeywordType.kwdSpec),
			new RtfKeyword(IPROP.None, "tab", KeywordType.kwdChar, 9),
			new RtfKeyword(IPROP.ipropStyleIndex, "s", KeywordType.kwdProp)
		};

		/// <summary>
		/// Stays null until the first Lookup builds it, and is only written inside that method's
		/// lock, so the null test there decides when the build happens.
		/// </summary>
		private static System.Collections.Hashtable keywordMap = null;
	}
}
