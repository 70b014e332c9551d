using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>
	/// A sparkline group element (x14:sparklineGroup) as it was read: its attributes (null where
	/// the element has none), its colours, the formula of its date range and its sparklines.
	/// </summary>
	internal sealed class CT_SparklineGroup
	{
		public double? ManualMax { get; set; }
		public double? ManualMin { get; set; }
		public double? LineWeight { get; set; }
		public ST_SparklineType? Type { get; set; }
		public bool? DateAxis { get; set; }
		public ST_DispBlanksAs? DisplayEmptyCellsAs { get; set; }
		public bool? Markers { get; set; }
		public bool? High { get; set; }
		public bool? Low { get; set; }
		public bool? First { get; set; }
		public bool? Last { get; set; }
		public bool? Negative { get; set; }
		public bool? DisplayXAxis { get; set; }
		public bool? DisplayHidden { get; set; }
		public ST_SparklineAxisMinMax? MinAxisType { get; set; }
		public ST_SparklineAxisMinMax? MaxAxisType { get; set; }
		public bool? RightToLeft { get; set; }

		public ColorInfo ColorSeries { get; set; }
		public ColorInfo ColorNegative { get; set; }
		public ColorInfo ColorAxis { get; set; }
		public ColorInfo ColorMarkers { get; set; }
		public ColorInfo ColorFirst { get; set; }
		public ColorInfo ColorLast { get; set; }
		public ColorInfo ColorHigh { get; set; }
		public ColorInfo ColorLow { get; set; }

		/// <summary>The formula of the group's date range.</summary>
		public string F { get; set; }

		public List<CT_Sparkline> Sparklines { get; set; }

		/// <summary>Reads the attributes of the sparklineGroup element being read.</summary>
		internal static void Read(XmlPartManagerBase partManager,
			out double? manualMax, out double? manualMin, out double? lineWeight, out ST_SparklineType? type,
			out bool? dateAxis, out ST_DispBlanksAs? displayEmptyCellsAs, out bool? markers, out bool? high,
			out bool? low, out bool? first, out bool? last, out bool? negative, out bool? displayXAxis,
			out bool? displayHidden, out ST_SparklineAxisMinMax? minAxisType, out ST_SparklineAxisMinMax? maxAxisType,
			out bool? rightToLeft)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (string.IsNullOrEmpty(attribute.AttributeName.NamespaceUri))
					attributes[attribute.AttributeName.LocalName] = attribute.Value;
			}

			manualMax = ReadDouble(attributes, "manualMax");
			manualMin = ReadDouble(attributes, "manualMin");
			lineWeight = ReadDouble(attributes, "lineWeight");
			type = ReadEnum<ST_SparklineType>(attributes, "type");
			dateAxis = ReadBool(attributes, "dateAxis");
			displayEmptyCellsAs = ReadEnum<ST_DispBlanksAs>(attributes, "displayEmptyCellsAs");
			markers = ReadBool(attributes, "markers");
			high = ReadBool(attributes, "high");
			low = ReadBool(attributes, "low");
			first = ReadBool(attributes, "first");
			last = ReadBool(attributes, "last");
			negative = ReadBool(attributes, "negative");
			displayXAxis = ReadBool(attributes, "displayXAxis");
			displayHidden = ReadBool(attributes, "displayHidden");
			minAxisType = ReadEnum<ST_SparklineAxisMinMax>(attributes, "minAxisType");
			maxAxisType = ReadEnum<ST_SparklineAxisMinMax>(attributes, "maxAxisType");
			rightToLeft = ReadBool(attributes, "rightToLeft");
		}

		private static double? ReadDouble(Dictionary<string, string> attributes, string name)
		{
			string value;
			return attributes.TryGetValue(name, out value) ? double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) : (double?)null;
		}

		private static bool? ReadBool(Dictionary<string, string> attributes, string name)
		{
			string value;
			if (!attributes.TryGetValue(name, out value))
				return null;
			return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static T? ReadEnum<T>(Dictionary<string, string> attributes, string name) where T : struct
		{
			string value;
			return attributes.TryGetValue(name, out value) ? XmlNamespaceDefinitionBase.ParseAttributeEnumValue(value, default(T)) : (T?)null;
		}
	}

	/// <summary>A sparkline element (x14:sparkline): the formula of its data and the cell it stands in.</summary>
	internal sealed class CT_Sparkline
	{
		public string F { get; set; }

		public CT_Sqref Sqref { get; set; }
	}

	/// <summary>A list of references (xm:sqref), item by item.</summary>
	internal sealed class CT_Sqref
	{
		public List<string> Text { get; set; }
	}
}
