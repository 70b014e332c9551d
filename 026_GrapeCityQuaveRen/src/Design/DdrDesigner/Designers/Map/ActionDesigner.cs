/*
 * Edits the navigation action of a report item. The action is an ActionInfo property that is
 * looked up by name on an owner object. An ActionType switch picks drill-through, bookmark,
 * hyperlink or none. Each choice clears the other targets and writes the ActionInfo back to the
 * owner, or writes null for none. The starting type is inferred from which expressions of the
 * first action are filled in. Drill-through parameters are wrapped lazily in a designer collection
 * whose rows support begin, cancel and end editing. CreateWizard offers a single navigation step.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class ActionDesigner : ItemDesignerBase, IWizardProvider
	{
		private readonly ActionInfo _actionInfo;
		private readonly Action _action;
		private DesignParameterCollection _parameters;
		private readonly PropertyHolder<ActionInfo> _actionField;
		/// <summary>
		/// Shared blank expression that is assigned to the targets the current ActionType does not
		/// use.
		/// </summary>
		private static readonly ExpressionInfo EmptyExpression = ExpressionInfo.FromString(string.Empty);
		private ActionType _actionType;
		public PropertyDescriptor ActionTypeProperty { get; set; }
		public PropertyDescriptor ReportNameProperty { get; private set; }
		public PropertyDescriptor ReportParametersProperty { get; private set; }
		public PropertyDescriptor BookmarkProperty { get; private set; }
		public PropertyDescriptor HyperlinkProperty { get; private set; }
		public string SmartPanelTitle = MapSmartPanel.StepNavigation;

		public ActionDesigner(object owner, string propertyName)
		{
			var actionProperty = TypeDescriptor.GetProperties(owner).Find(propertyName, false);

			if (actionProperty == null)
			{
				throw new ArgumentException("Action property was not found", nameof(propertyName));
			}

			_actionField = new PropertyHolder<ActionInfo>(owner, actionProperty);
			// If the owner holds null, this fresh ActionInfo is used for editing but is not stored
			// on the owner until ActionType is set to something other than None.
			_actionInfo = _actionField.Value ?? new ActionInfo();

			// Only the first action is ever edited, so at least one must exist.
			if (_actionInfo.Actions.Count == 0)
			{
				throw new InvalidOperationException("ActionInfo must contain at list one action");
			}
			_action = _actionInfo.Actions[0];

			// RefreshProperties.All makes the property grid re-query every property after the type
			// changes, because different targets become relevant.
			ActionTypeProperty = AddProperty(this, d => d.ActionType,
				new RefreshPropertiesAttribute(RefreshProperties.All));
			ReportNameProperty = AddProperty(_action.Drillthrough, info => info.ReportName,
				new TypeConverterAttribute(typeof(ReportNameTypeConverter)));
			ReportParametersProperty = AddProperty(this, info => info.Parameters);
			BookmarkProperty = AddProperty(_action, info => info.BookmarkLink);
			HyperlinkProperty = AddProperty(_action, info => info.Hyperlink);

			// The type is resolved from the owner's stored value, not from _actionInfo, so an
			// owner holding null starts as None.
			_actionType = ResolveActionType(_actionField.Value);
		}

		public override string ToString()
		{
			switch (ActionType)
			{
				case ActionType.None:
					return CommonResources.ActionNone;
				case ActionType.Drillthrough:
					return CommonResources.ActionJumpToReport;
				case ActionType.Bookmark:
					return CommonResources.ActionJumpToBookmark;
				case ActionType.Hyperlink:
					return CommonResources.ActionJumpToURL;
				default:
					return ActionType.ToString();
			}
		}

		public ActionType ActionType
		{
			get => _actionType;
			set
			{
				// Setting the same type again returns here and does not touch the owner or the
				// expressions.
				if (value == _actionType)
				{
					return;
				}

				// The field is assigned first and then switched on. For None, _actionInfo and its
				// expressions are kept, so switching back reuses them.
				switch (_actionType = value)
				{
					case ActionType.None:
						_actionField.Value = null;
						break;
					case ActionType.Drillthrough:
						// Blanking the bookmark and hyperlink lets ResolveActionType, which checks
						// those two first, read this action back as Drillthrough.
						_action.Hyperlink = _action.BookmarkLink = EmptyExpression;
						_action.Drillthrough.ReportName = _action.Drillthrough.ReportName ?? EmptyExpression;
						_actionField.Value = _actionInfo;
						break;
					case ActionType.Bookmark:
						_action.Hyperlink = EmptyExpression;
						// The existing bookmark is kept. A null bookmark becomes the blank
						// expression so the editor always has a value.
						_action.BookmarkLink = _action.BookmarkLink ?? EmptyExpression;
						_actionField.Value = _actionInfo;
						break;
					case ActionType.Hyperlink:
						_action.BookmarkLink = EmptyExpression;
						_action.Hyperlink = _action.Hyperlink ?? EmptyExpression;
						_actionField.Value = _actionInfo;
						break;
				}
			}
		}
		
		/// <summary>
		/// Created on first access and reused afterwards. It wraps the drill-through parameter list
		/// of the first action.
		/// </summary>
		public DesignParameterCollection Parameters => 
			_parameters ?? (_parameters = DesignParameterCollection.New(_action.Drillthrough.Parameters));

		/// <summary>
		/// The priority is bookmark, then hyperlink, then drill-through. For example, an empty
		/// BookmarkLink with a filled Hyperlink gives Hyperlink. An action whose targets are all
		/// empty resolves to Drillthrough, not None.
		/// </summary>
		private static ActionType ResolveActionType(ActionInfo actionInfo)
		{
			if (actionInfo == null || actionInfo.Actions.Count == 0)
			{
				return ActionType.None;
			}

			var action = actionInfo.Actions[0];
			if (!IsEmpty(action.BookmarkLink))
			{
				return ActionType.Bookmark;
			}
			if (!IsEmpty(action.Hyperlink))
			{
				return ActionType.Hyperlink;
			}
			return ActionType.Drillthrough;
		}

		/// <summary>
		/// Counts as empty a null expression, empty text, or text made only of a pair of double
		/// quotes.
		/// </summary>
		private static bool IsEmpty(ExpressionInfo expression)
		{
			return ReferenceEquals(expression, null)
				|| string.IsNullOrEmpty(expression.Expression)
				|| expression.Expression == "\"\"";
		}

		internal sealed class DesignParameterCollection : DesignCollection<Parameter, ParameterDesigner>
		{
			public static DesignParameterCollection New(ParameterCollection collection)
			{
				var designers = new DesignParameterCollection();
				designers.Initialize(collection);
				return designers;
			}

			/// <summary>
			/// Gives each new parameter the first unused name in the sequence Parameter1,
			/// Parameter2 and so on. With Parameter1 and Parameter3 present, the new item gets
			/// Parameter2. Names are compared case-sensitively under the invariant culture.
			/// </summary>
			protected override Parameter CreateItem(Type type)
			{
				var item = base.CreateItem(type);
				var baseName = "Parameter";
				for (var i = 1;; i++)
				{
					var newName = baseName + i;
					if (!this.Any(x => StringComparer.InvariantCulture.Equals(x.Component.Name, newName)))
					{
						item.Name = newName;
						break;
					}
				}
				return item;
			}

			public override ParameterDesigner CreateDesigner(Parameter item)
			{
				return new ParameterDesigner(item, this);
			}
		}

		/// <summary>
		/// One row of the parameter list. It implements IEditableObject so a grid can roll back
		/// edits or drop rows left without a name.
		/// </summary>
		internal sealed class ParameterDesigner : ItemDesignerBase, IItemDesigner<Parameter>, IEditableObject
		{
			private readonly Parameter _realParameter;
			private readonly System.Collections.Generic.IList<ParameterDesigner> _ownerCollection;
			private bool _editing;
			private string _oldName, _oldValue, _oldOmit;
			public ShadowProperty NameProperty { get; private set; }
			public ShadowProperty ValueProperty { get; private set; }
			public ShadowProperty OmitProperty { get; private set; }

			public ParameterDesigner(Parameter parameter, System.Collections.Generic.IList<ParameterDesigner> collection)
			{
				Component = parameter;
				_realParameter = parameter;
				_ownerCollection = collection;
				// Name goes through this designer so its setter's check applies. Value and Omit
				// are bound straight to the parameter.
				NameProperty = AddProperty(this, p => p.Name);
				ValueProperty = AddProperty(parameter, p => p.Value);
				OmitProperty = AddProperty(parameter, p => p.Omit);
			}

			[Browsable(false)]
			public Parameter Component { get; private set; }

			public string Name
			{
				get
				{
					return _realParameter.Name;
				}
				set
				{
					// The check reads the new value, so a parameter cannot be given an empty name.
					if (string.IsNullOrEmpty(value))
					{
						throw new ArgumentNullException(CommonResources.ParameterEditor_RebindGrid_Name);
					}
					_realParameter.Name = value;
				}
			}

			/// <summary>
			/// Only the first BeginEdit takes a snapshot. Repeated calls while editing keep the
			/// original values for CancelEdit.
			/// </summary>
			public void BeginEdit()
			{
				if (_editing)
				{
					return;
				}

				_editing = true;
				_oldName = _realParameter.Name;
				_oldValue = (string)_realParameter.Value;
				_oldOmit = (string)_realParameter.Omit;
			}

			/// <summary>
			/// A row whose parameter still has no name is removed from its collection. Otherwise
			/// the snapshot taken by BeginEdit is written back through the shadow properties.
			/// </summary>
			public void CancelEdit()
			{
				_editing = false;
				if (string.IsNullOrEmpty(_realParameter.Name))
				{
					_ownerCollection.Remove(this);
				}
				else
				{
					NameProperty.SetValue(_realParameter, _oldName);
					ValueProperty.SetValue(_realParameter, _oldValue);
					OmitProperty.SetValue(_realParameter, _oldOmit);
				}
			}

			/// <summary>
			/// Keeps the edited values. As in CancelEdit, a nameless parameter is removed from the
			/// collection.
			/// </summary>
			public void EndEdit()
			{
				_editing = false;
				if (string.IsNullOrEmpty(_realParameter.Name))
				{
					_ownerCollection.Remove(this);
				}
			}
		}

		/// <summary>
		/// The step title comes from SmartPanelTitle, a public field callers may replace before
		/// building the wizard.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			var group = new WizardGroup(null, null, Site);
			DesignerActionPage page = new NavigationPage(Site).Attach(this);
			group.AddStep(page, SmartPanelTitle, MapSmartPanel.StepNavigation,
				MapSmartPanel.Navigation_16);
			return group;
		}
	}
}
