/*
 * Builds a panel of property editors for text layout: vertical and horizontal alignment side by
 * side, an optional justify-method editor, and a wrap-mode editor that is always present. Whenever
 * the horizontal alignment changes, the justify editor is enabled only if the new value's text
 * contains "Justify". The layout is recomputed on every resize, and the panel's height is set to
 * the bottom of the wrap-mode editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal sealed class AlignmentEditor : DesignerActionContainer
	{
		private readonly TypedValueEditor _verticalAlignmentEditor;
		private readonly TypedValueEditor _horizontalAlignmentEditor;
		private readonly TypedValueEditor _justifyMethodEditor;
		private readonly TypedValueEditor _wrapmodeEditor;

		/// <summary>
		/// hasJustify only takes effect when hasAlignment is true, because the justify editor is
		/// created inside the alignment branch.
		/// </summary>
		public AlignmentEditor(IServiceProvider provider, object component, string hAlignName, string vAlignName, bool hasAlignment, bool hasJustify)
			: base(provider, false)
		{
			if (hasAlignment)
			{
				_verticalAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.VerticalAlignmentLabel, component, vAlignName);
				_horizontalAlignmentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.HorizontalAlignmentLabel, component, hAlignName);
				_horizontalAlignmentEditor.ValueChanged += OnHorizontalAlignmentValueChanged;

				foreach (Control control in new Control[] { _verticalAlignmentEditor, _horizontalAlignmentEditor })
				{
					Controls.Add(control);
				}
				if (hasJustify)
				{
					_justifyMethodEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.JustifyMethodLabel, component, "TextJustify");
					// Run once by hand, after the justify editor exists, so that its starting
					// enabled state matches the current horizontal alignment. The sender and event
					// arguments are not read.
					OnHorizontalAlignmentValueChanged(null, null);
					Controls.Add(_justifyMethodEditor);
				}
			}

			_wrapmodeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.WrapMode, component, "WrapMode");
			Controls.Add(_wrapmodeEditor);
			ArrangeItems();
		}

		/// <summary>
		/// Lays the editors out in rows of two columns split by a gutter. For example, with Width
		/// 200 and gutter 8, each column is 96 wide and the right column starts at 104.
		/// </summary>
		private void ArrangeItems()
		{
			if (_verticalAlignmentEditor != null && _horizontalAlignmentEditor != null)
			{
				int gutter = LayoutUtils.GetGutter(ControlRendering, _verticalAlignmentEditor, _horizontalAlignmentEditor);
				_verticalAlignmentEditor.Top = 0;
				_verticalAlignmentEditor.Width = Width / 2 - gutter / 2;
				_verticalAlignmentEditor.Left = 0;

				_horizontalAlignmentEditor.Top = 0;
				_horizontalAlignmentEditor.Width = Width / 2 - gutter / 2;
				_horizontalAlignmentEditor.Left = Width / 2 + gutter / 2;
			}

			// With a justify editor, it shares the second row with wrap mode. Otherwise wrap mode
			// spans the full width, either below the first row or at the top when there are no
			// alignment editors.
			if (_horizontalAlignmentEditor != null && _justifyMethodEditor != null)
			{
				int gutter = LayoutUtils.GetGutter(ControlRendering, _justifyMethodEditor, _wrapmodeEditor);
				_justifyMethodEditor.Top = _horizontalAlignmentEditor.Bottom;
				_justifyMethodEditor.Width = Width / 2 - gutter / 2;
				_justifyMethodEditor.Left = 0;

				_wrapmodeEditor.Top = _horizontalAlignmentEditor.Bottom;
				_wrapmodeEditor.Width = Width / 2 - gutter / 2;
				_wrapmodeEditor.Left = Width / 2 + gutter / 2;
			}
			else
			{
				_wrapmodeEditor.Top = (_verticalAlignmentEditor == null) ? 0 : _verticalAlignmentEditor.Bottom;
				_wrapmodeEditor.Width = Width;
				_wrapmodeEditor.Left = 0;
			}

			// The panel grows or shrinks to fit its last row.
			Height = _wrapmodeEditor.Bottom;
		}

		private void OnHorizontalAlignmentValueChanged(object sender, EventArgs e)
		{
			if (_horizontalAlignmentEditor == null || _justifyMethodEditor == null)
				return;
			// The check matches on the value's ToString text, so any alignment whose name contains
			// "Justify" enables the justify-method editor.
			_justifyMethodEditor.Enabled = _horizontalAlignmentEditor.ComponentProperty.GetValue().ToString().Contains("Justify");
		}

		/// <summary>
		/// Re-running the layout keeps the column widths proportional to the new Width.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}
	}
}
