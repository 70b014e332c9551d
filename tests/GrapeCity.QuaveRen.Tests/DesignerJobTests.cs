using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The end-user designer as the sample program (095) joins it. Unlicensed, the Designer's licence check
	/// shows the licence notice before the control is made and ends the program once the notice closes
	/// (WinFormLicenseProvider.EndApplication), so the designer's jobs can't run past it here; the section
	/// designer's loader runs behind it.
	/// </summary>
	public class DesignerJobTests
	{
		/// <summary>
		/// The designer's tables are not in the sources: once the Designer's type is set up, a text reads as its
		/// name and an image as no picture, in tables no designer screen injected before.
		/// </summary>
		[Fact]
		public void DesignerTablesReadTextsAsTheirNamesAndImagesAsNoPicture()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Designer).TypeHandle);
			const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
			var flat = typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.FlatDesignerResources", true);
			Assert.Equal("NewReportDialogPageButtonCaption", flat.GetProperty("NewReportDialogPageButtonCaption", flags).GetValue(null));
			Assert.Null(flat.GetProperty("AddButtonIcon", flags).GetValue(null));
			var images = typeof(Designer).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.Images", true);
			Assert.Null(images.GetProperty("CmdAlignLeft", flags).GetValue(null));
		}

		/// <summary>
		/// Behind the licence check, a .rpx opens as the section designer opens a file (its loader on the designer
		/// host): the report is the host's root with its sections and controls; a malformed .rpx is refused with
		/// the XML reader's exception (the engine adds no message of its own).
		/// </summary>
		[Fact]
		public void RpxOpensThroughTheDesignerLoaderAndAMalformedOneIsRefused()
		{
			var asm = typeof(Designer).Assembly;
			var dir = Path.Combine(Path.GetTempPath(), "desjob-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var report = new SectionReport();
			report.Sections.Add(SectionType.Detail, "Detail");
			report.Sections["Detail"].Controls.Add(new SectionReportModel.TextBox { Name = "TextBox1", DataField = "Customer" });
			report.Sections["Detail"].Controls.Add(new SectionReportModel.Label { Name = "Label1", Text = "Name" });
			var good = Path.Combine(dir, "good.rpx");
			report.SaveLayout(good);
			var bad = Path.Combine(dir, "bad.rpx");
			File.WriteAllText(bad, "<ActiveReportsLayout><Sections><Section");

			IDesignerHost Open(string file)
			{
				var host = (IDesignerHost)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });
				var loader = Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true), file);
				try { host.GetType().GetMethod("LoadDocument").Invoke(host, new[] { loader, null }); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return host;
			}

			var opened = Open(good);
			var root = Assert.IsType<SectionReport>(opened.RootComponent);
			Assert.Equal("Customer", ((SectionReportModel.TextBox)root.Sections["Detail"].Controls["TextBox1"]).DataField);
			Assert.Equal("Name", ((SectionReportModel.Label)root.Sections["Detail"].Controls["Label1"]).Text);

			// The Designer's open command shows this exception's message through its UI service.
			Assert.Throws<System.Xml.XmlException>(() => Open(bad));
		}

		/// <summary>
		/// The sample program (095) starts: its form makes the Designer first and, unlicensed, the Designer's
		/// licence notice opens (modal) and holds the program, which neither fails nor ends; closing the notice
		/// would end it, as the code does. The notice can't stay open inside the test host (Mono's X11 driver), so
		/// the program runs in its own process and is ended here.
		/// </summary>
		[Fact]
		public void SampleProgramStartsAndTheUnlicensedNoticeHoldsIt()
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GrapeCity.QuaveRen.Samples.EndUserDesigner.exe");
			var info = new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardError = true };
			using (var program = System.Diagnostics.Process.Start(info))
			{
				var exited = program.WaitForExit(10000);
				if (!exited)
					program.Kill();
				var errors = program.StandardError.ReadToEnd();
				Assert.False(exited, errors);
				Assert.Equal("", errors);
			}
		}
	}
}
