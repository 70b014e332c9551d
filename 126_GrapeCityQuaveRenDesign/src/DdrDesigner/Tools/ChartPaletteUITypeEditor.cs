/*
 * Shows a drop-down list of chart palette names for a property-grid property and returns the
 * chosen name, passed through the property's type converter when it has one. Theme-type palettes
 * are listed only when the context supplies a non-empty theme, and the current value is
 * preselected by matching its key.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ChartPaletteUiTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext? context, System.IServiceProvider? provider, object? value)
		{
			if (provider == null || context == null)
				return base.EditValue(context!, provider!, value!);

			var winFormsEditorService = provider.GetService<IWindowsFormsEditorService>();
			if (winFormsEditorService == null)
				return base.EditValue(context, provider, value!);

			var converter = context.PropertyDescriptor!.Converter;

			// A theme manager is passed to the list box only inside the system property grid with
			// a package service; otherwise it gets null.
			var themeManager = winFormsEditorService.IsSystemPropertyGridView() && provider.GetService(typeof(IPackageService)) is IPackageService packageService
				? packageService.ThemeManager
				: null;
			var listBox = new ListBoxEx(provider, themeManager) { BorderStyle = BorderStyle.None, DrawMode = DrawMode.Normal };
			// Clicking empty space leaves the index at -1, so the drop-down stays open.
			listBox.Click += (sender, args) =>
			{
				if (((ListBoxEx)sender!).SelectedIndex >= 0)
					winFormsEditorService!.CloseDropDown();
			};

			var theme = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;

			var themePaletteVisible = theme != null && theme.Theme != null && !theme.Theme.IsEmpty;

			var names = ChartPaletteHelper.GetAvailablePalettes();
			var ci = names.Where(p => p.Type != ChartPaletteType.Theme || themePaletteVisible).Select(p => (object)p.Name).ToArray();
			listBox.Items.AddRange(ci);
			listBox.Height = listBox.PreferredHeight;
			if (value != null)
				listBox.SelectedItem = names.FirstOrDefault(p => p.Key == (value as string)).Name;

			winFormsEditorService.DropDownControl(listBox);
			// Closing without a selection returns the original value unchanged.
			if (listBox.SelectedIndex < 0)
				return value!;

			// ci holds exactly the added items in the same order, so the selected index maps
			// straight into it.
			var editorValue = (string)ci[listBox.SelectedIndex];

			return converter == null ? editorValue : converter.ConvertFromString(context, editorValue);
		}
	}
}
