/*
 * Builds a smart-panel block of typed value editors for a component's size properties, laid out in
 * two equal columns. The Height and Width editors exist only when the component is an
 * ItemDesignerBase that exposes a "Height" property. The MaxHeight and MaxWidth editors are always
 * created. ArrangeItems places the rows and sizes the container to fit them, and it runs again on
 * every resize because the column widths come from Width.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GResources = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal sealed class RelativeSizeEditor : DesignerActionContainer
	{
		readonly TypedValueEditor _MaxHeightEditor;
		readonly TypedValueEditor _MaxWidthEditor;
		readonly TypedValueEditor _HeightEditor;
		readonly TypedValueEditor _WidthEditor;

		public RelativeSizeEditor(IServiceProvider provider, object component) : base(provider, false)
		{
			// Find is called with ignoreCase true. If this test fails, both fields stay null, and
			// ArrangeItems uses the null _HeightEditor to choose the one-row layout.
			if (component is ItemDesignerBase cmp && cmp.GetProperties().Find("Height", true) != null)
			{
				_HeightEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GResources.DvChartSmartPanel.HeightLabel, component, "Height");
				_WidthEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GResources.DvChartSmartPanel.WidthLabel, component, "Width");
				Controls.Add(_HeightEditor);
				Controls.Add(_WidthEditor);
			}

			_MaxHeightEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GResources.DvChartSmartPanel.MaxHeightLabel, component, "MaxHeight");
			_MaxWidthEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GResources.DvChartSmartPanel.MaxWidthLabel, component, "MaxWidth");
			Controls.Add(_MaxHeightEditor);
			Controls.Add(_MaxWidthEditor);

			ArrangeItems();
		}

		void ArrangeItems()
		{
			int gutter;
			// The two branches use the same column formula and differ only in whether the max
			// editors sit on the first or second row.
			if (_HeightEditor != null)
			{
				// Each column is Width/2 - gutter/2 wide, and the right column starts at Width/2 +
				// gutter/2, with integer division. For example, with Width 200 and gutter 8, the
				// columns are 96 wide and the right one starts at 104, leaving an 8-pixel gap.
				gutter = LayoutUtils.GetGutter(ControlRendering, _HeightEditor, _WidthEditor);
				_HeightEditor.Top = 0;
				_HeightEditor.Width = Width / 2 - gutter / 2;
				_HeightEditor.Left = 0;
				_WidthEditor.Top = 0;
				_WidthEditor.Width = Width / 2 - gutter / 2;
				_WidthEditor.Left = Width / 2 + gutter / 2;

				// The second row starts at the bottom of the first row's right editor.
				_MaxHeightEditor.Top = _WidthEditor.Bottom;
				_MaxHeightEditor.Width = Width / 2 - gutter / 2;
				_MaxHeightEditor.Left = 0;
				_MaxWidthEditor.Top = _WidthEditor.Bottom;
				_MaxWidthEditor.Width = Width / 2 - gutter / 2;
				_MaxWidthEditor.Left = Width / 2 + gutter / 2;
			}
			else
			{
				gutter = LayoutUtils.GetGutter(ControlRendering, _MaxHeightEditor, _MaxWidthEditor);

				_MaxHeightEditor.Top = 0;
				_MaxHeightEditor.Width = Width / 2 - gutter / 2;
				_MaxHeightEditor.Left = 0;
				_MaxWidthEditor.Top = 0;
				_MaxWidthEditor.Width = Width / 2 - gutter / 2;
				_MaxWidthEditor.Left = Width / 2 + gutter / 2;
			}

			// The container's height follows the bottom of the last editor, so the panel grows or
			// shrinks with its content.
			Height = _MaxWidthEditor.Bottom;
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// Column widths depend on the current Width, so the layout is recomputed after the
			// base handler runs.
			ArrangeItems();
		}
	}
}
