namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	using System;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.SectionReportModel;

	/// <summary>
	/// Shows editors for an ARControl's LineSpacing and CharacterSpacing (only when
	/// showLineCharSpacing is true) and MultiLine properties. ArrangeItems puts the two spacing
	/// editors side by side, places the MultiLine editor below them, and sets the panel's height to
	/// fit; it runs once at construction and again on every resize.
	/// </summary>
	internal sealed class FormatEditor : DesignerActionContainer
	{
		private ARControl _arControl;
		private TypedValueEditor _lineSpacingEditor;
		private TypedValueEditor _characterSpacingEditor;
		private TypedValueEditor _multiLineEditor;
		private readonly bool _showLineCharSpacing;

		public FormatEditor(IServiceProvider provider, ARControl arControl, bool showLineCharSpacing)
			: base(provider, false)
		{
			_arControl = arControl;
			_showLineCharSpacing = showLineCharSpacing;

			if (_showLineCharSpacing)
			{
				_lineSpacingEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					TextEditSmartPanel.LineSpacingLabel,
					_arControl,
					"LineSpacing"
					);

				_characterSpacingEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					TextEditSmartPanel.CharSpacingLabel,
					_arControl,
					"CharacterSpacing"
					);
			}

			_multiLineEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.NoLabel,
					CommonSmartPanel.Multiline,
					_arControl,
					"MultiLine"
					);

			if (_showLineCharSpacing)
			{
				Controls.Add(_lineSpacingEditor);
				Controls.Add(_characterSpacingEditor);
			}
			Controls.Add(_multiLineEditor);

			ArrangeItems();
		}

		private void ArrangeItems()
		{
			int top = 0;
			// With the spacing editors hidden, the gutter comes from the MultiLine editor alone.
			int lineGutter = _showLineCharSpacing ? LayoutUtils.GetGutter(ControlRendering, _lineSpacingEditor, _characterSpacingEditor) : LayoutUtils.GetGutter(ControlRendering, _multiLineEditor);
			// Each column is half the panel width less half the gutter; the MultiLine editor also
			// gets this half width.
			int width = (this.Width / 2) - (lineGutter / 2);

			if (_showLineCharSpacing)
			{
				_lineSpacingEditor.Width = width;

				_characterSpacingEditor.Left = _lineSpacingEditor.Right + lineGutter;
				_characterSpacingEditor.Width = width;

				// Pushes the MultiLine editor below the spacing row; otherwise it stays at the
				// top.
				top = _lineSpacingEditor.Bottom;
			}

			_multiLineEditor.Top = top;
			_multiLineEditor.Width = width;

			// Shrinks or grows the panel to end exactly at the MultiLine editor.
			Height = _multiLineEditor.Bottom;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}
	}
}
