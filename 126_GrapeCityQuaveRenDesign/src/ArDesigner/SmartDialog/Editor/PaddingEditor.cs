/*
 * Edits a component's Padding through four value editors arranged as a cross, with top centered
 * above, left and right on one row, and bottom centered below. Each editor is bound by property
 * name to one side of a shared PaddingEx instance. When any editor validates, all four current
 * values are read back and written as a new PaddingEx through a ComponentProperty for the
 * component's Padding property. The layout is redone on every resize and also sets the control's
 * own height.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    internal sealed class PaddingEditor : DesignerActionContainer
    {
        private readonly TypedValueEditor _topPaddingEditor;
        private readonly TypedValueEditor _bottomPaddingEditor;
        private readonly TypedValueEditor _leftPaddingEditor;
        private readonly TypedValueEditor _rightPaddingEditor;
        /// <summary>
        /// The side editors read and edit this object by property name; the constructor receives it
        /// as a parameter instead of reading it from the component.
        /// </summary>
        private PaddingEx _padding;
        private ComponentProperty _componentProperty;
        public PaddingEditor(IServiceProvider provider, IComponent component, PaddingEx padding)
        : base(provider, false)
        {
            // Edits reach the component through this wrapper's SetValue, not by writing to the
            // component directly.
            _componentProperty = ComponentProperty.Create(component, "Padding");
            _padding = padding;

            _topPaddingEditor = new TypedValueEditor(provider, LayoutStyle.LabelAbove, CommonSmartPanel.PaddingTop, _padding, "Top");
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
        /// <summary>
        /// Example at Width 300: top and bottom are 100 wide at Left 100, left sits at 0, and right
        /// sits at 300 - 100 = 200. Right is placed from its own width, so any remainder from Width
        /// / 3 ends up in the middle gap.
        /// </summary>
        private void ArrangeItems()
        {
            _topPaddingEditor.Top = 0;
            _topPaddingEditor.Width = Width / 3;
            _topPaddingEditor.Left = (Width - _topPaddingEditor.Width) / 2;

            _leftPaddingEditor.Left = 0;
            _leftPaddingEditor.Width = Width / 3;
            _leftPaddingEditor.Top = _topPaddingEditor.Bottom;
            _rightPaddingEditor.Top = _leftPaddingEditor.Top;
            _rightPaddingEditor.Width = _leftPaddingEditor.Width;
            _rightPaddingEditor.Left = Width - _rightPaddingEditor.Width;

            _bottomPaddingEditor.Top = _leftPaddingEditor.Bottom;
            _bottomPaddingEditor.Left = _topPaddingEditor.Left;
            _bottomPaddingEditor.Width = _topPaddingEditor.Width;
            // The control grows to fit the three rows, because its height ends at the bottom
            // editor.
            Height = _bottomPaddingEditor.Bottom;
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
        private void OnUiValidated(object sender, EventArgs e)
        {
            if (sender is TypedValueEditor)
            {
                // Arguments go in left, top, right, bottom order, and all four sides are written
                // again even when only one editor changed.
                _componentProperty.SetValue(new PaddingEx((int)_leftPaddingEditor.Value, (int)_topPaddingEditor.Value, (int)_rightPaddingEditor.Value, (int)_bottomPaddingEditor.Value));
            }
        }
    }
}
