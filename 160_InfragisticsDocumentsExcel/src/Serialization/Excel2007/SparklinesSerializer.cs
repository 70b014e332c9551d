using System;
using System.Linq;
using System.Globalization;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Sparklines;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	/// <summary>
	/// Writes the sparkline groups of one worksheet into the worksheet's extension list: an ext
	/// element holding x14:sparklineGroups, one x14:sparklineGroup a group with its settings
	/// (those that differ from the schema's defaults), colours, date range and sparklines, as
	/// <see cref="SparklinesDeserializer"/> reads them.
	/// </summary>
	internal sealed class SparklinesSerializer
	{
		private const string ExtUri = "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}";

		private readonly Worksheet _worksheet;

		internal SparklinesSerializer(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		internal void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, OfficeOpenXml.Core.XmlWriteManager writer)
		{
			SpreadsheetMLMain.WriteExtElement(partManager, ExtUri, null);
			writer.WriteNamespaceDeclaration(SpreadsheetML2009Main.Instance, false);

			Start(writer, "sparklineGroups");
			writer.WriteNamespaceDeclaration(Excel2006Main.Instance, false);
			foreach (SparklineGroup group in _worksheet.SparklineGroups)
				SaveGroup(partManager, saveManager, writer, group);
			writer.WriteEndElement(); // sparklineGroups

			writer.WriteEndElement(); // ext
		}

		private static void SaveGroup(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, OfficeOpenXml.Core.XmlWriteManager writer, SparklineGroup group)
		{
			Start(writer, "sparklineGroup");
			if (group.VerticalAxisMaxType == SparklineAxisMinMax.Custom)
				Write(writer, "manualMax", group.VerticalAxisMax.ToString("R", CultureInfo.InvariantCulture));
			if (group.VerticalAxisMinType == SparklineAxisMinMax.Custom)
				Write(writer, "manualMin", group.VerticalAxisMin.ToString("R", CultureInfo.InvariantCulture));
			if (group.LineWeight != 0.75)
				Write(writer, "lineWeight", group.LineWeight.ToString("R", CultureInfo.InvariantCulture));
			if (group.Type != SparklineType.Line)
				Write(writer, "type", ToSchemaName(group.Type));
			Write(writer, "dateAxis", group.DateAxis);
			if (group.DisplayBlanksAs != SparklineDisplayBlanksAs.Zero)
				Write(writer, "displayEmptyCellsAs", ToSchemaName(group.DisplayBlanksAs));
			Write(writer, "markers", group.Markers);
			Write(writer, "high", group.HighPoint);
			Write(writer, "low", group.LowPoint);
			Write(writer, "first", group.FirstPoint);
			Write(writer, "last", group.LastPoint);
			Write(writer, "negative", group.NegativePoints);
			Write(writer, "displayXAxis", group.DisplayXAxis);
			Write(writer, "displayHidden", group.DisplayHidden);
			if (group.VerticalAxisMinType != SparklineAxisMinMax.Individual)
				Write(writer, "minAxisType", ToSchemaName(group.VerticalAxisMinType));
			if (group.VerticalAxisMaxType != SparklineAxisMinMax.Individual)
				Write(writer, "maxAxisType", ToSchemaName(group.VerticalAxisMaxType));
			Write(writer, "rightToLeft", group.RightToLeft);

			SaveColor(partManager, "colorSeries", group.ColorSeries);
			SaveColor(partManager, "colorNegative", group.ColorNegativePoints);
			SaveColor(partManager, "colorAxis", group.ColorAxis);
			SaveColor(partManager, "colorMarkers", group.ColorMarkers);
			SaveColor(partManager, "colorFirst", group.ColorFirstPoint);
			SaveColor(partManager, "colorLast", group.ColorLastPoint);
			SaveColor(partManager, "colorHigh", group.ColorHighPoint);
			SaveColor(partManager, "colorLow", group.ColorLowPoint);

			if (group.DateRangeFormula != null)
			{
				Excel2006Main.WriteFElement(partManager, saveManager.GetSerializableFormula(group.DateRangeFormula));
				writer.WriteEndElement();
			}

			Start(writer, "sparklines");
			foreach (Sparkline sparkline in group.Sparklines)
			{
				Start(writer, "sparkline");
				WorksheetRegion dataRegion = sparkline.DataRegion;
				string data = dataRegion != null ? dataRegion.ToString(CellReferenceMode.A1, true, true, true) : sparkline.DataRegionName;
				if (data != null)
				{
					Excel2006Main.WriteFElement(partManager, data);
					writer.WriteEndElement();
				}
				Excel2006Main.WriteSqrefElement(partManager, sparkline.Location.ToString(CellReferenceMode.A1, false, true, true));
				writer.WriteEndElement();
				writer.WriteEndElement(); // sparkline
			}
			writer.WriteEndElement(); // sparklines

			writer.WriteEndElement(); // sparklineGroup
		}

		private static void SaveColor(XmlPartManagerBase partManager, string localName, WorkbookColorInfo color)
		{
			if (color == null)
				return;

			ObjectModelCommonPartHelpers.SaveColorInfo(partManager, color, ColorableItem.CellFont,
				(pm, auto, indexed, rgb, theme, tint) =>
				{
					Start(pm.XmlWriteManager, localName);
					if (auto != null)
						Write(pm.XmlWriteManager, "auto", auto.Value);
					if (indexed != null)
						Write(pm.XmlWriteManager, "indexed", indexed.Value.ToString(CultureInfo.InvariantCulture));
					if (rgb != null)
						Write(pm.XmlWriteManager, "rgb", rgb.Value.ToString());
					if (theme != null)
						Write(pm.XmlWriteManager, "theme", theme.Value.ToString(CultureInfo.InvariantCulture));
					if (tint != 0)
						Write(pm.XmlWriteManager, "tint", tint.ToString("R", CultureInfo.InvariantCulture));
				});
		}

		private static void Start(OfficeOpenXml.Core.XmlWriteManager writer, string localName)
		{
			writer.WriteStartElement(SpreadsheetML2009Main.Namespace + "/" + localName, SpreadsheetML2009Main.Instance.Prefix);
		}

		// A flag whose schema default is false: written only where it is set.
		private static void Write(OfficeOpenXml.Core.XmlWriteManager writer, string name, bool value)
		{
			if (value)
				writer.WriteAttribute(name, "1");
		}

		private static void Write(OfficeOpenXml.Core.XmlWriteManager writer, string name, string value)
		{
			writer.WriteAttribute(name, value);
		}

		// The schema writes the model's names starting in lower case (Line -> line).
		private static string ToSchemaName(Enum value)
		{
			string name = value.ToString();
			return char.ToLowerInvariant(name[0]) + name.Substring(1);
		}
	}
}

namespace Infragistics.Documents.Excel.Serialization
{
	internal sealed partial class WorkbookSaveManagerExcel2007
	{
		private System.Collections.Generic.Dictionary<Worksheet, Excel2007.SparklinesSerializer> sparklineSerializers;

		/// <summary>The writers of the sparkline groups of the worksheets saved that have any.</summary>
		internal System.Collections.Generic.Dictionary<Worksheet, Excel2007.SparklinesSerializer> _sparklineSerializers
		{
			get
			{
				if (this.sparklineSerializers == null)
				{
					this.sparklineSerializers = new System.Collections.Generic.Dictionary<Worksheet, Excel2007.SparklinesSerializer>();
					foreach (Worksheet worksheet in this.filter.GetSheets(this.Workbook).OfType<Worksheet>())
					{
						if (worksheet.SparklineGroups.Count > 0)
							this.sparklineSerializers.Add(worksheet, new Excel2007.SparklinesSerializer(worksheet));
					}
				}
				return this.sparklineSerializers;
			}
		}
	}
}
