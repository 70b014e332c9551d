using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    /// <summary>
    /// The general tab of the given rule.
    /// </summary>
    internal class ChartRuleGeneralPage : ChartPageBase
    {
        /// <summary>
        /// These names must match properties on RuleDesigner because the editors bind to them by
        /// name.
        /// </summary>
        private const string _conditionPropertyName = "Condition";
        private const string _namePropertyName = "Name";

        private ChartPlotRulesListPage _ownerList;
        private TypedValueEditor _ruleCondition;
        private TypedValueEditor _ruleName;
        private RuleDesigner _currentRule;
        private bool _isInitialized;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public ChartRuleGeneralPage(DvChartDesigner chartDesigner, ChartPlotRulesListPage ownerList)
            : base(chartDesigner, "RuleGeneral_Panel")
        {
            _ownerList = ownerList;
            // This page handles the SelectedRuleChanged event of it's owner.
            _ownerList.SelectedRuleChanged += new EventHandler(OnSelectedRuleChanged);

            // Get the last rule
            _currentRule = ownerList.SelectedRule;

            // No need to initialize when the list is empty. We will
            // get a notification later
            if (_currentRule != null)
            InitializeComponent();
        }

        /// <summary>
        /// Used in the Constructor and when the rule is changed for this page.
        /// </summary>
        private void InitializeComponent()
        {
            // Rule Value
            _ruleCondition = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, DvChartSmartPanel.ConditionLabel,
                _currentRule, _conditionPropertyName);

            // Rule Value Name
            _ruleName = new TypedValueEditor(ServiceProvider,
                LayoutStyle.LabelAbove, DvChartSmartPanel.DataFieldValueNameLabel,
                _currentRule, _namePropertyName);
            
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                Controls.Add(_ruleName);
                Controls.Add(_ruleCondition);
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Used when the rule is changed for this page  and there is no rule.
        /// </summary>
        private void DiscardComponent()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                // Removing the editors prevents them from editing a rule that no longer exists in
                // the list.
                Controls.Clear();
            }

            // Resetting the flag lets the next non-null rule rebuild the editors through
            // InitializeComponent.
            _isInitialized = false;
        }

        void OnSelectedRuleChanged(object sender, EventArgs e)
        {
            // The owner list is the single source of the current rule; this page never chooses one
            // itself.
            _currentRule = _ownerList.SelectedRule;

            // We need to initialize components if there's a new rule and we
            // have none yet (ie. this is the first time a rule was added)
            if (_currentRule != null && !_isInitialized)
            {
                InitializeComponent();
                return;
            }

            // Existing editors are rebound rather than recreated, avoiding a full control rebuild
            // on each selection change.
            if (_currentRule != null && _isInitialized)
            {
                // Set all to current rule
                _ruleCondition.ComponentProperty = ComponentProperty.Create(_currentRule, _conditionPropertyName);
                _ruleName.ComponentProperty = ComponentProperty.Create(_currentRule, _namePropertyName);
                return;
            }

            // The rule was set to null (that is, all the rules were deleted)
            if (_currentRule == null && _isInitialized)
                DiscardComponent();
        }

        /// <summary>
        /// Gets the user context of the rule general page.
        /// </summary>
        public override Guid UserContext
        {
            get
            {
                return DataWindowContext.DvChartPlotRuleGeneralContext;
            }
        }
    }
}
