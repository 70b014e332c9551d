using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	/// <summary>
	/// The SpreadsheetML 2009 namespace (prefix x14) of the extensions of a worksheet or an external
	/// link: conditional formats, data validations that refer to other sheets, slicers, OLE items.
	/// Its elements take the attributes of their SpreadsheetML main namesakes, which read them; a
	/// write starts the element with its attributes, and the caller ends it.
	/// </summary>
	internal sealed class SpreadsheetML2009Main : XmlNamespaceDefinitionBase
	{
		internal static readonly SpreadsheetML2009Main Instance = new SpreadsheetML2009Main();

		internal const string Namespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";

		internal const string Element_oleItem_SS2009 = "oleItem";

		private const string RelationshipsNamespace = "http://purl.oclc.org/ooxml/officeDocument/relationships";

		private SpreadsheetML2009Main()
		{
		}

		internal override string Prefix { get { return "x14"; } }

		internal override string StrictNamespaceName { get { return Namespace; } }

		internal static void ReadCfIconElement(XmlPartManagerBase partManager, out ST_IconSetType iconSet, out uint iconId)
		{
			string name = Attribute(partManager, "iconSet");
			iconSet = ParseAttributeEnumValue(name != null && name.Length > 0 && char.IsDigit(name[0]) ? "_" + name : name, ST_IconSetType._3TrafficLights1);
			string value = Attribute(partManager, "iconId");
			iconId = value == null ? 0 : uint.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void ReadCfvoElement(XmlPartManagerBase partManager, out ST_CfvoType type, out string value, out bool greaterOrEqual)
		{
			SpreadsheetMLMain.ReadCfvoElement(partManager, out type, out value, out greaterOrEqual);
		}

		internal static void ReadDatabarElement(XmlPartManagerBase partManager, out uint? maxLength, out uint? minLength, out bool? showValue, out bool? hasBorder, out bool? hasGradient, out ST_DataBarDirection? direction, out bool? negativeBarColorSameAsPos, out bool? negativeBarBorderColorSameAsPos, out ST_DataBarAxisPosition? axisPosition)
		{
			SpreadsheetMLMain.ReadDatabarElement(partManager, out maxLength, out minLength, out showValue);
			hasBorder = Bool(partManager, "border");
			hasGradient = Bool(partManager, "gradient");
			direction = Enum<ST_DataBarDirection>(partManager, "direction");
			negativeBarColorSameAsPos = Bool(partManager, "negativeBarColorSameAsPositive");
			negativeBarBorderColorSameAsPos = Bool(partManager, "negativeBarBorderColorSameAsPositive");
			axisPosition = Enum<ST_DataBarAxisPosition>(partManager, "axisPosition");
		}

		internal static void ReadDataValidationsElement(XmlPartManagerBase partManager, out bool disablePrompts, out uint? xWindow, out uint? yWindow, out uint? count)
		{
			SpreadsheetMLMain.ReadDataValidationsElement(partManager, out disablePrompts, out xWindow, out yWindow, out count);
		}

		/// <summary>A data validation; its ranges are the xm:sqref element within it.</summary>
		internal static void ReadDataValidationElement(XmlPartManagerBase partManager, out ST_DataValidationType type, out ST_DataValidationErrorStyle errorStyle, out ST_DataValidationImeMode imeMode, out ST_DataValidationOperator @operator, out bool allowBlank, out bool showDropDown, out bool showInputMessage, out bool showErrorMessage, out string errorTitle, out string error, out string promptTitle, out string prompt)
		{
			string sqref;
			SpreadsheetMLMain.ReadDataValidationElement(partManager, out sqref, out type, out errorStyle, out imeMode, out @operator, out allowBlank, out showDropDown, out showInputMessage, out showErrorMessage, out errorTitle, out error, out promptTitle, out prompt);
		}

		/// <summary>The id of a conditional format of the extensions: its text.</summary>
		internal static void ReadIdElement(XmlPartManagerBase partManager, out string guid)
		{
			guid = partManager.XmlReadManager.ReadElementText();
		}

		internal static void ReadOleItemElement(XmlPartManagerBase partManager, out string name, out bool icon, out bool advise, out bool preferPic)
		{
			SpreadsheetMLMain.ReadOleItemElement(partManager, out name, out icon, out advise, out preferPic);
		}

		internal static void ReadSlicerElement(XmlPartManagerBase partManager, out string relationshipId)
		{
			relationshipId = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == "id")
					relationshipId = attribute.Value;
			}
		}

		internal static void WriteDataValidationsElement(XmlPartManagerBase partManager, bool disablePrompts, uint? xWindow, uint? yWindow, uint count)
		{
			Start(partManager, "dataValidations");
			if (disablePrompts)
				Write(partManager, "disablePrompts", "1");
			Write(partManager, "xWindow", xWindow);
			Write(partManager, "yWindow", yWindow);
			Write(partManager, "count", count);
		}

		internal static void WriteDataValidationElement(XmlPartManagerBase partManager, ST_DataValidationType type, ST_DataValidationErrorStyle errorStyle, ST_DataValidationImeMode imeMode, ST_DataValidationOperator @operator, bool allowBlank, bool showDropDown, bool showInputMessage, bool showErrorMessage, string errorTitle, string error, string promptTitle, string prompt)
		{
			Start(partManager, "dataValidation");
			if (type != ST_DataValidationType.Any)
				Write(partManager, "type", GetEnumAttributeString(type));
			if (errorStyle != ST_DataValidationErrorStyle.stop)
				Write(partManager, "errorStyle", GetEnumAttributeString(errorStyle));
			if (imeMode != ST_DataValidationImeMode.noControl)
				Write(partManager, "imeMode", GetEnumAttributeString(imeMode));
			if (@operator != ST_DataValidationOperator.Between)
				Write(partManager, "operator", GetEnumAttributeString(@operator));
			Write(partManager, "allowBlank", allowBlank ? "1" : null);
			Write(partManager, "showDropDown", showDropDown ? "1" : null);
			Write(partManager, "showInputMessage", showInputMessage ? "1" : null);
			Write(partManager, "showErrorMessage", showErrorMessage ? "1" : null);
			Write(partManager, "errorTitle", errorTitle);
			Write(partManager, "error", error);
			Write(partManager, "promptTitle", promptTitle);
			Write(partManager, "prompt", prompt);
		}

		internal static void WriteConditionalFormattingsElement(XmlPartManagerBase partManager) { Start(partManager, "conditionalFormattings"); }

		internal static void WriteConditionalFormattingElement(XmlPartManagerBase partManager, bool pivot)
		{
			Start(partManager, "conditionalFormatting");
			if (pivot)
				Write(partManager, "pivot", "1");
		}

		internal static void WriteCfRuleElement(XmlPartManagerBase partManager, Infragistics.Documents.Excel.Serialization.Excel2007.CfRuleInfo rule)
		{
			Start(partManager, "cfRule");
			SpreadsheetMLMain.WriteCfRuleAttributes(partManager, rule);
			Write(partManager, "id", rule.Id);
		}

		/// <summary>A cfvo; its value is the xm:f element within it.</summary>
		internal static void WriteCfvoElement(XmlPartManagerBase partManager, ST_CfvoType type, bool greaterOrEqual)
		{
			Start(partManager, "cfvo");
			Write(partManager, "type", GetEnumAttributeString(type));
			if (greaterOrEqual == false)
				Write(partManager, "gte", "0");
		}

		internal static void WriteCfIconElement(XmlPartManagerBase partManager, ST_IconSetType iconSet, uint iconId)
		{
			Start(partManager, "cfIcon");
			Write(partManager, "iconSet", IconSetName(iconSet));
			Write(partManager, "iconId", iconId);
		}

		internal static void WriteColorScaleElement(XmlPartManagerBase partManager) { Start(partManager, "colorScale"); }

		/// <summary>A colour element of an x14 rule (color, fillColor, borderColor, axisColor, negativeFillColor, negativeBorderColor).</summary>
		internal static void WriteCT_ColorElement(XmlPartManagerBase partManager, string localName, bool? auto, uint? indexed, ST_UnsignedIntHex? rgb, uint? theme, double tint)
		{
			Start(partManager, localName);
			if (auto != null)
				Write(partManager, "auto", auto.Value ? "1" : "0");
			Write(partManager, "indexed", indexed);
			if (rgb != null)
				Write(partManager, "rgb", rgb.Value.ToString());
			Write(partManager, "theme", theme);
			if (tint != 0)
				Write(partManager, "tint", tint.ToString("R", CultureInfo.InvariantCulture));
		}

		internal static void WriteDatabarElement(XmlPartManagerBase partManager, uint? maxLength, uint? minLength, bool? showValue, bool? hasBorder, bool? hasGradient, ST_DataBarDirection? direction, bool? negativeBarColorSameAsPos, bool? negativeBarBorderColorSameAsPos, ST_DataBarAxisPosition? axisPosition)
		{
			Start(partManager, "dataBar");
			Write(partManager, "minLength", minLength);
			Write(partManager, "maxLength", maxLength);
			Write(partManager, "showValue", showValue);
			Write(partManager, "border", hasBorder);
			Write(partManager, "gradient", hasGradient);
			if (direction != null)
				Write(partManager, "direction", GetEnumAttributeString(direction.Value));
			Write(partManager, "negativeBarColorSameAsPositive", negativeBarColorSameAsPos);
			Write(partManager, "negativeBarBorderColorSameAsPositive", negativeBarBorderColorSameAsPos);
			if (axisPosition != null)
				Write(partManager, "axisPosition", GetEnumAttributeString(axisPosition.Value));
		}

		internal static void WriteIconSetElement(XmlPartManagerBase partManager, ST_IconSetType iconSet, bool percent, bool reverse, bool? showValue, bool custom)
		{
			Start(partManager, "iconSet");
			Write(partManager, "iconSet", IconSetName(iconSet));
			Write(partManager, "showValue", showValue);
			if (percent == false)
				Write(partManager, "percent", "0");
			if (reverse)
				Write(partManager, "reverse", "1");
			if (custom)
				Write(partManager, "custom", "1");
		}

		// The schema's name of an icon set ("3Arrows", "NoIcons").
		private static string IconSetName(ST_IconSetType iconSet)
		{
			return iconSet == ST_IconSetType.NoIcons ? "NoIcons" : GetEnumAttributeString(iconSet).TrimStart('_');
		}

		/// <summary>The id of an x14 rule: its text.</summary>
		internal static void WriteIdElement(XmlPartManagerBase partManager, string guid)
		{
			Start(partManager, "id");
			partManager.XmlWriteManager.WriteString(guid);
		}

		internal static void WriteFormula1Element(XmlPartManagerBase partManager) { Start(partManager, "formula1"); }

		internal static void WriteFormula2Element(XmlPartManagerBase partManager) { Start(partManager, "formula2"); }

		internal static void WriteSlicerListElement(XmlPartManagerBase partManager) { Start(partManager, "slicerList"); }

		internal static void WriteSlicerElement(XmlPartManagerBase partManager, string relationshipId)
		{
			Start(partManager, "slicer");
			partManager.XmlWriteManager.WriteAttribute(RelationshipsNamespace + "/id", relationshipId);
		}

		private static string Attribute(XmlPartManagerBase partManager, string name)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == name && string.IsNullOrEmpty(attribute.AttributeName.NamespaceUri))
					return attribute.Value;
			}
			return null;
		}

		private static bool? Bool(XmlPartManagerBase partManager, string name)
		{
			string value = Attribute(partManager, name);
			return value == null ? (bool?)null : value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static T? Enum<T>(XmlPartManagerBase partManager, string name) where T : struct
		{
			string value = Attribute(partManager, name);
			return value == null ? (T?)null : ParseAttributeEnumValue(value, default(T));
		}

		private static void Start(XmlPartManagerBase partManager, string localName)
		{
			partManager.XmlWriteManager.WriteStartElement(Namespace + "/" + localName, "x14");
		}

		private static void Write(XmlPartManagerBase partManager, string name, string value)
		{
			if (value != null)
				partManager.XmlWriteManager.WriteAttribute(name, value);
		}

		private static void Write(XmlPartManagerBase partManager, string name, uint? value)
		{
			if (value != null)
				Write(partManager, name, value.Value.ToString(CultureInfo.InvariantCulture));
		}

		private static void Write(XmlPartManagerBase partManager, string name, bool? value)
		{
			if (value != null)
				Write(partManager, name, value.Value ? "1" : "0");
		}
	}
}
