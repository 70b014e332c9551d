/*
 * Shows a drop-down list of chart palette names for a property in a designer grid and turns the
 * picked name back into a property value. The list comes from ChartPaletteHelper and hides
 * Theme-type palettes unless the context supplies a non-empty theme. The name of the current value
 * is preselected. Clicking an item closes the drop-down, and the chosen name is then passed
 * through the property's own converter, or returned as plain text when the property has none.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Rendering.Tools;
using ITheme = GrapeCity.QuaveRen.Expressions.ITheme;
using ChartPaletteType = GrapeCity.QuaveRen.ReportsCore.Tools.ChartPaletteType;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ChartPaletteUiTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, a service provider or a Windows Forms editor service, the base
			// editor handles the value.
			if (context == null || provider == null)
			{
				return base.EditValue(context, provider, value);
			}

			var winFormsEditorService = provider.GetService<IWindowsFormsEditorService>();
			if (winFormsEditorService == null)
			{
				return base.EditValue(context, provider, value);
			}

			var converter = context.PropertyDescriptor.Converter;

			var themeManager = UiTypeEditorHelper.IsSystemPropertyGridView(winFormsEditorService) ? (provider.GetService(typeof(IPackageService)) as IPackageService)?.ThemeManager : null;
			var composer = new ListBoxEx(provider, themeManager)
			{
				BorderStyle = BorderStyle.None,
				DrawMode = DrawMode.Normal
			};

			composer.Click += (sender, args) =>
			{
				// if selection is made
				if (((ListBoxEx)sender).SelectedIndex >= 0)
				{
					winFormsEditorService.CloseDropDown();
				}
			};

			var themeService = Utils.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;
			var themePaletteVisible = themeService != null && themeService.Theme != null && !themeService.Theme.IsEmpty;

			var palettes = ChartPaletteHelper.GetAvailablePalettes();
			// The items array keeps the same order as the list box, so SelectedIndex later reads
			// the chosen name straight from it.
			var items = palettes.Where(p => p.Type != ChartPaletteType.Theme || themePaletteVisible).Select(p => (object)p.Name).ToArray();
			composer.Items.AddRange(items);
			composer.Height = composer.PreferredHeight;

			if (value != null)
			{
				composer.SelectedItem = palettes.FirstOrDefault(p => (object)p.Key == value).Name;
			}

			winFormsEditorService.DropDownControl(composer);

			// The drop-down was closed with no item selected, so the current value is kept.
			if (composer.SelectedIndex < 0)
			{
				return value;
			}
			
			var str = (string)items[composer.SelectedIndex];

			if (converter == null)
			{
				return str;
			}

			return converter.ConvertFromString(context, str);
		}
	}
}
