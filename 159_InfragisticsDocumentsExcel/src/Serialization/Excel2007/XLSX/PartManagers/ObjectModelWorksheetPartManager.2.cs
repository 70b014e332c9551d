/*
 * Loads conditional formatting rules, data validation rules, ActiveX-style control references and
 * custom sheet views from a worksheet XML part into object-model state. The static element
 * handlers receive the generic part manager, cast it to this class and work on its
 * _conditionalFormatInfo, whose CurrentRule is set when a cfRule starts and cleared when it ends,
 * so nested cfvo, formula, color, icon set, data bar and dxf handlers fill that rule. A main rule
 * carrying an extension-list id is parked in ExtLstPending until the 2009 rule with the same Id
 * ends, and then the 2009 rule is attached to it with SetX14Rule. Style sub-elements of a dxf are
 * forwarded to the styles part manager's loaders, which share the ContextStack where the dxf
 * handler pushes its DxfInfo. Control, custom sheet view and data validation handlers push the
 * objects they build onto the same ContextStack, where handlers for later elements can find them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Infragistics.Documents.OpenXml;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using NS = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Core;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed partial class ObjectModelWorksheetPartManager : Infragistics.Documents.OfficeOpenXml.Excel.PartManagers.WorksheetPartManager
    {
        /// <summary>
        /// Worksheet passed to a custom view when its print and display options are fetched, and
        /// whose Workbook is used to resolve theme and indexed colors in LoadColorElement.
        /// </summary>
        private Worksheet _worksheet = null;

        /// <summary>
        /// Conditional formatting parse state shared by every static handler below; handlers return
        /// early when it is null, some of them through ConditionalFormatInfo.Assert.
        /// </summary>
        internal ConditionalFormatInfo _conditionalFormatInfo;

        #region CF 2007

        /// <summary>
        /// Runs at the end of a 2009 cfRule and pairs it with a main-namespace rule that was parked
        /// under the same id. For example, if a main rule declared ext id {A} and was stored in
        /// ExtLstPending, a 2009 rule whose Id is {A} is attached to it and the entry is removed.
        /// </summary>
        private static void LoadCfRuleEndElement2009(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;

            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;


            // Removing the entry after a match means each parked rule receives at most one 2009
            // rule; a 2009 rule with an empty Id or no parked partner is kept in TempRules
            // instead.
            CfRuleInfo reappliedRule = null;
            if (!string.IsNullOrEmpty(rule.Id) &&
                helper.ExtLstPending.TryGetValue(rule.Id, out reappliedRule))
            {
                reappliedRule.SetX14Rule(rule);
                helper.ExtLstPending.Remove(rule.Id);
            }
            else
            {
                helper.TempRules.Add(rule);
            }

        }

        /// <summary>
        /// Builds a CfRuleInfo from the current main-namespace cfRule element and adds it to Rules.
        /// It is also made CurrentRule so that the child element handlers attach their data to it
        /// until LoadCfRuleEndElement clears it.
        /// </summary>
        private static void LoadCfRuleElement(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;

            var rule = CfRuleInfo.FromElement(partManager, helper, false, "http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule");
            helper.Rules.Add(rule);

            helper.CurrentRule = rule;
        }

        /// <summary>
        /// At the end of a main cfRule, a rule that received an ExtLstId from LoadIdElement2009 is
        /// parked in ExtLstPending, keyed by that id, for LoadCfRuleEndElement2009 to pair later.
        /// </summary>
        private static void LoadCfRuleEndElement(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;
            if (!string.IsNullOrEmpty(helper.CurrentRule.ExtLstId))
            {
                helper.ExtLstPending.Add(helper.CurrentRule.ExtLstId, helper.CurrentRule);
            }
            // Clearing CurrentRule keeps elements read after this rule from being attached to it.
            helper.CurrentRule = null;
        }

        #endregion

        #region X14
        /// <summary>
        /// Sets IsParsingCfvoX14 before reading the cfvo, so that LoadFElement2006 writes formula
        /// text into this cfvo's Value instead of adding it to the rule's Formulas;
        /// LoadCfvoEndElement2009 clears the flag again.
        /// </summary>
        private static void LoadCfvoElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo rule = null;
            GetConditionalFormatInfo(partManager, out rule);
            if (rule != null)
                rule.IsParsingCfvoX14 = true;

            LoadCfvoElementHelper(partManager, true);
        }
        private static void LoadCfvoEndElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo rule = null;
            GetConditionalFormatInfo(partManager, out rule);
            if (rule != null)
                rule.IsParsingCfvoX14 = false;
        }

        private static void LoadCfvoElement(XmlPartManagerBase partManager)
        {
            LoadCfvoElementHelper(partManager, false);
        }
        /// <summary>
        /// Shared by both cfvo variants. It reads type, value and greater-or-equal through the
        /// namespace-matching reader, then appends a CfvoWrapper to the current rule's Values, so
        /// the order of the values follows document order.
        /// </summary>
        private static void LoadCfvoElementHelper(XmlPartManagerBase partManager, bool isX14)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;

            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;

            // These defaults stand for anything the reader leaves unset: the enum's default value,
            // a null value and greater-or-equal false.
            ST_CfvoType type = default(ST_CfvoType);
            string val = null;
            bool greatOrEqual = false;

            if (isX14)
                NS.SpreadsheetML2009Main.ReadCfvoElement(partManager, ref type, ref val, ref greatOrEqual);
            else
                NS.SpreadsheetMLMain.ReadCfvoElement(partManager, ref type, ref val, ref greatOrEqual);


            var cfvo = new CfvoWrapper
            {
                Type = type,
                Value = val,
                GreaterOrEqual = greatOrEqual
            };
            rule.Values.Add(cfvo);

        }

        private static void LoadColorScaleElement(XmlPartManagerBase partManager)
        {
        }
        /// <summary>
        /// Handles a main-namespace color element in three contexts. If a ColorInfo is already on
        /// the ContextStack, as inside a style element, that ColorInfo is initialized from the
        /// parsed color against the workbook. Otherwise, inside a cfRule with an open dxf, the
        /// color becomes the DxfInfo's font color; with no open dxf it is appended to the rule's
        /// Colors. With no helper or no current rule, the color is dropped.
        /// </summary>
        internal static void LoadColorElement(XmlPartManagerBase partManager)
        {
            var objModelPartManager = partManager as ObjectModelWorksheetPartManager;
            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://purl.oclc.org/ooxml/spreadsheetml/main/color");


            var parentColorInfo = partManager.ContextStack.Get<ColorInfo>();
            if (parentColorInfo != null)
            {
                parentColorInfo.InitializeFrom(result, objModelPartManager._worksheet.Workbook);
            }
            else
            {
                var helper = objModelPartManager._conditionalFormatInfo;
                if (helper == null)
                    return;
                var rule = helper.CurrentRule;
                if (rule == null)
                    return;

                if (rule.CurrentDxf != null)
                    partManager.ContextStack.Get<DxfInfo>().FontColorInfo = result;
                else
                    rule.Colors.Add(result);


            }
        }
        /// <summary>
        /// Accepts only the listed main and 2009 color element names and returns null for any other
        /// name without reading anything. For a listed name it reads the CT_Color attributes;
        /// attributes that are absent stay null, except Tint, which defaults to 0.
        /// </summary>
        private static ColorInfo LoadConditionalFormattingColorElementHelper(XmlPartManagerBase partManager, string elementName)
        {
            bool? auto = null;
            uint? indexed = null;
            ST_UnsignedIntHex? rgb = null;
            uint? theme = null;
            double tint = 0;

            bool retrieved = false;
            switch(elementName)
            {
                case "http://purl.oclc.org/ooxml/spreadsheetml/main/color":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor":
                case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor":
                    retrieved = true;
                    break;
            }

            if (!retrieved)
                return null;

            NS.SpreadsheetMLMain.ReadCT_ColorElement(partManager, elementName, ref auto, ref indexed, ref rgb, ref theme, ref tint);

            var result = new ColorInfo
            {
                Auto = auto,
                Indexed = indexed,
                RGB = rgb,
                Theme = theme,
                Tint = tint
            };

            return result;
        }
        /// <summary>
        /// Handles the f element of the 2006 namespace. Outside a 2009 cfvo its text is appended to
        /// the rule's Formulas. Inside one it overwrites the Value of the most recently added cfvo,
        /// and is dropped if no cfvo exists yet. Null text is ignored in both cases.
        /// </summary>
        private static void LoadFElement2006(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (helper == null)
                return;
            var rule = helper.CurrentRule;
            if (rule == null)
                return;

            string val;
            NS.Excel2006Main.ReadFElement(partManager, out val);
            if (val != null)
            {
                if (!rule.IsParsingCfvoX14)
                    rule.Formulas.Add(val);
                else if (rule.Values.Count >= 1)
                    rule.Values[rule.Values.Count - 1].Value = val;
            }
        }
        internal static void LoadIconSetElement2009(XmlPartManagerBase partManager)
        {
            LoadIconSetElementHelper(partManager, true);
        }
        internal static void LoadIconSetElement(XmlPartManagerBase partManager)
        {
            LoadIconSetElementHelper(partManager, false);
        }
        /// <summary>
        /// Shared by the main and 2009 icon set elements, both read through the main-namespace
        /// reader. The type defaults to _3TrafficLights1 when the reader leaves it unset. Custom is
        /// taken from the element only for the 2009 variant and is forced to false otherwise.
        /// </summary>
        private static void LoadIconSetElementHelper(XmlPartManagerBase partManager, bool isX14)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;
            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;


            var iconSetType = ST_IconSetType._3TrafficLights1;
            bool percentile = false, reverse = false;
            bool? showValue = null;
            bool customValue = false;
            NS.SpreadsheetMLMain.ReadIconSetElement(partManager,
                ref iconSetType, ref percentile, ref reverse, ref showValue, ref customValue);
                

            rule.IconSet.Type = iconSetType;
            rule.IconSet.Percentile = percentile;
            rule.IconSet.Reverse = reverse;
            rule.IconSet.ShowValue = showValue;
            rule.IconSet.Custom = isX14 ? customValue : false;
        }
        /// <summary>
        /// Appends one icon criterion to the current rule's icon set, in document order. Here
        /// helper holds the rule given out by GetConditionalFormatInfo, and the method returns when
        /// that call returns null. The unsigned icon id is cast to int.
        /// </summary>
        private static void LoadCfIconElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo helper = null;
            if (GetConditionalFormatInfo(partManager, out helper) == null)
                return;

            ST_IconSetType iconSet;
            uint id;
            NS.SpreadsheetML2009Main.ReadCfIconElement(partManager, out iconSet, out id);

            var criterionInfo = new IconCriterionWrapper
            {
                IconSet = iconSet,
                Id = (int)id
            };
            helper.IconSet.Criteria.Add(criterionInfo);
        }
        private static void LoadColorScaleElement2009(XmlPartManagerBase partManager)
        {
        }

        /// <summary>
        /// Main-namespace data bar: only the minimum length, maximum length and show-value flag are
        /// read; the other DataBar properties keep whatever values they already had.
        /// </summary>
        internal static void LoadDatabarElement(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;

            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;

            uint? max, min;
            bool? showValue;
            NS.SpreadsheetMLMain.ReadDatabarElement(partManager, out max, out min, out showValue);
            

            rule.DataBar.MinLength = min;
            rule.DataBar.MaxLength = max;
            rule.DataBar.ShowValue = showValue;


        }

        /// <summary>
        /// The 2009 data bar adds border, gradient, direction, negative-color and axis attributes.
        /// All are nullable, so an attribute missing from the element is stored as null on the
        /// rule's DataBar rather than as a default.
        /// </summary>
        internal static void LoadDatabarElement2009(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;
            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;

            uint? max, min;
            bool? showValue, hasBorder, hasGradient;
            ST_DataBarDirection? direction;
            bool? negativeFillSame, negativeBorderSame;
            ST_DataBarAxisPosition? axisPosition;
            NS.SpreadsheetML2009Main.ReadDatabarElement(partManager, out max, out min, out showValue, out hasBorder, out hasGradient, out direction, out negativeFillSame, out negativeBorderSame, out axisPosition);


            rule.DataBar.MaxLength = max;
            rule.DataBar.MinLength = min;
            rule.DataBar.ShowValue = showValue;
            rule.DataBar.HasBorder = hasBorder;
            rule.DataBar.HasGradient = hasGradient;
            rule.DataBar.Direction = direction;
            rule.DataBar.NegativeBarColorSameAsPositive = negativeFillSame;
            rule.DataBar.NegativeBarBorderColorSameAsPositive = negativeBorderSame;
            rule.DataBar.AxisPosition = axisPosition;

        }

        /// <summary>
        /// Each of the 2009 data bar color handlers below reads its own element name through the
        /// shared color helper and stores the result in one matching DataBar slot of the rule given
        /// out by GetConditionalFormatInfo.
        /// </summary>
        internal static void LoadFillColorElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor");
            helper.DataBar.FillColor = result;


        }
        internal static void LoadBorderColorElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor");
            helper.DataBar.BorderColor = result;

        }
        internal static void LoadAxisColorElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor");
            helper.DataBar.AxisColor = result;

        }
        internal static void LoadNegativeFillColorElement2009(XmlPartManagerBase partManager)
        {

            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor");
            helper.DataBar.NegativeFillColor = result;

        }
        internal static void LoadNegativeBorderColorElement2009(XmlPartManagerBase partManager)
        {

            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor");
            helper.DataBar.NegativeBorderColor = result;

        }
        /// <summary>
        /// A 2009 color element is appended to the rule's Colors list in document order, with no
        /// dxf or ContextStack check, unlike the main-namespace LoadColorElement.
        /// </summary>
        internal static void LoadColorElement2009(XmlPartManagerBase partManager)
        {
            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);

            var result = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color");
            helper.Colors.Add(result);

        }
        /// <summary>
        /// Stores the 2009 id element text as the current rule's ExtLstId, which
        /// LoadCfRuleEndElement then uses as the ExtLstPending key; nothing is read when there is
        /// no helper or no current rule.
        /// </summary>
        internal static void LoadIdElement2009(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (helper != null)
            {
                var rule = helper.CurrentRule;
                if (rule != null)
                {
                    string id;
                    NS.SpreadsheetML2009Main.ReadIdElement(partManager, out id);
                    rule.ExtLstId = id;
                }
            }


        }

        /// <summary>
        /// Pushes a fresh DxfInfo so that the forwarded style loaders and LoadColorElement find it
        /// on the ContextStack. It is also set as the rule's CurrentDxf, which LoadColorElement
        /// checks to send colors to the font.
        /// </summary>
        private static void LoadDxfElement2009(XmlPartManagerBase partManager)
        {
            DxfInfo dxf = new DxfInfo();
            partManager.ContextStack.Push(dxf);

            CfRuleInfo helper = null;
            GetConditionalFormatInfo(partManager, out helper);
            if (helper != null)
                helper.CurrentDxf = dxf;
        }

        /// <summary>
        /// Converts the collected DxfInfo to a cell format and appends it to the load manager's
        /// Dxfs. The index is read before Add, so with three formats already loaded the new one
        /// gets index 3, and that index becomes the rule's DxfId. CurrentDxf is then cleared, so
        /// later colors go back to the rule's Colors list.
        /// </summary>
        private static void LoadDxfEndElement2009(XmlPartManagerBase partManager)
        {
            var dxf = partManager.ContextStack.Get<DxfInfo>();
            if (dxf == null)
                return;

            var docMgr = GetExcelDocumentManager(partManager);
            uint thisIx = (uint)docMgr.LoadManager.Dxfs.Count;
            docMgr.LoadManager.Dxfs.Add(dxf.ToCellFormat(docMgr.LoadManager));

            CfRuleInfo helper = null;
            if (!ConditionalFormatInfo.Assert(GetConditionalFormatInfo(partManager, out helper)))
                return;

            helper.DxfId = thisIx;
            helper.CurrentDxf = null;
        }

        /// <summary>
        /// The style sub-elements of a conditional format dxf (alignment, border, fill, colors,
        /// number format, protection, font) reuse the styles part loaders unchanged through the
        /// wrappers below.
        /// </summary>
        private static void LoadAlignmentElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadAlignmentElement(partManager);
        }

        private static void LoadBorderElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadBorderElement(partManager);
        }

        /// <summary>
        /// Passes the border-side reader delegate, the accessor that picks the side out of a
        /// BorderInfo, and the optional conformance class straight through.
        /// </summary>
        private static void LoadBorderSideElement(XmlPartManagerBase partManager, ObjectModelStylesPartManager.ReadCT_BorderElement readElement, Func<BorderInfo, BorderStyleInfo> getBorderStyleInfo, ST_ConformanceClass? expectedConformance = null)
        {
            ObjectModelStylesPartManager.LoadBorderSideElement(partManager, readElement, getBorderStyleInfo, expectedConformance);
        }

        private static void LoadFillElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadFillElement(partManager);
        }

        private static void LoadPatternFillElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadPatternFillElement(partManager);
        }

        private static void LoadGradientFillElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadGradientFillElement(partManager);
        }

        private static void LoadBgColorElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadBgColorElement(partManager);
        }

        private static void LoadFgColorElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadFgColorElement(partManager);
        }

        private static void LoadNumFmtElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadNumFmtElement(partManager);
        }

        private static void LoadProtectionElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadProtectionElement(partManager);
        }

        private static void LoadFontElement(XmlPartManagerBase partManager)
        {
            ObjectModelStylesPartManager.LoadFontElement(partManager);
        }

        /// <summary>
        /// Appends the formula element's text to the current rule's Formulas, keeping document
        /// order, so the first formula read stays at index 0.
        /// </summary>
        private static void LoadFormulaElement(XmlPartManagerBase partManager)
        {
            var helper = ((ObjectModelWorksheetPartManager)partManager)._conditionalFormatInfo;
            if (!ConditionalFormatInfo.Assert(helper))
                return;
            var rule = helper.CurrentRule;
            if (!CfRuleInfo.Assert(rule))
                return;


            string formula = null;
            NS.SpreadsheetMLMain.ReadFormulaElement(partManager, ref formula);


            rule.Formulas.Add(formula);
        }


        #endregion

        #region Controls
        /// <summary>
        /// Reads the shape id, relationship id and name of a control. Round-trip data found through
        /// the relationship is claimed once: if it has already been consumed, the method returns
        /// and pushes nothing. Otherwise it is marked consumed.
        /// </summary>
        private static void LoadControlElement(XmlPartManagerBase partManager)
        {
            uint shapeId;
            string relId;
            string name;
            NS.SpreadsheetMLMain.ReadControlElement(partManager, out shapeId, out relId, out name);

            var docMgr = GetExcelDocumentManager(partManager);
            RoundTripControlData data = ((OfficeDocumentManager)docMgr).GetRelationshipDataFromActivePart(relId) as RoundTripControlData;
            if (data != null)
            {
                if (data.HasBeenConsumed)
                    return;

                data.HasBeenConsumed = true;
            }

            // Reuses a legacy shape already registered under this shape id, or creates and
            // registers a new UnknownShape. The round-trip data, which may be null, is attached to
            // it, and the shape is pushed for the handlers of nested elements.
            UnknownShape shape;
            if (!docMgr.LoadManager.LoadedLegacyShapesByShapeId.TryGetValue(shapeId, out shape))
            {
                shape = new UnknownShape();
                shape.ShapeId = shapeId;
                docMgr.LoadManager.LoadedLegacyShapesByShapeId.Add(shapeId, shape);
            }
            shape.ControlData2007 = data;

            partManager.ContextStack.Push(shape);


        }

        private static void LoadControlPrElement(XmlPartManagerBase partManager)
        {
            bool locked;
            bool defaultSize;
            bool print;
            bool disabled;
            bool recalcAlways;
            bool uiObject;
            bool autoFill;
            bool autoLine;
            bool autoPict;
            string macro;
            string altText;
            string linkedCell;
            string listFillRange;
            string cf;
            string relId;
            NS.SpreadsheetMLMain.ReadControlPrElement(partManager, 
                out locked, out defaultSize, out print, out disabled, out recalcAlways, out uiObject, 
                out autoFill, out autoLine, out autoPict, out macro, out altText, out linkedCell, 
                out listFillRange, out cf, out relId);
        }

        private static void LoadControlsElement(XmlPartManagerBase partManager)
        {
        }
        #endregion
        /// <summary>
        /// Normalizes the loaded formula text and parses it in A1 mode with the invariant culture,
        /// the workbook's current format and the load manager's ordered external references. The
        /// result is cast to SingleTargetFormula and handed to setFormula together with the origin
        /// cell's address text in the worksheet's reference mode.
        /// </summary>
        private static void LoadCT_FormulaElement(XmlPartManagerBase partManager, WorksheetCell originCell, string value, FormulaType formulaType, Action<SingleTargetFormula, string> setFormula)
        {
            var mgr = GetExcelDocumentManager(partManager);
            var wbook = mgr.Workbook;
            WorkbookLoadManagerExcel2007.PreprocessLoadedFormula(ref value);

            setFormula((SingleTargetFormula)Formula.Parse(value, CellReferenceMode.A1, formulaType, wbook.CurrentFormat, CultureInfo.InvariantCulture, mgr.LoadManager.OrderedExternalReferences), originCell.ToString(originCell.Worksheet.CellReferenceMode, false));
        }
        private static void LoadCustomSheetViewElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadCustomSheetViewElement();
        }
        /// <summary>
        /// Finds the workbook custom view by the element's guid and ignores the element when there
        /// is none. It pushes the view's print options for this worksheet, when available, and then
        /// its display options, before copying the view attributes onto the display options.
        /// </summary>
        private void LoadCustomSheetViewElement()
        {
            ST_Guid guid;
            uint magnificationInCurrentView;
            uint gridlineColorIndex;
            bool showPageBreaks;
            bool showFormulas;
            bool showGridlines;
            bool showRowColumnHeaders;
            bool showOutlineSymbols;
            bool showZeroValues;
            bool fitToPage;
            bool printArea;
            bool filter;
            bool showAutoFilter;
            bool hiddenRows;
            bool hiddenColumns;
            ST_SheetState visibility;
            bool filterUnique;
            ST_SheetViewType view;
            bool showRuler;
            string topLeftCell;
            NS.SpreadsheetMLMain.ReadCustomSheetViewElement(this,
                out guid,
                out magnificationInCurrentView,
                out gridlineColorIndex,
                out showPageBreaks,
                out showFormulas,
                out showGridlines,
                out showRowColumnHeaders,
                out showOutlineSymbols,
                out showZeroValues,
                out fitToPage,
                out printArea,
                out filter,
                out showAutoFilter,
                out hiddenRows,
                out hiddenColumns,
                out visibility,
                out filterUnique,
                out view,
                out showRuler,
                out topLeftCell);
            var customView = this.ExcelDocumentManager.Workbook.CustomViews[(Guid)guid];
            if (customView == null)
                return;

            var printOptions = customView.GetPrintOptions(_worksheet, true);
            if (printOptions != null)
                this.ContextStack.Push(printOptions);

            var ops = customView.GetDisplayOptions(_worksheet, true);
            if (ops == null)
                return;

            this.ContextStack.Push(ops);

            ops.MagnificationInCurrentView = (int)magnificationInCurrentView;
            // Any gridline color index other than 64 turns off automatic gridline color; the index
            // itself is stored in every case.
            if (gridlineColorIndex != (uint)64)
                ops.UseAutomaticGridlineColor = false;
            ops.GridlineColorIndex = (int)gridlineColorIndex;
            ops.ShowFormulasInCells = showFormulas;
            ops.ShowGridlines = showGridlines;
            ops.ShowRowAndColumnHeaders = showRowColumnHeaders;
            ops.ShowOutlineSymbols = showOutlineSymbols;
            ops.ShowZeroValues = showZeroValues;
            ops.Visibility = XlsxUtilities.ToWorksheetVisibility(visibility);
            ops.View = XlsxUtilities.ToWorksheetView(view);
            ops.ShowRulerInPageLayoutView = showRuler;

            // The top-left cell is parsed as an A1 address in the 2007 format. If it cannot be
            // parsed, the method returns and the unfrozen pane settings stay unchanged, while the
            // options set above are kept.
            if (topLeftCell != null)
            {
                short colIx;
                int rowIx;
                if (!Utilities.ParseA1CellAddress(topLeftCell, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, out colIx, out rowIx))
                    return;

                var f = ops.UnfrozenPaneSettings;
                f.FirstRowInTopPane = rowIx;
                f.FirstColumnInLeftPane = colIx;
            }
        }

        private static void LoadCustomSheetViewsElement(XmlPartManagerBase partManager)
        {
        }

        private static void LoadDataValidationElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadDataValidationElement();
        }
        /// <summary>
        /// Builds a data validation rule from a main or 2009 dataValidation element and pushes it,
        /// wrapped in a DVInfo, onto the ContextStack.
        /// </summary>
        private void LoadDataValidationElement()
        {
            var info = new DVInfo();

            ST_DataValidationType t; 
            ST_DataValidationErrorStyle es; 
            ST_DataValidationImeMode ime; 
            ST_DataValidationOperator o;
            bool allowBlank, showDropDown, showInputMessage, showErrorMessage;
            string errorTitle, error, promptTitle, prompt;
            // Only the main-namespace reader fills info.Sqref; for the 2009 element the Sqref is
            // not read here and keeps its default.
            if (this.XmlReadManager.CurrentElementName.GetStrictQualifiedName(DocumentManager) == "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/dataValidation")
                NS.SpreadsheetML2009Main.ReadDataValidationElement(this, out t, out es, out ime, out o, out allowBlank, out showDropDown, out showInputMessage, out showErrorMessage, out errorTitle, out error, out promptTitle, out prompt);
            else
                NS.SpreadsheetMLMain.ReadDataValidationElement(this, out info.Sqref, out t, out es, out ime, out o, out allowBlank, out showDropDown, out showInputMessage, out showErrorMessage, out errorTitle, out error, out promptTitle, out prompt);

            DataValidationRule dvr;
            // An unrecognized validation type, or an unrecognized operator for the comparison
            // types, makes the method return without pushing any DVInfo.
            switch (t)
            {
                default: return;

                case ST_DataValidationType.none:
                    {
                        dvr = new AnyValueDataValidationRule();
                        break;
                    }
                case ST_DataValidationType.list:
                    {
                        // ShowDropdown is stored as the negation of the showDropDown attribute
                        // read from the element.
                        dvr = new ListDataValidationRule
                        {
                            ShowDropdown = !showDropDown
                        };
                        break;
                    }
                case ST_DataValidationType.custom:
                    {
                        dvr = new CustomDataValidationRule();
                        break;
                    }
                case ST_DataValidationType.whole:
                case ST_DataValidationType.@decimal:
                case ST_DataValidationType.date:
                case ST_DataValidationType.time:
                case ST_DataValidationType.textLength:
                    {
                        // Comparison types pick the rule class by operator: between and notBetween
                        // take two constraints, and the other six operators take one. Type and
                        // operator are mapped through XlsxUtilities and then cast to the
                        // rule-specific enums.
                        switch (o)
                        {
                            default: return;

                            case ST_DataValidationOperator.between:
                            case ST_DataValidationOperator.notBetween:
                                {
                                    dvr = new TwoConstraintDataValidationRule((TwoConstraintDataValidationOperator)XlsxUtilities.ToDataValidationOperatorType(o), (DataValidationCriteria)XlsxUtilities.ToDataValidationType(t));
                                    break;
                                }
                            case ST_DataValidationOperator.equal:
                            case ST_DataValidationOperator.greaterThan:
                            case ST_DataValidationOperator.greaterThanOrEqual:
                            case ST_DataValidationOperator.lessThan:
                            case ST_DataValidationOperator.lessThanOrEqual:
                            case ST_DataValidationOperator.notEqual:
                                {
                                    dvr = new OneConstraintDataValidationRule((OneConstraintDataValidationOperator)XlsxUtilities.ToDataValidationOperatorType(o), (DataValidationCriteria)XlsxUtilities.ToDataValidationType(t));
                                    break;
                                }
                        }
                        break;
                    }
            }

            // The error and prompt descriptions are unescaped before being assigned, so the rule
            // holds the unescaped text.
            error = DataValidationUnescapeDescription(error);
            prompt = DataValidationUnescapeDescription(prompt);

            dvr.AllowNullInternal = allowBlank;
            dvr.ErrorStyle = XlsxUtilities.ToDataValidationErrorStyle(es);

            dvr.ShowInputMessage = showInputMessage;
            dvr.ShowErrorMessageForInvalidValue = showErrorMessage;

            dvr.InputMessageTitle = promptTitle;
            dvr.InputMessageDescription = prompt;

            dvr.ErrorMessageTitle = errorTitle;
            dvr.ErrorMessageDescription = error;

            // The finished rule goes into the DVInfo, which is pushed so that handlers for the
            // elements that follow can complete it.
            info.Rule = dvr;
            base.ContextStack.Push(info);
        }
        /// <summary>
        /// Forwards the dataValidation end element to the instance handler of this class.
        /// </summary>
        private static void LoadDataValidationEndElement(XmlPartManagerBase partManager)
        {
            ((ObjectModelWorksheetPartManager)partManager).LoadDataValidationEndElement();
        }
    }
}
