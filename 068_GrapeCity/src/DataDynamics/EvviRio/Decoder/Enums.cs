/*
 * Enumerations for an RTF-style decoder: recognised control-word actions and properties, keyword
 * kinds, destination and byte-reading states, section-break and page-number formats, and property
 * categories. Each member's value is implicit and counts up from 0 in declaration order. Adding,
 * removing or reordering a member therefore renumbers every later one, which matters wherever
 * these numbers are stored, compared or mapped between enums.
 */
namespace DataDynamics.EvviRio.Decoder 
{
	/// <summary>
	/// Several prefixes share one numbering here: iprop, iaction, idest, iGlobal and ipfn members
	/// are interleaved, so a member's prefix, not its position, tells its family.
	/// </summary>
	internal enum IPROP
	{
		/// <summary>
		/// None is 0, so a default(IPROP) or an unset field reads as None rather than as a real
		/// property.
		/// </summary>
		None,
		ipropBold, ipropItalic, ipropUnderline, 
		ipropLeftInd, ipropRightInd, ipropFirstInd, 
		ipropCols, ipropPgnX, ipropPgnY, 
		ipropXaPage, ipropYaPage, ipropXaLeft, 
		ipropXaRight, ipropYaTop, ipropYaBottom, 
		ipropPgnStart, ipropSbk, ipropPgnFormat, 
		ipropFacingp, ipropLandscape, 
		ipropJust, ipropPard, ipropPlain, ipropSectd, 
		ipropFontSelect, ipropFontSize, 
		ipropTab, ipropTabKind, ipropTabLead, ipropBarTab, 
		ipropSpaceBefore, ipropSpaceAfter, ipropLineSpacing, ipropLineSpacingMult, 
		ipropTextColor, ipropBackColor, 
		ipropStrike, ipropSubscript, ipropSuperscript, ipropNosubsuper, 
		ipropHidden, ipropRevDeleted, ipropProtect, 
		iactionPageBreak, 
		ipropCaps, 
		ipropRightToLeft, ipropNoWWrap, ipropNoCWrap, 
		ipropOverflowPunc, ipropLang, 
		ipropLangfe, 
		ipropKeepTogether, 
		ipropParFontAlignment,iAutoSpaceAlpha,iAutoSpaceNum,
		ipropDOPKeepTogether,
		ipropTableRowAutoFit,
		ipropTRowStart,
		ipropTRowEnd,
		ipropCell,
		ipropCellX,
		ipropTableRowLeftOffset,
		ipropTableRowGap,
		ipropInTable,
		ipropTableRowHeight,
		ipropTRowSpacingUnit,
		ipropTRowSpacing,
		ipropTableRowKeepTogether,
		ipropTablePosY,
		ipropTablePosX,
		ipropTableTextLeft,
		ipropTableTextRight,
		ipropTableTextTop,
		ipropTableTextBottom,
		ipropTableRowWidth,
		ipropTableRowWidthUnit,
		ipropTableRowWidthB,
		ipropTableRowWidthBUnit,
		ipropTableRowWidthA,
		ipropTableRowWidthAUnit,
		ipropTableWidthValue,
		ipropTableWidthUnit,
		ipropPrefCellW,
		ipropPrefCellWUnit,
		ipropCellFitText,
		ipropCellNoWrap,
		ipropTCellPadding,
		ipropTCellPaddingUnit,
		ipropTRowPadding, 
		ipropTRowPaddingUnit,
		ipropTableRowJustify,
		ipropTableRowBorderLoc,
		ipropTCellMergeF,
		ipropTCellMergeG,
		ipropTCellBorder,
		ipropCellPattern,
		ipropCellPatternForeColor,
		ipropCellPatternBackColor,
		ipropCellBGColor,
		ipropCellShadeLevel,
		ipropCellVertAlign,
		ipropTCellVMergeF,
		ipropTCellVMergeG,
		ipropBorderStyle,
		ipropBorderWidth,
		ipropBorderForeColor,
		ipropBorderSpace,
		ipropNestCell,
		ipropNestRow,
		ipropItap,
		ipropNestTableProps,
		ipropNoNestTables,
		ipropVPositionUp,
		ipropVPositionDown,
		ipropStyleIndex,
		ipropDefLangFe,
		ipropUnicode,
		ipropSkipAnsi,
		/// <summary>
		/// ipropMax sits in the middle of the list, not at its end: every idest, iGlobal, ipfn and
		/// list-numbering member declared after it has a larger value.
		/// </summary>
		ipropMax,
		idestStyleSheet,
		idestPict,
		idestFontTable,
		idestColorTable,
		idestListTable,
		idestListTableList,
		idestListTableLevel,
		idestSkip,
		idestField,
		idestFieldInstruction,
		idestFieldResult,
		iGlobalDefaultTabWidth, 
		iGlobalRTFVersion, 
		iGlobalCharset0, iGlobalCharset1, iGlobalCharset2, iGlobalCharset3, 
		iGlobalUnicodeCP, 
		iGlobalDefaultFont,
		iGlobalDefaultLang, 
		ipfnBin, 
		ipfnHex, 
		ipfnSkipDest,
		ipfnPageBreak,
		ipfnEndOfParagraph,
		/// <summary>
		/// These picture members share their names with members of IPROPDEST but not their values,
		/// because each enum counts from its own start. Casting a number from one enum to the other
		/// would land on a different member.
		/// </summary>
		ipropP_emf,ipropP_png,ipropP_jpeg,ipropP_macpict,
		ipropP_pmmetafile,ipropP_wmetafile,ipropP_dibitmap,
		ipropP_wbitmap, ipropP_bitspixel, ipropP_planes,
		ipropP_widthbytes,ipropP_picw, ipropP_pich, ipropP_picwgoal,
		ipropP_pichgoal, ipropP_picscalex,ipropP_picscaley,ipropP_picscaled,
		ipropP_piccropt, ipropP_piccropb, ipropP_piccropr, ipropP_piccropl,
		ipropP_picbmp, ipropP_picbpp,ipropP_bin,
		idestPn,
		ipropPnLvl,
		ipropPnLvlblt,
		ipropPnLvlBody,
		ipropPnLvlCont,
		ipropPnF,
		ipropPnFs,
		ipropPnIndent,
		ipropPnStart,
		idestPnText,
		idestPnTxta,
		idestPnTxtb,
		ipropPnCard,
		ipropPnDec,
		ipropPnUcltr,
		ipropPnUcrm,
		ipropPnLcltr,
		ipropPnLcrm,
		ipropPnOrd,
		ipropPnOrdt,
		ipropPnChosung,
		ipropPnDbnum,
		ipropPnDbnumd,
		ipropPnDbnumk,
		ipropPnDbnuml,
		ipropPnDbnumt,
		ipropPnDecd,
		ipropPnGanada,
		ipropPnGbnum,
		ipropPnGbnumd,
		ipropPnGbnumk,
		ipropPnGbnuml,
		ipropPnZodiac,
		ipropPnZodiacd,
		ipropPnZodiacl,
	}

	/// <summary>
	/// Holds properties read inside color, font, picture and list groups. Numbering restarts at 0:
	/// ipropC_Red is 0, and after the three color and eleven font members ipropP_emf is 14.
	/// </summary>
	internal enum IPROPDEST
	{
		ipropC_Red,ipropC_Green,ipropC_Blue,
		ipropF_Select,ipropF_Nil,
		ipropF_Roman,ipropF_Swiss,ipropF_Modern,
		ipropF_Script,ipropF_Decor,ipropF_Tech,ipropF_Bidi,
		ipropF_Charset,ipropF_Pitch,
		ipropP_emf,ipropP_png,ipropP_jpeg,ipropP_macpict,
		ipropP_pmmetafile,ipropP_wmetafile,ipropP_dibitmap,
		ipropP_wbitmap, ipropP_bitspixel, ipropP_planes,
		ipropP_widthbytes,ipropP_picw, ipropP_pich, ipropP_picwgoal,
		ipropP_pichgoal, ipropP_picscalex,ipropP_picscaley,ipropP_picscaled,
		ipropP_piccropt, ipropP_piccropb, ipropP_piccropr, ipropP_piccropl,
		ipropP_picbmp, ipropP_picbpp,ipropP_bin,
		ipropL_templateID,
		ipropL_listSimple,
		ipropL_listHybrid,
		ipropL_listRestartOnSection,
		ipropL_listName,
		ipropL_listID,
		ipropL_levelstartat,
		ipropL_levelnfc,
		ipropL_leveljc,
		ipropL_levelnfcn,
		ipropL_leveljcn,
		ipropL_levelold,
		ipropL_levelprev,
		ipropL_levelprevspace,
		ipropL_levelindent,
		ipropL_levelspace,
		ipropL_levelfollow,
		ipropL_levellegal,
		ipropL_levelnorestart
	}

	//types of input entities (kwd)
	internal enum KeywordType
	{
		kwdChar,              // an 8-bit character value
		kwdCharW,             // 16-bit Unicode character value
		kwdDest,             // for "\fonttbl" "control word" subgroup
		kwdProp,             // for control symbols and their properties
		kwdSpec,             // special character exceptions
		kwdGlobal,           // globally settable, for example, "\deff"
	}
    
	//state of "destination" (rds)
	internal enum RDS
	{
		/// <summary>
		/// rdsNorm is 0, so a fresh or default RDS means ordinary text rather than any special
		/// group.
		/// </summary>
		rdsNorm, // Normal text is needed
		rdsStyleSheet,
		rdsFontTable,
		rdsColorTable,
		rdsPicture,
		rdsListTable,
		rdsListTableList, // "\list"
		rdsListTableLevel, // "\listlevel"
		rdsSkip,
		rdsPn, //Paragraph numbering

		//sub state of Paragraph Number
		rdsPnText, 
		/// <summary>
		/// rdsPnTxtb is declared before rdsPnTxta, the reverse of idestPnTxta and idestPnTxtb in
		/// IPROP, so the two enums cannot be matched by a fixed offset.
		/// </summary>
		rdsPnTxtb,
		rdsPnTxta,

		rdsField, //Field
		rdsFieldIntruction, // Field "instruction"
		rdsFieldResult // Field "result"
	}
	
	//reading state of an entering char (ris)
	internal enum RIS
	{
		/// <summary>
		/// risNorm is 0, the default reading mode.
		/// </summary>
		risNorm, //Normal
		risBin,  //Reading binary data
		risHex   //Reading hex data
	}

	//param types
	internal enum SBK
	{
		/// <summary>
		/// sbkNon is 0, so an unset break kind means no break.
		/// </summary>
		sbkNon, //no break
		sbkCol, //new colomn
		sbkEvn, //even page
		sbkOdd, //odd page
		sbkPg   //new page
	}

	internal enum PGN
	{
		/// <summary>
		/// pgDec is 0, so an unset format gives arabic numerals.
		/// </summary>
		pgDec, //1, 2, 3, ...
		pgURom, //I, II, III, IV, ... 
		pgLRom, //i, ii, iii, iv, ...
		pgULtr, //A, B, C, ...
		pgLLtr //a, b, c, ...
	}

	//types of properties
	internal enum PROPTYPE 
	{
		/// <summary>
		/// propChp is 0, the default category.
		/// </summary>
		propChp,
		propPap,
		propSep,
		propDop
	}
}
