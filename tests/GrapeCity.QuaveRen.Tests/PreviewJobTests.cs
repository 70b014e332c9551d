using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The Designer's preview (DesignerAction.EditPreview selects the root designer view's preview tab). The tab's
	/// viewer (<c>Viewer.Win.Viewer</c>) checks its own licence when it is made: unlicensed it shows the notice and
	/// ends the program, so the jobs begin behind that check. The tab's steps run on the designer host as the root
	/// designers' views run them, and the report goes to the viewer's API over the viewer model, as the Viewer makes
	/// them. Unlicensed, the engine refuses the run, and the refusal reaches the viewer model's errors (the viewer's
	/// error panel shows it); no page is shown.
	/// </summary>
	public class PreviewJobTests
	{
		private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly Assembly Asm = typeof(Designer).Assembly;

		/// <summary>The viewer's LoadDocument overload for the report, with the preview's page count; waits for the run.</summary>
		private static ViewerModel Preview(object report, int previewPages)
		{
			var viewerModel = new ViewerModel();
			var context = (IApplicationContext)Asm.GetType("GrapeCity.QuaveRen.Viewer.Win.WindowsApplicationContext", true)
				.GetMethod("CreateViewerContext").Invoke(null, new object[] { viewerModel });
			var api = Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Viewer.Win.Internal.ViewerApi", true),
				new object[] { viewerModel, new ViewerViewModel(context, viewerModel), context, (Action)(() => { }) });
			api.GetType().GetProperty("PreviewPages").SetValue(api, previewPages);
			api.GetType().GetMethod("LoadDocument", new[] { report.GetType() }).Invoke(api, new[] { report });
			// The run reports back through the designer thread's message queue.
			for (var i = 0; i < 400 && viewerModel.Errors.Count == 0 && viewerModel.Report.LoadState != LoadState.Completed; i++)
			{
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(25);
			}
			return viewerModel;
		}

		/// <summary>
		/// A section report (ReportDesignerMain's preview tab): the host's root class name names no type, so the
		/// designed layout is previewed, not a compiled report; a copy of it with the designer's preview page count
		/// goes to the viewer. The copy holds the control added in the designer; the engine refuses its run.
		/// </summary>
		[Fact]
		public void SectionReportPreviewRunsTheDesignedLayoutAndIsRefusedUnlicensed()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			var host = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });
			host.GetType().GetMethod("LoadDocument").Invoke(host, new[] { Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)), null });
			var report = (SectionReport)host.RootComponent;
			var detail = report.Sections.Cast<Section>().Single(s => s is Detail);
			detail.Controls.Add((ARControl)new System.Drawing.Design.ToolboxItem(typeof(SectionReportModel.Label)).CreateComponents(host).Single());

			Assert.Null(((ITypeResolutionService)host.GetService(typeof(ITypeResolutionService))).GetType(host.RootComponentClassName));
			var pages = (int)Asm.GetType("DataDynamics.Globalization.Globals", true).GetProperty("PreviewPages", All).GetValue(null);
			var preview = (SectionReport)((ICloneable)report).Clone();
			preview.MaxPages = pages;
			Assert.Single(preview.Sections[detail.Name].Controls.OfType<SectionReportModel.Label>());

			var viewerModel = Preview(preview, pages);
			Assert.IsType<LicenseException>(Assert.Single(viewerModel.Errors).Exception);
			Assert.True(viewerModel.Document == null || viewerModel.Document.PageCount == 0);
		}

		/// <summary>
		/// A page report (ReportDefinitionDesignerView's preview tab, CorePreview.LoadReport): the Designer flushes the
		/// designer into the loader's document on the tab change, the preview loads a new report from that document
		/// with the page designer's preview page count (read from the designer's tables, which the sources lack), and
		/// the viewer runs its document. The preview holds the change made in the designer; the engine refuses its run.
		/// </summary>
		[Fact]
		public void PageReportPreviewRunsTheFlushedReportAndIsRefusedUnlicensed()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			// Behind the Designer's check: its design assembly is answered, and withdrawn after (see DesignerJobTests).
			var resolve = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler),
				typeof(Designer).GetMethod("ResolveDesignAssembly", BindingFlags.Static | BindingFlags.NonPublic));
			AppDomain.CurrentDomain.AssemblyResolve += resolve;
			try
			{
				var services = new ServiceContainer();
				services.AddService(typeof(ServiceContainer), services);
				var host = (IDesignerHost)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { services });
				var loader = (DesignerLoader)Activator.CreateInstance(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.HostingDesignerLoader", true), All, null,
					new[] { services, "Report1", Enum.Parse(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.ReportType", true), "Normal"), string.Empty }, null);
				host.GetType().GetMethod("LoadDocument").Invoke(host, new object[] { loader, null });
				var root = (PageReport)host.RootComponent;
				root.Report.Description = "Sales";
				((IComponentChangeService)host).OnComponentChanged(root, null, null, null);
				loader.Flush();

				var docData = host.GetService(Asm.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.IDocData", true));
				var preview = new PageReport { ConfigurationProvider = new DesignerConfigurationProvider() };
				preview.Load((TextReader)docData.GetType().GetProperty("TextReader").GetValue(docData));
				preview.Site = ((IComponent)root).Site;
				Assert.Equal("Sales", preview.Report.Description);
				var designer = host.GetDesigner(root.Report);
				var pages = (int)designer.GetType().GetProperty("PreviewPages", All).GetValue(designer);

				var viewerModel = Preview(new PageDocument(preview), pages);
				Assert.IsType<LicenseException>(Assert.Single(viewerModel.Errors).Exception);
				Assert.True(viewerModel.Document == null || viewerModel.Document.PageCount == 0);
			}
			finally { AppDomain.CurrentDomain.AssemblyResolve -= resolve; }
		}
	}
}
