using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The page report item designers on the design surface as the Designer hosts a page report: the
	/// designer host (<c>DesignerHost</c>) loads the report through the Designer's loader (<c>HostingDesignerLoader</c>),
	/// which makes the <c>PageReport</c> the root and sites the report's items with their designers.
	/// </summary>
	public class PageDesignerJobTests : IDisposable
	{
		private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Assembly Asm = typeof(PageReport).Assembly;

		// Each job begins behind the Designer's licence check: the design assembly is answered as the Designer does
		// once its check passed, and withdrawn after the test (so no other test creates the section designer).
		private readonly ResolveEventHandler _resolve = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler),
			typeof(GrapeCity.QuaveRen.Design.Designer).GetMethod("ResolveDesignAssembly", BindingFlags.Static | BindingFlags.NonPublic));

		public PageDesignerJobTests() => AppDomain.CurrentDomain.AssemblyResolve += _resolve;

		public void Dispose() => AppDomain.CurrentDomain.AssemblyResolve -= _resolve;

		internal static object Call(object target, string name, params object[] args)
		{
			var type = target as Type ?? target.GetType();
			var method = type.GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length
				&& m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a) || p.ParameterType.IsByRef).All(ok => ok));
			try { return method.Invoke(target is Type ? null : target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static object Get(object target, string name)
		{
			var type = target.GetType();
			for (; type != null; type = type.BaseType)
			{
				var p = type.GetProperty(name, All | BindingFlags.DeclaredOnly);
				if (p != null) return p.GetValue(target);
				var f = type.GetField(name, All | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		/// <summary>A new page report (RDL layout) opened in the host as the Designer's NewReport does.</summary>
		internal static IDesignerHost NewReport(out DesignerLoader loader)
		{
			// The Designer's type sets up its text and image tables (not in the sources) before it hosts a report.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GrapeCity.QuaveRen.Design.Designer).TypeHandle);
			var services = new ServiceContainer();
			services.AddService(typeof(ServiceContainer), services);
			var host = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { services });
			var reportType = Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.ReportType", true), "Normal");
			loader = (DesignerLoader)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true),
				All, null, new object[] { services, "Report1", reportType, string.Empty }, null);
			Call(host, "LoadDocument", loader, null);
			return host;
		}

		private static object Designer(IDesignerHost host, object component) => host.GetDesigner((IComponent)component);

		/// <summary>Adds an item of the type to the report body through the body designer's item collection (a tool dropped on the body).</summary>
		internal static T AddToBody<T>(IDesignerHost host) where T : ReportItem
		{
			var body = ((PageReport)host.RootComponent).Report.Body;
			return (T)Call(Get(Designer(host, body), "Designers"), "Add", typeof(T));
		}

		/// <summary>Runs a command of the designer's action list (the verbs the context menu and smart panel call).</summary>
		private static object Command(object designer, string method, object paramsIn = null)
		{
			foreach (var list in (IEnumerable)Get(designer, "ActionLists"))
				if (list.GetType().GetMethod(method, All) != null)
					return Call(list, method, paramsIn, null);
			throw new MissingMethodException(designer.GetType().Name, method);
		}

		internal static void Select(IDesignerHost host, object component) =>
			((ISelectionService)host.GetService(typeof(ISelectionService))).SetSelectedComponents(new[] { component }, SelectionTypes.Replace);

		private static object Grid(object designer, string method, int index) =>
			Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.IGridUIAdapter", true).GetMethod(method).Invoke(designer, new object[] { index });

		private static string Save(DesignerLoader loader)
		{
			var stream = new MemoryStream();
			Assert.True((bool)Call(loader, "Save", stream));
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		/// <summary>
		/// A table dropped on the body: a row inserted below the first and a column right of the first through the
		/// table's commands, a group by a field through the group command and the group page's update, a detail
		/// cell's expression set; the saved .rdlx holds them. A row command with no row selected is refused.
		/// </summary>
		[Fact]
		public void TableIsAddedGroupedAndSaved()
		{
			var host = NewReport(out var loader);
			var table = AddToBody<Table>(host);
			var designer = Designer(host, table);
			var rows = table.Details.TableRows.Count + table.Header.TableRows.Count + table.Footer.TableRows.Count;
			var columns = table.TableColumns.Count;

			Select(host, table);
			Assert.Equal("Unknown error", Get(Command(designer, "OnInsertRowBelow"), "ErrorMessage"));
			Assert.Equal(rows, table.Details.TableRows.Count + table.Header.TableRows.Count + table.Footer.TableRows.Count);

			Select(host, Grid(designer, "GetComponentForRow", 0));
			Command(designer, "OnInsertRowBelow");
			Assert.Equal(rows + 1, table.Details.TableRows.Count + table.Header.TableRows.Count + table.Footer.TableRows.Count);
			Select(host, Grid(designer, "GetComponentForColumn", 0));
			Command(designer, "OnInsertColumnRight");
			Assert.Equal(columns + 1, table.TableColumns.Count);

			Command(designer, "OnInsertGroup", new[] { 0 });
			var group = Assert.Single(table.TableGroups);
			group.Grouping.GroupExpressions.Add(ExpressionInfo.Parse("=Fields!Country.Value"));

			var cell = (TextBox)table.Details.TableRows[0].TableCells[0].ReportItems[0];
			TypeDescriptor.GetProperties(cell)["Value"].SetValue(cell, ExpressionInfo.Parse("=Fields!Name.Value"));

			var saved = Save(loader);
			var loaded = new PageReport();
			loaded.Load(new StringReader(saved));
			var t = (Table)loaded.Report.Body.ReportItems[0];
			Assert.Equal(columns + 1, t.TableColumns.Count);
			Assert.Equal("=Fields!Country.Value", t.TableGroups[0].Grouping.GroupExpressions[0].ToString());
			Assert.Equal("=Fields!Name.Value", ((TextBox)t.Details.TableRows[0].TableCells[0].ReportItems[0]).Value.ToString());
		}

		/// <summary>A data set of the report with the fields, as the data set dialog leaves it.</summary>
		internal static DataSet AddDataSet(IDesignerHost host, params string[] fields)
		{
			var dataSet = new DataSet { Name = "Sales" };
			foreach (var field in fields)
				dataSet.Fields.Add(new Field(field, field, null));
			((PageReport)host.RootComponent).Report.DataSets.Add(dataSet);
			return dataSet;
		}

		/// <summary>A field dragged from the report explorer: its data set with the field's schema entry (as the explorer model makes it).</summary>
		private static object FieldDrag(IDesignerHost host, DataSet dataSet, string field, Type type)
		{
			var service = host.GetService(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.IDataObjectService", true));
			var category = Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.DataObjectNavigator+Category", true), "ReportData");
			var schemaField = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ReportExplorer.DdrExplorerModel+SchemaFieldImp", true),
				All, null, new object[] { dataSet, field, type }, null);
			var navigator = Call(service, "CreateDataObjectNavigator", category, dataSet);
			((IList)Get(navigator, "Nodes")).Add(Call(service, "CreateDataObjectNavigator", category, schemaField));
			return navigator;
		}

		/// <summary>
		/// A chart dropped on the body; a field dropped on its values makes a series of that field, one dropped on its
		/// categories groups by it, and the chart is bound to the field's data set; the saved report holds them.
		/// </summary>
		[Fact]
		public void ChartSeriesIsBoundToAField()
		{
			var host = NewReport(out var loader);
			var dataSet = AddDataSet(host, "Region", "Amount");
			var chart = AddToBody<GrapeCity.QuaveRen.PageReportModel.Chart>(host);
			var designer = Designer(host, chart);

			Call(designer, "AddDataToValues", FieldDrag(host, dataSet, "Amount", typeof(decimal)));
			Call(designer, "AddDataToCategories", FieldDrag(host, dataSet, "Region", typeof(string)));

			var saved = Save(loader);
			Assert.True(saved.Contains("<Value>=Sum(Fields!Amount.Value)</Value>") && saved.Contains("<DataSetName>Sales</DataSetName>"), saved);
			Assert.Contains("<GroupExpression>=Fields!Region.Value</GroupExpression>", saved);
		}

		/// <summary>
		/// A DV chart dropped on the body and its column template picked; fields dropped on its plot's values and categories bind them and the chart
		/// to the field's data set; the saved report holds the value, the category and the data set, and reopens with them.
		/// </summary>
		[Fact]
		public void DvChartPlotIsBoundToAField()
		{
			var host = NewReport(out var loader);
			var dataSet = AddDataSet(host, "Region", "Amount");
			var chart = AddToBody<GrapeCity.QuaveRen.PageReportModel.DV.Chart>(host);
			var designer = Designer(host, chart);
			// The new chart shows its type selector: a column chart is picked.
			Call(designer, "SetTemplate", Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.DvChartTemplateType", true), "Column"));

			Call(designer, "AddDataToPlotValues", FieldDrag(host, dataSet, "Amount", typeof(decimal)));
			Call(designer, "AddDataToPlotCategory", FieldDrag(host, dataSet, "Region", typeof(string)));

			var saved = Save(loader);
			Assert.Contains("<FieldItem>=Fields!Amount.Value</FieldItem>", saved);
			Assert.Contains("<FieldItem>=Fields!Region.Value</FieldItem>", saved);
			var loaded = new PageReport();
			loaded.Load(new StringReader(saved));
			var reopened = (GrapeCity.QuaveRen.PageReportModel.DV.Chart)loaded.Report.Body.ReportItems[0];
			Assert.Equal("Sales", reopened.DataSetName);
			var plot = Assert.Single(reopened.Plots);
			Assert.Equal("=Fields!Amount.Value", Assert.Single(Assert.Single(plot.Encodings.Values).GetFieldItems()).Value.ToString());
			Assert.Equal("=Fields!Region.Value", Assert.Single(plot.Encodings.Category.GetFieldItems()).Value.ToString());
		}

		/// <summary>The enabled state of a tablix command (by its command number) as the command service asks it of the action list.</summary>
		private static bool Enabled(object designer, int command)
		{
			var list = ((IEnumerable)Get(designer, "ActionLists")).Cast<object>().First(l => l.GetType().Name == "TablixActionList");
			return (bool)Get(Call(list, "UpdateSelectedItemCommandStatus", command), "Enabled");
		}

		/// <summary>
		/// A tablix dropped on the body (a body cell in a row and a column group); its body cell selected through the
		/// host, a row inserted below it and a column right of it inside their groups through the tablix's commands, a
		/// parent row group added and a field dropped on the new group's header cell (which groups by it), the body
		/// cell's expression set; the saved .rdlx holds them. With no cell selected the commands are disabled.
		/// </summary>
		[Fact]
		public void TablixIsAddedGroupedAndSaved()
		{
			var host = NewReport(out var loader);
			var dataSet = AddDataSet(host, "Country", "Name");
			var tablix = AddToBody<Tablix>(host);
			var designer = Designer(host, tablix);
			var body = tablix.TablixBody;
			int rows = body.TablixRows.Count, columns = body.TablixColumns.Count;
			var cell = (TextBox)body.TablixRows[0].TablixCells[0].CellContents.ReportItem;

			Select(host, tablix);
			Assert.False(Enabled(designer, 4100) || Enabled(designer, 4114) || Enabled(designer, 4121));

			Select(host, cell);
			Assert.True(Enabled(designer, 4100));
			Command(designer, "OnRowsInsertInsideGroupBelow");
			Assert.Equal(rows + 1, body.TablixRows.Count);
			Command(designer, "OnColsInsertInsideGroupRight");
			Assert.Equal(columns + 1, body.TablixColumns.Count);
			Command(designer, "OnRowGroupAddParent");
			var model = Get(designer, "ViewModel");
			var header = ((IEnumerable)Get(model, "Cells")).Cast<object>().First(c => Get(c, "Area").ToString() == "RowHierarchy"
				&& Get(c, "Member") != null && Get(Get(c, "Member"), "Group") != null && ((TablixMember)Get(Get(c, "Member"), "Component")).TablixMembers.Count > 0);
			Assert.True((bool)Call(designer, "AssignDataToCell", FieldDrag(host, dataSet, "Country", typeof(string)), header));
			TypeDescriptor.GetProperties(cell)["Value"].SetValue(cell, ExpressionInfo.Parse("=Fields!Name.Value"));

			var saved = Save(loader);
			var loaded = new PageReport();
			loaded.Load(new StringReader(saved));
			var t = (Tablix)loaded.Report.Body.ReportItems[0];
			Assert.Equal(rows + 1, t.TablixBody.TablixRows.Count);
			Assert.Equal(columns + 1, t.TablixBody.TablixColumns.Count);
			Assert.Contains("<GroupExpression>=Fields!Country.Value</GroupExpression>", saved);
			Assert.Equal("=Fields!Name.Value", ((TextBox)t.TablixBody.TablixRows[0].TablixCells[0].CellContents.ReportItem).Value.ToString());
		}

		/// <summary>A tablix's sort expressions in the collection editor: the first removed, one added; the new entry's
		/// name is not the one the remaining entry shows.</summary>
		[Fact]
		public void SortExpressionAddedAfterRemoveGetsItsOwnName()
		{
			var sorts = (IList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.SortingCollection", true),
				new System.Collections.Generic.List<SortBy> { new SortBy(), new SortBy() });
			Call(sorts, "DestroyInstance", sorts[0]);
			Assert.NotEqual(Get(sorts[0], "Name"), Get(Call(sorts, "CreateInstance", typeof(SortBy)), "Name"));
		}

		/// <summary>Sets a property as the property grid does (through the item's designer-filtered properties).</summary>
		private static void SetProperty(object component, string name, object value)
		{
			var property = TypeDescriptor.GetProperties(component)[name];
			Assert.NotNull(property);
			property.SetValue(component, property.Converter.CanConvertFrom(typeof(string)) && value is string text ? property.Converter.ConvertFromInvariantString(text) : value);
		}

		/// <summary>A barcode dropped on the body (the barcode tool is the barcode designer's type), its value and bar ratio set as the property
		/// grid sets them; saved. A ratio out of 2..3 is refused.</summary>
		[Fact]
		public void BarcodeIsAddedWithAProperty()
		{
			var host = NewReport(out var loader);
			var barcodeTool = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.BarcodeDesigner", true);
			var body = ((PageReport)host.RootComponent).Report.Body;
			var barcode = (CustomReportItem)Call(Get(Designer(host, body), "Designers"), "Add", barcodeTool);
			Assert.Equal("Barcode", barcode.Type);
			var component = Get(Designer(host, barcode), "BarcodeComponent");
			SetProperty(component, "Value", ExpressionInfo.Parse("=Fields!Code.Value"));
			SetProperty(component, "NWRatio", 2.5f);
			Assert.Throws<ArgumentOutOfRangeException>(() => SetProperty(component, "NWRatio", 1.5f));

			var saved = Save(loader);
			Assert.True(saved.Contains("=Fields!Code.Value") && saved.Contains("<Name>dd:NWRatio</Name>"), saved);
		}

		/// <summary>A data visualizer (bullet or sparkline) dropped on the body by its designer's tool; a custom item of its type.</summary>
		private static CustomReportItem AddDashboardItem(IDesignerHost host, string designer, string type)
		{
			var body = ((PageReport)host.RootComponent).Report.Body;
			var item = (CustomReportItem)Call(Get(Designer(host, body), "Designers"), "Add", Asm.GetType("GrapeCity.QuaveRen.Dashboard.Design." + designer, true));
			Assert.Equal(type, item.Type);
			return item;
		}

		/// <summary>A bullet dropped on the body, its value and target set as the property grid sets them; saved under the bullet's keys.</summary>
		[Fact]
		public void BulletIsAddedWithAProperty()
		{
			var host = NewReport(out var loader);
			var bullet = AddDashboardItem(host, "BulletChartDesigner", "Bullet");
			SetProperty(bullet, "Value", ExpressionInfo.Parse("=Fields!Amount.Value"));
			SetProperty(bullet, "TargetValue", ExpressionInfo.Parse("=100"));

			var saved = Save(loader);
			Assert.True(saved.Contains("<Name>bullet:Value</Name>") && saved.Contains("=Fields!Amount.Value")
				&& saved.Contains("<Name>bullet:MarkerValue</Name>"), saved);
		}

		/// <summary>A sparkline dropped on the body, its type and series value set as the property grid sets them; saved under the sparkline's keys.</summary>
		[Fact]
		public void SparklineIsAddedWithAProperty()
		{
			var host = NewReport(out var loader);
			var sparkline = AddDashboardItem(host, "SparklineChartDesigner", "Sparkline");
			SetProperty(sparkline, "SparklineType", "Columns");
			SetProperty(sparkline, "SeriesValue", ExpressionInfo.Parse("=Fields!Amount.Value"));

			var saved = Save(loader);
			Assert.True(saved.Contains("<Name>sparkline:Type</Name>") && saved.Contains("Columns")
				&& saved.Contains("<Name>sparkline:Value</Name>") && saved.Contains("=Fields!Amount.Value"), saved);
		}

		/// <summary>A sparkline's grouping picked on its data adorner (a click on its label there) and deleted with the sparkline's Delete:
		/// the grouping goes, and Delete pressed again removes nothing more and doesn't fail.</summary>
		[Fact]
		public void SparklineGroupingIsDeletedFromItsAdorner()
		{
			var host = NewReport(out _);
			var sparkline = AddDashboardItem(host, "SparklineChartDesigner", "Sparkline");
			var designer = Designer(host, sparkline);
			Call(designer, "AddGroupingExpression", ExpressionInfo.Parse("=Fields!Month.Value"), "Sales");
			var ui = Get(designer, "_chartUI");
			Call(ui, "AddDataAdorner");
			// The groupings band, painted as the adorner window paints it (which lays out its labels), then clicked on its first label.
			var glyph = ((IEnumerable)Get(Get(ui, "Adorner"), "Glyphs")).Cast<object>().Last();
			using (var bitmap = new System.Drawing.Bitmap(400, 400))
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
				Call(glyph, "Paint", new System.Windows.Forms.PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 400, 400)));
			var bounds = (System.Drawing.Rectangle)Get(glyph, "Bounds");
			Call(glyph, "SelectObjectAtPoint", new System.Drawing.Point(bounds.Left + 6, bounds.Top + 6));
			var actions = ((IEnumerable)Get(designer, "ActionLists")).Cast<object>().Single(l => l.GetType().Name == "SparklineChartActionList");
			Call(actions, "OnDelete", null, null);
			Assert.Empty(sparkline.CustomData.DataRowGroupings[0].Grouping.GroupExpressions);
			Call(actions, "OnDelete", null, null);
		}

		/// <summary>A map dropped on the body, its shadow intensity set as the property grid sets it (through the map designer's
		/// shadowed properties); the saved .rdlx holds it.</summary>
		[Fact]
		public void MapIsAddedWithAProperty()
		{
			var host = NewReport(out var loader);
			var map = AddToBody<Map>(host);
			SetProperty(map, "ShadowIntensity", "40");
			Assert.Contains("<ShadowIntensity>40</ShadowIntensity>", Save(loader));
		}

		/// <summary>A table of contents made on the design surface (so with its designer) is refused by a banded list.</summary>
		[Fact]
		public void BandedListRefusesATableOfContents()
		{
			var host = NewReport(out _);
			var listTool = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner", true);
			var designer = Designer(host, Call(Get(Designer(host, ((PageReport)host.RootComponent).Report.Body), "Designers"), "Add", listTool));
			var toc = (TableOfContents)host.CreateComponent(typeof(TableOfContents));
			Assert.False((bool)designer.GetType().GetMethod("CanAccept", new[] { typeof(ReportItem) }).Invoke(designer, new object[] { toc }));
		}

		/// <summary>A DV line chart's encodings panel painted and its last group (size) opened by a click on its header, then the chart made
		/// a column chart (no shape or size groups): painted again, the panel opens its last remaining group (color).</summary>
		[Fact]
		public void DvChartEncodingsPanelKeepsAnOpenGroupWhenGroupsGo()
		{
			var host = NewReport(out _);
			var designer = Designer(host, AddToBody<GrapeCity.QuaveRen.PageReportModel.DV.Chart>(host));
			var templates = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.DvChartTemplateType", true);
			Call(designer, "SetTemplate", Enum.Parse(templates, "Line"));
			var glyph = Get(Get(designer, "DataAdorner"), "EncodingsGlyph");
			// The panel's header icon is an image resource not in the sources: a blank icon stands in for it.
			glyph.GetType().BaseType.GetField("_image", All).SetValue(glyph, new System.Drawing.Bitmap(16, 16));
			using (var bitmap = new System.Drawing.Bitmap(400, 400))
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				var paint = new System.Windows.Forms.PaintEventArgs(graphics, new System.Drawing.Rectangle(0, 0, 400, 400));
				Call(glyph, "Paint", paint);
				var size = (System.Drawing.Rectangle)Get(((IEnumerable)Get(glyph, "_menu")).Cast<object>().Last(), "Bounds");
				Call(glyph, "GetObjectAtPoint", new System.Drawing.Point(size.Left + 2, size.Top + 2));
				Assert.Equal("Size", Get(glyph, "ActiveMenu").ToString());
				Call(designer, "SetTemplate", Enum.Parse(templates, "Column"));
				Call(glyph, "Paint", paint);
			}
			Assert.Equal("Color", Get(glyph, "ActiveMenu").ToString());
		}

		/// <summary>The mail-merge fields of a formatted text, stored after its reserved "html" entry: the field removed from the
		/// field list is the one removed from the item.</summary>
		[Fact]
		public void MailMergeFieldRemovedFromTheListLeavesTheOthers()
		{
			var item = new CustomReportItem();
			new System.ComponentModel.Container().Add(item);
			var stored = new CustomPropertyDefinitionCollection();
			foreach (var name in new[] { "html", "Name", "City" })
				stored.Add(new CustomPropertyDefinition(name, ExpressionInfo.FromString(string.Empty)));
			var fields = (IList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText.DesignMailMergeFields", true), stored, item);
			fields.RemoveAt(1);
			Assert.Equal(new[] { "html", "Name" }, stored.Select(f => f.Name));
		}

		/// <summary>A report theme moved up in the themes list: a bound list is told of one move only, and the report keeps both themes.</summary>
		[Fact]
		public void ThemeMovedUpIsReportedAsAMove()
		{
			var report = new Report();
			new System.ComponentModel.Container().Add(report);
			report.Themes.AddRange(new[] { "Blue.rdlx-theme", "Red.rdlx-theme" });
			var themes = (IBindingList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DesignReportThemesCollection", true),
				report, TypeDescriptor.GetProperties(report)["Themes"], report.Themes);
			var changes = new System.Collections.Generic.List<ListChangedType>();
			themes.ListChanged += (s, e) => changes.Add(e.ListChangedType);
			Call(themes, "MoveUp", 1);
			Assert.Equal(ListChangedType.ItemMoved, Assert.Single(changes));
			Assert.Equal(new[] { "Red.rdlx-theme", "Blue.rdlx-theme" }, report.Themes.Cast<string>());
		}

		/// <summary>An image row added in the embedded images grid, filled and then cancelled: it leaves the report.</summary>
		[Fact]
		public void CancelledNewEmbeddedImageLeavesTheReport()
		{
			var report = new Report();
			new System.ComponentModel.Container().Add(report);
			var images = (IBindingList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DesignEmbeddedImageCollection", true),
				report, TypeDescriptor.GetProperties(report)["EmbeddedImages"], report.EmbeddedImages, new MasterContentService(report, report));
			var row = (IEditableObject)images.AddNew();
			row.BeginEdit();
			SetProperty(row, "Name", "Logo");
			SetProperty(row, "ImageData", "iVBORw0KGgo=");
			SetProperty(row, "MIMEType", "image/png");
			row.CancelEdit();
			Assert.Empty(report.EmbeddedImages);
		}

		/// <summary>Two end points of a line with the same coordinates are equal, as the property grid compares them.</summary>
		[Fact]
		public void EndPointsWithTheSameCoordinatesAreEqual()
		{
			var a = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignEndPoint(new Length("1in"), new Length("2in"));
			var b = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignEndPoint(new Length("1in"), new Length("2in"));
			Assert.True(a == b);
			Assert.False(a != b);
		}

		/// <summary>A function of several arguments typed in a number property under a comma-decimal culture keeps its argument commas.</summary>
		[Fact]
		public void NumberExpressionTypedUnderACommaCultureKeepsItsArgumentCommas()
		{
			var converter = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DoubleExpressionInfoConverter();
			var german = new System.Globalization.CultureInfo("de-DE");
			Assert.Equal("=Max(1,2)", converter.ConvertFrom(null, german, "=Max(1,2)").ToString());
			Assert.Equal("2.5", converter.ConvertFrom(null, german, "2,5").ToString());
		}

		/// <summary>A banded list set to consume white space, saved and reopened in the designer: the list's designer reads the setting
		/// back, and clearing it there stores false.</summary>
		[Fact]
		public void BandedListReopenedKeepsItsConsumeWhiteSpace()
		{
			var host = NewReport(out var loader);
			var listTool = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner", true);
			var list = Call(Get(Designer(host, ((PageReport)host.RootComponent).Report.Body), "Designers"), "Add", listTool);
			SetProperty(Get(Designer(host, list), "_bandedListComponent"), "ConsumeWhiteSpace", true);

			var services = new ServiceContainer();
			services.AddService(typeof(ServiceContainer), services);
			var reopened = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { services });
			Call(reopened, "LoadDocument", Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true),
				services, "Report1", new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Save(loader)))), null);
			var item = (CustomReportItem)((PageReport)reopened.RootComponent).Report.Body.ReportItems[0];
			var component = Get(Designer(reopened, item), "_bandedListComponent");
			Assert.True((bool)Get(component, "ConsumeWhiteSpace"));
			SetProperty(component, "ConsumeWhiteSpace", false);
			Assert.Equal("False", item.CustomProperties["ConsumeWhiteSpace"].Value.ToString());
		}

		/// <summary>A chart's category groupings as its designer lists them: one moved to the list's end (the index past the last)
		/// goes to the end of the chart's groupings, and none is lost.</summary>
		[Fact]
		public void ChartCategoryGroupingMovedToTheEndIsKept()
		{
			var host = NewReport(out _);
			var chart = AddToBody<GrapeCity.QuaveRen.PageReportModel.Chart>(host);
			var groupings = Get(Designer(host, chart), "CategoryGroupings");
			CategoryGrouping first = new CategoryGrouping(), second = new CategoryGrouping();
			Call(groupings, "Add", first);
			Call(groupings, "Add", second);
			var count = chart.CategoryGroupings.Count;
			Call(groupings, "Move", count - 2, count);
			Assert.Equal(count, chart.CategoryGroupings.Count);
			Assert.Same(second, chart.CategoryGroupings[count - 2]);
			Assert.Same(first, chart.CategoryGroupings[count - 1]);
		}

		/// <summary>A data set with no fields dropped on a banded list's band (its data given to a text box, as the band's drop does): the
		/// list is bound to the data set, and the drop doesn't fail.</summary>
		[Fact]
		public void DataSetWithoutFieldsDroppedInABandedListBindsTheList()
		{
			var host = NewReport(out _);
			var dataSet = AddDataSet(host);
			var listTool = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner", true);
			var list = (CustomReportItem)Call(Get(Designer(host, ((PageReport)host.RootComponent).Report.Body), "Designers"), "Add", listTool);
			var band = ((IEnumerable)Get(Designer(host, list), "ContainerGlyphs")).Cast<object>().First();
			var service = host.GetService(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.IDataObjectService", true));
			var category = Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.DataObjectNavigator+Category", true), "ReportData");
			Call(Get(band, "Behavior"), "AssignDataToReportItem", Designer(host, AddToBody<TextBox>(host)), Call(service, "CreateDataObjectNavigator", category, dataSet), true);
			Assert.Equal("Sales", list.CustomData.DataSetName);
		}

		/// <summary>A bullet's last range removed and a range added again: the new range starts with the default bound, not the removed one's.</summary>
		[Fact]
		public void BulletRangeAddedAfterARemovalStartsWithTheDefaultBound()
		{
			var host = NewReport(out _);
			var bullet = AddDashboardItem(host, "BulletChartDesigner", "Bullet");
			var ranges = (IList)Get(Designer(host, bullet), "Ranges");
			ranges.Add(Call(ranges, "CreateItem", 0));
			ranges.Add(Call(ranges, "CreateItem", 1));
			var bound = ranges[1].GetType().GetProperty("BoundValue");
			var unset = bound.GetValue(ranges[1]).ToString();
			bound.SetValue(ranges[1], ExpressionInfo.Parse("=50"));
			ranges.RemoveAt(1);
			ranges.Add(Call(ranges, "CreateItem", 1));
			Assert.Equal(unset, bound.GetValue(ranges[1]).ToString());
		}

		/// <summary>The property grid asks whether a bullet's target style (a compound property with a default text) can be reset: it answers.</summary>
		[Fact]
		public void BulletTargetStyleAnswersWhetherItCanBeReset()
		{
			var host = NewReport(out _);
			var bullet = AddDashboardItem(host, "BulletChartDesigner", "Bullet");
			var property = TypeDescriptor.GetProperties(bullet)["TargetStyle"];
			Assert.Null(Record.Exception(() => property.CanResetValue(bullet)));
		}

		/// <summary>Items converted to a grid, one a little taller than its row with empty cells below it: it spans two rows, not all.</summary>
		[Fact]
		public void GridCellOfASlightlyTallerItemSpansTwoRows()
		{
			TextBox Item(string name, string left, string top, string height) =>
				new TextBox { Name = name, Left = new Length(left), Top = new Length(top), Width = new Length("1in"), Height = new Length(height) };
			var items = new System.Collections.Generic.List<ReportItem> { Item("Tall", "0in", "0in", "0.3in"),
				Item("B", "1.5in", "0in", "0.25in"), Item("C", "1.5in", "0.5in", "0.25in"), Item("D", "1.5in", "1in", "0.25in") };
			var grid = (GrapeCity.QuaveRen.PageReportModel.Grid)Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.GridConverter", true).GetMethod("ConvertToGrid").Invoke(null, new object[] { items });
			Assert.Equal(2, grid.Cells.Single(c => c.ReportItemName == "Tall").RowSpan);
		}

		/// <summary>A point inside a custom map view, as a point layer embedded with only its visible shapes tests it: it is kept.</summary>
		[Fact]
		public void PointInsideTheMapViewIsVisible()
		{
			var layer = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.VectorLayerDesigner", true);
			var point = new GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPoint(5, 5);
			Assert.True((bool)Call(layer, "IsShapeVisible", point, new System.Drawing.RectangleF(0, 0, 10, 10)));
		}

		/// <summary>Three map templates in a picker area one item high and four wide: the grid gives them three columns of one row.</summary>
		[Fact]
		public void ThreeMapTemplatesInOneRowGetThreeColumns()
		{
			var list = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.MapUi+ListContainer", true);
			var grid = Call(list, "CalculateGridSize", new System.Drawing.SizeF(100, 60), new System.Drawing.SizeF(400, 100), 3);
			Assert.Equal(new System.Drawing.Size(3, 1), grid);
		}

		/// <summary>A matrix's first row grouping deleted from the smart panel while its last one is selected: the selection stays on a
		/// grouping that is left.</summary>
		[Fact]
		public void MatrixRowGroupingDeletedKeepsTheSelectionInTheGroupings()
		{
			var host = NewReport(out _);
			var matrix = AddToBody<Matrix>(host);
			var designer = Designer(host, matrix);
			Command(designer, "OnAddRowGroup", new[] { 0 });
			var selected = designer.GetType().GetProperty("SelectedGroupIndex", All);
			selected.SetValue(designer, matrix.RowGroupings.Count - 1);
			Command(designer, "OnDeleteDynamicRowGroup", new[] { 0 });
			Assert.InRange((int)selected.GetValue(designer), 0, matrix.RowGroupings.Count - 1);
		}

		/// <summary>A table group moved up in the groups list: a bound list is told of one move only, and the table keeps both groups.</summary>
		[Fact]
		public void TableGroupMovedUpIsReportedAsAMove()
		{
			var table = new Table();
			TableGroup first = new TableGroup(), second = new TableGroup();
			table.TableGroups.Add(first);
			table.TableGroups.Add(second);
			var groups = (IBindingList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel.DesignTableGroupCollection", true), table.TableGroups);
			var changes = new System.Collections.Generic.List<ListChangedType>();
			groups.ListChanged += (s, e) => changes.Add(e.ListChangedType);
			Call(groups, "MoveUp", 1);
			Assert.Equal(ListChangedType.ItemMoved, Assert.Single(changes));
			Assert.Equal(new[] { second, first }, table.TableGroups);
		}

		/// <summary>A text box's initial toggle state set to a constant text that names no state: reading it back gives the text.</summary>
		[Fact]
		public void InitialToggleStateOfAnyConstantTextIsReadBack()
		{
			var host = NewReport(out _);
			var textBox = AddToBody<TextBox>(host);
			textBox.ToggleImage.InitialState = ExpressionInfo.Parse("Open", ExpressionResultType.Variant);
			Assert.Equal("Open", Get(Designer(host, textBox), "InitialToggleState").ToString());
		}

		/// <summary>A table group without header rows replaced by one with a header row: the table grows by that row.</summary>
		[Fact]
		public void TableGroupGivenAHeaderRowEnlargesTheTable()
		{
			var host = NewReport(out _);
			var table = AddToBody<Table>(host);
			var designer = Designer(host, table);
			Command(designer, "OnInsertGroup", new[] { 0 });
			Call(designer, "SetTableGroup", 0, new TableGroup());
			var height = table.Height;
			var group = new TableGroup();
			var row = (TableRow)Call(designer, "InitializeDefaultRow");
			group.Header.TableRows.Add(row);
			Call(designer, "SetTableGroup", 0, group);
			Assert.Equal((height + row.Height).ToTwips(), table.Height.ToTwips());
		}

		/// <summary>An existing parameter's row put in edit in the parameters grid and the edit cancelled: the parameter stays.</summary>
		[Fact]
		public void CancelledEditOfAnExistingParameterKeepsIt()
		{
			var stored = new ParameterCollection { new Parameter { Name = "Year" } };
			var parameters = (IList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ParameterCollectionBindingList", true), stored, null);
			var row = (IEditableObject)parameters[0];
			row.BeginEdit();
			row.CancelEdit();
			Assert.Equal("Year", Assert.Single(stored).Name);
		}

		/// <summary>A report file another program holds locked is not opened as an empty report, whose save would overwrite it.</summary>
		[Fact]
		public void LockedReportFileIsNotOpenedAsEmptyReport()
		{
			var path = Path.GetTempFileName();
			try
			{
				using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true), new ServiceContainer(), "Report1", path));
					Assert.IsAssignableFrom<IOException>(e.InnerException);
				}
			}
			finally { File.Delete(path); }
		}

		/// <summary>A border colour typed as a hex value in the toolbar's border colour box is taken as that colour.</summary>
		[Fact]
		public void BorderColourTypedAsHexValueIsTaken()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GrapeCity.QuaveRen.Design.Designer).TypeHandle);
			var elements = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.BorderStyles+BorderStyleElements", true);
			var args = new object[] { new ServiceContainer(), "#123456", Activator.CreateInstance(elements) };
			Assert.True((bool)Call(elements, "SetColor", args));
			Assert.Equal("#123456", Get(args[2], "Color"));
		}

		/// <summary>A subscriber to the designer action service's list changes is told of an action list added for an item and of its removal.</summary>
		[Fact]
		public void DesignerActionServiceTellsOfAddedAndRemovedLists()
		{
			var service = (GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService)Activator.CreateInstance(
				typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService), true);
			var component = new Component();
			var list = new GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList(component);
			var changes = new System.Collections.Generic.List<GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedType>();
			service.DesignerActionListsChanged += (sender, e) => changes.Add(e.ChangeType);
			service.Add(component, list);
			service.Remove(component, list);
			Assert.Equal(new[] { GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedType.ActionListsAdded,
				GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedType.ActionListsRemoved }, changes.ToArray());
		}

		/// <summary>A banded list's group page that is not its list page (so has no group list): it reports no group selected.</summary>
		[Fact]
		public void BandedListGroupPageWithoutAListHasNoGroupSelected()
		{
			var host = NewReport(out _);
			var listTool = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner", true);
			var list = Call(Get(Designer(host, ((PageReport)host.RootComponent).Report.Body), "Designers"), "Add", listTool);
			var page = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel.BandedListGroupsPageBase", true), Designer(host, list));
			Assert.Equal(-1, Get(page, "SelectedBandedListGroupIndex"));
		}

		/// <summary>A chart's plot area page made active: the series line editor shows for a stacked chart and not for a plain one.</summary>
		[Fact]
		public void PlotAreaPageShowsTheSeriesLineForAStackedChartOnly()
		{
			var host = NewReport(out _);
			var chart = AddToBody<GrapeCity.QuaveRen.PageReportModel.Chart>(host);
			var pageType = Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel.ChartAppearancePlotAreaPage", true);
			bool SeriesLineShown(ChartSubtype subtype)
			{
				chart.Subtype = subtype;
				using (var page = (System.Windows.Forms.Control)Activator.CreateInstance(pageType, Designer(host, chart)))
				{
					pageType.GetProperty("IsActive").SetValue(page, true);
					return ((System.Windows.Forms.Control)Get(page, "_styleSeriesLineEditor")).Visible;
				}
			}
			Assert.True(SeriesLineShown(ChartSubtype.Stacked));
			Assert.False(SeriesLineShown(ChartSubtype.Plain));
		}

		/// <summary>An assembly name edited in the references grid, and a row added and named there: the report's assemblies hold the
		/// names; an edit cancelled gives the report back the name it had.</summary>
		[Fact]
		public void AssemblyNamesEditedInTheGridReachTheReport()
		{
			var report = new Report();
			new System.ComponentModel.Container().Add(report);
			report.CodeModules.Add("System.Xml");
			var assemblies = (IBindingList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DesignAssembliesCollection", true),
				report, TypeDescriptor.GetProperties(report)["CodeModules"], report.CodeModules);
			var row = (IEditableObject)assemblies[0];
			row.BeginEdit();
			SetProperty(row, "AssemblyName", "System.Data");
			row.EndEdit();
			var added = (IEditableObject)assemblies.AddNew();
			added.BeginEdit();
			SetProperty(added, "AssemblyName", "System.Drawing");
			added.EndEdit();
			Assert.Equal(new[] { "System.Data", "System.Drawing" }, report.CodeModules.Cast<string>());
			row.BeginEdit();
			SetProperty(row, "AssemblyName", "System.Web");
			row.CancelEdit();
			Assert.Equal("System.Data", report.CodeModules[0]);
		}

		/// <summary>A matrix's row groupings (one of static rows last) as its row groups list binds them: a grouping moved up, one removed
		/// and one added there are moved, removed and added in the matrix, which keeps its static rows' grouping.</summary>
		[Fact]
		public void RowGroupingsChangedInTheListChangeTheMatrix()
		{
			var matrix = new Matrix();
			RowGrouping first = new RowGrouping(), second = new RowGrouping(), withStaticRows = new RowGrouping();
			withStaticRows.StaticRows.Add(new StaticRowColumn());
			matrix.RowGroupings.AddRange(new[] { first, second, withStaticRows });
			var groupings = (IBindingList)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel.DesignRowGroupingCollection", true),
				matrix.RowGroupings, matrix);
			Call(groupings, "MoveUp", 1);
			Assert.Equal(new[] { second, first, withStaticRows }, matrix.RowGroupings);
			groupings.RemoveAt(1);
			Assert.Equal(new[] { second, withStaticRows }, matrix.RowGroupings);
			groupings.AddNew();
			Assert.Equal(3, matrix.RowGroupings.Count);
			Assert.Same(withStaticRows, matrix.RowGroupings[1]);
		}

		/// <summary>A smart panel label's border repainted for only its lower right quarter (as after an overlap) is drawn at
		/// the label's edges: its bottom right pixel is painted.</summary>
		[Fact]
		public void BorderRepaintedInPartLiesAtTheControlEdges()
		{
			using (var label = new System.Windows.Forms.Label { Width = 20, Height = 20 })
			using (var bitmap = new System.Drawing.Bitmap(20, 20))
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				var paint = new System.Windows.Forms.PaintEventArgs(graphics, new System.Drawing.Rectangle(10, 10, 10, 10));
				new Design.DdrDesigner.ReportViewerWinForms.UI.ControlRendering(new ServiceContainer()).DrawBorder(label, paint,
					Design.DdrDesigner.ReportViewerWinForms.UI.EdgeStyle.Default, Design.DdrDesigner.ReportViewerWinForms.UI.Edges.All);
				Assert.NotEqual(0, bitmap.GetPixel(19, 19).A);
			}
		}
	}
}
