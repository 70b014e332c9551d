/*
 * Edits a DesignAction through a drop-down of action types and a tab control holding one page per
 * type. InitializeComponent builds the controls and wires the drop-down. Its change handler writes
 * the chosen type into the action and shows the matching page. UpdateUI pushes the action's
 * current type back into the drop-down. SetAction swaps in another action by rebuilding every
 * control, and the Slice option is offered only when the report designer has slicers enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    /// Represents action value editor.
    /// </summary>
    internal class ActionEditor : DesignerActionContainer
    {
        private TabControlEx _actionTabControl;
        private ControlGroupHeadingLabel _heading;
        private DesignAction _action;
        private bool _showHeading;

        private TabPage _drillthroughTabPage;
        private TabPage _bookmarkTabPage;
        private TypedValueEditor _bookmarkEditor;
        private TypedValueEditor _reportName;
        private TypedValueEditor _hyperlinkUrl;

        private TabPage _sliceTabPage;
        private TabPage _applyParametersTabPage;
        private TabPage _hyperlinkTabPage;
        private TabPage _noneTabPage;
        private ComboBoxEx _actionTypeComboBox;

        static ActionEditor()
        {
            // Runs once, before the first instance is built and before InitializeComponent reads
            // strings from CommonResources and CommonSmartPanel.
            EmbeddedResourceManager.InjectTo(typeof(CommonResources), typeof(CommonSmartPanel));
        }

        /// <summary>
        /// Creates new instance of <see cref="ActionEditor"/>.
        /// </summary>
        /// <param name="serviceProvider">Service provider.</param>
        /// <param name="action">Action.</param>
        public ActionEditor(IServiceProvider serviceProvider, DesignAction action)
            : this(serviceProvider, action, true)
        { }

        /// <summary>
        /// With showHeading false the heading label is still created but is never added to
        /// Controls.
        /// </summary>
        public ActionEditor(IServiceProvider serviceProvider, DesignAction action, bool showHeading)
            : base(serviceProvider)
        {
            _action = action ?? throw new ArgumentNullException(nameof(action));
            _showHeading = showHeading;
            InitializeComponent();
            UpdateUI();
        }

        private void InitializeComponent()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                _heading = new ControlGroupHeadingLabel(ServiceProvider)
                {
                    Dock = System.Windows.Forms.DockStyle.Top,
                    Text = ChartDataSmartPanel.ActionTitle
                };

                if (_showHeading)
                {
                    Controls.Add(_heading);
                }

                Controls.Add(new LabelEx(ServiceProvider, null) {Text = CommonSmartPanel.ActionEditor_ActionTypeLabel});
                var actionTypes = new List<object>(
                    new List<dynamic>
                    {
                        new
                        {
                            Title = CommonResources.ActionRootConverter_None,
                            Type = DesignActionType.None
                        },
                        new
                        {
                            Title = CommonResources.ActionRootConverter_Drillthrough,
                            Type = DesignActionType.Drillthrough
                        },
                        new
                        {
                            Title = CommonResources.ActionRootConverter_Bookmark,
                            Type = DesignActionType.Bookmark
                        },
                        new
                        {
                            Title = CommonResources.ActionRootConverter_Hyperlink,
                            Type = DesignActionType.Hyperlink
                        }
                    });
                _actionTypeComboBox = new ComboBoxEx(ServiceProvider, null)
                {
                    DataSource = actionTypes,
                    ValueMember = "Type",
                    DisplayMember = "Title",
                    DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                    Margin = new System.Windows.Forms.Padding(0),
                    Padding = new System.Windows.Forms.Padding(0)
                };
                _actionTypeComboBox.SelectedValueChanged += ActionTypeComboBoxOnSelectedValueChanged;
                Controls.Add(_actionTypeComboBox);

                _actionTabControl = new TabControlEx(ServiceProvider)
                {TabAppearance = TabAppearanceEx.None};

                _noneTabPage = _actionTabControl.AddTabPage(CommonSmartPanel.JumpToReport);

                _reportName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    CommonSmartPanel.ActionEditor_ReportLabel, _action, "ReportName");

                var parameters = new ParameterEditor(ServiceProvider) {Height = 200};
                parameters.Initialize(_action.Parameters);
                _drillthroughTabPage =
                    _actionTabControl.AddTabPage(CommonSmartPanel.JumpToReport, _reportName, parameters);

                _bookmarkEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    CommonSmartPanel.ActionEditor_BookmarkLabel, _action, "BookmarkLink");

                _bookmarkTabPage = _actionTabControl.AddTabPage(CommonSmartPanel.JumpToBookmark, _bookmarkEditor);

                _hyperlinkUrl = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    CommonSmartPanel.ActionEditor_HyperlinkLabel, _action, "Hyperlink");
                _hyperlinkTabPage = _actionTabControl.AddTabPage(CommonSmartPanel.JumpToUrl, _hyperlinkUrl);

                //custom actions
                if (GetReportDesigner()?.SlicersEnabled == true)
                {
                    var sliceEditor = new SliceActionEditor(ServiceProvider, _action.Slice) {Height = 200};
                    _sliceTabPage = _actionTabControl.AddTabPage(CommonSmartPanel.SliceAction, sliceEditor);

                    actionTypes.Add(new
                    {
                        Title = CommonResources.ActionRootConverter_Slice,
                        Type = DesignActionType.Slice
                    });
                }

                var applyParametersEditor =
                    new ApplyParametersActionEditor(ServiceProvider, _action.ApplyParameters) {Height = 200};
                _applyParametersTabPage = _actionTabControl.AddTabPage(CommonSmartPanel.ApplyParametersAction,
                    applyParametersEditor);

                actionTypes.Add(new
                {
                    Title = CommonResources.ActionRootConverter_ApplyParameters,
                    Type = DesignActionType.ApplyParameters
                });
                Controls.Add(_actionTabControl);
            }
        }

        /// <summary>
        /// Resolves the designer of the root PageReport's Report through the IDesignerHost service.
        /// Returns null when there is no host, the root component is not a PageReport, or its
        /// Report is null.
        /// </summary>
        private ReportDesigner GetReportDesigner()
        {
            var designerHost = (IDesignerHost) ServiceProvider.GetService(typeof(IDesignerHost));
            var report = (designerHost?.RootComponent as PageReport)?.Report;
            if (report == null)
                return null;
            return (ReportDesigner) designerHost.GetDesigner(report);
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            // The type is read before the base call because rebinding the drop-down's data source
            // can move its selection, and the change handler would write that selection into the
            // action. The saved type is then restored.
            var actionType = _action.ActionType;
            base.OnBindingContextChanged(e);

            _actionTypeComboBox.SelectedValue = actionType;
        }

        private void ActionTypeComboBoxOnSelectedValueChanged(object sender, EventArgs e)
        {
            var selectedValue = _actionTypeComboBox.SelectedValue;
            // A null value leaves the action and the visible page unchanged.
            if (selectedValue == null)
                return;

            // The action's type is updated before the page switch, so the page editors work
            // against the new type.
            var type = (DesignActionType) selectedValue;
            _action.ActionType = type;
            switch (type)
            {
                case DesignActionType.None:
                    _actionTabControl.SelectTab(_noneTabPage);
                    break;
                case DesignActionType.Drillthrough:
                    _reportName.UpdateValue();
                    _actionTabControl.SelectTab(_drillthroughTabPage);
                    break;
                case DesignActionType.Bookmark:
                    _bookmarkEditor.UpdateValue();
                    _actionTabControl.SelectTab(_bookmarkTabPage);
                    break;
                case DesignActionType.Hyperlink:
                    _hyperlinkUrl.UpdateValue();
                    _actionTabControl.SelectTab(_hyperlinkTabPage);
                    break;
                case DesignActionType.Slice:
                    _actionTabControl.SelectTab(_sliceTabPage);
                    break;
                case DesignActionType.ApplyParameters:
                    _actionTabControl.SelectTab(_applyParametersTabPage);
                    break;
                // Any type without a case here throws rather than leaving a stale page visible.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets action object.
        /// </summary>
        /// <param name="action">Design action.</param>
        public void SetAction(DesignAction action)
        {
            // The same reference returns early and keeps the existing controls. Any other action
            // clears and rebuilds them all, including the parameter, slice and apply-parameters
            // editors bound to it.
            if (action == _action)
                return;
            _action = action;
            InitializeComponent();
            UpdateUI();
        }

        private void UpdateUI()
        {
            var type = _action.ActionType;
            // Setting SelectedValue raises the change handler when the value differs, and that
            // handler selects the matching tab.
            _actionTypeComboBox.SelectedValue = type;
        }
    }
}
