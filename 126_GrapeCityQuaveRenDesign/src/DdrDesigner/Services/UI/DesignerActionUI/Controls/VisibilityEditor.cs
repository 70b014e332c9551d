/*
 * Builds a designer action panel that edits a report item's visibility through a
 * VisibilityWrapper. A nested editor picks the initial Hidden value, and a checkbox paired with an
 * editor sets ToggleItem. Each InitializeComponent clears and rebuilds its child controls, then
 * syncs them from the wrapper. ResetComponent reruns this for another wrapper. An _isInitialized
 * flag in each class stops the CheckedChanged handlers from acting while the controls are being
 * built.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class VisibilityEditor : DesignerActionContainer
    {
        private CheckBoxEx toggleVisibilityBox;
        private TypedValueEditor toggleItemEditor;
        /// <summary>
        /// Wrapper shared with both child editors; ResetComponent replaces it.
        /// </summary>
        private VisibilityWrapper _visibilityWrapper;
        private InitialVisibilityEditor _initialVisibilityEditor;
        private AssociatedControlGroup toggleVisibilityAssociatedControlGroup;
        private bool _isInitialized = false;

        public VisibilityEditor(IServiceProvider serviceProvider, VisibilityWrapper visibilityWrapper)
           : base(serviceProvider)
        {
            _visibilityWrapper = visibilityWrapper;
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds to another wrapper by discarding all child controls and building new ones.
        /// </summary>
        public void ResetComponent(VisibilityWrapper visibilityWrapper)
        {
            _visibilityWrapper = visibilityWrapper;
            InitializeComponent();
        }

        /// <summary>
        /// _isInitialized stays false until UpdateUI has run, so checking the box from the wrapper
        /// does not run the handler that blanks the toggle editor.
        /// </summary>
        protected void InitializeComponent()
        {
            AccessibleName = "InnerVisibilityPanel";
            _isInitialized = false;
            Controls.Clear();

            using (new SuspendLayoutTransaction(this))
            {
                toggleVisibilityBox = new CheckBoxEx(ServiceProvider);
                toggleItemEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.ReportItem, _visibilityWrapper, "ToggleItem");
                _initialVisibilityEditor = new InitialVisibilityEditor(ServiceProvider, _visibilityWrapper);

                toggleVisibilityAssociatedControlGroup = new AssociatedControlGroup(toggleVisibilityBox, toggleItemEditor, ServiceProvider);
                toggleVisibilityAssociatedControlGroup.AccessibleName = "toggleVisibilityBoxPanel";
                toggleVisibilityBox.Text = CommonSmartPanel.ToggleVisibilityLabel;
                toggleVisibilityBox.CheckedChanged += toggleVisibilityBox_CheckedChanged;
                toggleVisibilityAssociatedControlGroup.Indentions = 1;

                Controls.Add(_initialVisibilityEditor);
                Controls.Add(toggleVisibilityAssociatedControlGroup);
            }
            UpdateUI();
            _isInitialized = true;
        }

        private void UpdateUI()
        {
            // The checkbox and the editor are on only when ToggleItem is non-empty. A null
            // ToggleItem is unequal to string.Empty, so it counts as set.
            toggleVisibilityBox.Checked = toggleItemEditor.Enabled = _visibilityWrapper.ToggleItem != string.Empty;
        }

        private void toggleVisibilityBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
                return;

            toggleItemEditor.Enabled = toggleVisibilityBox.Checked;
            // Unchecking also blanks the toggle editor's value.
            if (!toggleVisibilityBox.Checked)
                toggleItemEditor.Value = string.Empty;
        }

        /// <summary>
        /// Three radio choices: Visible means Hidden is "False", Hidden means "True", and
        /// Expression covers any other text, which is edited in the expression editor.
        /// </summary>
        [ToolboxItem(false)]
        internal sealed class InitialVisibilityEditor : DesignerActionContainer
        {
            private LabelEx visibilityLabel;
            private TypedValueEditor visibilityExpressionEditor;
            private RadioButtonEx expressionButton;
            private RadioButtonEx visibleButton;
            private RadioButtonEx hiddenButton;
            private readonly IVisibilityWrapper _visibilityWrapper;
            private AssociatedControlGroup visibilityExpressionControlGroup;
            private bool _isInitialized = false;

            /// <summary>
            /// UpdateUI runs after InitializeComponent has set _isInitialized, so the handlers do
            /// fire while the buttons are synced from the wrapper.
            /// </summary>
            public InitialVisibilityEditor(IServiceProvider serviceProvider, IVisibilityWrapper visibilityWrapper)
              : base(serviceProvider)
            {
                _visibilityWrapper = visibilityWrapper;
                InitializeComponent();
                UpdateUI();
            }

            private void InitializeComponent()
            {
                AccessibleName = "InitialVisibilityPanel";
                _isInitialized = false;
                Controls.Clear();

                using (new SuspendLayoutTransaction(this))
                {
                    visibilityLabel = new LabelEx(ServiceProvider);
                    visibleButton = new RadioButtonEx(ServiceProvider);
                    hiddenButton = new RadioButtonEx(ServiceProvider);
                    expressionButton = new RadioButtonEx(ServiceProvider);
                    visibilityExpressionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.ReportItem, _visibilityWrapper, "Hidden");
                    visibilityExpressionEditor.AccessibleName = "ExpressionPanel";

                    visibilityExpressionControlGroup = new AssociatedControlGroup(expressionButton, visibilityExpressionEditor, ServiceProvider);
                    visibilityExpressionControlGroup.AccessibleName = "ControlGroupExpressionPanel";
                    visibilityLabel.Text = CommonSmartPanel.InitialVisibility;
                    hiddenButton.Text = CommonSmartPanel.Hidden;
                    hiddenButton.CheckedChanged += hiddenButton_CheckedChanged;
                    hiddenButton.Indentions = 1;

                    visibleButton.Text = CommonSmartPanel.Visible;
                    visibleButton.CheckedChanged += visibleButton_CheckedChanged;
                    visibleButton.Indentions = 1;

                    expressionButton.Text = CommonSmartPanel.Expression;
                    expressionButton.CheckedChanged += expressionButton_CheckedChanged;
                    visibilityExpressionControlGroup.Indentions = 1;

                    Controls.Add(visibilityLabel);
                    Controls.Add(visibleButton);
                    Controls.Add(hiddenButton);
                    Controls.Add(visibilityExpressionControlGroup);
                }
                _isInitialized = true;
            }

            private void UpdateUI()
            {
                // The match ignores case, since both sides are lowered: "TRUE" and "True" both
                // select Hidden.
                hiddenButton.Checked = _visibilityWrapper.Hidden.Expression.ToLower() == true.ToString().ToLower();
                visibleButton.Checked = _visibilityWrapper.Hidden.Expression.ToLower() == false.ToString().ToLower();
                // For example, "=Fields!Flag.Value" matches neither literal, so Expression is
                // selected and the editor shows the wrapper's expression.
                expressionButton.Checked = !visibleButton.Checked && !hiddenButton.Checked;
                visibilityExpressionEditor.Enabled = expressionButton.Checked;
                if (expressionButton.Checked)
                    visibilityExpressionEditor.ValueAsExpression = _visibilityWrapper.Hidden;
            }

            private void hiddenButton_CheckedChanged(object sender, EventArgs e)
            {
                if (!_isInitialized)
                    return;
                // Acts only when the button becomes checked; the button that gets cleared returns
                // early.
                if (hiddenButton.Checked)
                {
                    _visibilityWrapper.Hidden = ExpressionInfo.FromString(bool.TrueString);
                    visibilityExpressionEditor.Enabled = false;
                    visibilityExpressionEditor.ValueAsExpression = ExpressionInfo.FromString(bool.TrueString);
                    // The other two are cleared explicitly so only one choice stays selected.
                    // expressionButton sits inside the associated control group rather than
                    // directly in this panel.
                    expressionButton.Checked = false;
                    visibleButton.Checked = false;
                }
            }

            private void visibleButton_CheckedChanged(object sender, EventArgs e)
            {
                if (!_isInitialized)
                    return;
                if (visibleButton.Checked)
                {
                    _visibilityWrapper.Hidden = ExpressionInfo.FromString(bool.FalseString);
                    visibilityExpressionEditor.Enabled = false;
                    visibilityExpressionEditor.ValueAsExpression = ExpressionInfo.FromString(bool.FalseString);
                    expressionButton.Checked = false;
                    hiddenButton.Checked = false;
                }
            }

            private void expressionButton_CheckedChanged(object sender, EventArgs e)
            {
                if (!_isInitialized)
                    return;
                // The editor is enabled only while Expression is selected. On selection, it loads
                // the wrapper's current Hidden value and the fixed choices are cleared.
                visibilityExpressionEditor.Enabled = expressionButton.Checked;
                if (expressionButton.Checked)
                {
                    visibilityExpressionEditor.Value = _visibilityWrapper.Hidden;
                    hiddenButton.Checked = visibleButton.Checked = false;
                }
            }
        }
    }
}
