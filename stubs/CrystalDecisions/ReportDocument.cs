// Stand-in for the Crystal report runtime's engine (CrystalDecisions.CrystalReports.Engine): the
// report document and its definition (areas, sections, report objects, fields, formulas, groups,
// tables), with only the members the .rpt importers (066, 137) call, written from those callers.
// There is no .rpt reader here: a document is built through these members and kept with SaveAs in
// the stand-in's own form; Load reads that form back and refuses any other file, as the runtime
// does for a file it can't read.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CrystalDecisions.Shared;

[assembly: System.Reflection.AssemblyVersion("13.0.4000.0")]

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>The runtime's error for a report file it can't open.</summary>
	[Serializable]
	public class LoadSaveReportException : Exception
	{
		public LoadSaveReportException(string message, Exception inner) : base(message, inner) { }
		protected LoadSaveReportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class ReportDocument : IDisposable
	{
		public static bool LogLicensingExceptions { get; set; }

		public string Name { get; set; } = string.Empty;
		public ReportDefinition ReportDefinition { get; set; } = new ReportDefinition();
		public DataDefinition DataDefinition { get; set; } = new DataDefinition();
		public Database Database { get; set; } = new Database();
		public PrintOptions PrintOptions { get; set; } = new PrintOptions();

		/// <summary>Reads a report kept by SaveAs; any other file is refused.</summary>
		public void Load(string filename)
		{
			ReportDocument loaded;
			try
			{
				using (var stream = File.OpenRead(filename))
					loaded = (ReportDocument)new BinaryFormatter().Deserialize(stream);
			}
			catch (Exception e)
			{
				throw new LoadSaveReportException("Load report failed: " + filename, e);
			}
			Name = loaded.Name;
			ReportDefinition = loaded.ReportDefinition;
			DataDefinition = loaded.DataDefinition;
			Database = loaded.Database;
			PrintOptions = loaded.PrintOptions;
		}

		public void SaveAs(string filename)
		{
			using (var stream = File.Create(filename))
				new BinaryFormatter().Serialize(stream, this);
		}

		public void Dispose() { }
	}

	/// <summary>A list of the runtime's objects, found by position or by name.</summary>
	[Serializable]
	public class EngineObjects<T> : List<T>
	{
		public T this[string name] => this.FirstOrDefault(item => string.Equals(NameOf(item), name, StringComparison.OrdinalIgnoreCase));

		private static string NameOf(T item)
		{
			switch (item)
			{
				case Area area: return area.Name;
				case Section section: return section.Name;
				case ReportObject reportObject: return reportObject.Name;
				case FieldDefinition field: return field.Name;
				case Table table: return table.Name;
				default: return null;
			}
		}
	}

	[Serializable] public class Areas : EngineObjects<Area> { }
	[Serializable] public class Sections : EngineObjects<Section> { }
	[Serializable] public class ReportObjects : EngineObjects<ReportObject> { }
	[Serializable] public class FormulaFieldDefinitions : EngineObjects<FormulaFieldDefinition> { }
	[Serializable] public class ParameterFieldDefinitions : EngineObjects<ParameterFieldDefinition> { }
	[Serializable] public class GroupNameFieldDefinitions : EngineObjects<GroupNameFieldDefinition> { }
	[Serializable] public class DatabaseFieldDefinitions : EngineObjects<DatabaseFieldDefinition> { }
	[Serializable] public class Groups : EngineObjects<Group> { }
	[Serializable] public class SortFields : EngineObjects<SortField> { }
	[Serializable] public class Tables : EngineObjects<Table> { }

	[Serializable]
	public class ReportDefinition
	{
		public Areas Areas { get; } = new Areas();
		public Sections Sections => AllSections();
		public ReportObjects ReportObjects => AllObjects();

		private Sections AllSections()
		{
			var sections = new Sections();
			sections.AddRange(Areas.SelectMany(area => area.Sections));
			return sections;
		}

		private ReportObjects AllObjects()
		{
			var objects = new ReportObjects();
			objects.AddRange(Areas.SelectMany(area => area.Sections).SelectMany(section => section.ReportObjects));
			return objects;
		}
	}

	[Serializable]
	public class Area
	{
		public string Name { get; set; } = string.Empty;
		public AreaSectionKind Kind { get; set; }
		public Sections Sections { get; } = new Sections();
	}

	[Serializable]
	public class Section
	{
		public string Name { get; set; } = string.Empty;
		public AreaSectionKind Kind { get; set; }
		/// <summary>In twips.</summary>
		public int Height { get; set; }
		public SectionFormat SectionFormat { get; } = new SectionFormat();
		public ReportObjects ReportObjects { get; } = new ReportObjects();
	}

	[Serializable]
	public class SectionFormat
	{
		public Color BackgroundColor { get; set; } = Color.White;
		public bool EnableSuppress { get; set; }
		public bool EnableKeepTogether { get; set; }
		public bool EnableNewPageAfter { get; set; }
		public bool EnableNewPageBefore { get; set; }
		public bool EnablePrintAtBottomOfPage { get; set; }
		public bool EnableUnderlaySection { get; set; }
	}

	/// <summary>An object in a section; positions and sizes in twips.</summary>
	[Serializable]
	public abstract class ReportObject
	{
		public string Name { get; set; } = string.Empty;
		public abstract ReportObjectKind Kind { get; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public ObjectFormat ObjectFormat { get; } = new ObjectFormat();
		public Border Border { get; } = new Border();
	}

	[Serializable]
	public class ObjectFormat
	{
		public bool EnableSuppress { get; set; }
		public bool EnableCanGrow { get; set; }
		public bool EnableKeepTogether { get; set; }
		public Alignment HorizontalAlignment { get; set; }
	}

	[Serializable]
	public class Border
	{
		public Color BackgroundColor { get; set; } = Color.Transparent;
		public Color BorderColor { get; set; } = Color.Black;
		public LineStyle LeftLineStyle { get; set; }
		public LineStyle RightLineStyle { get; set; }
		public LineStyle TopLineStyle { get; set; }
		public LineStyle BottomLineStyle { get; set; }
		public bool HasDropShadow { get; set; }
	}

	[Serializable]
	public class TextObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.TextObject;
		public string Text { get; set; } = string.Empty;
		public Color Color { get; set; } = Color.Black;
		public Font Font { get; set; } = new Font("Arial", 10f);
	}

	[Serializable]
	public class FieldObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.FieldObject;
		public FieldDefinition DataSource { get; set; }
		public Color Color { get; set; } = Color.Black;
		public Font Font { get; set; } = new Font("Arial", 10f);
	}

	/// <summary>A line or box; it may end in another section.</summary>
	[Serializable]
	public abstract class DrawingObject : ReportObject
	{
		public int Right { get; set; }
		public int Bottom { get; set; }
		public string EndSectionName { get; set; } = string.Empty;
		public LineStyle LineStyle { get; set; } = LineStyle.SingleLine;
		public int LineThickness { get; set; } = 20;
		public Color LineColor { get; set; } = Color.Black;
		public bool EnableExtendToBottomOfSection { get; set; }
	}

	[Serializable]
	public class LineObject : DrawingObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.LineObject;
	}

	[Serializable]
	public class BoxObject : DrawingObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.BoxObject;
		public Color FillColor { get; set; } = Color.Transparent;
		public bool HasDropShadow { get; set; }
	}

	[Serializable]
	public class SubreportObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.SubreportObject;
		public string SubreportName { get; set; } = string.Empty;
		public bool EnableOnDemand { get; set; }
		/// <summary>The report shown in the object.</summary>
		public ReportDocument Subreport { get; set; }

		public ReportDocument OpenSubreport(string subreportName)
		{
			return Subreport != null && Subreport.Name == subreportName ? Subreport : null;
		}
	}

	[Serializable]
	public class PictureObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.PictureObject;
	}

	[Serializable]
	public class ChartObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.ChartObject;
	}

	[Serializable]
	public class CrossTabObject : ReportObject
	{
		public override ReportObjectKind Kind => ReportObjectKind.CrossTabObject;
	}

	[Serializable]
	public class FieldDefinition
	{
		public string Name { get; set; } = string.Empty;
		public string FormulaName { get; set; } = string.Empty;
		public FieldKind Kind { get; protected set; }
		public FieldValueType ValueType { get; set; } = FieldValueType.StringField;
	}

	[Serializable]
	public class DatabaseFieldDefinition : FieldDefinition
	{
		public DatabaseFieldDefinition() { Kind = FieldKind.DatabaseField; }
		public string TableName { get; set; } = string.Empty;
	}

	[Serializable]
	public class FormulaFieldDefinition : FieldDefinition
	{
		public FormulaFieldDefinition() { Kind = FieldKind.FormulaField; }
		public string Text { get; set; } = string.Empty;
	}

	[Serializable]
	public class RunningTotalFieldDefinition : FieldDefinition
	{
		public RunningTotalFieldDefinition() { Kind = FieldKind.RunningTotalField; }
		public FieldDefinition SummarizedField { get; set; }
		public SummaryOperation Operation { get; set; }
	}

	[Serializable]
	public class ParameterFieldDefinition : FieldDefinition
	{
		public ParameterFieldDefinition() { Kind = FieldKind.ParameterField; }
		public string ParameterFieldName { get; set; } = string.Empty;
		public string PromptText { get; set; } = string.Empty;
	}

	[Serializable]
	public class GroupNameFieldDefinition : FieldDefinition
	{
		public GroupNameFieldDefinition() { Kind = FieldKind.GroupNameField; }
		public string GroupNameFieldName { get; set; } = string.Empty;
		public Group Group { get; set; }
	}

	[Serializable]
	public class Group
	{
		public FieldDefinition ConditionField { get; set; }
	}

	[Serializable]
	public class SortField
	{
		public FieldDefinition Field { get; set; }
		public SortDirection SortDirection { get; set; }
		public SortFieldType SortType { get; set; }
	}

	[Serializable]
	public class DataDefinition
	{
		public FormulaFieldDefinitions FormulaFields { get; } = new FormulaFieldDefinitions();
		public ParameterFieldDefinitions ParameterFields { get; } = new ParameterFieldDefinitions();
		public GroupNameFieldDefinitions GroupNameFields { get; } = new GroupNameFieldDefinitions();
		public Groups Groups { get; } = new Groups();
		public SortFields SortFields { get; } = new SortFields();
	}

	[Serializable]
	public class Database
	{
		public Tables Tables { get; } = new Tables();
	}

	[Serializable]
	public class Table
	{
		public string Name { get; set; } = string.Empty;
		public string Location { get; set; } = string.Empty;
		public TableLogOnInfo LogOnInfo { get; set; } = new TableLogOnInfo();
		public DatabaseFieldDefinitions Fields { get; } = new DatabaseFieldDefinitions();
	}

	[Serializable]
	public class PrintOptions
	{
		/// <summary>In twips.</summary>
		public int PageContentWidth { get; set; } = 12240 - 2880;
		public PaperSize PaperSize { get; set; } = PaperSize.PaperLetter;
		public PaperOrientation PaperOrientation { get; set; } = PaperOrientation.Portrait;
		public PageMargins PageMargins { get; set; } = new PageMargins(1440, 1440, 1440, 1440);
	}

	[Serializable]
	public struct PageMargins
	{
		public PageMargins(int leftMargin, int topMargin, int rightMargin, int bottomMargin)
		{
			this.leftMargin = leftMargin;
			this.topMargin = topMargin;
			this.rightMargin = rightMargin;
			this.bottomMargin = bottomMargin;
		}

		public int leftMargin;
		public int topMargin;
		public int rightMargin;
		public int bottomMargin;
	}
}
