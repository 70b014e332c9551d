/*
 * Shows a text direction heading with an editor for the control's RightToLeft property and, when
 * requested, one for VerticalText. With both editors, they share the row below the heading as two
 * equal halves; otherwise the direction editor spans the full width. Layout runs in the
 * constructor and on each resize, and the container's height is set to end at the direction
 * editor's bottom.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal sealed class TextDirectionEditor : DesignerActionContainer
	{
		private readonly ControlGroupHeadingLabel _textDirectionLabel;
		private readonly TypedValueEditor _directionEditor;
		private readonly TypedValueEditor _verticalTextEditor;
		private readonly ARControl _arControl;
		/// <summary>
		/// When false, _verticalTextEditor stays null and ArrangeItems never touches it.
		/// </summary>
		private readonly bool _showVerticalText;

		public TextDirectionEditor(IServiceProvider provider, ARControl arControl, bool showVerticalText)
			: base(provider, false)
		{
			_arControl = arControl;
			_showVerticalText = showVerticalText;
			_textDirectionLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_textDirectionLabel.Text = CommonSmartPanel.TextDirection;

			_directionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, TextEditSmartPanel.RightToLeftLabel, _arControl, "RightToLeft");
			if (showVerticalText)
			{
				_verticalTextEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, TextEditSmartPanel.VerticalTextLabel, _arControl, "VerticalText");
			}

			Controls.Add(_textDirectionLabel);
			Controls.Add(_directionEditor);
			if (_showVerticalText)
			{
				Controls.Add(_verticalTextEditor);
			}

			ArrangeItems();

		}

		private void ArrangeItems()
		{
			_textDirectionLabel.Width = Width;
			var directionEditorTop = _textDirectionLabel.Bottom;
			if (_showVerticalText)
			{
				var gutter = LayoutUtils.GetGutter(ControlRendering, _directionEditor, _verticalTextEditor);
				// With Width 300 and gutter 8, each editor is 146 wide, and the vertical text
				// editor starts 8 pixels to the right of the direction editor.
				var width = Width / 2 - gutter / 2;
				_directionEditor.Width = width;
				_directionEditor.Top = directionEditorTop;
				_verticalTextEditor.Left = _directionEditor.Right + gutter;
				_verticalTextEditor.Width = width;
				_verticalTextEditor.Top = directionEditorTop;
			}
			else
			{
				_directionEditor.Width = Width;
				_directionEditor.Top = directionEditorTop;

			}

			// Both editors share the same top, and the direction editor's bottom alone sets the
			// height.
			Height = _directionEditor.Bottom;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}

	}
}
