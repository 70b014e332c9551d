/*
 * Shows and edits the properties of the plot rule selected in an owning rules list page, as a
 * chart smart-panel page. The page follows the owner's SelectedRuleChanged event. When a rule is
 * selected it builds a list box with a collection toolbar, and when the selection becomes null it
 * removes them. The two typed value editors for the selected rule property exist only while a
 * property is available, and the value editor is rebuilt whenever the target property changes.
 * Move, add and delete act on the rule's property collection through its notifying methods, then
 * rebind the editors and raise ItemChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using ComponentProperty = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ComponentProperty;
using Resources = GrapeCity.QuaveRen.Design.Resources.DvChartSmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal class ChartRulePropertiesListPage : ChartPageBase, ISortableCollectionWithAddEditor
	{
		/// <summary>
		/// Supplies the current rule; its SelectedRuleChanged event decides when the list and
		/// editors are built or removed.
		/// </summary>
		private ChartPlotRulesListPage _ownerList;
		private RuleDesigner _currentRule;

		private ListBoxEx _ruleProperties;
		private AssociatedControlGroup _rulePropertiesControlGroup;
		private CollectionToolbar _rulePropertiescollectionToolbar;
		/// <summary>
		/// True while the list box and toolbar group are on the page, so they are neither built nor
		/// discarded twice.
		/// </summary>
		private bool _isInitialized;

		/// <summary>
		/// Decides whether a selection change creates, rebinds or removes the two editors.
		/// </summary>
		private bool _isEditorsInitialized;
		private TypedValueEditor _ruleValue;
		private TypedValueEditor _targetProperty;
		private const string _targetPropertyName = "TargetProperty";
		/// <summary>
		/// Bound for most targets; the string member below is used only for Content and
		/// ColorPalette targets.
		/// </summary>
		private const string _targetPropertyValueName = "Value";
		private const string _targetPropertyStringValueName = "StringValue";

		#region Initialization and finalization

		/// <summary>
		/// Subscribes before reading SelectedRule. With no rule the page stays empty until the
		/// event fires, and the editors are built only when the rule already has properties.
		/// </summary>
		public ChartRulePropertiesListPage(DvChartDesigner chartDesigner, ChartPlotRulesListPage ownerList) : base(chartDesigner, "RuleProperties_Panel")
		{
			_ownerList = ownerList;
			_ownerList.SelectedRuleChanged += OnSelectedRuleChanged;
			_currentRule = _ownerList.SelectedRule;
			if (_currentRule != null)
			{
				InitializeComponent();

				if (_currentRule != null && _currentRule.RuleProperties.Count > 0)
				{
					InitializeEditors();
				}
			}
		}

		/// <summary>
		/// Binds the list box straight to the current rule's property collection and makes the
		/// toolbar-plus-list group the page's only control, because Controls.Clear drops anything
		/// shown earlier. The toolbar is given this page, which implements the collection editor
		/// interface.
		/// </summary>
		private void InitializeComponent()
		{
			_ruleProperties = new ListBoxEx(ServiceProvider)
			{
				BorderStyle = BorderStyle.None,
				IntegralHeight = false,
				DataSource = _currentRule.RuleProperties,
				TabIndex = 0
			};
			_ruleProperties.SelectedIndexChanged += OnSelectedRulePropertyIndexChanged;
			_rulePropertiescollectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_rulePropertiesControlGroup = new AssociatedControlGroup(_rulePropertiescollectionToolbar, _ruleProperties, ServiceProvider)
			{
				BorderStyle = BorderStyle.FixedSingle,
				Enabled = true
			};
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				Controls.Add(_rulePropertiesControlGroup);
			}
			_isInitialized = true;
		}

		private void DiscardComponent()
		{
			// Detaches the handler so the discarded list box no longer drives editor updates.
			_ruleProperties.SelectedIndexChanged -= OnSelectedRulePropertyIndexChanged;
			if (_isEditorsInitialized)
			{
				DiscardEditors();
			}
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
			}
			_isInitialized = false;
		}

		/// <summary>
		/// The target editor's ValueChanged event is what rebuilds the value editor. Both editors
		/// are added after the list group, so they follow it in Controls order.
		/// </summary>
		private void InitializeEditors()
		{
			_ruleValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.TargetPropertyValueLabel, CreateRuleValueComponentProperty());
			_targetProperty = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				Resources.TargetPropertyLabel,
				SelectedRuleProperty,
				_targetPropertyName
				);
			_targetProperty.ValueChanged += OnSelectedRulePropertyTargetChanged;
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Add(_targetProperty);
				Controls.Add(_ruleValue);
			}
			_isEditorsInitialized = true;
		}

		private void DiscardEditors()
		{
			_targetProperty.ValueChanged -= OnSelectedRulePropertyTargetChanged;
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Remove(_ruleValue);
				Controls.Remove(_targetProperty);
			}
			_isEditorsInitialized = false;
		}

		/// <summary>
		/// Chooses the member the value editor binds to. For example, a Content target binds
		/// StringValue, and any other target binds Value.
		/// </summary>
		private ComponentProperty CreateRuleValueComponentProperty()
		{
			if ((SelectedRuleProperty.Component.TargetProperty == GrapeCity.QuaveRen.PageReportModel.DV.TargetProperty.Content) ||
				(SelectedRuleProperty.Component.TargetProperty == GrapeCity.QuaveRen.PageReportModel.DV.TargetProperty.ColorPalette))
			{
				return ComponentProperty.Create(SelectedRuleProperty, _targetPropertyStringValueName);
			}
			return ComponentProperty.Create(SelectedRuleProperty, _targetPropertyValueName);
		}

		protected override void Dispose(bool disposing)
		{
			if (_ruleProperties != null)
				_ruleProperties.SelectedIndexChanged -= OnSelectedRulePropertyIndexChanged;
			base.Dispose(disposing);
		}

		#endregion

		#region Helpers
		/// <summary>
		/// Replaces the value editor with a freshly bound one and re-adds it at the end of
		/// Controls.
		/// </summary>
		private void OnSelectedRulePropertyTargetChanged(object sender, EventArgs e)
		{
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Remove(_ruleValue);
				_ruleValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.TargetPropertyValueLabel, CreateRuleValueComponentProperty());
				Controls.Add(_ruleValue);
			}
		}

		private void OnSelectedRulePropertyIndexChanged(object sender, EventArgs e)
		{
			OnSelectedRulePropertyChanged();
		}

		/// <summary>
		/// Handles three cases: a property with no editors creates them, a property with existing
		/// editors rebinds both, and no property removes the editors.
		/// </summary>
		private void OnSelectedRulePropertyChanged()
		{
			if (SelectedRuleProperty != null && _isEditorsInitialized == false)
			{
				InitializeEditors();
			}
			else if (SelectedRuleProperty != null)
			{
				if (_isEditorsInitialized)
				{
					_ruleValue.ComponentProperty = CreateRuleValueComponentProperty();
					_targetProperty.ComponentProperty = ComponentProperty.Create(
						SelectedRuleProperty, _targetPropertyName);
				}
			}
			else
			{
				if (_isEditorsInitialized)
				{
					DiscardEditors();
				}
			}
			// Raised in every case, including after the editors are removed.
			OnItemChanged();
		}

		/// <summary>
		/// A null rule tears down the whole page, and the first non-null rule builds it. Otherwise
		/// the selection is cleared before the list is rebound to the new collection, and the
		/// editors are then rebound.
		/// </summary>
		private void OnSelectedRuleChanged(object sender, EventArgs e)
		{
			var newRule = _ownerList.SelectedRule;
			_currentRule = newRule;
			if (_currentRule != null)
			{
				if (_isInitialized == false)
				{
					InitializeComponent();
				}
				else
				{
					_ruleProperties.ClearSelected();
					_ruleProperties.DataSource = _currentRule.RuleProperties;
					OnSelectedRulePropertyChanged();

				}
			}
			else
			{
				if (_isInitialized)
				{
					DiscardComponent();
				}
			}
		}

		#endregion

		#region Accessors

		/// <summary>
		/// A selected index of -1 falls back to the first item, so with three items and nothing
		/// selected the editors show item 0. A null or empty collection yields null.
		/// </summary>
		public RulePropertyDesigner SelectedRuleProperty
		{
			get
			{
				int index = _ruleProperties.SelectedIndex;
				var source = _currentRule.RuleProperties;
				RulePropertyCollection list;
				var v = source;
				if (v != null)
					list = v;
				else
					return null;
				if ((list.Count == 0) || (index > list.Count))
					return null;
				if (index == -1)
				{
					if (list.Count > 0)
						return list[0];
				}
				return list[index];
			}
		}

		public override Guid UserContext
		{
			get { return Win.Internal.UserContextGuids.DvChartPlotRulePropertiesContext; }
		}

		#endregion

		#region ICollectionEditor implementation

		/// <summary>
		/// Passes the item and its old index to the notifying move, then rebinds the editors.
		/// EndUpdate sits in finally so list redraw resumes even if the move throws.
		/// </summary>
		public void MoveUp()
		{
			if (!CanMoveUp)
				return;
			int index = _ruleProperties.SelectedIndex;
			_ruleProperties.BeginUpdate();
			try
			{
				var data = _currentRule.RuleProperties[index];
				_currentRule.RuleProperties.MoveUpWithNotify(data, index); 
				OnSelectedRulePropertyChanged();
			}
			finally
			{
				_ruleProperties.EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
				return;
			int index = _ruleProperties.SelectedIndex;
			_ruleProperties.BeginUpdate();
			try
			{
				var data = _currentRule.RuleProperties[index];
				_currentRule.RuleProperties.MoveDownWithNotify(data, index);
				OnSelectedRulePropertyChanged();
			}
			finally
			{
				_ruleProperties.EndUpdate();
			}
		}

		/// <summary>
		/// The top item (index 0) cannot move up, and neither can an empty selection (-1).
		/// </summary>
		public bool CanMoveUp
		{
			get { return _ruleProperties.SelectedIndex > 0; }
		}
		public bool CanMoveDown
		{
			// With no selection (-1) there is nothing to move.
			get { return _ruleProperties.SelectedIndex >= 0 && _ruleProperties.SelectedIndex < _ruleProperties.Items.Count - 1; }
		}

		/// <summary>
		/// Appends a new property and selects it as the last entry, so with two items index 2
		/// becomes selected.
		/// </summary>
		public void AddItem()
		{
			_ruleProperties.BeginUpdate();
			try
			{
				_currentRule.RuleProperties.AddWithNotify();
				_ruleProperties.SelectedIndex = _ruleProperties.Items.Count - 1;
				OnSelectedRulePropertyChanged();
			}
			finally
			{
				_ruleProperties.EndUpdate();
			}
		}

		public void Delete()
		{
			if (!CanDelete)
				return;
			int index = _ruleProperties.SelectedIndex;
			_ruleProperties.BeginUpdate();
			try
			{
				var data = _currentRule.RuleProperties[index];

				var list = _currentRule.RuleProperties;
				var v = data;
				var target = v;
				list.RemoveWithNotify(target);

				// Keeps the same index unless it ran past the end. With three items, deleting
				// index 2 clamps the selection to 1, while deleting index 1 selects the former
				// third item at 1.
				if (index > 0 && _ruleProperties.Items.Count > 0)
				{
					if (index >= _ruleProperties.Items.Count)
					{
						_ruleProperties.SelectedIndex = _ruleProperties.Items.Count - 1;
					}
					else
					{
						_ruleProperties.SelectedIndex = index;
					}
				}
				else
				{
					// Deleting index 0 keeps index 0 selected, or -1 once the list is empty.
					_ruleProperties.SelectedIndex = _ruleProperties.Items.Count == 0 ? -1 : index;
				}
				OnSelectedRulePropertyChanged();
			}
			finally
			{
				_ruleProperties.EndUpdate();
			}
		}

		public bool CanDelete
		{
			get { return _ruleProperties.SelectedIndex >= 0; }
		}
		#endregion
		#region ISortableCollectionEditor implementation
		/// <summary>
		/// Returns the rule's own collection, not a copy.
		/// </summary>
		public ICollection GetEntries()
		{
			return _currentRule.RuleProperties;
		}
		#endregion

		/// <summary>
		/// Raised only from OnSelectedRulePropertyChanged, so it follows selection, rule, add, move
		/// and delete changes.
		/// </summary>
		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
