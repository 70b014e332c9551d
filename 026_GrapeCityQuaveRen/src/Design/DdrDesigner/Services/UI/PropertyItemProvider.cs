/*
 * Wraps a component's designer action property items in a table keyed by member name, so their
 * values and property descriptors can be read, set and enumerated by name. It also runs designer
 * commands for that component. Create pulls the action services from the component's site and
 * fills the table through Update, which records the current component and rebuilds the table from
 * the action service. ExecuteCommand uses the action service and the component stored by the last
 * Update.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using DesignerActionListCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListCollection;
using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class PropertyItemProvider : IEnumerable
	{
		#region First time update

		/// <summary>
		/// Returns null when the component is not sited. Without an action service it returns a
		/// provider that was never updated, so its table is empty and CurrentComponent is null.
		/// </summary>
		public static PropertyItemProvider Create(IComponent component)
		{
			IServiceProvider parentServiceProvider = component.Site;
			if (parentServiceProvider == null)
			{
				return null;
			}

			var actionUIService = parentServiceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			var actionService = parentServiceProvider.GetService(typeof(DesignerActionService)) as DesignerActionService;
			if (actionService == null)
			{
				// ReSharper disable once AssignNullToNotNullAttribute
				var propItem = new PropertyItemProvider(null, actionUIService);
				return propItem;
			}

			// ReSharper disable once AssignNullToNotNullAttribute
			var propItem1 = new PropertyItemProvider(actionService, actionUIService);
			propItem1.Update(component);
			return propItem1;
		}

		#endregion
		#region Constructor

		private Hashtable actionItems = new Hashtable();

		public PropertyItemProvider(DesignerActionService service, DesignerActionUIService uiService)
		{
			this.ActionService = service;
			this.ActionUIService = uiService;
		}

		#endregion

		#region Methods

		public Hashtable GetActionItemDictionary(IComponent component)
		{
			return Update(service.GetComponentActions(component));
		}

		/// <summary>
		/// Replaces the previous table rather than merging into it, so items from an earlier
		/// component are dropped.
		/// </summary>
		public void Update(IComponent component)
		{
			this.currentComponent = component;
			actionItems = this.GetActionItemDictionary(currentComponent);
		}

		/// <summary>
		/// Flattens every non-null action list in sorted order, keeps only property items and keys
		/// them by MemberName; a later item with the same name replaces an earlier one. A null
		/// collection gives an empty table.
		/// </summary>
		private static Hashtable Update(DesignerActionListCollection actionLists)
		{
			var result = new Hashtable();
			if (actionLists == null)
			{
				return result;
			}

			foreach (var designerActionPropertyItem in
				from DesignerActionList actionList in actionLists where actionList != null from DesignerActionPropertyItem designerActionPropertyItem in actionList.GetSortedActionItems().OfType<DesignerActionPropertyItem>() select designerActionPropertyItem)
			{
				result[designerActionPropertyItem.MemberName] = designerActionPropertyItem; //using index
			}
			return result;
		}

		public object this[string name]
		{
			get
			{
				// Returns null both for unknown names and for items whose value is null.
				var actionItem = actionItems[name] as DesignerActionPropertyItem;
				if (actionItem == null)
				{
					return null;
				}

				return actionItem.GetValue();
			}
			set
			{
				// Writes to unknown names are ignored without error.
				var actionItem = actionItems[name] as DesignerActionPropertyItem;
				if (actionItem == null)
				{
					return;
				}

				actionItem.SetValue(value);
			}
		}

		public PropertyDescriptor GetPropertyDescriptor(string propertyName)
		{
			var actionItem = actionItems[propertyName] as DesignerActionPropertyItem;
			if (actionItem == null)
			{
				return null;
			}

			return actionItem.PropertyDescriptor;
		}

		/// <summary>
		/// Yields the DesignerActionPropertyItem objects themselves, in the table's own unordered
		/// sequence.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return actionItems.Values.GetEnumerator();
		}

		#endregion

		#region Public Properties
		private IComponent currentComponent;
		private DesignerActionService service;
		private DesignerActionUIService uiService;

		public DesignerActionService ActionService
		{
			get
			{
				return service;
			}
			set
			{
				service = value;
			}
		}

		public DesignerActionUIService ActionUIService
		{
			get
			{
				return uiService;
			}
			set
			{
				uiService = value;
			}
		}

		public IComponent CurrentComponent
		{
			get
			{
				return currentComponent;
			}
		}
		#endregion

		/// <summary>
		/// Executes one of designer commands.
		/// </summary>
		/// <param name="command">Designer command.</param>
		/// <param name="paramsIn">Input parameters.</param>
		/// <param name="paramsOut">Output parameters.</param>
		/// <returns>Command status.</returns>
		public CommandStatus ExecuteCommand(CommandID command, ICollection paramsIn, out ICollection paramsOut)
        {
			// Assigned first so the out parameter is also set on the early error returns.
			paramsOut = null;
			var item = CommandProcessorService.GetCommandItemForComponent(this.ActionService, CurrentComponent, command);
			if (item == null)
			{
				return CommandStatus.CreateExecutionError("Failed to find ui command item");
			}

			// An item that is found but disabled is reported as unsupported rather than run.
			if (!item.Enabled)
			{
				return CommandStatus.UnsupportedCommand;
			}

			return item.Execute(command, paramsIn, out paramsOut);
		}
	}
}
