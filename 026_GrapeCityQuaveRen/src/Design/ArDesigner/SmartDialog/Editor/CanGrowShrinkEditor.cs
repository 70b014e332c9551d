/*
 * Stacks a heading label over optional full-width editors for a component's CanGrow and CanShrink
 * properties and, for text items, its ShrinkToFit and MinCondenseRate properties. The constructor
 * flags fix which editors exist. ArrangeItems runs at construction and on each resize, placing the
 * editors top to bottom and setting the container height to the bottom of the last one. The
 * three-argument constructor shows only the grow and shrink pair.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Resources = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    internal sealed class CanGrowShrinkEditor : DesignerActionContainer
    {
        private readonly ControlGroupHeadingLabel _tbHeightLabel;
        /// <summary>
        /// These flags decide both which editors are created and which ones ArrangeItems positions.
        /// The matching editor fields stay null when their flag is false.
        /// </summary>
        private readonly bool _allowCanGrowShrink;
        private readonly TypedValueEditor _canIncreaseBox;
        private readonly TypedValueEditor _canDecreaseBox;

        private readonly TypedValueEditor _minCondenseRateEditor;
        private readonly bool _isTextItem;
        private readonly TypedValueEditor _shrinkToFitBox;

        public CanGrowShrinkEditor(
            IServiceProvider provider,
            IComponent component,
            string groupHeadingLabelText)
            : this(provider, component, groupHeadingLabelText, true, false)
        {
        }

        public CanGrowShrinkEditor(
            IServiceProvider provider,
            IComponent component,
            string groupHeadingLabelText,
            bool allowCanGrowShrink,
            bool isTextItem)
            : base(provider, false)
        {
            _allowCanGrowShrink = allowCanGrowShrink;
            _isTextItem = isTextItem;
            _tbHeightLabel =
                new ControlGroupHeadingLabel(ServiceProvider) { Text = groupHeadingLabelText };
            Controls.Add(_tbHeightLabel);

            if (_allowCanGrowShrink)
            {
                _canIncreaseBox = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Resources.CommonSmartPanel.CanIncreaseToAccommodateContents, component, "CanGrow");
                Controls.Add(_canIncreaseBox);
                _canDecreaseBox = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Resources.CommonSmartPanel.CanDescreaseToAccommodateContents, component, "CanShrink");
                Controls.Add(_canDecreaseBox);
            }

            if (_isTextItem)
            {
                _shrinkToFitBox = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Resources.CommonSmartPanel.ShrinkToFit, component, "ShrinkToFit");
                Controls.Add(_shrinkToFitBox);
                // Unlike the NoLabel editors above it, this one uses LabelAbove, so it shows its
                // label above the editor.
                _minCondenseRateEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.TextEditSmartPanel.MinCondenseRateLabel, component, "MinCondenseRate");
                Controls.Add(_minCondenseRateEditor);
            }
            ArrangeItems();
        }

        private void ArrangeItems()
        {
            _tbHeightLabel.Width = Width;
            // Running offset: each placed editor's Bottom becomes the next one's Top, so the order
            // of these blocks is the visual order.
            int verticalLayoutTopOffset = _tbHeightLabel.Bottom;

            if (_allowCanGrowShrink)
            {
                _canIncreaseBox.Top = verticalLayoutTopOffset;
                _canIncreaseBox.Width = Width;
                verticalLayoutTopOffset = _canIncreaseBox.Bottom;

                _canDecreaseBox.Top = verticalLayoutTopOffset;
                _canDecreaseBox.Width = Width;
                verticalLayoutTopOffset = _canDecreaseBox.Bottom;
            }

            if (_isTextItem)
            {
                _shrinkToFitBox.Top = verticalLayoutTopOffset;
                _shrinkToFitBox.Width = Width;
                verticalLayoutTopOffset = _shrinkToFitBox.Bottom;
                _minCondenseRateEditor.Top = verticalLayoutTopOffset;
                _minCondenseRateEditor.Width = Width;
                verticalLayoutTopOffset = _minCondenseRateEditor.Bottom;
            }

            // When both flags are false, only the heading remains and the height equals the
            // heading's bottom.
            Height = verticalLayoutTopOffset;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            ArrangeItems();
        }
    }
}
