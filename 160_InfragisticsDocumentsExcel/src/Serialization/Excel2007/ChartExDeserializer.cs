/*
 * Registers a Load handler of the partial ChartExDeserializer on an ObjectModelChartExPartManager
 * for each chart-part element it can handle. Each element is named by its namespace URI plus local
 * name. RegisterElementCallbacks keeps no state of its own; everything it sets up is stored on the
 * part manager passed in. Two vocabularies are wired here. The 2014 chartex namespace covers chart
 * structure, cached data, print settings and geography, and the purl.oclc.org DrawingML main
 * namespace covers shapes, fills, colors, effects and text. Only chartSpace also gets a
 * children-loaded callback, so the root is seen both when it is met and after its whole subtree
 * has been read.
 */
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
    internal partial class ChartExDeserializer
    {
        #region RegisterElementCallbacks
/// <summary>
/// Registration has to happen before the part manager reads a chart part, since a callback added
/// later cannot be called for elements already read. Every call passes the same true flag. Keys are
/// full element names without any parent, so one handler runs wherever that element occurs in the
/// tree.
/// </summary>
public static void RegisterElementCallbacks(ObjectModelChartExPartManager pm)
{
// Each key is a namespace URI and a local name joined by a slash. Here the namespace is the
// chartex one and the local name is chartSpace, the root element of the part. LoadChartSpace is
// tied to the element itself.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/chartSpace", LoadChartSpace, true);
// LoadChartSpace_End is the only children-loaded callback in this method. It is therefore the one
// hook that fires after chartData, chart, fmtOvrs and the rest of the root have all been read.
// Removing it leaves nothing that runs at the end of the root.
pm.RegisterOnChildrenLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/chartSpace", LoadChartSpace_End, true);

// Under the chartex schema, chartData holds the cached data: an optional externalData link and one
// or more data blocks. Those blocks are handled by the data, numDim, strDim, f, lvl and pt keys.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/chartData", LoadChartData, true);
// chart is the visual side. It holds an optional title, one plotArea and an optional legend, each
// with its own key further down.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/chart", LoadChart, true);
// The key carries no parent, so this chartex spPr handler is reached under chartSpace, title,
// plotArea, axis, series, dataPt, dataLabels and fmtOvr alike. Its children (fills, ln, effects,
// xfrm and geometry) are keyed in the DrawingML namespace.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/spPr", LoadSpPr, true);
// txPr is a text body in the chartex namespace. Its bodyPr, lstStyle and p children are DrawingML
// keys, shared with rich.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/txPr", LoadTxPr, true);
// clrMapOvr overrides the theme color mapping, which it carries in attributes.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/clrMapOvr", LoadClrMapOvr, true);
// fmtOvrs lists fmtOvr entries, each picked by an idx attribute and carrying its own spPr and
// txPr. The shared spPr and txPr handlers therefore also run inside them.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/fmtOvrs", LoadFmtOvrs, true);
// printSettings is the parent of headerFooter, pageMargins and pageSetup, which are keyed at the
// end of the method.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/printSettings", LoadPrintSettings, true);
// There are two extLst keys, one per namespace, and they go to different handlers. An extLst under
// a DrawingML parent such as bodyPr reaches LoadExtLst_DML, while one under a chartex parent such
// as series reaches LoadExtLst.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/extLst", LoadExtLst_DML, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/extLst", LoadExtLst, true);
// externalData sits only under chartData and points at a workbook through a relationship id
// attribute.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/externalData", LoadExternalData, true);
// Each data block carries an id, and a series names that id in its dataId child, so data and
// series are linked by number rather than by nesting. Example: a data block with id 0 holding a
// strDim of type cat and a numDim of type val feeds any series whose dataId is 0.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/data", LoadData, true);
// numDim and strDim are the two dimension kinds, and their type attribute gives the role, such as
// val or size for numbers and cat for strings. Both contain f and lvl, so those child keys serve
// both.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/numDim", LoadNumDim, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/strDim", LoadStrDim, true);
// f holds formula text. The same key covers f under numDim or strDim and f under txData, so LoadF
// is reached from both places.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/f", LoadF, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/nf", LoadNf, true);
// lvl is one cached level with a ptCount attribute. A hierarchical category strDim can hold
// several lvl elements, one per level, each with its own pt list.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/lvl", LoadLvl, true);
// pt is a cached point whose idx attribute gives its position. A level with ptCount 5 may list
// only idx 0, 1 and 4, which leaves positions 2 and 3 without a value. The same handler is
// registered again for the DrawingML pt key used by path commands.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/pt", LoadPt, true);
// title occurs under chart and under axis, and both reach this one handler. Its text comes through
// tx, and its look through the shared spPr and txPr keys.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/title", LoadTitle, true);
// plotArea holds one plotAreaRegion plus any number of axis elements. Series sit inside
// plotAreaRegion, not directly here.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/plotArea", LoadPlotArea, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/legend", LoadLegend, true);
// tx is a choice between txData, which is a formula with cached text, and rich, which is formatted
// text. title and series both use it, so those branches meet at LoadTx.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/tx", LoadTx, true);
// txData pairs an f formula with v, the cached text of that formula.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/txData", LoadTxData, true);
// rich is a DrawingML text body placed inside chartex. It is built like txPr from bodyPr, lstStyle
// and p.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/rich", LoadRich, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/v", LoadV, true);
// bodyPr holds text-box settings. Its children are prstTxWarp, at most one of the three autofit
// keys, scene3d, sp3d and flatTx.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bodyPr", LoadBodyPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lstStyle", LoadLstStyle, true);
// p is one paragraph, and a text body can hold several in order. Its children pPr, r, br, fld and
// endParaRPr are keyed further down.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/p", LoadP, true);
// prstTxWarp may carry an avLst of gd adjustment guides. avLst and gd are shared with prstGeom and
// custGeom.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstTxWarp", LoadPrstTxWarp, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/noAutofit", LoadNoAutofit, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/normAutofit", LoadNormAutofit, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/spAutoFit", LoadSpAutoFit, true);
// scene3d needs a camera and a lightRig and may add a backdrop. Both camera and lightRig can hold
// a rot, so LoadRot is reached from two parents.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/scene3d", LoadScene3d, true);
// sp3d may hold bevelT, bevelB, extrusionClr and contourClr. The two color children each wrap one
// of the six color elements below.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sp3d", LoadSp3d, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/flatTx", LoadFlatTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/avLst", LoadAvLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gd", LoadGd, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/camera", LoadCamera, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lightRig", LoadLightRig, true);
// backdrop holds anchor, norm and up, a point and two vectors whose values sit in attributes.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/backdrop", LoadBackdrop, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/rot", LoadRot, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/anchor", LoadAnchor, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/norm", LoadNorm, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/up", LoadUp, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevelT", LoadBevelT, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevelB", LoadBevelB, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/extrusionClr", LoadExtrusionClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/contourClr", LoadContourClr, true);
// These six keys are the DrawingML color choices. Each may be followed by transform children such
// as tint, lumMod or alpha, whose val attributes adjust the base color in document order.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/scrgbClr", LoadScrgbClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/srgbClr", LoadSrgbClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hslClr", LoadHslClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sysClr", LoadSysClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/schemeClr", LoadSchemeClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstClr", LoadPrstClr, true);
// Example chain: schemeClr accent1 with lumMod 75000 and lumOff 25000. Values are in thousandths
// of a percent, so luminance is scaled to 75% and then raised by 25 points. tint, alphaMod and lum
// are also picture-effect names inside blip, so these keys are reached from blip too.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tint", LoadTint, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/shade", LoadShade, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/comp", LoadComp, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/inv", LoadInv, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gray", LoadGray, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alpha", LoadAlpha, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaOff", LoadAlphaOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaMod", LoadAlphaMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hue", LoadHue, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hueOff", LoadHueOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hueMod", LoadHueMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sat", LoadSat, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/satOff", LoadSatOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/satMod", LoadSatMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lum", LoadLum, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lumOff", LoadLumOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lumMod", LoadLumMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/red", LoadRed, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/redOff", LoadRedOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/redMod", LoadRedMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/green", LoadGreen, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/greenOff", LoadGreenOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/greenMod", LoadGreenMod, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blue", LoadBlue, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blueOff", LoadBlueOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blueMod", LoadBlueMod, true);
// gamma and invGamma carry no val attribute; their presence alone is the setting.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gamma", LoadGamma, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/invGamma", LoadInvGamma, true);
// The DrawingML ext key names two unrelated elements: an extension entry inside a DrawingML
// extLst, and the size element of xfrm next to off. LoadExt_DML is reached for both, and only the
// parent tells them apart.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ext", LoadExt_DML, true);
// lstStyle gives defPPr plus one set per outline level, lvl1pPr to lvl9pPr. All of these share the
// content of pPr, so the spacing, bullet, tab and defRPr keys serve eleven parents.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/defPPr", LoadDefPPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl1pPr", LoadLvl1pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl2pPr", LoadLvl2pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl3pPr", LoadLvl3pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl4pPr", LoadLvl4pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl5pPr", LoadLvl5pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl6pPr", LoadLvl6pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl7pPr", LoadLvl7pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl8pPr", LoadLvl8pPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lvl9pPr", LoadLvl9pPr, true);
// lnSpc, spcBef and spcAft each hold one of spcPct or spcPts. For example, spcPct val 150000 means
// 150%, and spcPts val 600 means 6 points, since points are in hundredths.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lnSpc", LoadLnSpc, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/spcBef", LoadSpcBef, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/spcAft", LoadSpcAft, true);
// Bullet keys come in alternatives: buClrTx or buClr for color; buSzTx, buSzPct or buSzPts for
// size; buFontTx or buFont for font; and buNone, buAutoNum, buChar or buBlip for the bullet
// itself.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buClrTx", LoadBuClrTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buClr", LoadBuClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buSzTx", LoadBuSzTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buSzPct", LoadBuSzPct, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buSzPts", LoadBuSzPts, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buFontTx", LoadBuFontTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buFont", LoadBuFont, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buNone", LoadBuNone, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buAutoNum", LoadBuAutoNum, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buChar", LoadBuChar, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/buBlip", LoadBuBlip, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tabLst", LoadTabLst, true);
// defRPr, rPr and endParaRPr share one content model. It includes ln, a fill, effects, highlight,
// underline settings, the latin, ea, cs and sym fonts, and the two hyperlink keys.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/defRPr", LoadDefRPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/spcPct", LoadSpcPct, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/spcPts", LoadSpcPts, true);
// blip links an image by relationship id and holds the picture effects keyed next. The same key is
// reached under blipFill and under buBlip.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blip", LoadBlip, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaBiLevel", LoadAlphaBiLevel, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaCeiling", LoadAlphaCeiling, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaFloor", LoadAlphaFloor, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaInv", LoadAlphaInv, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaModFix", LoadAlphaModFix, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaRepl", LoadAlphaRepl, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/biLevel", LoadBiLevel, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blur", LoadBlur, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrChange", LoadClrChange, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrRepl", LoadClrRepl, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/duotone", LoadDuotone, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillOverlay", LoadFillOverlay, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/grayscl", LoadGrayscl, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hsl", LoadHsl, true);
// cont and the keys from here to xfrm form the effect vocabulary of effectDag. cont can nest
// further effects, so these handlers can be reached at several depths.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cont", LoadCont, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effect", LoadEffect, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/alphaOutset", LoadAlphaOutset, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blend", LoadBlend, true);
// This fill is the effect element that wraps a fill choice. It is distinct from the six fill keys
// below, which are the choices themselves.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fill", LoadFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/glow", LoadGlow, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/innerShdw", LoadInnerShdw, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/outerShdw", LoadOuterShdw, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstShdw", LoadPrstShdw, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/reflection", LoadReflection, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/relOff", LoadRelOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/softEdge", LoadSoftEdge, true);
// The xfrm key covers both the transform effect and the 2-D transform of spPr, whose off and ext
// children are keyed separately. LoadXfrm receives both.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/xfrm", LoadXfrm, true);
// Six fill alternatives follow, and a single owner such as spPr or ln expects one of them.
// gradFill uses gsLst, lin or path, and tileRect; blipFill uses blip, srcRect, and tile or
// stretch; pattFill uses fgClr and bgClr.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/noFill", LoadNoFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/solidFill", LoadSolidFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gradFill", LoadGradFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/blipFill", LoadBlipFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pattFill", LoadPattFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/grpFill", LoadGrpFill, true);
// gsLst holds gs stops, each with a pos in thousandths of a percent and one color child. For
// example, pos 0 and pos 100000 mark the two ends of the gradient.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gsLst", LoadGsLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lin", LoadLin, true);
// The path key serves two unrelated elements. One is the gradient path under gradFill, which holds
// fillToRect; the other is a drawing path in custGeom's pathLst, which holds moveTo and the other
// commands.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/path", LoadPath, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tileRect", LoadTileRect, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gs", LoadGs, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillToRect", LoadFillToRect, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/srcRect", LoadSrcRect, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tile", LoadTile, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/stretch", LoadStretch, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fillRect", LoadFillRect, true);
// fgClr and bgClr are the two colors of a pattern, and clrFrom and clrTo are the source and target
// of clrChange. All four wrap one color element.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fgClr", LoadFgClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bgClr", LoadBgClr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrFrom", LoadClrFrom, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrTo", LoadClrTo, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tab", LoadTab, true);
// ln is an outline with a fill choice, prstDash or custDash (whose ds entries give dash and space
// lengths), one join among round, bevel and miter, and optional headEnd and tailEnd.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ln", LoadLn, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectLst", LoadEffectLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/effectDag", LoadEffectDag, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/highlight", LoadHighlight, true);
// uLnTx or uLn and uFillTx or uFill are alternatives: the Tx form makes the underline follow the
// text, and the other gives its own line or fill.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/uLnTx", LoadULnTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/uLn", LoadULn, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/uFillTx", LoadUFillTx, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/uFill", LoadUFill, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/latin", LoadLatin, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ea", LoadEa, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cs", LoadCs, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sym", LoadSym, true);
// hlinkClick and hlinkMouseOver may each hold a snd child, keyed below.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hlinkClick", LoadHlinkClick, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hlinkMouseOver", LoadHlinkMouseOver, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstDash", LoadPrstDash, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/custDash", LoadCustDash, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/round", LoadRound, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/bevel", LoadBevel, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/miter", LoadMiter, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/headEnd", LoadHeadEnd, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/tailEnd", LoadTailEnd, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ds", LoadDs, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/snd", LoadSnd, true);
// r and fld both hold rPr and t, so those handlers are reached from runs and fields alike.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pPr", LoadPPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/r", LoadR, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/br", LoadBr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fld", LoadFld, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/endParaRPr", LoadEndParaRPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/rPr", LoadRPr, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/t", LoadT, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/plotAreaRegion", LoadPlotAreaRegion, true);
// axis carries an id attribute that series name through axisId. It holds one of catScaling or
// valScaling, plus title, units, gridlines, tick marks and tickLabels.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/axis", LoadAxis, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/plotSurface", LoadPlotSurface, true);
// series joins data and looks: layoutId picks the chart kind, dataId names a data block by id, and
// axisId entries name axes by id. Example: dataId 0 with axisId 0 and 1 draws data block 0 against
// axes 0 and 1.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/series", LoadSeries, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/valueColors", LoadValueColors, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/valueColorPositions", LoadValueColorPositions, true);
// dataPt restyles one point chosen by its idx attribute, so a series can list several, each with
// its own spPr.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/dataPt", LoadDataPt, true);
// dataLabels sets label defaults through numFmt, spPr, txPr, visibility and separator. dataLabel
// and dataLabelHidden then override or hide single labels by idx.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/dataLabels", LoadDataLabels, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/dataId", LoadDataId, true);
// layoutPr holds chart-kind options such as parentLabelLayout, regionLabelLayout, aggregation,
// binning, geography, statistics and subtotals.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/layoutPr", LoadLayoutPr, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/axisId", LoadAxisId, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/minColor", LoadMinColor, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/midColor", LoadMidColor, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/maxColor", LoadMaxColor, true);
// These chartex min, mid and max keys are the stops of valueColorPositions. Each holds one of
// number or percent, with extremeValue as a further option for min and max.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/min", LoadMin, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/mid", LoadMid, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/max", LoadMax, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/extremeValue", LoadExtremeValue, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/number", LoadNumber, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/percent", LoadPercent, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/numFmt", LoadNumFmt, true);
// visibility occurs under both dataLabels and layoutPr, so LoadVisibility is reached from both.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/visibility", LoadVisibility, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/separator", LoadSeparator, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/dataLabel", LoadDataLabel, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/dataLabelHidden", LoadDataLabelHidden, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/parentLabelLayout", LoadParentLabelLayout, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/regionLabelLayout", LoadRegionLabelLayout, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/aggregation", LoadAggregation, true);
// binning chooses either binSize or binCount. For example, values from 0 to 100 with binCount 4
// give bins 25 wide.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/binning", LoadBinning, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geography", LoadGeography, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/statistics", LoadStatistics, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/subtotals", LoadSubtotals, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/binSize", LoadBinSize, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/binCount", LoadBinCount, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoCache", LoadGeoCache, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/clear", LoadClear, true);
// Each query-result collection holds result entries, and each entry pairs a query with its
// answers. The plural and singular keys down to geoHierarchyEntity follow that nesting.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoLocationQueryResults", LoadGeoLocationQueryResults, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataEntityQueryResults", LoadGeoDataEntityQueryResults, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataPointToEntityQueryResults", LoadGeoDataPointToEntityQueryResults, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoChildEntitiesQueryResults", LoadGeoChildEntitiesQueryResults, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoLocationQueryResult", LoadGeoLocationQueryResult, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoLocationQuery", LoadGeoLocationQuery, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoLocations", LoadGeoLocations, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoLocation", LoadGeoLocation, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/address", LoadAddress, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataEntityQueryResult", LoadGeoDataEntityQueryResult, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataEntityQuery", LoadGeoDataEntityQuery, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoData", LoadGeoData, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoPolygons", LoadGeoPolygons, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/copyrights", LoadCopyrights, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoPolygon", LoadGeoPolygon, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/copyright", LoadCopyright, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataPointToEntityQueryResult", LoadGeoDataPointToEntityQueryResult, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataPointQuery", LoadGeoDataPointQuery, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoDataPointToEntityQuery", LoadGeoDataPointToEntityQuery, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoChildEntitiesQueryResult", LoadGeoChildEntitiesQueryResult, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoChildEntitiesQuery", LoadGeoChildEntitiesQuery, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoChildEntities", LoadGeoChildEntities, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoChildTypes", LoadGeoChildTypes, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/entityType", LoadEntityType, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/geoHierarchyEntity", LoadGeoHierarchyEntity, true);
// idx entries sit in subtotals; idx 0 and idx 5 mark points 0 and 5.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/idx", LoadIdx, true);
// valScaling keeps its min and max as attributes, so the chartex min and max keys above never come
// from scaling.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/catScaling", LoadCatScaling, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/valScaling", LoadValScaling, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/units", LoadUnits, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/majorGridlines", LoadMajorGridlines, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/minorGridlines", LoadMinorGridlines, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/majorTickMarks", LoadMajorTickMarks, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/minorTickMarks", LoadMinorTickMarks, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/tickLabels", LoadTickLabels, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/unitsLabel", LoadUnitsLabel, true);
// custGeom and prstGeom are the geometry alternatives of spPr. custGeom holds avLst, gdLst, ahLst,
// cxnLst, rect and pathLst, while prstGeom names a preset and may hold an avLst.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/custGeom", LoadCustGeom, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/prstGeom", LoadPrstGeom, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/off", LoadOff, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/gdLst", LoadGdLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ahLst", LoadAhLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cxnLst", LoadCxnLst, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/rect", LoadRect, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pathLst", LoadPathLst, true);
// ahXY, ahPolar and cxn each hold a pos, so LoadPos serves all three.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ahXY", LoadAhXY, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/ahPolar", LoadAhPolar, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pos", LoadPos, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cxn", LoadCxn, true);
// These are the path commands of custGeom. moveTo and lnTo hold one pt, quadBezTo two and
// cubicBezTo three, while close and arcTo hold none.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/close", LoadClose, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/moveTo", LoadMoveTo, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lnTo", LoadLnTo, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/arcTo", LoadArcTo, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/quadBezTo", LoadQuadBezTo, true);
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/cubicBezTo", LoadCubicBezTo, true);
// The DrawingML pt shares only its local name with the chartex pt. LoadPt is therefore reached for
// both a cached data value and a path coordinate.
pm.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/pt", LoadPt, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/fmtOvr", LoadFmtOvr, true);
// headerFooter holds up to six strings for odd, even and first pages; even and first apply only
// when attributes on headerFooter turn them on.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/headerFooter", LoadHeaderFooter, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/pageMargins", LoadPageMargins, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/pageSetup", LoadPageSetup, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/oddHeader", LoadOddHeader, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/oddFooter", LoadOddFooter, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/evenHeader", LoadEvenHeader, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/evenFooter", LoadEvenFooter, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/firstHeader", LoadFirstHeader, true);
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/firstFooter", LoadFirstFooter, true);
// The chartex ext entry of a chartex extLst goes to LoadExt, apart from the DrawingML ext key that
// LoadExt_DML receives.
pm.RegisterOnElementLoadedCallback("http://schemas.microsoft.com/office/drawing/2014/chartex/ext", LoadExt, true);
}
#endregion //RegisterElementCallbacks
    }
}
