using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The theme editor (026 Viewer/Win/Controls/ThemeEditor with 126's colours page): a colour picked
	/// on the colours page goes into the edited theme, which the theme writer saves and reads back.
	/// </summary>
	public class ThemeEditorTests
	{
		private static object Field(object o, string name) =>
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

		[Fact]
		public void ColourPickedOnTheColoursPageIsSavedWithTheTheme()
		{
			// The editor control itself starts from the default theme with the product logo, an image
			// that is not in the sources; its colours page edits the theme's colours the same way.
			var engine = typeof(ThemeEditor).Assembly;
			var theme = (Theme)engine.GetType("GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.Utils", true)
				.GetMethod("GetDefaultTheme").Invoke(null, new object[] { false });
			using (var colors = (Control)Activator.CreateInstance(engine.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor.ColorsEditor", true), true))
			{
				// As the editor control does: load the theme's colours, then start clean.
				colors.GetType().GetProperty("Colors", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(colors, theme.Colors);
				colors.GetType().GetMethod("ResetIsDirtyState").Invoke(colors, null);
				Assert.False((bool)colors.GetType().GetProperty("IsDirty").GetValue(colors));
				var accent1 = Field(colors, "colorPickerAccent1");
				accent1.GetType().GetProperty("Color").SetValue(accent1, Color.FromArgb(0x12, 0x34, 0x56));
				Assert.True((bool)colors.GetType().GetProperty("IsDirty").GetValue(colors));
			}

			var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rdlx-theme"));
			try
			{
				XmlThemeWriter.WriteTheme(theme, file);
				Theme saved;
				using (var stream = file.OpenRead())
					saved = new XmlThemeReader().ReadTheme(stream);
				Assert.Equal("#123456", saved.Colors.Accent1);
				Assert.Equal(theme.Colors.Dark1, saved.Colors.Dark1);
			}
			finally
			{
				file.Delete();
			}
		}

		/// <summary>A constant's name typed on the constants page is refused unless it is an identifier as a whole.</summary>
		[Fact]
		public void ConstantsPageRefusesANameThatIsNoIdentifier()
		{
			var type = typeof(ThemeEditor).Assembly.GetType("GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.ConstantsEditor", true);
			using (var constants = (Control)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null }, null))
			{
				var isValidName = type.GetMethod("PerformIsValidIdentifier", BindingFlags.Instance | BindingFlags.NonPublic);
				Assert.True((bool)isValidName.Invoke(constants, new object[] { "Brand_2" }));
				Assert.False((bool)isValidName.Invoke(constants, new object[] { "Main colour" }));
				Assert.False((bool)isValidName.Invoke(constants, new object[] { "Brand.Blue" }));
			}
		}
	}
}
