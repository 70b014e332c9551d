/*
 * Declares the identifiers a rich-text reader works with. IPROP names what a control word sets or
 * opens, and IPROPDEST names the color, font, picture and list properties. KeywordType says how a
 * word is handled and PROPTYPE which property group it changes. RDS and RIS give the destination
 * and input states, and PGN and SBK the page-number and section-break kinds. All but Superscript
 * and WPParaAlign number their members implicitly from 0, so reordering members changes their
 * stored values.
 */
namespace DataDynamics.EvviRio.Decoder
{
    internal enum IPROP
    {
        /// <summary>
        /// Members run from None (0) through property, destination, global and special members in
        /// one sequence, so each has a distinct value; for example, ipropMax is 119.
        /// </summary>
        None,
        ipropBold,
        ipropItalic,
        ipropUnderline,
        ipropLeftInd,
        ipropRightInd,
        ipropFirstInd,
        ipropCols,
        ipropPgnX,
        ipropPgnY,
        ipropXaPage,
        ipropYaPage,
        ipropXaLeft,
        ipropXaRight,
        ipropYaTop,
        ipropYaBottom,
        ipropPgnStart,
        ipropSbk,
        ipropPgnFormat,
        ipropFacingp,
        ipropLandscape,
        ipropJust,
        ipropPard,
        ipropPlain,
        ipropSectd,
        ipropFontSelect,
        ipropFontSize,
        ipropTab,
        ipropTabKind,
        ipropTabLead,
        ipropBarTab,
        ipropSpaceBefore,
        ipropSpaceAfter,
        ipropLineSpacing,
        ipropLineSpacingMult,
        ipropTextColor,
        ipropBackColor,
        ipropStrike,
        ipropSubscript,
        ipropSuperscript,
        ipropNosubsuper,
        ipropHidden,
        ipropRevDeleted,
        ipropProtect,
        /// <summary>
        /// iactionPageBreak sits among the property members at 44 although its prefix differs.
        /// </summary>
        iactionPageBreak,
        ipropCaps,
        ipropRightToLeft,
        ipropNoWWrap,
        ipropNoCWrap,
        ipropOverflowPunc,
        ipropLang,
        ipropLangfe,
        ipropKeepTogether,
        ipropParFontAlignment,
        iAutoSpaceAlpha,
        iAutoSpaceNum,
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
        /// ipropMax sits between the property members above and the idest, iGlobal and ipfn members
        /// below; picture and list-number members follow after those.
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
        iGlobalCharset0,
        iGlobalCharset1,
        iGlobalCharset2,
        iGlobalCharset3,
        iGlobalUnicodeCP,
        iGlobalDefaultFont,
        iGlobalDefaultLang,
        /// <summary>
        /// The ipfn members take 140 to 144, right after the iGlobal group.
        /// </summary>
        ipfnBin,
        ipfnHex,
        ipfnSkipDest,
        ipfnPageBreak,
        ipfnEndOfParagraph,
        /// <summary>
        /// These picture members share names with IPROPDEST's but not values: here ipropP_emf is
        /// 145, while in IPROPDEST it is 14, so a cast between the two enums selects a different
        /// member.
        /// </summary>
        ipropP_emf,
        ipropP_png,
        ipropP_jpeg,
        ipropP_macpict,
        ipropP_pmmetafile,
        ipropP_wmetafile,
        ipropP_dibitmap,
        ipropP_wbitmap,
        ipropP_bitspixel,
        ipropP_planes,
        ipropP_widthbytes,
        ipropP_picw,
        ipropP_pich,
        ipropP_picwgoal,
        ipropP_pichgoal,
        ipropP_picscalex,
        ipropP_picscaley,
        ipropP_picscaled,
        ipropP_piccropt,
        ipropP_piccropb,
        ipropP_piccropr,
        ipropP_piccropl,
        ipropP_picbmp,
        ipropP_picbpp,
        ipropP_bin,
        /// <summary>
        /// Paragraph-number members start at idestPn, 170, and run to ipropPnZodiacl, 204, the last
        /// IPROP member.
        /// </summary>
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
        ipropPnZodiacl
    }

    internal enum IPROPDEST
    {
        /// <summary>
        /// ipropC_Red is 0 and each later member adds one, so ipropF_Select is 3 and
        /// ipropL_levelnorestart, the last, is 57.
        /// </summary>
        ipropC_Red,
        ipropC_Green,
        ipropC_Blue,
        ipropF_Select,
        ipropF_Nil,
        ipropF_Roman,
        ipropF_Swiss,
        ipropF_Modern,
        ipropF_Script,
        ipropF_Decor,
        ipropF_Tech,
        ipropF_Bidi,
        ipropF_Charset,
        ipropF_Pitch,
        ipropP_emf,
        ipropP_png,
        ipropP_jpeg,
        ipropP_macpict,
        ipropP_pmmetafile,
        ipropP_wmetafile,
        ipropP_dibitmap,
        ipropP_wbitmap,
        ipropP_bitspixel,
        ipropP_planes,
        ipropP_widthbytes,
        ipropP_picw,
        ipropP_pich,
        ipropP_picwgoal,
        ipropP_pichgoal,
        ipropP_picscalex,
        ipropP_picscaley,
        ipropP_picscaled,
        ipropP_piccropt,
        ipropP_piccropb,
        ipropP_piccropr,
        ipropP_piccropl,
        ipropP_picbmp,
        ipropP_picbpp,
        ipropP_bin,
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

    internal enum KeywordType
    {
        /// <summary>
        /// kwdChar is 0, so a default KeywordType value is kwdChar.
        /// </summary>
        kwdChar,
        kwdCharW,
        kwdDest,
        kwdProp,
        kwdSpec,
        kwdGlobal
    }

    internal enum PGN
    {
        /// <summary>
        /// pgDec is 0 and so is the default page-number kind.
        /// </summary>
        pgDec,
        pgURom,
        pgLRom,
        pgULtr,
        pgLLtr
    }

    internal enum PROPTYPE
    {
        /// <summary>
        /// propChp is 0 and the default; the four groups take 0 to 3.
        /// </summary>
        propChp,
        propPap,
        propSep,
        propDop
    }

    internal enum RDS
    {
        /// <summary>
        /// The destination order here differs from IPROP's idest order. rdsPicture comes after
        /// rdsColorTable, but idestPict precedes idestFontTable, and rdsPnTxtb precedes rdsPnTxta
        /// while IPROP lists Txta first. No fixed offset maps one onto the other.
        /// </summary>
        rdsNorm,
        rdsStyleSheet,
        rdsFontTable,
        rdsColorTable,
        rdsPicture,
        rdsListTable,
        rdsListTableList,
        rdsListTableLevel,
        rdsSkip,
        rdsPn,
        rdsPnText,
        rdsPnTxtb,
        rdsPnTxta,
        rdsField,
        rdsFieldIntruction,
        rdsFieldResult
    }

    internal enum RIS
    {
        /// <summary>
        /// risNorm is 0, the default of a fresh value.
        /// </summary>
        risNorm,
        risBin,
        risHex
    }

    internal enum SBK
    {
        /// <summary>
        /// sbkNon is 0 and so is the default section-break kind.
        /// </summary>
        sbkNon,
        sbkCol,
        sbkEvn,
        sbkOdd,
        sbkPg
    }

    /// <summary>
    /// Character position values of the HTML decoder, as the RTF decoder and encoder store them in
    /// CharFormat.supersubscript.
    /// </summary>
    internal enum Superscript
    {
        None = 0,
        Super = 1,
        Sub = 2
    }

    /// <summary>
    /// Paragraph alignment values of the HTML decoder, as the RTF decoder stores them in
    /// ParaFormat.jc (\ql, \qc, \qr, \qj).
    /// </summary>
    internal enum WPParaAlign
    {
        /// <summary>
        /// paLeft is 0, so default(WPParaAlign) is left alignment.
        /// </summary>
        paLeft = 0,
        paCenter = 1,
        paRight = 2,
        paJustify = 3
    }
}
