/*
 * Exposes the property items of a component's designer action lists as a collection keyed by name,
 * and runs UI command items for a component. Create finds the action services through the
 * component's site and, when the action service exists, fills the table through Update. Update
 * flattens every list into a Hashtable keyed by member name. The indexer and GetPropertyDescriptor
 * read from that table, so they see only what the last Update collected.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using System.ComponentModel;
using System.Collections;
using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using CommandID = System.ComponentModel.Design.CommandID;

#nullable enable

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal sealed class PropertyItemProvider : IEnumerable
    {
        private IComponent? currentComponent;
        private DesignerActionService? service;
        private DesignerActionUIService? uiService;

        public DesignerActionService? ActionService
        {
            get { return this.service; }
            set { this.service = value; }
        }

        public DesignerActionUIService? ActionUIService
        {
            get { return this.uiService; }
            set { this.uiService = value; }
        }

        public IComponent? CurrentComponent => this.currentComponent;

        public static PropertyItemProvider? Create(IComponent component)
        {
            // A component without a site yields no provider at all.
            if (component.Site is not IServiceProvider serviceProvider)
            {
                return null;
            }

            var designerUIService = serviceProvider.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (serviceProvider.GetService(typeof(DesignerActionService)) is not DesignerActionService designerActionService)
            {
                // Without the action service Update is skipped and the table stays empty, so the
                // indexer returns null and enumeration yields nothing.
                return new PropertyItemProvider(null, designerUIService);
            }

            var model = new PropertyItemProvider(designerActionService, designerUIService);
            model.Update(component);
            return model;
        }
        /// <summary>
        /// Starts empty and is replaced wholesale by each Update; it is never null.
        /// </summary>
        private Hashtable actionItems = new Hashtable();

        public PropertyItemProvider(DesignerActionService? service, DesignerActionUIService? uiService)
        {
            this.ActionService = service;
            this.ActionUIService = uiService;
        }

        public Hashtable GetActionItemDictionary(IComponent component)
        {
            // Requires ActionService to be set, because the null-forgiving operator performs no
            // check.
            return Update(this.service!.GetComponentActions(component));
        }

        public void Update(IComponent component)
        {
            this.currentComponent = component;
            actionItems = this.GetActionItemDictionary(this.currentComponent);
        }

        private static Hashtable Update(DesignerActionListCollection actionLists)
        {
            var properties = new Hashtable();
            if (actionLists is null)
            {
                return properties;
            }

            foreach (var item in from actionList in actionLists.Cast<DesignerActionList>()
                                 where actionList != null
                                 from DesignerActionPropertyItem item in actionList.GetSortedActionItems().OfType<DesignerActionPropertyItem>()
                                 select item)
            {
                // Items are keyed by MemberName, so when two lists expose the same member, the
                // item met later overwrites the earlier one.
                properties[item.MemberName] = item;
            }
            return properties;
        }

        public object? this[string name]
        {
            get
            {
                // A name missing from the table reads as null, just like a property whose value is
                // null. Setting a missing name is silently ignored.
                return actionItems[name] is not DesignerActionPropertyItem item ? null : item.GetValue();
            }

            set
            {
                if (actionItems[name] is not DesignerActionPropertyItem item)
                {
                    return;
                }

                item.SetValue(value);
            }
        }

        public PropertyDescriptor? GetPropertyDescriptor(string propertyName)
        {
            return actionItems[propertyName] is not DesignerActionPropertyItem item ? null : item.PropertyDescriptor;
        }

        public IEnumerator GetEnumerator()
        {
            // Yields the property items themselves in Hashtable order, which is unspecified.
            return actionItems.Values.GetEnumerator();
        }

        public CommandStatus ExecuteCommand(CommandID command, ICollection? paramsIn, out ICollection? paramsOut)
        {
            paramsOut = null;
            UICommandActionItem? item = CommandItemLocator.GetCommandItemForComponent(this.ActionService, this.CurrentComponent, command);
            if (item is null)
            {
                return CommandStatus.CreateExecutionError("Failed to find ui command item");
            }

            // A missing item gives an execution error and a disabled item gives
            // UnsupportedCommand. In both cases the item does not run and paramsOut stays null.
            return !item.Enabled ? CommandStatus.UnsupportedCommand : item.Execute(command, paramsIn, out paramsOut!);
        }

        /// <summary>
        /// Works like the public overload but takes an explicit component, which may differ from
        /// CurrentComponent.
        /// </summary>
        internal CommandStatus ExecuteCommand(CommandID command, IComponent? component, ICollection? paramsIn, out ICollection? paramsOut)
        {
            paramsOut = null;
            UICommandActionItem? item = CommandItemLocator.GetCommandItemForComponent(ActionService, component, command);
            if (item is null)
            {
                return CommandStatus.CreateExecutionError("Failed to find ui command item");
            }

            return !item.Enabled ? CommandStatus.UnsupportedCommand : item.Execute(command, paramsIn, out paramsOut!);
        }
    }
}
