/*
 * Connects the chart part reader to its element handlers. The single static method gives an
 * ObjectModelChartPartManager one callback per XML element name, so each element is routed to the
 * static Load method paired with its name here. A name is the namespace URI followed by the local
 * name. The same local name can therefore appear in the chart, main DrawingML, 2012 chart
 * extension and chartex namespaces and reach a different handler in each. Every registration
 * passes true. The chart space root is the one name that also gets a children-loaded callback; all
 * other names are registered for the element-loaded hook only.
 */
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.Report.Text;
using Infragistics.Documents.Excel;
using Infragistics.Documents;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
    partial class ChartDeserializer
    {
		#region RegisterElementCallbacks
		/// <summary>
		/// Registers callbacks according to the part processed with specified <see cref="ObjectModelChartPartManager"/>.
		/// </summary>
		/// <param name="pm"><see cref="ObjectModelChartPartManager"/> instance.</param>
		public static void RegisterElementCallbacks(ObjectModelChartPartManager pm)
		{
			#region New_2023.1 | ChartEx
			// The chartex chart space root has the same local name as the classic root registered
			// next, but a different namespace, so it reaches LoadChartSpace_ChartEx instead of
			// LoadChartSpace. Unlike the classic root, it gets no children-loaded callback in this
			// method, so it has no end hook through these registrations.
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2014/chartex/chartSpace", LoadChartSpace_ChartEx, true);
			#endregion // New_2023.1 | ChartEx 

			// Root of a classic chart part in the chart namespace. This registration and the one
			// below use the same name string. By the names of the two register methods, one hook
			// is tied to the element being loaded and the other to its children having been
			// loaded.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/chartSpace", LoadChartSpace, true);
			// This is the only children-loaded registration in the method. Work that depends on
			// descendants of chartSpace having already been handled belongs in LoadChartSpace_End,
			// not LoadChartSpace. Giving any other element an end hook takes another
			// RegisterOnChildrenLoadedCallback call with that element's full name.
			pm.RegisterOnChildrenLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/chartSpace", LoadChartSpace_End, true);
			// date1904, lang, roundedCorners and style are direct children of chartSpace. Each is
			// an empty element whose single setting sits in a val attribute, for example a style
			// val from 1 to 48.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/date1904", LoadDate1904, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/lang", LoadLang, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/roundedCorners", LoadRoundedCorners, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/style", LoadStyle, true);
			// clrMapOvr remaps theme color names for this chart. This affects how the schemeClr
			// elements registered further down are meant to resolve.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/clrMapOvr", LoadClrMapOvr, true);
			// pivotSource and protection are grouping elements. Their children (name and fmtId,
			// then the five protection flags) have their own registrations below.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pivotSource", LoadPivotSource, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/protection", LoadProtection, true);
			// chart holds the chart proper: title, 3-D view, walls, plot area and legend, which
			// are registered from LoadTitle onward. The names from spPr to userShapes are the
			// chartSpace-level siblings that follow it.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/chart", LoadChart, true);
			// spPr and txPr occur under many parents: chart space, titles, axes, series, data
			// labels, legend and others. Each has only one name string and so only one handler.
			// Any difference by parent has to be handled inside LoadSpPr or LoadTxPr; it cannot be
			// handled by registering the name again.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/spPr", LoadSpPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/txPr", LoadTxPr, true);
			// externalData points at the embedded workbook that holds the chart data. Its
			// autoUpdate child is registered near the end of the method.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/externalData", LoadExternalData, true);
			// printSettings groups headerFooter, pageMargins, pageSetup and legacyDrawingHF, which
			// are all registered near the end.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/printSettings", LoadPrintSettings, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/userShapes", LoadUserShapes, true);
			// Extension lists exist in both the chart namespace and the main DrawingML namespace.
			// Each namespace has its own key, so a chart extLst reaches LoadExtLst_Chart and a
			// DrawingML extLst reaches LoadExtLst_DML. The suffixes only mark which namespace each
			// handler serves.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/extLst", LoadExtLst_Chart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/extLst", LoadExtLst_DML, true);
			// Main-namespace ext is used for extension-list entries and also as the size child of
			// an xfrm, next to off. Both uses share this key and reach LoadExt_DML. The
			// chart-namespace ext is registered separately near the end as LoadExt_Chart.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ext", LoadExt_DML, true);
			// name and fmtId are the children of pivotSource. chartObject, data, formatting,
			// selection and userInterface are the boolean flags inside protection, each held in a
			// val attribute.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/name", LoadName, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/fmtId", LoadFmtId, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/chartObject", LoadChartObject, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/data", LoadData, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/formatting", LoadFormatting, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/selection", LoadSelection, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/userInterface", LoadUserInterface, true);
			// These are the elements that sit directly inside chart: title, autoTitleDeleted,
			// pivotFmts, view3D, the floor and the side and back walls, plotArea, legend,
			// plotVisOnly, dispBlanksAs and showDLblsOverMax.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/title", LoadTitle, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/autoTitleDeleted", LoadAutoTitleDeleted, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pivotFmts", LoadPivotFmts, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/view3D", LoadView3D, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/floor", LoadFloor, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/sideWall", LoadSideWall, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/backWall", LoadBackWall, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/plotArea", LoadPlotArea, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/legend", LoadLegend, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/plotVisOnly", LoadPlotVisOnly, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dispBlanksAs", LoadDispBlanksAs, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showDLblsOverMax", LoadShowDLblsOverMax, true);
			// tx, layout and overlay are shared by titles, trendline labels, display unit labels
			// and data labels, so each handler is reached from all of those parents. tx holds
			// either a cell reference (strRef) or rich text (rich), which are registered next.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/tx", LoadTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/layout", LoadLayout, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/overlay", LoadOverlay, true);
			// A string reference is a formula f plus an optional strCache. The cache has a ptCount
			// followed by pt elements, and each pt has a v child that holds the cached text.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/strRef", LoadStrRef, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/rich", LoadRich, true);
			// The chart-namespace f is the formula inside strRef, numRef and multiLvlStrRef. The
			// 2012 extension f registered last in the method is a separate key and reaches
			// LoadF_Chart2012 instead.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/f", LoadF, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/strCache", LoadStrCache, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/ptCount", LoadPtCount, true);
			// The chart-namespace pt is a cached point that carries an idx attribute. The main
			// DrawingML pt is a path point with x and y, registered near the end as LoadPt_DML.
			// Both names end in pt, so only the namespace part of the string keeps them apart.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pt", LoadPt_Chart, true);
			// v is the value element for both string and number cache points, and it can also
			// stand alone inside tx as literal text. LoadV is therefore reached from several
			// different parents.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/v", LoadV, true);
			// The rich text and text property content comes from the main DrawingML namespace.
			// bodyPr sets text box layout, lstStyle holds paragraph defaults for each list level,
			// and p is a paragraph.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/bodyPr", LoadBodyPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lstStyle", LoadLstStyle, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/p", LoadP, true);
			// These are children of bodyPr: a preset text warp and three alternative autofit
			// settings, of which a bodyPr holds at most one.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/prstTxWarp", LoadPrstTxWarp, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/noAutofit", LoadNoAutofit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/normAutofit", LoadNormAutofit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/spAutoFit", LoadSpAutoFit, true);
			// scene3d and sp3d can appear under bodyPr and also under spPr. Because each has one
			// registration, both parents lead to the same handler. flatTx is the bodyPr option
			// that keeps text flat in a 3-D scene.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/scene3d", LoadScene3d, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/sp3d", LoadSp3d, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/flatTx", LoadFlatTx, true);
			// avLst and gd are the adjust-value list and its guide entries, used by prstTxWarp
			// here and by prstGeom and custGeom further down. gdLst, registered later, also holds
			// gd children, so LoadGd is reached from both lists.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/avLst", LoadAvLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gd", LoadGd, true);
			// camera and lightRig are parts of scene3d, and each may hold a rot child. backdrop
			// holds anchor, norm and up, which give its position and orientation vectors.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/camera", LoadCamera, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lightRig", LoadLightRig, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/backdrop", LoadBackdrop, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/rot", LoadRot, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/anchor", LoadAnchor, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/norm", LoadNorm, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/up", LoadUp, true);
			// These are parts of sp3d: the top and bottom bevels, and the extrusion and contour
			// colors. Each of the two color elements wraps one of the color models registered
			// next.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/bevelT", LoadBevelT, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/bevelB", LoadBevelB, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/extrusionClr", LoadExtrusionClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/contourClr", LoadContourClr, true);
			// The six color models that a DrawingML color choice can use. solidFill, gs, fgClr,
			// bgClr, buClr, clrFrom, clrTo, extrusionClr, contourClr and the shadow and glow
			// effects each wrap one of these, so these handlers serve all of those parents.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/scrgbClr", LoadScrgbClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/srgbClr", LoadSrgbClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hslClr", LoadHslClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/sysClr", LoadSysClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/schemeClr", LoadSchemeClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/prstClr", LoadPrstClr, true);
			// Color transforms are children of a color element and modify it. Their values are in
			// thousandths of a percent, so a schemeClr with lumMod val 75000 keeps 75 percent of
			// its luminance. tint, shade, comp, inv and gray are the simple adjustments.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tint", LoadTint, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/shade", LoadShade, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/comp", LoadComp, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/inv", LoadInv, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gray", LoadGray, true);
			// alpha, alphaOff and alphaMod set, shift or scale opacity. The same set, offset and
			// modulate triple repeats below for hue, saturation, luminance and each RGB channel,
			// down to blueMod.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alpha", LoadAlpha, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaOff", LoadAlphaOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaMod", LoadAlphaMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hue", LoadHue, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hueOff", LoadHueOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hueMod", LoadHueMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/sat", LoadSat, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/satOff", LoadSatOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/satMod", LoadSatMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lum", LoadLum, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lumOff", LoadLumOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lumMod", LoadLumMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/red", LoadRed, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/redOff", LoadRedOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/redMod", LoadRedMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/green", LoadGreen, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/greenOff", LoadGreenOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/greenMod", LoadGreenMod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blue", LoadBlue, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blueOff", LoadBlueOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blueMod", LoadBlueMod, true);
			// gamma and invGamma carry no value. They are empty marker elements that ask for
			// conversion to or from gamma-shifted color space.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gamma", LoadGamma, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/invGamma", LoadInvGamma, true);
			// These paragraph property sets sit inside lstStyle: defPPr plus one for each of the
			// nine list levels. All share a schema type but each has its own handler, so a change
			// meant for every level has to be made in each of the ten handlers.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/defPPr", LoadDefPPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl1pPr", LoadLvl1pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl2pPr", LoadLvl2pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl3pPr", LoadLvl3pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl4pPr", LoadLvl4pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl5pPr", LoadLvl5pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl6pPr", LoadLvl6pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl7pPr", LoadLvl7pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl8pPr", LoadLvl8pPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lvl9pPr", LoadLvl9pPr, true);
			// Line spacing and the space before and after a paragraph. Each holds either spcPct or
			// spcPts, which are registered further down.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lnSpc", LoadLnSpc, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/spcBef", LoadSpcBef, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/spcAft", LoadSpcAft, true);
			// Bullet settings come as a choice between following the text and giving an explicit
			// value: buClrTx or buClr for color; buSzTx, buSzPct or buSzPts for size; buFontTx or
			// buFont for typeface. buNone, buAutoNum, buChar or buBlip then chooses the bullet
			// itself.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buClrTx", LoadBuClrTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buClr", LoadBuClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buSzTx", LoadBuSzTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buSzPct", LoadBuSzPct, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buSzPts", LoadBuSzPts, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buFontTx", LoadBuFontTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buFont", LoadBuFont, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buNone", LoadBuNone, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buAutoNum", LoadBuAutoNum, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buChar", LoadBuChar, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/buBlip", LoadBuBlip, true);
			// tabLst holds tab children, each with a position and alignment. Those children reach
			// LoadTab, registered lower down.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tabLst", LoadTabLst, true);
			// defRPr gives the default run properties for a paragraph level. In chart text
			// properties this is where font size, color and typeface usually sit.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/defRPr", LoadDefRPr, true);
			// spcPct is in thousandths of a percent, so val 150000 means 150 percent of single
			// spacing. spcPts is in hundredths of a point, so val 600 means 6 points.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/spcPct", LoadSpcPct, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/spcPts", LoadSpcPts, true);
			// blip is the image reference inside blipFill and buBlip. The elements from
			// alphaBiLevel through tint-free grayscl, hsl and cont are the image effects a blip
			// may carry.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blip", LoadBlip, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaBiLevel", LoadAlphaBiLevel, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaCeiling", LoadAlphaCeiling, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaFloor", LoadAlphaFloor, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaInv", LoadAlphaInv, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaModFix", LoadAlphaModFix, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaRepl", LoadAlphaRepl, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/biLevel", LoadBiLevel, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blur", LoadBlur, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/clrChange", LoadClrChange, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/clrRepl", LoadClrRepl, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/duotone", LoadDuotone, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fillOverlay", LoadFillOverlay, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/grayscl", LoadGrayscl, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hsl", LoadHsl, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/cont", LoadCont, true);
			// These are members of an effect container. Some, such as fill and blend, occur only
			// inside an effectDag. glow, innerShdw, outerShdw, prstShdw, reflection and softEdge
			// also appear directly in an effectLst.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/effect", LoadEffect, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/alphaOutset", LoadAlphaOutset, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blend", LoadBlend, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fill", LoadFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/glow", LoadGlow, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/innerShdw", LoadInnerShdw, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/outerShdw", LoadOuterShdw, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/prstShdw", LoadPrstShdw, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/reflection", LoadReflection, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/relOff", LoadRelOff, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/softEdge", LoadSoftEdge, true);
			// The main-namespace xfrm is both a transform effect and the 2-D transform of a shape.
			// Both uses share this one key.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/xfrm", LoadXfrm, true);
			// The fill choices are noFill, solidFill, gradFill, blipFill, pattFill and grpFill. An
			// spPr, a line or a run's properties holds at most one of them.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/noFill", LoadNoFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/solidFill", LoadSolidFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gradFill", LoadGradFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/blipFill", LoadBlipFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/pattFill", LoadPattFill, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/grpFill", LoadGrpFill, true);
			// Parts of a gradient. gsLst holds gs stops, each with a pos in thousandths of a
			// percent (pos 50000 is the midpoint) and one color. lin or path sets the shading
			// direction, and tileRect sets the tiling area.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gsLst", LoadGsLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lin", LoadLin, true);
			// path is also the name of a custom-geometry path inside pathLst. The gradient shading
			// path and the geometry path share this key and both reach LoadPath.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/path", LoadPath, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tileRect", LoadTileRect, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gs", LoadGs, true);
			// fillToRect belongs to a path gradient. srcRect, tile, stretch and fillRect belong to
			// blipFill, where stretch wraps fillRect.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fillToRect", LoadFillToRect, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/srcRect", LoadSrcRect, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tile", LoadTile, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/stretch", LoadStretch, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fillRect", LoadFillRect, true);
			// fgClr and bgClr are the two colors of a pattern fill. clrFrom and clrTo are the
			// source and target colors of a clrChange image effect.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fgClr", LoadFgClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/bgClr", LoadBgClr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/clrFrom", LoadClrFrom, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/clrTo", LoadClrTo, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tab", LoadTab, true);
			// ln is an outline. Its children include a fill choice, prstDash or custDash for the
			// dash style, one join (round, bevel or miter), and headEnd and tailEnd for the line
			// ends.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ln", LoadLn, true);
			// effectLst is the flat list of effects, and effectDag is the container form whose
			// children can include the effect and container members registered above.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/effectLst", LoadEffectLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/effectDag", LoadEffectDag, true);
			// highlight and the underline settings are run-property children. As with bullets,
			// uLnTx and uFillTx mean the underline follows the text, while uLn and uFill give
			// explicit values.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/highlight", LoadHighlight, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/uLnTx", LoadULnTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/uLn", LoadULn, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/uFillTx", LoadUFillTx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/uFill", LoadUFill, true);
			// Typefaces for Latin, East Asian, complex script and symbol text. Each is given in a
			// typeface attribute.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/latin", LoadLatin, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ea", LoadEa, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/cs", LoadCs, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/sym", LoadSym, true);
			// Hyperlink actions on a run. Each may hold a snd child, which is registered below.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hlinkClick", LoadHlinkClick, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/hlinkMouseOver", LoadHlinkMouseOver, true);
			// custDash holds ds entries, each a dash length d and a space length sp, both relative
			// to the line width.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/prstDash", LoadPrstDash, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/custDash", LoadCustDash, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/round", LoadRound, true);
			// bevel here is a line join, next to round and miter. It is a separate name from
			// sp3d's bevelT and bevelB.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/bevel", LoadBevel, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/miter", LoadMiter, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/headEnd", LoadHeadEnd, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/tailEnd", LoadTailEnd, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ds", LoadDs, true);
			// snd is the sound child of a hyperlink action.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/snd", LoadSnd, true);
			// Paragraph content: pPr first, then runs (r), line breaks (br) and fields (fld), and
			// finally endParaRPr. Runs and fields each carry an rPr and a t element holding the
			// text.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/pPr", LoadPPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/r", LoadR, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/br", LoadBr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/fld", LoadFld, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/endParaRPr", LoadEndParaRPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/rPr", LoadRPr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/t", LoadT, true);
			// manualLayout inside a chart layout gives layoutTarget, the xMode, yMode, wMode and
			// hMode flags, and the four numbers. In edge mode x and y are fractions of the chart
			// size from its top-left, so x 0.1 starts a tenth of the way across. In factor mode
			// they offset the default position.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/manualLayout", LoadManualLayout, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/layoutTarget", LoadLayoutTarget, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/xMode", LoadXMode, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/yMode", LoadYMode, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/wMode", LoadWMode, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/hMode", LoadHMode, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/x", LoadX, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/y", LoadY, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/w", LoadW, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/h", LoadH, true);
			// idx is shared by pivotFmt, ser, dLbl, dPt, legendEntry and bandFmt, so LoadIdx is
			// reached from each of them. Series points in caches carry idx as an attribute
			// instead.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pivotFmt", LoadPivotFmt, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/idx", LoadIdx, true);
			// marker holds symbol and size, with size in points from 2 to 72. dLbl is a data label
			// for one point, identified by its idx.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/marker", LoadMarker, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dLbl", LoadDLbl, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/symbol", LoadSymbol, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/size", LoadSize, true);
			// These are the data label contents: delete, numFmt, position, the show flags for
			// legend key, value, category, series name, percent and bubble size, and separator.
			// Most are val-attribute elements.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/delete", LoadDelete, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/numFmt", LoadNumFmt, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dLblPos", LoadDLblPos, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showLegendKey", LoadShowLegendKey, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showVal", LoadShowVal, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showCatName", LoadShowCatName, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showSerName", LoadShowSerName, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showPercent", LoadShowPercent, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showBubbleSize", LoadShowBubbleSize, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/separator", LoadSeparator, true);
			// These are the view3D settings. rotX ranges from -90 to 90 degrees and rotY from 0 to
			// 360. hPercent and depthPercent size the plot relative to its width, rAngAx chooses
			// right-angle axes, and perspective sets the field of view.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/rotX", LoadRotX, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/hPercent", LoadHPercent, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/rotY", LoadRotY, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/depthPercent", LoadDepthPercent, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/rAngAx", LoadRAngAx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/perspective", LoadPerspective, true);
			// thickness and pictureOptions apply to the floor and walls. pictureOptions also
			// appears in series and holds applyToFront, applyToSides, applyToEnd, pictureFormat
			// and pictureStackUnit.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/thickness", LoadThickness, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pictureOptions", LoadPictureOptions, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/applyToFront", LoadApplyToFront, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/applyToSides", LoadApplyToSides, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/applyToEnd", LoadApplyToEnd, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pictureFormat", LoadPictureFormat, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pictureStackUnit", LoadPictureStackUnit, true);
			// Each of these is one plot-type group inside plotArea. A plotArea may hold several of
			// them, as in a combination chart, and each occurrence reaches its own handler.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/areaChart", LoadAreaChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/area3DChart", LoadArea3DChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/lineChart", LoadLineChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/line3DChart", LoadLine3DChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/stockChart", LoadStockChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/radarChart", LoadRadarChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/scatterChart", LoadScatterChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pieChart", LoadPieChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pie3DChart", LoadPie3DChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/doughnutChart", LoadDoughnutChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/barChart", LoadBarChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bar3DChart", LoadBar3DChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/ofPieChart", LoadOfPieChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/surfaceChart", LoadSurfaceChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/surface3DChart", LoadSurface3DChart, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bubbleChart", LoadBubbleChart, true);
			// The four axis kinds. Each axis carries its own axId, and each plot-type group above
			// lists the axIds of the axes it is plotted against.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/valAx", LoadValAx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/catAx", LoadCatAx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dateAx", LoadDateAx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/serAx", LoadSerAx, true);
			// dTable is the data table shown under the plot area. Its flags are registered near
			// the end with the show border, outline and keys names.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dTable", LoadDTable, true);
			// These are the common contents of a plot-type group: grouping, varyColors, the
			// series, group-level data labels, drop lines and the axId references.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/grouping", LoadGrouping, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/varyColors", LoadVaryColors, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/ser", LoadSer, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dLbls", LoadDLbls, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dropLines", LoadDropLines, true);
			// axId appears both inside chart groups, where it refers to an axis, and inside each
			// axis, where it is that axis's own id. One handler serves both uses.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/axId", LoadAxId, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/order", LoadOrder, true);
			// These are series contents: dPt overrides the format of one point, trendline and
			// errBars attach analysis lines, and cat and val hold the category and value data.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dPt", LoadDPt, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/trendline", LoadTrendline, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/errBars", LoadErrBars, true);
			// cat and val each wrap a single data source: numRef, numLit, strRef, strLit or
			// multiLvlStrRef. The same data sources also appear under xVal, yVal, bubbleSize and
			// the plus and minus of error bars.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/cat", LoadCat, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/val", LoadVal, true);
			// invertIfNegative, bubble3D and explosion are series or point options for bar, bubble
			// and pie charts. explosion is a distance given as a percentage.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/invertIfNegative", LoadInvertIfNegative, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bubble3D", LoadBubble3D, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/explosion", LoadExplosion, true);
			// These are trendline parts: its type, the period for moving averages, forward and
			// backward extension, the intercept, the R-squared and equation display flags, and the
			// trendline label.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/trendlineType", LoadTrendlineType, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/period", LoadPeriod, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/forward", LoadForward, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/backward", LoadBackward, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/intercept", LoadIntercept, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dispRSqr", LoadDispRSqr, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dispEq", LoadDispEq, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/trendlineLbl", LoadTrendlineLbl, true);
			// These are error bar parts: direction, bar type, value type and the end-cap flag. For
			// custom values, the plus and minus sides each hold a data source.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/errDir", LoadErrDir, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/errBarType", LoadErrBarType, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/errValType", LoadErrValType, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/noEndCap", LoadNoEndCap, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/plus", LoadPlus, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/minus", LoadMinus, true);
			// numRef pairs an f formula with a numCache, while numLit holds its points directly.
			// formatCode gives the number format of the cached values.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/numRef", LoadNumRef, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/numLit", LoadNumLit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/numCache", LoadNumCache, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/formatCode", LoadFormatCode, true);
			// multiLvlStrRef holds an f and a multiLvlStrCache. The cache has one lvl per category
			// level, and each lvl holds pt elements with v children.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/multiLvlStrRef", LoadMultiLvlStrRef, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/strLit", LoadStrLit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/multiLvlStrCache", LoadMultiLvlStrCache, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/lvl", LoadLvl, true);
			// These chart-namespace leader line names are used by pie charts. The names with the
			// same local part in the 2012 extension namespace, near the end, are separate keys
			// with separate handlers.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showLeaderLines", LoadShowLeaderLines, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/leaderLines", LoadLeaderLines, true);
			// gapDepth, hiLowLines, upDownBars and smooth belong to the line, stock and 3-D
			// groups. upDownBars wraps gapWidth, upBars and downBars.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/gapDepth", LoadGapDepth, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/hiLowLines", LoadHiLowLines, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/upDownBars", LoadUpDownBars, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/smooth", LoadSmooth, true);
			// gapWidth is a percent of bar width from 0 to 500, with a default of 150. The same
			// element also spaces up/down bars and bar groups.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/gapWidth", LoadGapWidth, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/upBars", LoadUpBars, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/downBars", LoadDownBars, true);
			// radarStyle and scatterStyle pick the variant of their chart type. xVal and yVal are
			// the X and Y data sources of scatter and bubble series.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/radarStyle", LoadRadarStyle, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/scatterStyle", LoadScatterStyle, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/xVal", LoadXVal, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/yVal", LoadYVal, true);
			// firstSliceAng is the angle of the first slice, from 0 to 360 degrees. holeSize is
			// the doughnut hole as a percentage of the chart size.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/firstSliceAng", LoadFirstSliceAng, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/holeSize", LoadHoleSize, true);
			// barDir picks vertical columns or horizontal bars. overlap ranges from -100 to 100
			// percent. serLines connect stacked bars, and shape picks the 3-D bar form.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/barDir", LoadBarDir, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/overlap", LoadOverlap, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/serLines", LoadSerLines, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/shape", LoadShape, true);
			// These are the pie-of-pie and bar-of-pie settings. custSplit lists secondPiePt
			// entries, each the index of a point moved to the secondary plot.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/ofPieType", LoadOfPieType, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/splitType", LoadSplitType, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/splitPos", LoadSplitPos, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/custSplit", LoadCustSplit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/secondPieSize", LoadSecondPieSize, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/secondPiePt", LoadSecondPiePt, true);
			// wireframe and bandFmts belong to surface charts. bandFmts holds one bandFmt for each
			// value band, each with its own idx.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/wireframe", LoadWireframe, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bandFmts", LoadBandFmts, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bandFmt", LoadBandFmt, true);
			// These are bubble chart settings: bubbleScale is a percentage from 0 to 300 with a
			// default of 100, showNegBubbles is a flag, and sizeRepresents chooses area or width.
			// bubbleSize is the series data source for the sizes.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bubbleScale", LoadBubbleScale, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showNegBubbles", LoadShowNegBubbles, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/sizeRepresents", LoadSizeRepresents, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/bubbleSize", LoadBubbleSize, true);
			// These settings are common to all axes: scaling, position, gridlines, tick marks and
			// tick label position.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/scaling", LoadScaling, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/axPos", LoadAxPos, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/majorGridlines", LoadMajorGridlines, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/minorGridlines", LoadMinorGridlines, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/majorTickMark", LoadMajorTickMark, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/minorTickMark", LoadMinorTickMark, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/tickLblPos", LoadTickLblPos, true);
			// crossAx gives the id of the axis this one crosses. crosses names the crossing point,
			// while crossesAt gives it as a number; crossBetween decides whether value axes cross
			// between or on categories.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/crossAx", LoadCrossAx, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/crosses", LoadCrosses, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/crossesAt", LoadCrossesAt, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/crossBetween", LoadCrossBetween, true);
			// majorUnit and minorUnit set tick spacing on value axes. dispUnits scales the
			// displayed numbers.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/majorUnit", LoadMajorUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/minorUnit", LoadMinorUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dispUnits", LoadDispUnits, true);
			// These are children of scaling. logBase ranges from 2 to 1000 when present,
			// orientation sets the axis direction, and max and min bound the axis.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/logBase", LoadLogBase, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/orientation", LoadOrientation, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/max", LoadMax, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/min", LoadMin, true);
			// dispUnits holds either custUnit or builtInUnit, plus an optional dispUnitsLbl whose
			// own layout and text reuse the handlers above.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/custUnit", LoadCustUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/builtInUnit", LoadBuiltInUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/dispUnitsLbl", LoadDispUnitsLbl, true);
			// These are category axis options. lblOffset is a percentage from 0 to 1000 with a
			// default of 100, the two skip counts show every nth label or tick mark, and
			// noMultiLvlLbl turns off multi-level labels.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/auto", LoadAuto, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/lblAlgn", LoadLblAlgn, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/lblOffset", LoadLblOffset, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/tickLblSkip", LoadTickLblSkip, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/tickMarkSkip", LoadTickMarkSkip, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/noMultiLvlLbl", LoadNoMultiLvlLbl, true);
			// These are date axis time units. baseTimeUnit sets the spacing of data points, while
			// the major and minor units pair with majorUnit and minorUnit.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/baseTimeUnit", LoadBaseTimeUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/majorTimeUnit", LoadMajorTimeUnit, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/minorTimeUnit", LoadMinorTimeUnit, true);
			// These are the data table flags: horizontal and vertical borders, outline, and legend
			// keys.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showHorzBorder", LoadShowHorzBorder, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showVertBorder", LoadShowVertBorder, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showOutline", LoadShowOutline, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/showKeys", LoadShowKeys, true);
			// legendPos places the legend. Each legendEntry refers by idx to one entry it hides or
			// formats.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/legendPos", LoadLegendPos, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/legendEntry", LoadLegendEntry, true);
			// These are the two geometry choices inside spPr: a preset shape with its avLst, or a
			// custom shape built from the lists registered next.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/custGeom", LoadCustGeom, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/prstGeom", LoadPrstGeom, true);
			// off is the position child of xfrm. Its size sibling is the main-namespace ext, which
			// shares its key with extension-list entries and so reaches LoadExt_DML.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/off", LoadOff, true);
			// These are the custom geometry lists: guides (gd), adjust handles, connection sites,
			// the text rect and the paths.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/gdLst", LoadGdLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ahLst", LoadAhLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/cxnLst", LoadCxnLst, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/rect", LoadRect, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/pathLst", LoadPathLst, true);
			// Adjust handles come in XY or polar form, and each holds a pos. A connection site cxn
			// also holds a pos.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ahXY", LoadAhXY, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/ahPolar", LoadAhPolar, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/pos", LoadPos, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/cxn", LoadCxn, true);
			// These are path commands. moveTo and lnTo each hold one pt, quadBezTo holds two and
			// cubicBezTo three, while close and arcTo carry no point children.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/close", LoadClose, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/moveTo", LoadMoveTo, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/lnTo", LoadLnTo, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/arcTo", LoadArcTo, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/quadBezTo", LoadQuadBezTo, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/cubicBezTo", LoadCubicBezTo, true);
			// The path point with x and y attributes, kept apart from the chart-namespace cache
			// point only by its namespace.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/main/pt", LoadPt_DML, true);
			// autoUpdate is the flag inside externalData.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/autoUpdate", LoadAutoUpdate, true);
			// These are the printSettings children. headerFooter holds the odd, even and
			// first-page header and footer texts registered next.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/headerFooter", LoadHeaderFooter, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pageMargins", LoadPageMargins, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/pageSetup", LoadPageSetup, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/legacyDrawingHF", LoadLegacyDrawingHF, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/oddHeader", LoadOddHeader, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/oddFooter", LoadOddFooter, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/evenHeader", LoadEvenHeader, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/evenFooter", LoadEvenFooter, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/firstHeader", LoadFirstHeader, true);
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/firstFooter", LoadFirstFooter, true);
			// The chart-namespace extension entry, which pairs with LoadExtLst_Chart above and is
			// separate from the main-namespace ext.
			pm.RegisterOnElementLoadedCallback(@"http://purl.oclc.org/ooxml/drawingml/chart/ext", LoadExt_Chart, true);
			// The 2012 chart extension namespace covers content carried inside extension entries:
			// leader line settings, the data labels range flag and range, and the extended label
			// layout. Each key is distinct from the chart-namespace name with the same local part.
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/showLeaderLines", LoadShowLeaderLines_Chart2012, true);
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/showDataLabelsRange", LoadShowDataLabelsRange_Chart2012, true);
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/leaderLines", LoadLeaderLines_Chart2012, true);
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/layout", LoadLayout_Chart2012, true);
			// In this namespace the range element is spelled datalabelsRange with a lower-case l,
			// while the flag is showDataLabelsRange. The key strings keep both spellings as
			// written.
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/datalabelsRange", LoadDataLabelsRange, true);
			// This f is the formula of the data labels range. Its key differs from the
			// chart-namespace f, so it reaches LoadF_Chart2012 and not LoadF.
			pm.RegisterOnElementLoadedCallback(@"http://schemas.microsoft.com/office/drawing/2012/chart/f", LoadF_Chart2012, true);
		}
		#endregion // RegisterElementCallbacks
    }
}
