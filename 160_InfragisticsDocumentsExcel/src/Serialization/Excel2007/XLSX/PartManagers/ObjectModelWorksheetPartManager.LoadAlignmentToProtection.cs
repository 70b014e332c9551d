/*
 * Handles elements met while a worksheet part of an XLSX package is read, mostly building
 * conditional formatting rules in the part manager's _conditionalFormatInfo. A base cfRule start
 * element creates a rule and makes it CurrentRule; its child handlers (cfvo, color, f and formula,
 * iconSet, dataBar, dxf, id) then add to that rule until the end handler clears it. A base rule
 * that carries an extension id waits in ExtLstPending under that id, and a 2009 rule with the same
 * Id is attached to it at its own end, so the base rule must end first. Cell formatting elements
 * are passed to ObjectModelStylesPartManager, while control and custom sheet view handlers push
 * objects onto ContextStack for the handlers of nested elements.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.Core;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using NamespaceDefinitions = Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	internal sealed partial class ObjectModelWorksheetPartManager : Infragistics.Documents.OfficeOpenXml.Excel.PartManagers.WorksheetPartManager
	{
		#region Fields


		#endregion //Fields

		#region Methods

		#region Conditional Formatting


		#region LoadCfRuleEndElement2009

		/// <summary>
		/// Runs at the end of a 2009-namespace cfRule. If its Id was registered in ExtLstPending by
		/// LoadCfRuleEndElement, the 2009 rule is attached to that base rule with SetX14Rule.
		/// Otherwise it is kept in TempRules. For example, a base rule whose ExtLstId is "A" ends
		/// first and is stored under "A"; a later 2009 rule with Id "A" then finds it.
		/// </summary>
		private static void LoadCfRuleEndElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			// When this check fails the element is ignored; the same guard pattern recurs in the
			// other handlers.
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			CfRuleInfo matchingPendingRule = null;
			// An empty or missing Id is never looked up, so such a rule always goes to TempRules.
			if (!string.IsNullOrEmpty(rule.Id) && cfInfo.ExtLstPending.TryGetValue(rule.Id, out matchingPendingRule))
			{
				matchingPendingRule.SetX14Rule(rule);
				// Removing the entry means a second 2009 rule with the same Id finds no match and
				// lands in TempRules instead.
				cfInfo.ExtLstPending.Remove(rule.Id);
			}
			else
			{
				cfInfo.TempRules.Add(rule);
			}
		}

		#endregion //LoadCfRuleEndElement2009

		#region LoadCfRuleElement (static)

		/// <summary>
		/// Creates the rule for a main-namespace cfRule, records it in Rules, and makes it
		/// CurrentRule. The child handlers below read CurrentRule, so they only take effect between
		/// this call and LoadCfRuleEndElement.
		/// </summary>
		private static void LoadCfRuleElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = CfRuleInfo.FromElement(partManager, cfInfo, false, "http://purl.oclc.org/ooxml/spreadsheetml/main/cfRule");
			cfInfo.Rules.Add(rule);
			cfInfo.CurrentRule = rule;
		}

		#endregion //LoadCfRuleElement

		#region LoadCfRuleEndElement (static)

		/// <summary>
		/// At the end of a base cfRule, registers the rule under the extension id read by
		/// LoadIdElement2009, so that LoadCfRuleEndElement2009 can pair it with its 2009
		/// counterpart later.
		/// </summary>
		private static void LoadCfRuleEndElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			if (!string.IsNullOrEmpty(cfInfo.CurrentRule.ExtLstId))
				cfInfo.ExtLstPending.Add(cfInfo.CurrentRule.ExtLstId, cfInfo.CurrentRule);

			// Clearing CurrentRule closes the rule; handlers that null-check it then ignore any
			// later stray child elements.
			cfInfo.CurrentRule = null;
		}

		#endregion //LoadCfRuleEndElement

		#region LoadCfvoElement2009 (static)

		/// <summary>
		/// Sets IsParsingCfvoX14 before the cfvo is read. While the flag is set, an f child handled
		/// by LoadFElement2006 writes its text into this cfvo's Value instead of into the rule's
		/// Formulas. LoadCfvoEndElement2009 clears the flag again.
		/// </summary>
		private static void LoadCfvoElement2009(XmlPartManagerBase partManager)
		{
			CfRuleInfo ruleInfo;
			GetConditionalFormatInfo(partManager, out ruleInfo);

			if (ruleInfo != null)
				ruleInfo.IsParsingCfvoX14 = true;
			LoadCfvoElementHelper(partManager, true);
		}

		#endregion //LoadCfvoElement2009

		#region LoadCfvoEndElement2009 (static)

		/// <summary>
		/// Ends the window opened by LoadCfvoElement2009, so later f elements go back to
		/// rule.Formulas.
		/// </summary>
		private static void LoadCfvoEndElement2009(XmlPartManagerBase partManager)
		{
			CfRuleInfo ruleInfo;
			GetConditionalFormatInfo(partManager, out ruleInfo);

			if (ruleInfo != null)
				ruleInfo.IsParsingCfvoX14 = false;
		}

		#endregion //LoadCfvoEndElement2009

		#region LoadCfvoElement (static)

		private static void LoadCfvoElement(XmlPartManagerBase partManager)
		{
			LoadCfvoElementHelper(partManager, false);
		}

		#endregion //LoadCfvoElement

		#region LoadCfvoElementHelper (static)

		/// <summary>
		/// Reads the cfvo's type, value and greater-or-equal flag with the reader for the namespace
		/// given by isX14. The result is appended to the current rule's Values, so Values keeps the
		/// order of the document.
		/// </summary>
		private static void LoadCfvoElementHelper(XmlPartManagerBase partManager, bool isX14)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			ST_CfvoType type;
			string value;
			bool greaterOrEqual;

			if (isX14)
				SpreadsheetML2009Main.ReadCfvoElement(partManager, out type, out value, out greaterOrEqual);
			else
				SpreadsheetMLMain.ReadCfvoElement(partManager, out type, out value, out greaterOrEqual);

			var cfvo = new CfvoWrapper() { Type = type, Value = value, GreaterOrEqual = greaterOrEqual };
			rule.Values.Add(cfvo);
		}

		#endregion //LoadCfvoElementHelper

		#region LoadColorScaleElement (static)

		private static void LoadColorScaleElement(XmlPartManagerBase partManager)
		{
		}

		#endregion //LoadColorScaleElement

		#region LoadColorElement (internal static)

		/// <summary>
		/// Reads a main-namespace color. If a ColorInfo is already on ContextStack, that object is
		/// initialized from the read color against the workbook, and the rule is not touched.
		/// Otherwise the color goes to the current rule: into the DxfInfo's FontColorInfo while a
		/// dxf is open, or else it is appended to rule.Colors in the order of the document.
		/// </summary>
		internal static void LoadColorElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			var colorInfo = LoadConditionalFormattingColorElementHelper(partManager, "http://purl.oclc.org/ooxml/spreadsheetml/main/color");
			var earlierColorInfo = partManager.ContextStack.Get<ColorInfo>();
			if (earlierColorInfo != null) // dxf or fill or font
			{
				earlierColorInfo.InitializeFrom(colorInfo, _this._worksheet.Workbook);
				return;
			}

			// With no conditional format or no current rule, the color is dropped silently rather
			// than asserted.
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (cfInfo == null)
				return;

			var rule = cfInfo.CurrentRule;
			if (rule == null)
				return;

			if (rule.CurrentDxf != null)
			{
				DxfInfo dxfInfo = partManager.ContextStack.Get<DxfInfo>();
				dxfInfo.FontColorInfo = colorInfo;
			}
			else
				rule.Colors.Add(colorInfo);
		}

		#endregion //LoadColorElement

		#region LoadConditionalFormattingColorElementHelper (static)

		/// <summary>
		/// Returns null without reading anything when elementName is not one of the listed color
		/// elements. Otherwise it reads the CT_Color attributes into a new ColorInfo. Because the
		/// values are passed by ref, any attribute the reader leaves untouched keeps its starting
		/// null, or 0 for tint.
		/// </summary>
		private static ColorInfo LoadConditionalFormattingColorElementHelper(XmlPartManagerBase partManager, string elementName)
		{
			bool? auto = null;
			uint? indexed = null;
			ST_UnsignedIntHex? rgb = null;
			uint? theme = null;
			double tint = 0;

			bool isCorrectElement = false;
			switch (elementName)
			{
				case "http://purl.oclc.org/ooxml/spreadsheetml/main/color":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor":
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor":
					isCorrectElement = true;
					break;
			}

			if (!isCorrectElement)
				return null;

			SpreadsheetMLMain.ReadCT_ColorElement(partManager, elementName, ref auto, ref indexed, ref rgb, ref theme, ref tint);
			var color = new ColorInfo()
			{
				Auto = auto,
				Indexed = indexed,
				RGB = rgb,
				Theme = theme,
				Tint = tint,
			};
			return color;
		}

		#endregion //LoadConditionalFormattingColorElementHelper

		#region LoadFElement2006 (static)

		/// <summary>
		/// Handles an f element. Nothing happens with no current rule or a null formula. Outside a
		/// 2009 cfvo the text is added to rule.Formulas. Inside one, it replaces the Value of the
		/// last entry in rule.Values, which is the cfvo that LoadCfvoElementHelper just appended.
		/// With no entries at all, the text is dropped.
		/// </summary>
		private static void LoadFElement2006(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (cfInfo == null)
				return;

			var rule = cfInfo.CurrentRule;
			if (rule == null)
				return;

			string formula;
			Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions.Excel2006Main.ReadFElement(partManager, out formula);
			if (formula != null)
			{
				bool isParsingCfvoX14 = rule.IsParsingCfvoX14;
				if (!isParsingCfvoX14)
					rule.Formulas.Add(formula);
				else
				{

					if (rule.Values.Count >= 1)
					{
						var previous = rule.Values[rule.Values.Count - 1];
						previous.Value = formula;
					}

				}
			}
		}

		#endregion //LoadFElement2006

		#region LoadIconSetElement2009 (internal static)

		/// <summary>
		/// The 2009 variant is the only path that keeps the icon set's custom flag.
		/// </summary>
		internal static void LoadIconSetElement2009(XmlPartManagerBase partManager)
		{
			LoadIconSetElementHelper(partManager, true);
		}

		#endregion //LoadIconSetElement2009

		#region LoadIconSetElement (internal static)

		internal static void LoadIconSetElement(XmlPartManagerBase partManager)
		{
			LoadIconSetElementHelper(partManager, false);
		}

		#endregion //LoadIconSetElement

		#region LoadIconSetElementHelper

		/// <summary>
		/// Both variants read the attributes with SpreadsheetMLMain.ReadIconSetElement and copy
		/// them onto rule.IconSet. The custom flag is kept only when isX14 is true; for the base
		/// element it is always stored as false.
		/// </summary>
		private static void LoadIconSetElementHelper(XmlPartManagerBase partManager, bool isX14)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			// The starting value is overwritten, because the reader assigns it as an out
			// parameter.
			ST_IconSetType iconSetType = ST_IconSetType.TrafficLights;
			bool percentile, reverse;
			bool? showValue;
			bool custom;
			SpreadsheetMLMain.ReadIconSetElement(partManager, out iconSetType, out percentile, out reverse, out showValue, out custom);
			rule.IconSet.Type = iconSetType;
			rule.IconSet.Percentile = percentile;
			rule.IconSet.Reverse = reverse;
			rule.IconSet.ShowValue = showValue;
			rule.IconSet.Custom = isX14 ? custom : false;
		}

		#endregion //LoadIconSetElementHelper

		#region LoadCfIconElement2009 (static)

		/// <summary>
		/// Reads a 2009 cfIcon and appends a criterion to the rule's IconSet.Criteria, in document
		/// order, with the icon id cast from uint to int. It returns early only when
		/// GetConditionalFormatInfo gives no conditional format info.
		/// </summary>
		private static void LoadCfIconElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);
			if (cfInfo == null)
				return;

			ST_IconSetType iconSet;
			uint iconId;
			SpreadsheetML2009Main.ReadCfIconElement(partManager, out iconSet, out iconId);
			var criterion = new IconCriterionWrapper() { IconSet = iconSet, Id = (int)iconId };
			ruleInfo.IconSet.Criteria.Add(criterion);
		}

		#endregion //LoadCfIconElement2009

		#region LoadColorScaleElement2009 (static)

		private static void LoadColorScaleElement2009(XmlPartManagerBase partManager)
		{
		}

		#endregion //LoadColorScaleElement2009

		#region LoadDatabarElement (internal static)

		/// <summary>
		/// Copies the base dataBar's minimum length, maximum length and show-value flag onto the
		/// current rule's DataBar.
		/// </summary>
		internal static void LoadDatabarElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			uint? maxLength, minLength;
			bool? showValue;
			SpreadsheetMLMain.ReadDatabarElement(partManager, out maxLength, out minLength, out showValue);
			rule.DataBar.MinLength = minLength;
			rule.DataBar.MaxLength = maxLength;
			rule.DataBar.ShowValue = showValue;
		}

		#endregion //LoadDatabarElement

		#region LoadDatabarElement2009 (static)

		/// <summary>
		/// Copies every attribute the 2009 dataBar reader returns onto the current rule's DataBar.
		/// All of them are nullable and are stored exactly as read.
		/// </summary>
		internal static void LoadDatabarElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;
			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			uint? maxLength, minLength;
			bool? showValue, hasBorder, hasGradient, negativeBarColorSameAsPos, negativeBarBorderColorSameAsPos;
			ST_DataBarDirection? direction;
			ST_DataBarAxisPosition? axisPosition;
			SpreadsheetML2009Main.ReadDatabarElement(partManager, out maxLength, out minLength, out showValue, out hasBorder, out hasGradient, out direction, out negativeBarColorSameAsPos, out negativeBarBorderColorSameAsPos, out axisPosition);

			rule.DataBar.MaxLength = maxLength;
			rule.DataBar.MinLength = minLength;
			rule.DataBar.ShowValue = showValue;
			rule.DataBar.HasBorder = hasBorder;
			rule.DataBar.HasGradient = hasGradient;
			rule.DataBar.Direction = direction;
			rule.DataBar.NegativeBarColorSameAsPositive = negativeBarColorSameAsPos;
			rule.DataBar.NegativeBarBorderColorSameAsPositive = negativeBarBorderColorSameAsPos;
			rule.DataBar.AxisPosition = axisPosition;
		}

		#endregion //LoadDatabarElement2009

		#region LoadFillColorElement2009 (internal static)

		/// <summary>
		/// Reads the 2009 fillColor and stores it as the data bar fill of the rule from
		/// GetConditionalFormatInfo. The returned cfInfo is not consulted. The next four handlers
		/// follow the same pattern, each filling one other DataBar color slot.
		/// </summary>
		internal static void LoadFillColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var c = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/fillColor");
			ruleInfo.DataBar.FillColor = c;
		}

		#endregion //LoadFillColorElement2009

		#region LoadBorderColorElement2009 (internal static)

		/// <summary>
		/// Same pattern as the fill handler, storing the 2009 borderColor in DataBar.BorderColor.
		/// </summary>
		internal static void LoadBorderColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var c = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/borderColor");
			ruleInfo.DataBar.BorderColor = c;
		}

		#endregion //LoadBorderColorElement2009

		#region LoadAxisColorElement2009 (internal static)

		/// <summary>
		/// Same pattern, storing the 2009 axisColor in DataBar.AxisColor.
		/// </summary>
		internal static void LoadAxisColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var c = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/axisColor");
			ruleInfo.DataBar.AxisColor = c;
		}

		#endregion //LoadAxisColorElement2009

		#region LoadNegativeFillColorElement2009 (internal static)

		/// <summary>
		/// Same pattern, storing the 2009 negativeFillColor in DataBar.NegativeFillColor.
		/// </summary>
		internal static void LoadNegativeFillColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var c = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeFillColor");
			ruleInfo.DataBar.NegativeFillColor = c;
		}

		#endregion //LoadNegativeFillColorElement2009

		#region LoadNegativeBorderColorElement2009 (internal static)

		/// <summary>
		/// Same pattern, storing the 2009 negativeBorderColor in DataBar.NegativeBorderColor.
		/// </summary>
		internal static void LoadNegativeBorderColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var c = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/negativeBorderColor");
			ruleInfo.DataBar.NegativeBorderColor = c;
		}

		#endregion //LoadNegativeBorderColorElement2009

		#region LoadColorElement2009 (internal static)

		/// <summary>
		/// Appends a 2009-namespace color to the rule's Colors. Unlike LoadColorElement, it does
		/// not consult ContextStack or CurrentDxf.
		/// </summary>
		internal static void LoadColorElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);

			var color = LoadConditionalFormattingColorElementHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/color");
			ruleInfo.Colors.Add(color);
		}

		#endregion //LoadColorElement2009

		#region LoadIdElement2009 (internal static)

		/// <summary>
		/// Stores the id text as the current rule's ExtLstId, which LoadCfRuleEndElement later uses
		/// as the key in ExtLstPending.
		/// </summary>
		internal static void LoadIdElement2009(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (cfInfo == null)
				return;

			var rule = cfInfo.CurrentRule;
			if (rule == null)
				return;

			string guid;
			SpreadsheetML2009Main.ReadIdElement(partManager, out guid);
			rule.ExtLstId = guid;
		}

		#endregion //LoadIdElement2009

		#region LoadDxfElement2009 (static)

		/// <summary>
		/// Pushes a new DxfInfo so that nested format handlers and LoadColorElement find it on
		/// ContextStack. Marking it as the rule's CurrentDxf makes LoadColorElement send colors to
		/// the dxf's font color instead of to rule.Colors.
		/// </summary>
		private static void LoadDxfElement2009(XmlPartManagerBase partManager)
		{
			var dxfInfo = new DxfInfo();
			partManager.ContextStack.Push(dxfInfo);

			CfRuleInfo ruleInfo;
			GetConditionalFormatInfo(partManager, out ruleInfo);
			if (ruleInfo != null)
				ruleInfo.CurrentDxf = dxfInfo;
		}

		#endregion //LoadDxfElement2009

		#region LoadDxfEndElement2009 (static)

		/// <summary>
		/// Converts the DxfInfo to a cell format and appends it to the load manager's Dxfs. The
		/// rule's DxfId is taken from Count before the Add, so it equals the new entry's position;
		/// with three dxfs loaded already, the new one gets index 3. CurrentDxf is then cleared, so
		/// colors go back to rule.Colors.
		/// </summary>
		private static void LoadDxfEndElement2009(XmlPartManagerBase partManager)
		{
			DxfInfo dxfInfo = partManager.ContextStack.Get<DxfInfo>();
			if (dxfInfo == null)
				return;

			var docMgr = GetExcelDocumentManager(partManager);
			uint dxfIndex = (uint)docMgr.LoadManager.Dxfs.Count;
			// The format is appended even if the conditional format check below fails, so the dxf
			// list grows regardless of the rule.
			docMgr.LoadManager.Dxfs.Add(dxfInfo.ToCellFormat(docMgr.LoadManager));

			CfRuleInfo ruleInfo;
			var cfInfo = GetConditionalFormatInfo(partManager, out ruleInfo);
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			ruleInfo.DxfId = dxfIndex;
			ruleInfo.CurrentDxf = null;
		}

		#endregion //LoadDxfEndElement2009

		#endregion //Conditional Formatting

		#region Cells

		#region LoadAlignmentElement (static)

		/// <summary>
		/// This and the following format handlers forward to ObjectModelStylesPartManager with the
		/// same part manager. Alignment, border, fill, number format, protection and font elements
		/// inside a worksheet are thereby read the same way as in the styles part.
		/// </summary>
		private static void LoadAlignmentElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadAlignmentElement(partManager);
		}

		#endregion //LoadAlignmentElement

		#region LoadBorderElement (static)

		private static void LoadBorderElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadBorderElement(partManager);
		}

		#endregion //LoadBorderElement

		#region LoadBorderSideElement (static)

		private static void LoadBorderSideElement(XmlPartManagerBase partManager, ObjectModelStylesPartManager.ReadCT_BorderElement readElement, Func<BorderInfo, BorderStyleInfo> getBorderStyleInfo, ST_ConformanceClass? expectedConformance = null)
		{
			ObjectModelStylesPartManager.LoadBorderSideElement(partManager, readElement, getBorderStyleInfo, expectedConformance);
		}

		#endregion //LoadBorderSideElement

		#region LoadFillElement (static)

		private static void LoadFillElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadFillElement(partManager);
		}

		#endregion //LoadFillElement

		#region LoadPatternFillElement (static)

		private static void LoadPatternFillElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadPatternFillElement(partManager);
		}

		#endregion //LoadPatternFillElement

		#region LoadGradientFillElement (static)

		private static void LoadGradientFillElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadGradientFillElement(partManager);
		}

		#endregion //LoadGradientFillElement

		#region LoadBgColorElement (static)

		private static void LoadBgColorElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadBgColorElement(partManager);
		}

		#endregion //LoadBgColorElement

		#region LoadFgColorElement (static)

		private static void LoadFgColorElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadFgColorElement(partManager);
		}

		#endregion //LoadFgColorElement

		#region LoadNumFmtElement (static)

		private static void LoadNumFmtElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadNumFmtElement(partManager);
		}

		#endregion //LoadNumFmtElement

		#region LoadProtectionElement (static)

		private static void LoadProtectionElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadProtectionElement(partManager);
		}

		#endregion //LoadProtectionElement

		#region LoadFontElement (static)

		private static void LoadFontElement(XmlPartManagerBase partManager)
		{
			ObjectModelStylesPartManager.LoadFontElement(partManager);
		}

		#endregion //LoadFontElement

		#region LoadFormulaElement (static)

		/// <summary>
		/// Appends the formula to the current rule exactly as read. Unlike LoadFElement2006, it
		/// does not check for null or consider IsParsingCfvoX14.
		/// </summary>
		private static void LoadFormulaElement(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager _this = (ObjectModelWorksheetPartManager)partManager;
			ConditionalFormatInfo cfInfo = _this._conditionalFormatInfo;
			if (!ConditionalFormatInfo.Assert(cfInfo))
				return;

			var rule = cfInfo.CurrentRule;
			if (!CfRuleInfo.Assert(rule))
				return;

			string formula = null;
			SpreadsheetMLMain.ReadFormulaElement(partManager, out formula);
			rule.Formulas.Add(formula);
		}

		#endregion //LoadFormulaElement

		#region LoadControlElement

		/// <summary>
		/// Reads a control's shape id and relationship id. Relationship data that is a
		/// RoundTripControlData and was already consumed makes the handler return without pushing
		/// anything; otherwise it is marked consumed, so a second control with the same
		/// relationship id is skipped.
		/// </summary>
		private static void LoadControlElement(XmlPartManagerBase partManager)
		{
			uint shapeId;
			string relId;
			string name;
			SpreadsheetMLMain.ReadControlElement(partManager, out shapeId, out relId, out name);

			var docMgr = GetExcelDocumentManager(partManager);
			var prevData = docMgr.GetRelationshipDataFromActivePart(relId) as RoundTripControlData;
			if (prevData != null)
			{
				if (prevData.HasBeenConsumed)
					return;

				prevData.HasBeenConsumed = true;
			}

			UnknownShape shape;
			// Shapes are shared by shape id, so a shape already created for the same id is reused
			// and only receives the control data. Otherwise a new UnknownShape is registered under
			// that id.
			var dict = docMgr.LoadManager.LoadedLegacyShapesByShapeId;
			if (!dict.TryGetValue(shapeId, out shape))
			{
				shape = new UnknownShape();
				shape.ShapeId = shapeId;
				dict.Add(shapeId, shape);
			}

			// ControlData2007 is null when the relationship did not yield a RoundTripControlData.
			// The shape is pushed for the handlers of nested elements.
			shape.ControlData2007 = prevData;
			partManager.ContextStack.Push(shape);
		}

		#endregion //LoadControlElement

		#region LoadControlPrElement

		private static void LoadControlPrElement(XmlPartManagerBase partManager)
		{
			bool autoFill, autoLine, autoPict, defaultSize, disabled, locked, photered, print, recalcAlways;
			string altText, cf, id, linkedCell, listFillRange, macro;
			SpreadsheetMLMain.ReadControlPrElement(partManager, out autoFill, out autoLine, out autoPict, out defaultSize, out disabled, out locked, out photered, out print, out recalcAlways,
				out altText, out cf, out id, out linkedCell, out listFillRange, out macro);


		}

		#endregion //LoadControlPrElement

		#region LoadControls

		private static void LoadControlsElement(XmlPartManagerBase partManager)
		{
		}

		#endregion //LoadControls

		#region LoadCT_FormulaElement

		/// <summary>
		/// Preprocesses the formula text, then parses it in A1 mode with the invariant culture, the
		/// workbook's current format and the load manager's external references. setFormula
		/// receives the parsed formula cast to SingleTargetFormula and the origin cell's address,
		/// written in its worksheet's reference mode.
		/// </summary>
		private static void LoadCT_FormulaElement(XmlPartManagerBase partManager, WorksheetCell originCell, string value, FormulaType formulaType, Action<SingleTargetFormula, string> setFormula)
		{
			var docMgr = GetExcelDocumentManager(partManager);
			var wb = docMgr.Workbook;
			WorkbookLoadManagerExcel2007.PreprocessLoadedFormula(ref value);
			setFormula((SingleTargetFormula)Formula.Parse(value, CellReferenceMode.A1, formulaType, wb.CurrentFormat, CultureInfo.InvariantCulture, docMgr.LoadManager.OrderedExternalReferences), originCell.ToString(originCell.Worksheet.CellReferenceMode));
		}

		#endregion

		#region LoadCustomSheetViewElement

		private static void LoadCustomSheetViewElement(XmlPartManagerBase partManager)
		{
			((ObjectModelWorksheetPartManager)partManager).LoadCustomSheetViewElement();
		}

		/// <summary>
		/// Applies a customSheetView to the workbook's custom view whose guid matches; an unknown
		/// guid leaves everything unchanged. The view, then its print options and display options
		/// for this worksheet, are pushed onto ContextStack for nested handlers. If there are no
		/// display options, only the earlier pushes happen.
		/// </summary>
		private void LoadCustomSheetViewElement()
		{
			ST_Guid guid;
			uint magnification, gridlineIndex;
			bool showAutoFilter, showFormulas, showGridlines, showRowAndColHeaders, showOutlineSymbols, showZeroValues;
			ST_SheetState state;
			bool topLeftIsACell;
			ST_SheetViewType view;
			bool showRuler;
			string topLeftCell;
			SpreadsheetMLMain.ReadCustomSheetViewElement(this, out guid, out magnification, out gridlineIndex, out showAutoFilter, out showFormulas, out showGridlines,
				out showRowAndColHeaders, out showOutlineSymbols, out showZeroValues, out state, out topLeftIsACell, out view, out showRuler, out topLeftCell);

			var docMgr = this.ExcelDocumentManager;
			var wb = docMgr.Workbook;
			var customViews = wb.CustomViews;
			var customView = customViews[guid];
			if (customView == null)
				return;

			this.ContextStack.Push(customView);
			var printOptions = customView.GetPrintOptions(this._worksheet, true);
			if (printOptions != null)
				this.ContextStack.Push(printOptions);

			var displayOptions = customView.GetDisplayOptions(this._worksheet, true);
			if (displayOptions == null)
				return;

			this.ContextStack.Push(displayOptions);
			displayOptions.MagnificationInCurrentView = (int)magnification;
			// Any gridline index other than 64 turns off automatic gridline color; the index
			// itself is stored either way.
			if (gridlineIndex != 64)
				displayOptions.UseAutomaticGridlineColor = false;

			displayOptions.ShowAutoFilter = showAutoFilter;
			displayOptions.GridlineColorIndex = (int)gridlineIndex;
			displayOptions.ShowFormulasInCells = showFormulas;
			displayOptions.ShowGridlines = showGridlines;
			displayOptions.ShowRowAndColumnHeaders = showRowAndColHeaders;
			displayOptions.ShowOutlineSymbols = showOutlineSymbols;
			displayOptions.ShowZeroValues = showZeroValues;
			displayOptions.Visibility = XlsxUtilities.ToWorksheetVisibility(state);
			displayOptions.View = XlsxUtilities.ToWorksheetView(view);
			displayOptions.ShowRulerInPageLayoutView = showRuler;

			// The top-left cell is parsed as an Excel 2007 A1 address. If parsing fails, the
			// handler returns, and the unfrozen pane settings keep their previous first row and
			// column.
			if (topLeftCell != null)
			{
				short firstColInLeftPane;
				int firstRowInTopPane;
				if (!Utilities.ParseA1CellAddress(topLeftCell, WorkbookFormat.Excel2007, System.Globalization.CultureInfo.InvariantCulture, out firstColInLeftPane, out firstRowInTopPane))
					return;

				var unfrozenPaneSettings = displayOptions.UnfrozenPaneSettings;
				unfrozenPaneSettings.FirstRowInTopPane = firstRowInTopPane;
				unfrozenPaneSettings.FirstColumnInLeftPane = firstColInLeftPane;
			}
		}

		#endregion

		#region LoadCustomSheetViewsElement (static)

		private static void LoadCustomSheetViewsElement(XmlPartManagerBase partManager)
		{
			// no-op
		}

		#endregion //LoadCustomSheetViewsElement

		#region LoadDataValidationElement

		/// <summary>
		/// Forwards to the instance overload on the same part manager.
		/// </summary>
		private static void LoadDataValidationElement(XmlPartManagerBase partManager)
		{
			((ObjectModelWorksheetPartManager)partManager).LoadDataValidationElement();
		}

		#endregion //LoadDataValidationElement

		#endregion //Cells

		#endregion //Methods
	}
}
