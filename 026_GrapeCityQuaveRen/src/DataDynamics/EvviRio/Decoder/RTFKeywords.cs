/*
 * Maps RTF control words to decoder entries. A static array pairs each keyword text with an IPROP
 * identifier and a KeywordType category. Each entry also holds either a fixed value, a default
 * value plus a flag that a numeric parameter may follow, or neither. Lookup builds a Hashtable
 * from keyword text to array index the first time it runs, under a lock on the array. After that
 * it answers each query with a copy of the matching entry, or returns false. The private integer
 * constants name the fixed values that several entries sharing one IPROP use to tell their
 * variants apart.
 */
using System.Collections;

namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// Defines all RTF keywords
	/// </summary>
	internal class RTFKeywords
	{
		/// <summary>
		/// Paragraph numbering levels beside the outline levels 1 to 9, as the RTF encoder writes
		/// them back: 0 continues, 10 is body numbering, 11 a bullet.
		/// </summary>
		internal enum PNLANGUAGE
		{
			/// <summary>
			/// The pnlvl, pnlvlbody, pnlvlcont and pnlvlblt rows of the keyword table do not use
			/// these values: they carry no fixed value and each maps to its own IPROP code.
			/// </summary>
			pnlvlcont = 0,
			pnlvlbody = 10,
			pnlvlbullet = 11
		}

		/// <summary>
		/// Fixed values for the trql, trqr and trqc entries. All three map to ipropTableRowJustify,
		/// so the stored value alone tells the justification apart; for example, trqc stores 2.
		/// </summary>
		private const int TROWJUST_LEFT		= 0;
		private const int TROWJUST_RIGHT	= 1;
		private const int TROWJUST_CENTER	= 2;
		
		/// <summary>
		/// Side codes for the four clbrdr entries under ipropTCellBorder. The table lists them in
		/// top, left, bottom, right order, but each takes its value from these constants, so
		/// clbrdrl stores 2 wherever it sits.
		/// </summary>
		private const int TCELLBORDER_TOP	= 0;
		private const int TCELLBORDER_BOTTOM= 1;
		private const int TCELLBORDER_LEFT	= 2;
		private const int TCELLBORDER_RIGHT	= 3;

		/// <summary>
		/// Values for the six trbrdr entries under ipropTableRowBorderLoc. The first four share the
		/// numbering of the cell-border sides, and trbrdrh and trbrdrv add 4 and 5.
		/// </summary>
		private const int TROWBORDER_TOP	= 0;
		private const int TROWBORDER_BOTTOM	= 1;
		private const int TROWBORDER_LEFT	= 2;
		private const int TROWBORDER_RIGHT	= 3;
		private const int TROWBORDER_HORZ	= 4;
		private const int TROWBORDER_VERT	= 5;
		
		/// <summary>
		/// Pattern codes for the twelve clbg entries, all mapped to ipropCellPattern. The six light
		/// patterns take 0 to 5 and their dark counterparts take 6 to 11 in the same order, so
		/// clbgdkcross (10) is clbgcross (4) plus 6.
		/// </summary>
		private const int TCELLPATTERN_HORIZ	= 0;
		private const int TCELLPATTERN_VERT		= 1;
		private const int TCELLPATTERN_FDIAG	= 2;
		private const int TCELLPATTERN_BDIAG	= 3;
		private const int TCELLPATTERN_CROSS	= 4;
		private const int TCELLPATTERN_DCROSS	= 5;
		private const int TCELLPATTERN_DARKHORZ	= 6;
		private const int TCELLPATTERN_DARKVERT	= 7;
		private const int TCELLPATTERN_DARKFDIAG= 8;
		private const int TCELLPATTERN_DARKBDIAG= 9;
		private const int TCELLPATTERN_DARKCROSS= 10;
		private const int TCELLPATTERN_DARKDCROSS= 11;

		/// <summary>
		/// Top, bottom, left, right numbering 0 to 3 for cell padding. The clpadt, clpadb, clpadl
		/// and clpadr entries write these same numbers as literals.
		/// </summary>
		private const int TCELLPAD_TOP			= 0;
		private const int TCELLPAD_BOTTOM		= 1;
		private const int TCELLPAD_LEFT			= 2;
		private const int TCELLPAD_RIGHT		= 3;
		
		/// <summary>
		/// Side numbering for the clpadf unit entries under ipropTCellPaddingUnit. The table lists
		/// them in t, l, b, r order, yet clpadfl holds 2 and clpadfb holds 1, matching these names.
		/// </summary>
		private const int TCELLPADU_TOP			= 0;
		private const int TCELLPADU_BOTTOM		= 1;
		private const int TCELLPADU_LEFT		= 2;
		private const int TCELLPADU_RIGHT		= 3;
		
		/// <summary>
		/// Side numbering for row cell spacing. The trspdt, trspdb, trspdl and trspdr entries under
		/// ipropTRowSpacing carry 0 to 3 as literals, in this order.
		/// </summary>
		private const int TCELLSPACING_TOP		= 0;
		private const int TCELLSPACING_BOTTOM	= 1;
		private const int TCELLSPACING_LEFT		= 2;
		private const int TCELLSPACING_RIGHT	= 3;
		
		/// <summary>
		/// Side numbering for the trspdft to trspdfr entries under ipropTRowSpacingUnit, again
		/// written as the literals 0 to 3.
		/// </summary>
		private const int TCELLSPACINGU_TOP		= 0;
		private const int TCELLSPACINGU_BOTTOM	= 1;
		private const int TCELLSPACINGU_LEFT	= 2;
		private const int TCELLSPACINGU_RIGHT	= 3;
		
		/// <summary>
		/// Side numbering for row padding. The trpaddt to trpaddr entries under ipropTRowPadding
		/// hold the literals 0 to 3, matching these names.
		/// </summary>
		private const int TROWPAD_TOP			= 0;
		private const int TROWPAD_BOTTOM		= 1;
		private const int TROWPAD_LEFT			= 2;
		private const int TROWPAD_RIGHT			= 3;
		
		/// <summary>
		/// Side numbering for the trpaddf unit entries. As with the cell-padding units, they are
		/// listed t, l, b, r, yet trpaddfb still holds 1 and trpaddfl holds 2.
		/// </summary>
		private const int TROWPADU_TOP			= 0;
		private const int TROWPADU_BOTTOM		= 1;
		private const int TROWPADU_LEFT			= 2;
		private const int TROWPADU_RIGHT		= 3;
		
		/// <summary>
		/// Values for the clvertal and cltx entries, which all map to ipropCellVertAlign. One
		/// property therefore carries the three clvertal choices (0 to 2) and the five cltx choices
		/// (3 to 7). Each entry names its constant explicitly; for example, cltxtbrl stores 4 and
		/// cltxbtlr stores 5.
		/// </summary>
		private const int TCELLVERTALIGN_TOP		= 0;
		private const int TCELLVERTALIGN_CENTER		= 1;
		private const int TCELLVERTALIGN_BOTTOM		= 2;
		private const int TCELLVERTALIGN_LRTB		= 3;
		private const int TCELLVERTALIGN_RLTB		= 4;
		private const int TCELLVERTALIGN_LRBT		= 5;
		private const int TCELLVERTALIGN_LRTBV		= 6;
		private const int TCELLVERTALIGN_RLTBV		= 7;



		/// <summary>
		/// Codes 0 to 24 for the brdr style entries under ipropBorderStyle, one per entry in table
		/// order: brdrs gives 0 and brdrengrave gives 24. Border width, color and spacing come from
		/// the separate brdrw, brdrcf and brsp entries, which carry no fixed values.
		/// </summary>
		private const int BORDERSTYLE_SINGLETH			= 0;
		private const int BORDERSTYLE_DOUBLETH			= 1;
		private const int BORDERSTYLE_SHADOWED			= 2;
		private const int BORDERSTYLE_DOUBLE			= 3;
		private const int BORDERSTYLE_DOTTED			= 4;
		private const int BORDERSTYLE_DASHED			= 5;
		private const int BORDERSTYLE_HAIR				= 6;
		private const int BORDERSTYLE_DASHSMALL			= 7;
		private const int BORDERSTYLE_DOTDASH			= 8;
		private const int BORDERSTYLE_DOTDOTDASH		= 9;
		private const int BORDERSTYLE_TRIPLE			= 10;
		/// <summary>
		/// The three groups of three that start here follow the brdr…sg, brdr…mg and brdr…lg
		/// entries in turn: 11 to 13, 14 to 16 (the _M names) and 17 to 19 (the _L names).
		/// </summary>
		private const int BORDERSTYLE_THICKTHIN			= 11;
		private const int BORDERSTYLE_THINTHICK			= 12;
		private const int BORDERSTYLE_THINTHICKTHIN		= 13;
		private const int BORDERSTYLE_THICKTHIN_M		= 14;
		private const int BORDERSTYLE_THINTHICK_M		= 15;
		private const int BORDERSTYLE_THINTHICKTHIN_M	= 16;
		private const int BORDERSTYLE_THICKTHIN_L		= 17;
		private const int BORDERSTYLE_THINTHICK_L		= 18;
		private const int BORDERSTYLE_THINTHICKTHIN_L	= 19;
		private const int BORDERSTYLE_WAVY				= 20;
		private const int BORDERSTYLE_DOUBLEWAVY		= 21;
		private const int BORDERSTYLE_STRIPED			= 22;
		private const int BORDERSTYLE_EMBOSS			= 23;
		private const int BORDERSTYLE_ENGRAVE			= 24;

		/// <summary>
		/// Section break kinds for sbknone to sbkpage under ipropSbk, numbered in the same order as
		/// the entries, so sbkodd stores 3.
		/// </summary>
		private const int SECTIONBREAK_NONE		= 0;
		private const int SECTIONBREAK_COL		= 1;
		private const int SECTIONBREAK_EVEN		= 2;
		private const int SECTIONBREAK_ODD		= 3;
		private const int SECTIONBREAK_PAGE		= 4;

		/// <summary>
		/// Page number formats for pgndec, pgnucrm, pgnlcrm, pgnucltr and pgnlcltr under
		/// ipropPgnFormat, 0 to 4 in that order. The pn numbering entries such as pndec and pnucrm
		/// do not use these; each has its own IPROP code instead.
		/// </summary>
		private const int PGNUM_DEC	= 0;
		private const int PGNUM_UROM= 1;
		private const int PGNUM_LROM= 2;
		private const int PGNUM_ULTR= 3;
		private const int PGNUM_LLTR= 4;

		/// <summary>
		/// Tab leader codes under ipropTabLead: tldot stores 1 and tleq stores 5. The tab kind
		/// entries tqr, tqc and tqdec carry the literals 2, 1 and 3 instead of named constants.
		/// </summary>
		private const int TABLEAD_NONE		= 0;
		private const int TABLEAD_DOTTED	= 1;
		private const int TABLEAD_HYPHEN	= 2;
		private const int TABLEAD_UNDERLINE	= 3;
		private const int TABLEAD_THICKLINE	= 4;
		private const int TABLEAD_EQUALS	= 5;


		/// <summary>
		/// The constructor each entry uses decides its fields. A lone int makes the entry fixed
		/// with no parameter flag, as for ulwave with 11. An int plus a bool keeps the int and sets
		/// both flags, as for paperw with 12240 or b with 1. A lone bool leaves the value 0 and not
		/// fixed, as for pgnx. Character literals such as '{' convert implicitly to int and store
		/// 123. The kwdCharW entries hold a UTF-16 code, for example 8226 for bullet. Entry order
		/// never affects matching, because Lookup compares whole keywords, so ul and ulnone cannot
		/// collide.
		/// </summary>
		private static KeywordItem[]	keywordTable = 
		{
			new KeywordItem(IPROP.ipropUnderline,			@"ulnone",				KeywordType.kwdProp,0),
			new KeywordItem(IPROP.ipropUnderline,			"ulwave",				KeywordType.kwdProp,11),
			new KeywordItem(IPROP.ipropUnderline,			"uldash",				KeywordType.kwdProp,7),
			new KeywordItem(IPROP.ipropUnderline,			"uldashd",				KeywordType.kwdProp,9),
			new KeywordItem(IPROP.ipropUnderline,			"uldashdd",				KeywordType.kwdProp,10),
			new KeywordItem(IPROP.ipropUnderline,			"ulhair",				KeywordType.kwdProp,5),
			new KeywordItem(IPROP.ipropUnderline,			"ulth",					KeywordType.kwdProp,6),
			new KeywordItem(IPROP.ipropUnderline,			"uldb",					KeywordType.kwdProp,3),
			new KeywordItem(IPROP.ipropUnderline,			"ulw",					KeywordType.kwdProp,2),
			new KeywordItem(IPROP.ipropUnderline,			"uld",					KeywordType.kwdProp,4),
			new KeywordItem(IPROP.ipropUnderline,			"ul",					KeywordType.kwdProp,1),
			new KeywordItem(IPROP.ipropSkipAnsi,			"uc",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropUnicode,				"u",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropDefLangFe,			"deflangfe",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropLeftInd,				"li",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropRightInd,			"ri",					KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropFirstInd,			"fi",					KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropFontSize,			"fs",					KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropFontSelect,			"f",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropItalic,				"i",						KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropBold,				"b",						KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropHidden,				"v",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropRevDeleted,			"deleted",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropProtect,				"protect",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropStrike,				"strike",				KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropPlain,				"plain",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropCaps,				"caps",					KeywordType.kwdProp,2,true),
			new KeywordItem(IPROP.ipropNoCWrap,				"nocwrap",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropNoWWrap,				"nowwrap",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropOverflowPunc,		"nooverflow",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropRightToLeft,			"rtlpar",				KeywordType.kwdProp,1),
			new KeywordItem(IPROP.ipropRightToLeft,			"ltrpar",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropSubscript,			"sub",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropSuperscript,			"super",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropNosubsuper,			"nosupersub",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropVPositionDown,		"dn",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropVPositionUp,			"up",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTextColor,			"cf",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropBackColor,			"cb",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropBackColor,			"highlight",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropCols,				"cols",					KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTRowStart,			"trowd",					KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTRowEnd,				"row",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropCell,				"cell",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropInTable,				"intbl",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowJustify,		"trql",					KeywordType.kwdProp,TROWJUST_LEFT),			
			new KeywordItem(IPROP.ipropTableRowJustify,		"trqr",					KeywordType.kwdProp,TROWJUST_RIGHT),			
			new KeywordItem(IPROP.ipropTableRowJustify,		"trqc",					KeywordType.kwdProp,TROWJUST_CENTER),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrt",				KeywordType.kwdProp,TROWBORDER_TOP),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrb",				KeywordType.kwdProp,TROWBORDER_BOTTOM),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrl",				KeywordType.kwdProp,TROWBORDER_LEFT),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrr",				KeywordType.kwdProp,TROWBORDER_RIGHT),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrh",				KeywordType.kwdProp,TROWBORDER_HORZ),			
			new KeywordItem(IPROP.ipropTableRowBorderLoc,	"trbrdrv",				KeywordType.kwdProp,TROWBORDER_VERT),			
			new KeywordItem(IPROP.ipropTableRowGap,			"trgaph",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTableRowLeftOffset,	"trleft",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTableRowHeight,		"trrh",					KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTableRowKeepTogether,"trkeep",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellX,				"cellx",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPrefCellW,			"clwWidth",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPrefCellWUnit,		"clftsWidth",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTCellMergeF,			"clmgf",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTCellMergeG,			"clmrg",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTablePosY,			"tposy",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTablePosX,			"tposx",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableTextLeft,		"tdfrmtxtLeft",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableTextRight,		"tdfrmtxtRight",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableTextTop,		"tdfrmtxtTop",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableTextBottom,		"tdfrmtxtBottom",		KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableWidthValue,		"tableWidthValue",		KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableWidthUnit,		"tableWidthUnit",		KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidth,		"trwWidth",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidthUnit,	"trftsWidth",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidthB,		"trwWidthB",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidthBUnit,	"trftsWidthB",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidthA,		"trwWidthA",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTableRowWidthAUnit,	"trftsWidthA",			KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTCellVMergeF,		"clvmgf",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTCellVMergeG,		"clvmrg",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTCellBorder,			"clbrdrt",				KeywordType.kwdProp,TCELLBORDER_TOP),			
			new KeywordItem(IPROP.ipropTCellBorder,			"clbrdrl",				KeywordType.kwdProp,TCELLBORDER_LEFT),			
			new KeywordItem(IPROP.ipropTCellBorder,			"clbrdrb",				KeywordType.kwdProp,TCELLBORDER_BOTTOM),			
			new KeywordItem(IPROP.ipropTCellBorder,			"clbrdrr",				KeywordType.kwdProp,TCELLBORDER_RIGHT),			
			new KeywordItem(IPROP.ipropTableRowAutoFit,		"trautofit",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTRowSpacing,			"trspdt",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTRowSpacing,			"trspdb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTRowSpacing,			"trspdl",				KeywordType.kwdProp,2),						
			new KeywordItem(IPROP.ipropTRowSpacing,			"trspdr",				KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropTRowSpacingUnit,		"trspdft",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTRowSpacingUnit,		"trspdfb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTRowSpacingUnit,		"trspdfl",				KeywordType.kwdProp,2),												
			new KeywordItem(IPROP.ipropTRowSpacingUnit,		"trspdfr",				KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropCellFitText,			"clFitText",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellNoWrap,			"clNoWrap",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropTCellPadding,		"clpadt",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTCellPadding,		"clpadb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTCellPadding,		"clpadl",				KeywordType.kwdProp,2),			
			new KeywordItem(IPROP.ipropTCellPadding,		"clpadr",				KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropTCellPaddingUnit,	"clpadft",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTCellPaddingUnit,	"clpadfl",				KeywordType.kwdProp,2),			
			new KeywordItem(IPROP.ipropTCellPaddingUnit,	"clpadfb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTCellPaddingUnit,	"clpadfr",				KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropTRowPadding,			"trpaddt",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTRowPadding,			"trpaddb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTRowPadding,			"trpaddl",				KeywordType.kwdProp,2),			
			new KeywordItem(IPROP.ipropTRowPadding,			"trpaddr",				KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropTRowPaddingUnit,		"trpaddft",				KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropTRowPaddingUnit,		"trpaddfl",				KeywordType.kwdProp,2),			
			new KeywordItem(IPROP.ipropTRowPaddingUnit,		"trpaddfb",				KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropTRowPaddingUnit,		"trpaddfr",				KeywordType.kwdProp,3),
			new KeywordItem(IPROP.ipropNestCell,			"nestcell",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropNestRow,				"nestrow",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropNestTableProps,		"nesttableprops",		KeywordType.kwdDest),
			new KeywordItem(IPROP.ipropNoNestTables,		"nonesttables",			KeywordType.kwdDest),
			new KeywordItem(IPROP.ipropItap,				"itap",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropCellPattern,			"clbghoriz",				KeywordType.kwdProp,TCELLPATTERN_HORIZ),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgvert",				KeywordType.kwdProp,TCELLPATTERN_VERT),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgfdiag",				KeywordType.kwdProp,TCELLPATTERN_FDIAG),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgbdiag",				KeywordType.kwdProp,TCELLPATTERN_BDIAG),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgcross",				KeywordType.kwdProp,TCELLPATTERN_CROSS),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdcross",			KeywordType.kwdProp,TCELLPATTERN_DCROSS),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkhor",				KeywordType.kwdProp,TCELLPATTERN_DARKHORZ),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkvert",			KeywordType.kwdProp,TCELLPATTERN_DARKVERT),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkfdiag",			KeywordType.kwdProp,TCELLPATTERN_DARKFDIAG),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkbdiag",			KeywordType.kwdProp,TCELLPATTERN_DARKBDIAG),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkcross",			KeywordType.kwdProp,TCELLPATTERN_DARKCROSS),			
			new KeywordItem(IPROP.ipropCellPattern,			"clbgdkdcross",			KeywordType.kwdProp,TCELLPATTERN_DARKDCROSS),			
			new KeywordItem(IPROP.ipropCellPatternForeColor,"clcfpat",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellPatternBackColor,"clcbpat",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellShadeLevel,		"clshdng",				KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellBGColor,			"clcbpatraw",			KeywordType.kwdProp),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"clvertalt",				KeywordType.kwdProp,TCELLVERTALIGN_TOP),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"clvertalc",				KeywordType.kwdProp,TCELLVERTALIGN_CENTER),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"clvertalb",				KeywordType.kwdProp,TCELLVERTALIGN_BOTTOM),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"cltxlrtb",				KeywordType.kwdProp,TCELLVERTALIGN_LRTB),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"cltxtbrl",				KeywordType.kwdProp,TCELLVERTALIGN_RLTB),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"cltxbtlr",				KeywordType.kwdProp,TCELLVERTALIGN_LRBT),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"cltxlrtbv",				KeywordType.kwdProp,TCELLVERTALIGN_LRTBV),			
			new KeywordItem(IPROP.ipropCellVertAlign,		"cltxtbrlv",				KeywordType.kwdProp,TCELLVERTALIGN_RLTBV),			
			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrs",					KeywordType.kwdProp,BORDERSTYLE_SINGLETH),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrth",				KeywordType.kwdProp,BORDERSTYLE_DOUBLETH),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrsh",				KeywordType.kwdProp,BORDERSTYLE_SHADOWED),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdb",				KeywordType.kwdProp,BORDERSTYLE_DOUBLE),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdot",				KeywordType.kwdProp,BORDERSTYLE_DOTTED),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdash",				KeywordType.kwdProp,BORDERSTYLE_DASHED),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrhair",				KeywordType.kwdProp,BORDERSTYLE_HAIR),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdashsm",			KeywordType.kwdProp,BORDERSTYLE_DASHSMALL),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdashd",				KeywordType.kwdProp,BORDERSTYLE_DOTDASH),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdashdd",			KeywordType.kwdProp,BORDERSTYLE_DOTDOTDASH),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtriple",			KeywordType.kwdProp,BORDERSTYLE_TRIPLE),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthsg",			KeywordType.kwdProp,BORDERSTYLE_THICKTHIN),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrthtnsg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICK),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthtnsg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICKTHIN),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthmg",			KeywordType.kwdProp,BORDERSTYLE_THICKTHIN_M),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrthtnmg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICK_M),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthtnmg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICKTHIN_M),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthlg",			KeywordType.kwdProp,BORDERSTYLE_THICKTHIN_L),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrthtnlg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICK_L),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrtnthtnlg",			KeywordType.kwdProp,BORDERSTYLE_THINTHICKTHIN_L),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrwavy",				KeywordType.kwdProp,BORDERSTYLE_WAVY),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrwavydb",			KeywordType.kwdProp,BORDERSTYLE_DOUBLEWAVY),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrdashdotstr",		KeywordType.kwdProp,BORDERSTYLE_STRIPED),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdremboss",			KeywordType.kwdProp,BORDERSTYLE_EMBOSS),			
			new KeywordItem(IPROP.ipropBorderStyle,			"brdrengrave",			KeywordType.kwdProp,BORDERSTYLE_ENGRAVE),			

			new KeywordItem(IPROP.ipropBorderWidth,			"brdrw",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropBorderForeColor,		"brdrcf",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropBorderSpace,			"brsp",					KeywordType.kwdProp),

			new KeywordItem(IPROP.ipropSbk,					"sbknone",				KeywordType.kwdProp,SECTIONBREAK_NONE),			
			new KeywordItem(IPROP.ipropSbk,					"sbkcol",				KeywordType.kwdProp,SECTIONBREAK_COL),			
			new KeywordItem(IPROP.ipropSbk,					"sbkeven",				KeywordType.kwdProp,SECTIONBREAK_EVEN),			
			new KeywordItem(IPROP.ipropSbk,					"sbkodd",				KeywordType.kwdProp,SECTIONBREAK_ODD),			
			new KeywordItem(IPROP.ipropSbk,					"sbkpage",				KeywordType.kwdProp,SECTIONBREAK_PAGE),			
			new KeywordItem(IPROP.ipropPgnX,					"pgnx",					KeywordType.kwdProp,true),		//Always in twips		
			new KeywordItem(IPROP.ipropPgnY,					"pgny",					KeywordType.kwdProp,true),		//Always in twips		
			new KeywordItem(IPROP.ipropFacingp,				"facingp",				KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropLandscape,			"landscape",				KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropPgnStart,				"pgnstart",				KeywordType.kwdProp,1,true),
			new KeywordItem(IPROP.ipropPgnFormat,			"pgndec",				KeywordType.kwdProp,PGNUM_DEC),			
			new KeywordItem(IPROP.ipropPgnFormat,			"pgnucrm",				KeywordType.kwdProp,PGNUM_UROM),			
			new KeywordItem(IPROP.ipropPgnFormat,			"pgnlcrm",				KeywordType.kwdProp,PGNUM_LROM),			
			new KeywordItem(IPROP.ipropPgnFormat,			"pgnucltr",				KeywordType.kwdProp,PGNUM_ULTR),			
			new KeywordItem(IPROP.ipropPgnFormat,			"pgnlcltr",				KeywordType.kwdProp,PGNUM_LLTR),			
			new KeywordItem(IPROP.ipropJust,					"qc",						KeywordType.kwdProp,1),			
			new KeywordItem(IPROP.ipropJust,					"ql",						KeywordType.kwdProp,0),			
			new KeywordItem(IPROP.ipropJust,					"qr",						KeywordType.kwdProp,2),			
			new KeywordItem(IPROP.ipropJust,					"qj",						KeywordType.kwdProp,3),			
			new KeywordItem(IPROP.ipropJust,					"qd",						KeywordType.kwdProp,6),			
			new KeywordItem(IPROP.ipropXaPage,				"paperw",				KeywordType.kwdProp,12240,true),	
			new KeywordItem(IPROP.ipropYaPage,				"paperh",				KeywordType.kwdProp,15480,true),	
			new KeywordItem(IPROP.ipropXaLeft,				"margl",					KeywordType.kwdProp,1800,true),	
			new KeywordItem(IPROP.ipropXaRight,				"margr",					KeywordType.kwdProp,1800,true),	
			new KeywordItem(IPROP.ipropYaTop,				"margt",					KeywordType.kwdProp,1440,true),	
			new KeywordItem(IPROP.ipropYaBottom,				"margb",					KeywordType.kwdProp,1440,true),
			new KeywordItem(IPROP.ipropPard,					"pard",					KeywordType.kwdProp),
			new KeywordItem(IPROP.idestPn,					"pn",					KeywordType.kwdDest),
			new KeywordItem(IPROP.ipropPnLvl,				"pnlvl",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnLvlblt,				"pnlvlblt",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnLvlBody,			"pnlvlbody",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnLvlCont,			"pnlvlcont",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnIndent,				"pnindent",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnStart,				"pnstart",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnF,					"pnf",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnFs,					"pnfs",					KeywordType.kwdProp),
			new KeywordItem(IPROP.idestPnText,				"pntext",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestPnTxtb,				"pntxtb",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestPnTxta,				"pntxta",				KeywordType.kwdDest),
			new KeywordItem(IPROP.ipropPnCard,				"pncard",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDec,				"pndec",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnUcltr,				"pnucltr",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnUcrm,				"pnucrm",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnLcltr,				"pnlcltr",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnLcrm,				"pnlcrm",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnOrd,				"pnord",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnOrdt,				"pnordt",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnChosung,			"pnchosung",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDbnum,				"pndbnum",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDbnumd,				"pndbnumd",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDbnumk,				"pndbnumk",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDbnuml,				"pndbnuml",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDbnumt,				"pndbnumt",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnDecd,				"pndecd",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnGanada,				"pnganada",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnGbnum,				"pngbnum",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnGbnumd,				"pngbnumd",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnGbnumk,				"pngbnumk",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnGbnuml,				"pngbnuml",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnZodiac,				"pnzodiac",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnZodiacd,			"pnzodiacd",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropPnZodiacl,			"pnzodiacl",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropSpaceBefore,			"sb",					KeywordType.kwdProp,true),
			new KeywordItem(IPROP.ipropSpaceAfter,			"sa",					KeywordType.kwdProp,true),
			new KeywordItem(IPROP.ipropLineSpacing,			"sl",					KeywordType.kwdProp,true),
			new KeywordItem(IPROP.ipropLineSpacingMult,		"slmult",				KeywordType.kwdProp,true),			
			new KeywordItem(IPROP.None,						"~",						KeywordType.kwdCharW,160),
			new KeywordItem(IPROP.None,						"bullet",				KeywordType.kwdCharW,8226),
			new KeywordItem(IPROP.None,						"lquote",				KeywordType.kwdCharW,8216),
			new KeywordItem(IPROP.None,						"rquote",				KeywordType.kwdCharW,8217),
			new KeywordItem(IPROP.None,						"endash",				KeywordType.kwdCharW,8211),
			new KeywordItem(IPROP.None,						"emdash",				KeywordType.kwdCharW,8212),
			new KeywordItem(IPROP.None,						"ldblquote",				KeywordType.kwdCharW,8220),
			new KeywordItem(IPROP.None,						"rdblquote",				KeywordType.kwdCharW,8221),
			new KeywordItem(IPROP.idestSkip,					"author",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"buptim",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"comment",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"creatim",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"doccomm",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestColorTable,			"colortbl",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestFontTable,			"fonttbl",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestPict,					"pict",					KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"footer",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"footerf",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"footerl",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"footerr",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"footnote",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"ftncn",					KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"ftnsep",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"ftnsepc",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"header",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"headerf",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"headerl",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"headerr",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"info",					KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"keywords",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"operator",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"printim",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"private1",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"revtim",				KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"rxe",					KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestStyleSheet,			"stylesheet",			KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"subject",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"tc",					KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"title",					KeywordType.kwdDest),
			new KeywordItem(IPROP.idestSkip,					"txe",					KeywordType.kwdDest),	
			new KeywordItem(IPROP.idestSkip,					"xe",						KeywordType.kwdDest),
			new KeywordItem(IPROP.idestField,				"field",					KeywordType.kwdDest),
			new KeywordItem(IPROP.idestFieldInstruction,		@"*\fldinst",				KeywordType.kwdDest),
			new KeywordItem(IPROP.idestFieldResult,			"fldrslt",				KeywordType.kwdDest),
			new KeywordItem(IPROP.None,						@"{",					KeywordType.kwdChar,'{'),
			new KeywordItem(IPROP.None,						@"}",					KeywordType.kwdChar,'}'),	
			new KeywordItem(IPROP.None,						@"\",						KeywordType.kwdChar,'\\'),	
			new KeywordItem(IPROP.iGlobalRTFVersion,			"rtf",					KeywordType.kwdGlobal),	
			new KeywordItem(IPROP.iGlobalCharset0,			"ansi",					KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalCharset1,			"mac",					KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalCharset2,			"pc",					KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalCharset3,			"pca",					KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalUnicodeCP,			"ansicpg",				KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalDefaultFont,		"deff",					KeywordType.kwdGlobal),
			new KeywordItem(IPROP.iGlobalDefaultLang,		"deflang",				KeywordType.kwdGlobal),
			new KeywordItem(IPROP.ipropLang,					"lang",					KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropLangfe,				"langfe",				KeywordType.kwdProp),
			new KeywordItem(IPROP.iGlobalDefaultTabWidth,	"deftab",				KeywordType.kwdGlobal),
			new KeywordItem(IPROP.ipropTab,					"tx",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropBarTab,				"tb",						KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropTabKind,				"tqr",					KeywordType.kwdProp,2),
			new KeywordItem(IPROP.ipropTabKind,				"tqc",					KeywordType.kwdProp,1),
			new KeywordItem(IPROP.ipropTabKind,				"tqdec",					KeywordType.kwdProp,3),
			new KeywordItem(IPROP.ipropTabLead,				"tldot",					KeywordType.kwdProp,TABLEAD_DOTTED),
			new KeywordItem(IPROP.ipropTabLead,				"tlhyph",				KeywordType.kwdProp,TABLEAD_HYPHEN),
			new KeywordItem(IPROP.ipropTabLead,				"tlul",					KeywordType.kwdProp,TABLEAD_UNDERLINE),
			new KeywordItem(IPROP.ipropTabLead,				"tlth",					KeywordType.kwdProp,TABLEAD_THICKLINE),
			new KeywordItem(IPROP.ipropTabLead,				"tleq",					KeywordType.kwdProp,TABLEAD_EQUALS),
			new KeywordItem(IPROP.ipropDOPKeepTogether,		"widowctrl",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropKeepTogether,			"nowidctlpar",			KeywordType.kwdProp,0),
			new KeywordItem(IPROP.ipropKeepTogether,			"widctlpar",				KeywordType.kwdProp,1),
			new KeywordItem(IPROP.iAutoSpaceAlpha,			"aspalpha",				KeywordType.kwdProp),
			new KeywordItem(IPROP.iAutoSpaceNum,				"aspnum",				KeywordType.kwdProp),
			new KeywordItem(IPROP.ipropParFontAlignment,		"faauto",				KeywordType.kwdProp,0),
			new KeywordItem(IPROP.ipropParFontAlignment,		"fahang",				KeywordType.kwdProp,1),
			new KeywordItem(IPROP.ipropParFontAlignment,		"facenter",				KeywordType.kwdProp,2),
			new KeywordItem(IPROP.ipropParFontAlignment,		"faroman",				KeywordType.kwdProp,3),
			new KeywordItem(IPROP.ipropParFontAlignment,		"favar",					KeywordType.kwdProp,4),
			new KeywordItem(IPROP.ipropParFontAlignment,		"fafixed",				KeywordType.kwdProp,5),
			new KeywordItem(IPROP.ipfnPageBreak,				"page",					KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnBin,					"bin",					KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnSkipDest,				"*",						KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnHex,					"'",						KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnEndOfParagraph,		"par",					KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnEndOfParagraph,		"line",					KeywordType.kwdSpec),
			new KeywordItem(IPROP.ipfnEndOfParagraph,		"\n",					KeywordType.kwdSpec),	// our own 'lineend' char
			new KeywordItem(IPROP.ipfnEndOfParagraph,		"\r",					KeywordType.kwdSpec),	// our own 'lineend' char
			new KeywordItem(IPROP.None,						"tab",					KeywordType.kwdChar, '\t'),	
			new KeywordItem(IPROP.ipropStyleIndex,			"s",						KeywordType.kwdProp)
		
		};

		/// <summary>
		/// Maps keyword text to a boxed index into keywordTable and stays null until the first
		/// Lookup call builds it. In this class it is read and written only inside the lock on
		/// keywordTable.
		/// </summary>
		private static Hashtable	keywordMap = null;

		/// <summary>
		/// One table row: the IPROP the keyword stands for, its category, and how its numeric value
		/// is treated. Because it is a struct, Lookup hands callers a copy, so changing the
		/// returned item leaves the table unchanged.
		/// </summary>
		internal struct KeywordItem
		{
		    /// <summary>
		    /// Several keywords can share one identifier. For example, par, line, and the newline
		    /// and carriage-return keys all map to ipfnEndOfParagraph, and cb and highlight both
		    /// map to ipropBackColor.
		    /// </summary>
		    public IPROP	m_id;
			/// <summary>
			/// Exact key in keywordMap, compared with ordinal, case-sensitive string equality. Most
			/// keys are bare letters, but the fldinst entry includes an asterisk and a backslash,
			/// and one entry is a single backslash character.
			/// </summary>
			public string	m_keyword;
			/// <summary>
			/// In the table this is one of kwdProp, kwdDest, kwdChar, kwdCharW, kwdGlobal or
			/// kwdSpec, and the caller branches on it.
			/// </summary>
			public KeywordType m_type;

			/// <summary>
			/// True for entries built with an int argument, false for the bool-only and bare
			/// constructors, which leave m_paramValue at 0.
			/// </summary>
			public bool		m_bIsConst;
			/// <summary>
			/// Set only where a constructor received true: for entries such as b, i, paperw and sl.
			/// The int-only and bare constructors clear it.
			/// </summary>
			public bool		m_bParseParam;
			
			/// <summary>
			/// When both flags are set, this holds the default, for example 1800 for margl. For
			/// kwdChar and kwdCharW entries it holds the character code.
			/// </summary>
			public int		m_paramValue; //if is const that value must be used

			/// <summary>
			/// Stores defaultValue, marks the entry const and passes bParseParam through, so an
			/// entry can carry a value and still be flagged as taking a parameter.
			/// </summary>
			public KeywordItem(IPROP id,string keyword,KeywordType type,
							   int defaultValue,bool bParseParam)
			{
				m_id = id;
				m_keyword = keyword;
				m_type = type;

				// Marked const even when a parameter may follow, so both flags can be true
				// together, as for b, which stores 1.
				m_bIsConst = true;
				m_bParseParam = bParseParam;

				m_paramValue = defaultValue;
			}
			
			/// <summary>
			/// Parameter-only constructor, used by pgnx, pgny, sb, sa, sl and slmult: the entry is
			/// not const and its value is zero-filled.
			/// </summary>
			public KeywordItem(IPROP id,string keyword,KeywordType type,
								bool bParseParam)
			{
				m_id = id;
				m_keyword = keyword;
				m_type = type;

				m_bIsConst = false;
				m_bParseParam = bParseParam;

				m_paramValue = 0;
			}
			
			/// <summary>
			/// Fixed-value constructor. Character arguments such as '\t' for tab also arrive here
			/// through the implicit char-to-int conversion, storing 9.
			/// </summary>
			public KeywordItem(IPROP id,string keyword,KeywordType type,
								int constValue)
			{
				m_id = id;
				m_keyword = keyword;
				m_type = type;

				m_bIsConst = true;
				m_paramValue = constValue;
				// With no parameter flag, the stored value alone separates entries that share an
				// IPROP, such as qc (1) and ql (0) under ipropJust.
				m_bParseParam = false;
			}
			/// <summary>
			/// Bare constructor for keywords with no fixed value and no parameter flag, such as li,
			/// fs or the idestSkip destinations.
			/// </summary>
			public KeywordItem(IPROP id,string keyword,KeywordType type)
			{
				m_id = id;
				m_keyword = keyword;
				m_type = type;

				m_bIsConst = false;
				m_paramValue = 0;
				m_bParseParam = false;
			}

		}

		/// <summary>
		/// Finds the entry whose text equals keyword exactly, copies it into item and returns true.
		/// On a miss it returns false and leaves item as the caller passed it. For example, "qr"
		/// yields ipropJust with fixed value 2, while "QR" or "qrx" return false.
		/// </summary>
		internal static bool Lookup(string keyword,ref KeywordItem item)
		{
			// Locking the static array makes the lazy build and every read run one at a time, so
			// two first callers cannot both fill the map or read a half-built one.
			lock (keywordTable)
			{
				// Built on the first call only; later calls go straight to the hash read.
				if (keywordMap == null)
				{
					// A Hashtable with string keys and the default comparer uses ordinal,
					// case-sensitive equality.
					keywordMap = new System.Collections.Hashtable();
					// Each keyword maps to its array position. Hashtable.Add throws
					// ArgumentException on a repeated key, so every m_keyword in the table must be
					// distinct.
					for (int i = 0; i < keywordTable.Length; ++i)
						keywordMap.Add(keywordTable[i].m_keyword, i);
				}

				// Hashtable's indexer returns null for an absent key instead of throwing, and that
				// null signals an unknown keyword. A null keyword, by contrast, makes Hashtable
				// throw ArgumentNullException.
				object index = keywordMap[keyword];
				if(index == null)
					return false;

				// Unboxes the stored position and copies the struct out of the table into the
				// caller's variable.
				item  = keywordTable [(int)index];

			}

			// Reached only after a hit, since the miss path returned from inside the lock.
			return true;
		}
	}
}
