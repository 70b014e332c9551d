using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>Faults found by use in the section designer and the section report.</summary>
	public class DesignerFaultTests
	{
		/// <summary>
		/// A label dropped from the toolbox in a designer transaction (as the section surface adds it): the section designer's undo takes it off the
		/// host and out of its section (and so out of the saved .rpx), and redo puts it back in both.
		/// </summary>
		[Fact]
		public void UndoTakesAnAddedLabelOutOfItsSectionAndRedoPutsItBack()
		{
			var asm = typeof(Designer).Assembly;
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var report = Assert.IsType<SectionReport>(host.RootComponent);
			((IServiceContainer)host).AddService(typeof(System.ComponentModel.Design.Serialization.ComponentSerializationService),
				Activator.CreateInstance(Type.GetType("System.ComponentModel.Design.Serialization.CodeDomComponentSerializationService, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true), host));
			var engine = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArUndoEngineImpl", true), host);
			var undo = (UndoManager)Activator.CreateInstance(typeof(UndoManager), BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { engine }, null);
			var detail = report.Sections.Cast<Section>().Single(s => s is Detail);
			// As the section surface drops a toolbox item: the add is one change of the section's Controls.
			var changes = (IComponentChangeService)host;
			var controls = System.ComponentModel.TypeDescriptor.GetProperties(detail)["Controls"];
			using (var transaction = host.CreateTransaction("Add label"))
			{
				var added = new System.Drawing.Design.ToolboxItem(typeof(Label)).CreateComponents(host);
				changes.OnComponentChanging(detail, controls);
				detail.Controls.Add((ARControl)added.Single());
				changes.OnComponentChanged(detail, controls, null, null);
				transaction.Commit();
			}
			var name = detail.Controls.OfType<Label>().Single().Name;

			undo.Undo();
			Assert.Null(host.Container.Components[name]);
			Assert.Empty(detail.Controls.OfType<Label>());
			var file = Path.Combine(Path.GetTempPath(), "desfault-" + Guid.NewGuid().ToString("N") + ".rpx");
			report.SaveLayout(file);
			Assert.DoesNotContain(name, File.ReadAllText(file));

			undo.Redo();
			Assert.Same(host.Container.Components[name], detail.Controls.OfType<Label>().Single());
		}

		/// <summary>
		/// An outside program (this test assembly: no friend of the engine, not signed with its key) that calls
		/// RunAndSaveDocument unlicensed gets the licence error, and nothing is written.
		/// </summary>
		[Fact]
		public void RunAndSaveDocumentRefusesAnUnlicensedOutsideCaller()
		{
			var report = new SectionReport();
			report.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");
			var stream = new MemoryStream();
			Assert.Throws<System.ComponentModel.LicenseException>(() => report.RunAndSaveDocument(stream));
			Assert.Equal(0, stream.Length);
		}

		/// <summary>A font size of 0 typed in the font size box for the selected label is ignored as other sizes out of range are; the label keeps its font.</summary>
		[Fact]
		public void FontSizeZeroForTheSelectedControlsIsIgnored()
		{
			var asm = typeof(Designer).Assembly;
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var detail = ((SectionReport)host.RootComponent).Sections.Cast<Section>().Single(s => s is Detail);
			var label = (Label)new System.Drawing.Design.ToolboxItem(typeof(Label)).CreateComponents(host).Single();
			detail.Controls.Add(label);
			var selection = (ISelectionService)host.GetService(typeof(ISelectionService));
			selection.SetSelectedComponents(new[] { label });
			// The font size box's command processor sets the size on the selection through this adapter.
			var adapter = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors.MultiSelectedControlsAdapter", true), selection);
			var size = label.Font.Size;
			adapter.GetType().GetProperty("FontSize").SetValue(adapter, "0");
			Assert.Equal(size, label.Font.Size);
		}

		/// <summary>The report's parameter list as the collection editor reads it: finding a parameter is no change of the report (no dirty mark, no undo step).</summary>
		[Fact]
		public void FindingAParameterIsNoChangeOfTheReport()
		{
			var asm = typeof(Designer).Assembly;
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var report = (SectionReport)host.RootComponent;
			var parameter = new Parameter { Key = "Region" };
			report.Parameters.Add(parameter);
			var parameters = (System.Collections.IList)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner.ParameterCollection", true), report);
			var changes = 0;
			((IComponentChangeService)host).ComponentChanged += (sender, e) => changes++;
			Assert.Equal(0, parameters.IndexOf(parameter));
			Assert.Equal(0, changes);
		}

		/// <summary>A chart's legends as the designer's Legends collection gives them to a list made from it (as a collection editor copies them): the list holds the chart's legends.</summary>
		[Fact]
		public void AListMadeFromTheChartDesignersLegendsHoldsTheChartsLegends()
		{
			var asm = typeof(Designer).Assembly;
			var chart = new ChartControl();
			chart.Legends.Add(new GrapeCity.QuaveRen.Chart.Legend());
			var legends = (System.Collections.ICollection)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.Designers.LegendsCollection", true),
				BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { chart }, null);
			Assert.Equal(chart.Legends.Cast<object>(), new System.Collections.ArrayList(legends).Cast<object>());
		}

		/// <summary>
		/// A legend added to a chart in the designer through its Legends collection (as the collection editor adds it): the
		/// relinking of the chart's series and titles that follows is told to the designer as changes of the chart.
		/// </summary>
		[Fact]
		public void RelinkingAfterALegendIsAddedIsAChangeOfTheChart()
		{
			var asm = typeof(Designer).Assembly;
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var detail = ((SectionReport)host.RootComponent).Sections.Cast<Section>().Single(s => s is Detail);
			var chart = (ChartControl)new System.Drawing.Design.ToolboxItem(typeof(ChartControl)).CreateComponents(host).Single();
			detail.Controls.Add(chart);
			var legends = (System.Collections.IList)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.Designers.LegendsCollection", true),
				BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { chart }, null);
			var changed = new System.Collections.Generic.List<string>();
			((IComponentChangeService)host).ComponentChanged += (sender, e) => { if (e.Component == chart) changed.Add(e.Member?.Name); };
			legends.Add(new GrapeCity.QuaveRen.Chart.Legend());
			Assert.Contains("Series", changed);
			Assert.Contains("Titles", changed);
		}

		/// <summary>The design surface given another report after it showed the first: it shows (and hit-tests) the sections of the new report.</summary>
		[Fact]
		public void DesignSurfaceShowsTheSectionsOfAReportAssignedLater()
		{
			var asm = typeof(Designer).Assembly;
			var host = DesignerJobTests.NewHost();
			DesignerJobTests.Load(host, Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)));
			var viewType = asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems.DesignSurfaceView", true);
			using (var view = (System.Windows.Forms.Control)Activator.CreateInstance(viewType, host))
			{
				var reportProperty = viewType.GetProperty("Report", BindingFlags.Instance | BindingFlags.NonPublic);
				reportProperty.SetValue(view, host.RootComponent);
				Assert.NotEmpty((System.Collections.IList)viewType.GetProperty("Items").GetValue(view));
				var next = new SectionReport();
				next.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");
				reportProperty.SetValue(view, next);
				Assert.NotNull(viewType.GetMethod("GetSectionTitle").Invoke(view, new object[] { next.Sections[0] }));
				Assert.NotNull(viewType.GetMethod("GetSectionSurface", new[] { typeof(Section) }).Invoke(view, new object[] { next.Sections[0] }));
			}
		}
	}
}
