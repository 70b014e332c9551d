using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The end-user designer as the sample program (095) joins it. Unlicensed, the Designer's licence check
	/// shows the licence notice before the control is made and ends the program once the notice closes
	/// (WinFormLicenseProvider.EndApplication), so the designer's jobs can't run past it here.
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
		/// The sample's form makes the Designer first; unlicensed, its licence notice opens (modal) and the
		/// designer form is never made. The notice is left open: closing it ends the process, as the code does.
		/// </summary>
		[Fact]
		public void UnlicensedDesignerShowsTheLicenceNoticeInsteadOfTheForm()
		{
			Form made = null;
			var thread = new Thread(() => made = new GrapeCity.QuaveRen.Samples.EndUserDesigner.EndUserDesigner()) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Form notice = null;
			for (var i = 0; i < 600 && notice == null; i++)
			{
				Thread.Sleep(100);
				notice = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName == "GrapeCity.Licenses.WinForm.LicenseDialog");
			}
			Assert.NotNull(notice);
			Thread.Sleep(1000);
			Assert.True(thread.IsAlive);
			Assert.Null(made);
		}
	}
}
