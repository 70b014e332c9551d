/*
 * Edits a component's Padding with four number editors arranged in a cross. Top and bottom are
 * centred, and left and right sit on the outer edges of the middle row. Each editor is bound to
 * one side of a PaddingEx. When any of them validates, a new PaddingEx built from all four current
 * values is written to the component's Padding through ComponentProperty. Layout is recomputed on
 * every resize and sets this container's height to fit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal sealed class PaddingEditor : DesignerActionContainer
	{
		TypedValueEditor _topPaddingEditor;
		TypedValueEditor _bottomPaddingEditor;
		TypedValueEditor _leftPaddingEditor;
		TypedValueEditor _rightPaddingEditor;
		PaddingEx _padding;
		private ComponentProperty _componentProperty;
		//resources use CommonSmartPanel.PaddingTop, CommonSmartPanel.PaddingRight, CommonSmartPanel.PaddingBottom, CommonSmartPanel.PaddingLeft

		public PaddingEditor(IServiceProvider provider, IComponent component, PaddingEx padding)
			: base(provider, false)
		{
			_componentProperty = ComponentProperty.Create(component, "Padding");
			_padding = padding;

			_topPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, CommonSmartPanel.PaddingTop, _padding, "Top");
			// Changes are committed on Validated, that is, after the editor has accepted its
			// input.
			_topPaddingEditor.Validated += OnUiValidated;
			_bottomPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, CommonSmartPanel.PaddingBottom, _padding, "Bottom");
			_bottomPaddingEditor.Validated += OnUiValidated;
			_leftPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, CommonSmartPanel.PaddingLeft, _padding, "Left");
			_leftPaddingEditor.Validated += OnUiValidated;
			_rightPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, CommonSmartPanel.PaddingRight, _padding, "Right");
			_rightPaddingEditor.Validated += OnUiValidated;

			Controls.Add(_topPaddingEditor);
			Controls.Add(_leftPaddingEditor);
			Controls.Add(_rightPaddingEditor);
			Controls.Add(_bottomPaddingEditor);

			ArrangeItems();
		}

		private void ArrangeItems()
		{
			_topPaddingEditor.Top = 0;
			// With Width 300, the top editor is 100 wide at Left (300-100)/2 = 100; left sits at
			// 0, right at 200, and bottom shares top's Left and width.
			_topPaddingEditor.Width = Width / 3;
			_topPaddingEditor.Left = (Width - _topPaddingEditor.Width) / 2;

			_leftPaddingEditor.Left = 0;
			_leftPaddingEditor.Width = Width / 3;
			_leftPaddingEditor.Top = _topPaddingEditor.Bottom;

			_rightPaddingEditor.Top = _leftPaddingEditor.Top;
			_rightPaddingEditor.Width = _leftPaddingEditor.Width;
			_rightPaddingEditor.Left = Width - _rightPaddingEditor.Width;

			_bottomPaddingEditor.Left = _topPaddingEditor.Left;
			_bottomPaddingEditor.Top = _leftPaddingEditor.Bottom;
			_bottomPaddingEditor.Width = _topPaddingEditor.Width;
			// The container's height follows the bottom editor, so it grows with the editors' own
			// heights.
			Height = _bottomPaddingEditor.Bottom;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}

		private void OnUiValidated(object sender, EventArgs e)
		{
			var tve = sender as TypedValueEditor;
			if (tve != null)
			{
				// Arguments go in the order left, top, right, bottom. All four values are read
				// every time, so editing one side rewrites the whole Padding.
				_componentProperty.SetValue(new PaddingEx((int)_leftPaddingEditor.Value, (int)_topPaddingEditor.Value, (int)_rightPaddingEditor.Value, (int)_bottomPaddingEditor.Value));
			}
		}

	}
}
