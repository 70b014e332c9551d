/*
 * Builds a worksheet part reader by mapping SpreadsheetML element names to the handlers that load
 * them into the object model. The constructor first sets the custom-height row tracker, then
 * registers handlers keyed by namespace URI plus local name. Every element gets a handler for when
 * it is loaded, and container elements such as autoFilter, conditionalFormatting, cfRule, is,
 * sheetData and worksheet also get a handler for after their children are loaded. Keys come from
 * three namespaces: the strict SpreadsheetML main namespace, the 2009/9 extension namespace and
 * the excel 2006 main namespace. Autofilter children reuse static handlers on
 * ObjectModelTablePartManager, and helper classes add the sparkline, formatted-string and
 * shape-anchor callbacks at the end.
 */
using System;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed partial class ObjectModelWorksheetPartManager : WorksheetPartManager
    {
        /// <summary>
        /// The constructor is private, so only code inside this class can create an instance, and
        /// every instance comes with the full callback table built below.
        /// </summary>
        private ObjectModelWorksheetPartManager()
        {
            // The field starts at -1, which is below any non-negative row index. A real row index
            // stored later can therefore be told apart from the starting state.
            this._firstCustomHeightRowIndex = -1;
            // Each key is a namespace URI, a slash and a local name, so the same local name in two
            // namespaces can map to different handlers. autoFilter is registered twice: once for
            // when the element itself is loaded and once, below, for after its children are
            // loaded. Work can therefore be split between opening the filter and finishing it.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/autoFilter",
                new Action<XmlPartManagerBase>(LoadAutoFilterElement),
                true);
            // This handler runs after the autoFilter children, such as filterColumn, filters and
            // customFilters, have been loaded. It is the point at which the whole filter is
            // available.
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/autoFilter",
                new Action<XmlPartManagerBase>(LoadAutoFilterEndElement),
                true);

            // A single brk handler is registered. The colBreaks and rowBreaks containers are each
            // registered separately below, and both use brk as the name of their child element.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/brk",
                new Action<XmlPartManagerBase>(LoadBrkElement),
                true);
            // The c handler covers cells. Their value, formula and inline-string children (v, f
            // and is) have their own registrations further down.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/c",
                new Action<XmlPartManagerBase>(LoadCElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/colBreaks",
                new Action<XmlPartManagerBase>(LoadColBreaksElement),
                true);
            // A type-qualified method group is passed here instead of a new Action. The conversion
            // still yields a delegate for the same registration call, so the two forms differ only
            // in syntax.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/col",
                ObjectModelWorksheetPartManager.LoadColElement,
                true);
            // colorFilter, and the other autofilter criteria below, use static handlers that
            // belong to ObjectModelTablePartManager. Filters inside a worksheet autoFilter are
            // read with the same code that table parts use.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/colorFilter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadColorFilterElement),
                true);
            // cols is the container, and each col inside it goes to the col handler registered
            // above.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/cols",
                new Action<XmlPartManagerBase>(LoadColsElement),
                true);
            // conditionalFormatting gets a handler for when it is loaded and one for after its
            // children are loaded. Its cfRule children, each with its own pair of handlers, are
            // read between those two calls.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting",
                new Action<XmlPartManagerBase>(LoadConditionalFormattingElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/conditionalFormatting",
                new Action<XmlPartManagerBase>(LoadConditionalFormattingEndElement),
                true);
            // cfRule also gets a handler for when it is loaded and one for after its children are
            // loaded. The formula, cfvo, color, colorScale, iconSet and dataBar elements
            // registered just below are read between those two calls.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule",
                new Action<XmlPartManagerBase>(LoadCfRuleElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule",
                new Action<XmlPartManagerBase>(LoadCfRuleEndElement),
                true);
            // The formula handler is keyed to the main namespace only. Formulas for data
            // validation use the separate formula1 and formula2 keys, and cell formulas use f.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/formula",
                new Action<XmlPartManagerBase>(LoadFormulaElement),
                true);
            // Main-namespace cfvo has only a handler for when it is loaded. The 2009 cfvo,
            // registered later, has a handler for after its children are loaded as well.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/cfvo",
                new Action<XmlPartManagerBase>(LoadCfvoElement),
                true);
            // The main-namespace color key is separate from the 2009 color key registered later,
            // so colors inside the two kinds of conditional formatting go to different handlers.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/color",
                new Action<XmlPartManagerBase>(LoadColorElement),
                true);
            // Color scales, icon sets and data bars each get one handler here in the main
            // namespace. The 2009 versions of these elements have their own handlers further down.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/colorScale",
                new Action<XmlPartManagerBase>(LoadColorScaleElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/iconSet",
                new Action<XmlPartManagerBase>(LoadIconSetElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dataBar",
                new Action<XmlPartManagerBase>(LoadDatabarElement),
                true);

            // alignment, border, fill, patternFill, gradientFill, numFmt, protection and font are
            // style elements in the main namespace. The 2009 dxf element registered further down
            // holds children of these kinds, so they are registered here under the main URI.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/alignment",
                new Action<XmlPartManagerBase>(LoadAlignmentElement),
                true);
            // The border handler covers the outer element. Each of its side elements is registered
            // separately below and goes through the shared LoadBorderSideElement helper.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/border",
                new Action<XmlPartManagerBase>(LoadBorderElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/fill",
                new Action<XmlPartManagerBase>(LoadFillElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/patternFill",
                new Action<XmlPartManagerBase>(LoadPatternFillElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/gradientFill",
                new Action<XmlPartManagerBase>(LoadGradientFillElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/numFmt",
                new Action<XmlPartManagerBase>(LoadNumFmtElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/protection",
                new Action<XmlPartManagerBase>(LoadProtectionElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/font",
                new Action<XmlPartManagerBase>(LoadFontElement),
                true);
            // bgColor and fgColor are the colors of a pattern fill. They get separate handlers so
            // that each color can be sent to its own target.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/bgColor",
                new Action<XmlPartManagerBase>(LoadBgColorElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/fgColor",
                new Action<XmlPartManagerBase>(LoadFgColorElement),
                true);
            //CT_BorderPr elements
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/bottom",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // Each side element passes its reader and a selector for the side object
                        // on the border. Here bottom selects Bottom, and no conformance class is
                        // given.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadBottomElement, b => b.Bottom);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/diagonal",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // The diagonal, horizontal and vertical sides are handled the same way as
                        // bottom and top: each maps to a side of the same name, with no
                        // conformance class.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadDiagonalElement, b => b.Diagonal);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/end",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // The end element is sent to the Right side with
                        // ST_ConformanceClass.Transitional. The right element, further down,
                        // reaches the same Right side but passes Strict, so the helper gets a
                        // different conformance value for each of the two names.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadEndElement, b => b.Right, ST_ConformanceClass.Transitional);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/horizontal",
                new Action<XmlPartManagerBase>(
                    p =>
                    {

                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadHorizontalElement, b => b.Horizontal);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/left",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // The left element maps to Left with ST_ConformanceClass.Strict. It shares
                        // that side with start, which passes Transitional.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadLeftElement, b => b.Left, ST_ConformanceClass.Strict);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/right",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // The right element maps to Right with Strict. It is the counterpart of
                        // end, which reaches the same side but passes Transitional.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadRightElement, b => b.Right, ST_ConformanceClass.Strict);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/start",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // The start element maps to Left with Transitional. Together with end, it
                        // completes the two names for each horizontal side, and each pair is told
                        // apart by its conformance argument.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadStartElement, b => b.Left, ST_ConformanceClass.Transitional);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/top",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        // top selects Top and, like bottom, passes no conformance class.
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadTopElement, b => b.Top);
                    }),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/vertical",
                new Action<XmlPartManagerBase>(
                    p =>
                    {
                        LoadBorderSideElement(p, NamespaceDefinitions.SpreadsheetMLMain.ReadVerticalElement, b => b.Vertical);
                    }),
                true);

            // The registrations from here on use the 2009/9 extension namespace. Several of its
            // local names repeat main-namespace names registered above, including
            // conditionalFormatting, cfRule, cfvo, iconSet, dataBar, colorScale and color. Because
            // the key includes the URI, each of these gets its own 2009 handler.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/id",
                new Action<XmlPartManagerBase>(LoadIdElement2009),
                true);
            // conditionalFormattings is the 2009 container whose conditionalFormatting children
            // are registered next.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormattings",
                new Action<XmlPartManagerBase>(LoadConditionalFormattingsElement2009),
                true);
            // The handler for when the 2009 conditionalFormatting is loaded is registered here.
            // Its handler for after its children are loaded is registered further down, after the
            // color key, so the two halves of the pair are not next to each other.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormatting",
                new Action<XmlPartManagerBase>(LoadConditionalFormattingElement2009),
                true);
            // The 2009 cfRule has a handler for when it is loaded and one for after its children
            // are loaded, matching the main-namespace rule. Its cfvo, icon and color children are
            // read between the two calls.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfRule",
                new Action<XmlPartManagerBase>(LoadCfRuleElement2009),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfRule",
                new Action<XmlPartManagerBase>(LoadCfRuleEndElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/iconSet",
                new Action<XmlPartManagerBase>(LoadIconSetElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataBar",
                new Action<XmlPartManagerBase>(LoadDatabarElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfvo",
                new Action<XmlPartManagerBase>(LoadCfvoElement2009),
                true);
            // Unlike the main-namespace cfvo, the 2009 cfvo also gets a handler after its children
            // are loaded. Work that needs the cfvo's child content can therefore wait until that
            // content has been read.
            this.RegisterOnChildrenLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfvo",
                new Action<XmlPartManagerBase>(LoadCfvoEndElement2009),
                true);
            // The 2009 data bar colors (axisColor, borderColor, fillColor, negativeFillColor and
            // negativeBorderColor) each get their own handler, so each color is routed by element
            // name and not by position.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor",
                new Action<XmlPartManagerBase>(LoadAxisColorElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor",
                new Action<XmlPartManagerBase>(LoadBorderColorElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor",
                new Action<XmlPartManagerBase>(LoadFillColorElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor",
                new Action<XmlPartManagerBase>(LoadNegativeFillColorElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor",
                new Action<XmlPartManagerBase>(LoadNegativeBorderColorElement2009),
                true);
            // cfIcon uses its own handler, which is separate from the handler for iconSet as a
            // whole.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/cfIcon",
                new Action<XmlPartManagerBase>(LoadCfIconElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorScale",
                new Action<XmlPartManagerBase>(LoadColorScaleElement2009),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color",
                new Action<XmlPartManagerBase>(LoadColorElement2009),
                true);
            // This is the handler for after the children of the 2009 conditionalFormatting are
            // loaded. It pairs with the handler for when that element is loaded, registered
            // further up.
            this.RegisterOnChildrenLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/conditionalFormatting",
                new Action<XmlPartManagerBase>(LoadConditionalFormattingEndElement2009),
                true);
            // The 2009 dxf element has a handler for when it is loaded and one for after its
            // children are loaded. Its main-namespace style children, registered further up, are
            // read between those two calls.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dxf",
                new Action<XmlPartManagerBase>(LoadDxfElement2009),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dxf",
                new Action<XmlPartManagerBase>(LoadDxfEndElement2009),
                true);
            // The registrations return here to the main namespace: first controls, then the
            // autofilter, validation, drawing and sheet-level elements.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/control",
                new Action<XmlPartManagerBase>(LoadControlElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/controlPr",
                new Action<XmlPartManagerBase>(LoadControlPrElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/controls",
                new Action<XmlPartManagerBase>(LoadControlsElement),
                true);
            // customFilter and customFilters are both handled by ObjectModelTablePartManager. This
            // includes the handler for after the children of customFilters are loaded, so the
            // worksheet and table readers share how a custom-filter group is read.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customFilter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadCustomFilterElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadCustomFiltersElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customFilters",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadCustomFiltersEndElement),
                true);
            // customSheetView and customSheetViews are registered separately, so each view inside
            // the container is handled on its own.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetView",
                ObjectModelWorksheetPartManager.LoadCustomSheetViewElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/customSheetViews",
                new Action<XmlPartManagerBase>(LoadCustomSheetViewsElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dateGroupItem",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadDateGroupItemElement),
                true);
            // dataValidation uses a pair of static handlers: one for when it is loaded and one for
            // after its children are loaded. The same pair is registered again under the 2009
            // namespace further down.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidation",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadDataValidationElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidation",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadDataValidationEndElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dataValidations",
                new Action<XmlPartManagerBase>(LoadDataValidationsElement),
                true);
            // The dimension handler reads the worksheet's declared used range.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dimension",
                new Action<XmlPartManagerBase>(LoadDimensionElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/drawing",
                ObjectModelWorksheetPartManager.LoadDrawingElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/dynamicFilter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadDynamicFilterElement),
                true);
            // ext and extLst are the main-namespace extension containers. Extension content inside
            // them is read through the 2009 and excel 2006 keys registered in this constructor.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/ext",
                new Action<XmlPartManagerBase>(LoadExtElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/extLst",
                new Action<XmlPartManagerBase>(LoadExtLstElement),
                true);
            // The main-namespace f handler is separate from the excel 2006 f handler registered
            // near the end. A formula therefore goes to a different loader depending on its
            // namespace.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/f",
                new Action<XmlPartManagerBase>(LoadFElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/filter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadFilterElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadFilterColumnElement),
                true);
            // For filterColumn, the handler for when the element is loaded comes from
            // ObjectModelTablePartManager. The handler for after its children are loaded is this
            // class's own LoadFilterColumnEndElement, so finishing a column filter on a worksheet
            // differs from the shared code used when starting it.
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/filterColumn",
                new Action<XmlPartManagerBase>(LoadFilterColumnEndElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/filters",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadFiltersElement),
                true);
            // The main-namespace formula1 and formula2 use LoadFormula1Element and
            // LoadFormula2Element. The 2009 versions registered later use the _Ext handlers.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/formula1",
                new Action<XmlPartManagerBase>(LoadFormula1Element),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/formula2",
                new Action<XmlPartManagerBase>(LoadFormula2Element),
                true);
            // The header and footer content elements (oddFooter and oddHeader) have their own
            // keys, separate from the headerFooter container.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/headerFooter",
                new Action<XmlPartManagerBase>(LoadHeaderFooterElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/hyperlink",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadHyperlinkElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/hyperlinks",
                new Action<XmlPartManagerBase>(LoadHyperlinksElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/iconFilter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadIconFilterElement),
                true);
            // The inline string element is has a handler for when it is loaded and one for after
            // its children are loaded. Its formatted-string content, registered by the helper at
            // the end, is read between those two calls.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/is",
                new Action<XmlPartManagerBase>(LoadIsElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/is",
                new Action<XmlPartManagerBase>(LoadIsEndElement),
                true);
            // The legacyDrawing and legacyDrawingHF references use separate handlers.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/legacyDrawing",
                ObjectModelWorksheetPartManager.LoadLegacyDrawingElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/legacyDrawingHF",
                ObjectModelWorksheetPartManager.LoadLegacyDrawingHFElement,
                true);
            // Each mergeCell is handled on its own. mergeCells only marks the container that holds
            // them.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/mergeCell",
                ObjectModelWorksheetPartManager.LoadMergeCellElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/mergeCells",
                new Action<XmlPartManagerBase>(LoadMergeCellsElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/oddFooter",
                new Action<XmlPartManagerBase>(LoadOddFooterElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/oddHeader",
                new Action<XmlPartManagerBase>(LoadOddHeaderElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/outlinePr",
                ObjectModelWorksheetPartManager.LoadOutlinePrElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pageMargins",
                new Action<XmlPartManagerBase>(LoadPageMarginsElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pageSetup",
                new Action<XmlPartManagerBase>(LoadPageSetupElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pageSetUpPr",
                ObjectModelWorksheetPartManager.LoadPageSetUpPrElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/pane",
                new Action<XmlPartManagerBase>(LoadPaneElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/picture",
                ObjectModelWorksheetPartManager.LoadPictureElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/printOptions",
                new Action<XmlPartManagerBase>(LoadPrintOptionsElement),
                true);
            // Each protectedRange is handled individually, and protectedRanges is registered as
            // its container.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/protectedRange",
                ObjectModelWorksheetPartManager.LoadProtectedRangeElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/protectedRanges",
                new Action<XmlPartManagerBase>(LoadProtectedRangesElement),
                true);
            // row uses a static handler. Cell elements inside a row are handled by the c key
            // registered near the start.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/row",
                ObjectModelWorksheetPartManager.LoadRowElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/rowBreaks",
                new Action<XmlPartManagerBase>(LoadRowBreaksElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/selection",
                new Action<XmlPartManagerBase>(LoadSelectionElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetCalcPr",
                new Action<XmlPartManagerBase>(LoadSheetCalcPrElement),
                true);
            // sheetData has a handler for when it is loaded and a static handler for after its
            // children are loaded. All row and cell content is read between the two calls.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetData",
                new Action<XmlPartManagerBase>(LoadSheetDataElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetData",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadSheetDataEndElement),
                true);
            // sheetFormatPr, sheetPr, sheetProtection and sheetView all use type-qualified static
            // handlers, passed as method groups.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetFormatPr",
                ObjectModelWorksheetPartManager.LoadSheetFormatPrElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetPr",
                ObjectModelWorksheetPartManager.LoadSheetPrElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetProtection",
                ObjectModelWorksheetPartManager.LoadSheetProtectionElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetView",
                ObjectModelWorksheetPartManager.LoadSheetViewElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sheetViews",
                new Action<XmlPartManagerBase>(LoadSheetViewsElement),
                true);
            // sortCondition is registered here and again under the 2009 namespace, with the same
            // handler both times.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sortCondition",
                new Action<XmlPartManagerBase>(LoadSortConditionElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/sortState",
                new Action<XmlPartManagerBase>(LoadSortStateElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/tabColor",
                ObjectModelWorksheetPartManager.LoadTabColorElement,
                true);
            // Each tablePart is handled individually, and tableParts is registered as its
            // container.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/tablePart",
                ObjectModelWorksheetPartManager.LoadTablePartElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/tableParts",
                new Action<XmlPartManagerBase>(LoadTablePartsElement),
                true);
            // top10 is another autofilter criterion that reuses the static handler from
            // ObjectModelTablePartManager.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/top10",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadTop10Element),
                true);

            // v is the value element inside a cell.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/v",
                new Action<XmlPartManagerBase>(LoadVElement),
                true);
            // worksheet is the root of the part. Its handler for after its children are loaded
            // runs only once all of the elements above have been processed.
            this.RegisterOnElementLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/worksheet",
                ObjectModelWorksheetPartManager.LoadWorksheetElement,
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://purl.oclc.org/ooxml/spreadsheetml/main/worksheet",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadWorksheetEndElement),
                true);

            // The 2009 dataValidation, and the 2009 dataValidations container below, reuse the
            // same handlers as the main namespace. Validation rules from both namespaces are
            // therefore read the same way.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadDataValidationElement),
                true);
            this.RegisterOnChildrenLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation",
                new Action<XmlPartManagerBase>(ObjectModelWorksheetPartManager.LoadDataValidationEndElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidations",
                new Action<XmlPartManagerBase>(LoadDataValidationsElement),
                true);
            // The 2009 formula1 and formula2 use their own _Ext handlers instead of the
            // main-namespace ones.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/formula1",
                new Action<XmlPartManagerBase>(LoadFormula1_ExtElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/formula2",
                new Action<XmlPartManagerBase>(LoadFormula2_ExtElement),
                true);
            // The 2009 iconFilter is mapped to the same table handler as the main-namespace
            // iconFilter.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/iconFilter",
                new Action<XmlPartManagerBase>(ObjectModelTablePartManager.LoadIconFilterElement),
                true);
            // slicer uses a static handler, and slicerList is registered as its 2009 container.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicer",
                ObjectModelWorksheetPartManager.LoadSlicerElement,
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/slicerList",
                new Action<XmlPartManagerBase>(LoadSlicerListElement),
                true);
            // The 2009 sortCondition shares LoadSortConditionElement with the main namespace.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sortCondition",
                new Action<XmlPartManagerBase>(LoadSortConditionElement),
                true);

            // The excel 2006 main namespace adds sqref and f. These use their own handlers,
            // separate from the main-namespace f.
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/excel/2006/main/sqref",
                new Action<XmlPartManagerBase>(LoadSqrefElement),
                true);
            this.RegisterOnElementLoadedCallback(
                "http://schemas.microsoft.com/office/excel/2006/main/f",
                new Action<XmlPartManagerBase>(LoadFElement_XM),
                true);

            // Sparkline callbacks are registered by SparklinesDeserializer on this instance, after
            // all of the explicit registrations above.
            SparklinesDeserializer.RegisterElementCallbacks(this);

            // Formatted-string callbacks come from the shared ObjectModelCommonPartHelpers. They
            // cover the rich-text children of elements such as is.
            ObjectModelCommonPartHelpers.RegisterFormattedStringElementCallbacks(this);

            // Shape anchor callbacks are also added through ObjectModelCommonPartHelpers, so
            // anchor elements are read by code shared with other part managers.
            ObjectModelCommonPartHelpers.RegisterShapeAnchorElementCallbacks(this);
        }
    }
}
