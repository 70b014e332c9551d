using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    /// <summary>
    /// The list page of rules.
    /// </summary>
    internal class ChartPlotRulesListPage : 
        ChartPageBase,
        ISortableCollectionWithAddEditor
    {
        private ListBoxEx _rulesList;
        private CollectionToolbar _rulesCollectionToolbar;
        private AssociatedControlGroup _rulesControlGroup;
        private SmartPanelControl _childPanel;
        private RuleCollection _rules;
        private Size _cachedSize = Size.Empty;

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        /// <param name="chartDesigner"></param>
        public ChartPlotRulesListPage(DvChartDesigner chartDesigner)
            : base(chartDesigner, "PlotRules_Panel")
        {
            // The rule collection is captured once here and also becomes the list box data source,
            // so both always refer to the same collection.
            _rules = ChartDesigner.SelectedPlot.Config.Rules;

            InitializeComponent();

            // The child panel starts disabled in InitializeComponent; it is enabled only when the
            // plot already has rules to edit.
            if (_rules.Count > 0)
            {
                _childPanel.Enabled = true;
            }

            this.VisibleChanged += OnVisibleChanged;
        }

        void OnVisibleChanged(object sender, EventArgs e)
        {
            int count = _rulesList.Items.Count;
            // set the selected index no matter the property is removed or added.
            // keep selecting in the list to make sure the selected rule is not be null and the owner list is synchronized,
            // refer to the method ChartPlotDesigner -> CreateRuleListPage.
            if (count > 0)
            {
                // Selecting index 0 on every visibility change keeps SelectedRule non-null and
                // forces the rule general page to follow the list again.
                _rulesList.SelectedIndex = 0;
                OnSelectedRuleChanged();
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            // Client Area
            _childPanel = new SmartPanelControl(ServiceProvider);

            // List
            _rulesList = new ListBoxEx(ServiceProvider, null);
            _rulesList.BorderStyle = BorderStyle.None;
            _rulesList.IntegralHeight = false;
            _rulesList.SelectedIndexChanged += new EventHandler(OnSelectedRuleIndexChanged);
            _rulesList.DataSource = _rules;
            _rulesList.TabIndex = 0;

            // Rule Toolbar (CollectionToolbar)
            _rulesCollectionToolbar = new CollectionToolbar(this, ServiceProvider);

            // Combined List with Toolbar together
            _rulesControlGroup = new AssociatedControlGroup(_rulesCollectionToolbar, _rulesList, ServiceProvider);
            _rulesControlGroup.BorderStyle = BorderStyle.FixedSingle;

            // Make client area
            _childPanel.WizardGroup = DvChartSmartPanelBuilder.BuildRuleChildSmartPanel(this, ChartDesigner);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;

            using (new SuspendLayoutTransaction(this))
            {
                this.Controls.Clear();
                this.Controls.Add(_rulesControlGroup);
                this.Controls.Add(_childPanel);
            }
        }

        /// <summary>
        /// Occurs when the selected rule is changed
        /// </summary>
        public event EventHandler SelectedRuleChanged;

        private void OnSelectedRuleIndexChanged(object sender, EventArgs args)
        {
            OnSelectedRuleChanged();
        }

        private void OnSelectedRuleChanged()
        {
            if (SelectedRuleChanged != null)
                SelectedRuleChanged(this, EventArgs.Empty);
            OnItemChanged();
        }

        private void OnItemChanged()
        {
            if (ItemChanged != null)
                ItemChanged(this, EventArgs.Empty);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // OnLayout can run from the base constructor before InitializeComponent creates the
            // controls; laying out then would dereference null fields.
            if (_rulesList == null)
                return;

            // Clearing the cache forces DoLayout to recompute bounds for the new client size.
            _cachedSize = Size.Empty;
            base.OnLayout(levent);

            DoLayout();
        }

        private Size DoLayout()
        {
            if (_cachedSize == Size.Empty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    int gap = LayoutUtils.GetGap(ControlRendering,
                        _rulesControlGroup,
                        _childPanel);

                    // The child panel sits below the list group, separated by the rendering gap
                    // plus 6 extra pixels.
                    int barTop = _rulesControlGroup.Bottom + gap + 6;

                    int barLeft = LayoutUtils.GetIndention(ControlRendering, _childPanel);
                    // The child panel fills the remaining width after its indent and all remaining
                    // height below barTop.
                    _childPanel.SetBounds(barLeft,
                        barTop,
                        ClientSize.Width - barLeft,
                        ClientSize.Height - barTop);

                    // The cached size ends at the child panel's bottom, e.g. barTop 120 with
                    // client height 400 gives a height of 400.
                    barTop = _childPanel.Bottom;

                    _cachedSize = new Size(ClientSize.Width, barTop);
                }
            }

            return _cachedSize;
        }

        /// <summary>
        /// Gets current RuleDesigner. (That is, the selected item in the list box.)
        /// </summary>
        public RuleDesigner SelectedRule
        {
            get
            {
                int index = _rulesList.SelectedIndex;
                // With no rules there is nothing to return, whatever the list index says.
                if (_rules == null || _rules.Count == 0)
                    return null;
                // Only an index strictly greater than Count returns null here; an index equal to
                // Count still reaches the indexer.
                if (index > _rules.Count)
                    return null;
                // An index of -1 means nothing is selected yet; the first rule is treated as
                // selected.
                if (index < 0 && _rules.Count > 0)
                    return _rules[0];
                return _rules[index];
            }
        }

        /// <summary>
        /// Gets the user context of the list page.
        /// </summary>
        public override Guid UserContext
        {
            get
            {
                return DataWindowContext.DvChartPlotRuleListContext;
            }
        }

        /// <summary>
        /// Moves selected item up in list.
        /// </summary>
        public void MoveUp()
        {
            if (!this.CanMoveUp)
                return;

            // The index is taken before the move because the collection reorder can shift the list
            // selection.
            int currentIndex = _rulesList.SelectedIndex;

            try
            {
                _rulesList.BeginUpdate();
                RuleDesigner rule = _rules[_rulesList.SelectedIndex];
                _rules.MoveUpWithNotify(rule, currentIndex);
                // Listeners are notified inside the update block so dependent pages rebind before
                // the list repaints.
                OnSelectedRuleChanged();
            }
            finally
            {
                _rulesList.EndUpdate();
            }
        }

        /// <summary>
        /// Moves selected item down in list.
        /// </summary>
        public void MoveDown()
        {
            if (!this.CanMoveDown)
                return;

            int currentIndex = _rulesList.SelectedIndex;

            try
            {
                _rulesList.BeginUpdate();
                RuleDesigner rule = _rules[_rulesList.SelectedIndex];
                _rules.MoveDownWithNotify(rule, currentIndex);
                OnSelectedRuleChanged();
            }
            finally
            {
                _rulesList.EndUpdate();
            }
        }

        /// <summary>
        /// Determines whether the selected rule can move up.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                // Nothing selected (-1) and the first item both yield false.
                return _rulesList.SelectedIndex > 0;
            }
        }

        /// <summary>
        /// Determines whether the selected rule can move down.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                // With nothing selected (-1) and at least one item this still returns true, so
                // MoveDown relies on this check alone.
                return _rulesList.SelectedIndex < _rulesList.Items.Count - 1;
            }
        }

        /// <summary>
        /// Add a new item in rules list.
        /// </summary>
        public void AddItem()
        {
            try
            {
                _rulesList.BeginUpdate();
                // The new rule is appended, which is why the last index is selected next.
                RuleDesigner rule = _rules.AddWithNotify();

                // make listbox auto select the last item.
                _rulesList.SelectedIndex = _rulesList.Items.Count - 1;
                OnSelectedRuleChanged();
            }
            finally
            {
                _rulesList.EndUpdate();
            }

            // If the new item added in the list, let the property panel enable.
            if (_rulesList.Items.Count > 0) _childPanel.Enabled = true;
        }

        /// <summary>
        /// Delete selected item in list.
        /// </summary>
        public void Delete()
        {
            if (!this.CanDelete)
                return;

            int index = _rulesList.SelectedIndex;
            try
            {
                _rulesList.BeginUpdate();
                RuleDesigner rule = _rules[index];
                // After removal the list shrinks through its data binding, so the counts below
                // reflect the new size.
                _rules.RemoveWithNotify(rule);
                // make listbox auto select the next item.
                if (_rulesList.Items.Count > 0 && index >= _rulesList.Items.Count)
                {
                    _rulesList.SelectedIndex = _rulesList.Items.Count - 1;
                }
                else
                {
                    _rulesList.SelectedIndex = _rulesList.Items.Count == 0 ? -1 : index;
                }
                // Raised even when the list became empty, so the general page can discard its
                // editors.
                OnSelectedRuleChanged();
            }
            finally
            {
                _rulesList.EndUpdate();
            }

            // If all items deleted in the list, let the property panel disable.
            if (_rulesList.Items.Count == 0) _childPanel.Enabled = false;
        }

        /// <summary>
        /// Determines whether the selected rule can delete.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return _rulesList.SelectedIndex >= 0;
            }
        }

        /// <summary>
        /// Gets entries of rules.
        /// </summary>
        /// <returns>The data source of rules.</returns>
        public ICollection GetEntries()
        {
            return _rules;
        }

        /// <summary>
        /// Occurs when item(the rule) in the list changed.
        /// </summary>
        public event EventHandler ItemChanged;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dropping subscribers keeps disposed owner pages from calling back into pages that
            // listened to this one.
            this.SelectedRuleChanged = null;
            _rulesList.SelectedIndexChanged -= new EventHandler(OnSelectedRuleIndexChanged);
            base.Dispose(disposing);
        }
    }
}
