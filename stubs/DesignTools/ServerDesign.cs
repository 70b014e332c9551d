// Stand-in for the server-side design types of the designer SDK (Microsoft.DotNet.DesignTools.Designers,
// .Designers.Actions, .Serialization, .Undo, .Services): on the design server they play the part that
// System.Design's designers, action lists and CodeDom serializers play in process, so here they hand on to those.
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace Microsoft.DotNet.DesignTools.Designers
{
    public class ComponentDesigner : SdkActionListsComponentDesigner
    {
        private Actions.DesignerActionListCollection _actionLists;
        public new virtual Actions.DesignerActionListCollection ActionLists => _actionLists ??= new Actions.DesignerActionListCollection();
        internal override Actions.DesignerActionListCollection SdkActionLists => ActionLists;
        public new virtual System.Collections.Generic.IReadOnlyCollection<IComponent> AssociatedComponents => SystemAssociatedComponents;
        internal override System.Collections.Generic.IReadOnlyCollection<IComponent> SdkAssociatedComponents => AssociatedComponents;

        /// <summary>Opens the editor of the component's property, as the property grid would (see PropertyEditing.Invoke).</summary>
        public void InvokePropertyEditor(string propertyName) => PropertyEditing.Invoke(Component, propertyName, this);
    }

    /// <summary>Runs a property's UITypeEditor on the component in process, with the designer as its services (nothing without one).</summary>
    internal static class PropertyEditing
    {
        public static void Invoke(IComponent component, string propertyName, System.ComponentModel.Design.ComponentDesigner designer)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName]
                ?? throw new ArgumentException($"{component.GetType()} has no property {propertyName}.", nameof(propertyName));
            if (!(property.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) is System.Drawing.Design.UITypeEditor editor))
                return;
            var context = new Context(component, property, component.Site);
            object value = editor.EditValue(context, context, property.GetValue(component));
            if (!property.IsReadOnly)
                property.SetValue(component, value);
        }

        private sealed class Context : ITypeDescriptorContext
        {
            private readonly ISite _site;
            public Context(object instance, PropertyDescriptor property, ISite site) { Instance = instance; PropertyDescriptor = property; _site = site; }
            public IContainer Container => _site?.Container;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => _site?.GetService(serviceType);
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }

    public class ControlDesigner : SdkActionListsControlDesigner
    {
        private Actions.DesignerActionListCollection _actionLists;
        /// <summary>The SDK designer's own setting (Mono's System.Design doesn't implement its namesake).</summary>
        public new bool AutoResizeHandles { get; set; }
        public new virtual Actions.DesignerActionListCollection ActionLists => _actionLists ??= new Actions.DesignerActionListCollection();
        internal override Actions.DesignerActionListCollection SdkActionLists => ActionLists;
        public new virtual System.Collections.Generic.IReadOnlyCollection<IComponent> AssociatedComponents => SystemAssociatedComponents;
        internal override System.Collections.Generic.IReadOnlyCollection<IComponent> SdkAssociatedComponents => AssociatedComponents;

        /// <summary>Opens the editor of the control's property, as the property grid would (see PropertyEditing.Invoke).</summary>
        public void InvokePropertyEditor(string propertyName) => PropertyEditing.Invoke(Component, propertyName, this);
    }

    /// <summary>System.Design reads the SDK designer's own action list collection through its own property.</summary>
    public abstract class SdkActionListsComponentDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        public sealed override System.ComponentModel.Design.DesignerActionListCollection ActionLists => SdkActionLists;
        internal abstract Actions.DesignerActionListCollection SdkActionLists { get; }
        /// <summary>The SDK designer's associated components (a read-only collection there), handed to System.Design.</summary>
        public sealed override System.Collections.ICollection AssociatedComponents => new System.Collections.Generic.List<IComponent>(SdkAssociatedComponents);
        internal abstract System.Collections.Generic.IReadOnlyCollection<IComponent> SdkAssociatedComponents { get; }
        internal System.Collections.Generic.List<IComponent> SystemAssociatedComponents
            => new System.Collections.Generic.List<IComponent>(System.Linq.Enumerable.OfType<IComponent>(base.AssociatedComponents));
    }

    /// <summary>System.Design reads the SDK designer's own action list collection through its own property.</summary>
    public abstract class SdkActionListsControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public sealed override System.ComponentModel.Design.DesignerActionListCollection ActionLists => SdkActionLists;
        internal abstract Actions.DesignerActionListCollection SdkActionLists { get; }
        /// <summary>The SDK designer's associated components (a read-only collection there), handed to System.Design.</summary>
        public sealed override System.Collections.ICollection AssociatedComponents => new System.Collections.Generic.List<IComponent>(SdkAssociatedComponents);
        internal abstract System.Collections.Generic.IReadOnlyCollection<IComponent> SdkAssociatedComponents { get; }
        internal System.Collections.Generic.List<IComponent> SystemAssociatedComponents
            => new System.Collections.Generic.List<IComponent>(System.Linq.Enumerable.OfType<IComponent>(base.AssociatedComponents));
    }
}

namespace Microsoft.DotNet.DesignTools.Designers.Actions
{
    public class DesignerActionList : SdkActionItemsList
    {
        public DesignerActionList(IComponent component) : base(component) { }
        /// <summary>The component's services, from its site (Mono's System.Design gives none).</summary>
        public new object GetService(Type serviceType) => Component?.Site?.GetService(serviceType);
        public new virtual DesignerActionItemCollection GetSortedActionItems() => new DesignerActionItemCollection();
        internal override DesignerActionItemCollection SdkActionItems() => GetSortedActionItems();
    }

    /// <summary>System.Design reads the SDK action list's own item collection through its own method.</summary>
    public abstract class SdkActionItemsList : System.ComponentModel.Design.DesignerActionList
    {
        protected SdkActionItemsList(IComponent component) : base(component) { }
        public sealed override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems() => SdkActionItems();
        internal abstract DesignerActionItemCollection SdkActionItems();
    }

    public class DesignerActionListCollection : System.ComponentModel.Design.DesignerActionListCollection { }

    public class DesignerActionItemCollection : System.ComponentModel.Design.DesignerActionItemCollection { }

    public class DesignerActionMethodItem : System.ComponentModel.Design.DesignerActionMethodItem
    {
        public DesignerActionMethodItem(System.ComponentModel.Design.DesignerActionList actionList, string memberName, string displayName)
            : base(actionList, memberName, displayName) => _actionList = actionList;
        public DesignerActionMethodItem(System.ComponentModel.Design.DesignerActionList actionList, string memberName, string displayName, string category)
            : base(actionList, memberName, displayName, category) => _actionList = actionList;
        public DesignerActionMethodItem(System.ComponentModel.Design.DesignerActionList actionList, string memberName, string displayName, string category, string description)
            : base(actionList, memberName, displayName, category, description) => _actionList = actionList;
        public DesignerActionMethodItem(System.ComponentModel.Design.DesignerActionList actionList, string memberName, string displayName, string category, string description, bool includeAsDesignerVerb)
            : base(actionList, memberName, displayName, category, description, includeAsDesignerVerb) => _actionList = actionList;
        public DesignerActionMethodItem(System.ComponentModel.Design.DesignerActionList actionList, string memberName, string displayName, bool includeAsDesignerVerb)
            : base(actionList, memberName, displayName, includeAsDesignerVerb) => _actionList = actionList;

        private System.ComponentModel.Design.DesignerActionList _actionList;

        /// <summary>Calls the action list's method of the item's name, as the smart-tag panel does (Mono's System.Design doesn't).</summary>
        public override void Invoke()
        {
            MethodInfo method = _actionList?.GetType().GetMethod(MemberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?? throw new InvalidOperationException("The action list has no method " + MemberName + ".");
            try
            {
                method.Invoke(_actionList, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>A property shown in a smart-tag panel (System.Design's own is sealed).</summary>
    public class DesignerActionPropertyItem : DesignerActionItem
    {
        public DesignerActionPropertyItem(string memberName, string displayName) : this(memberName, displayName, null, null) { }
        public DesignerActionPropertyItem(string memberName, string displayName, string category) : this(memberName, displayName, category, null) { }
        public DesignerActionPropertyItem(string memberName, string displayName, string category, string description)
            : base(displayName, category, description) => MemberName = memberName;

        public string MemberName { get; }

        /// <summary>The component whose property the item shows, when it is not the action list's own.</summary>
        public IComponent RelatedComponent { get; set; }
    }

    /// <summary>A text in a smart-tag panel (System.Design's own, under the SDK's namespace).</summary>
    public class DesignerActionTextItem : System.ComponentModel.Design.DesignerActionTextItem
    {
        public DesignerActionTextItem(string displayName, string category) : base(displayName, category) { }
    }

    /// <summary>A heading in a smart-tag panel (System.Design's own is sealed).</summary>
    public class DesignerActionHeaderItem : DesignerActionTextItem
    {
        public DesignerActionHeaderItem(string displayName) : base(displayName, displayName) { }
        public DesignerActionHeaderItem(string displayName, string category) : base(displayName, category) { }
    }

    /// <summary>Refreshes the smart-tag panels of a component (System.Design's own is sealed).</summary>
    public class DesignerActionUIService
    {
        public event EventHandler<ComponentEventArgs> Refreshed;
        public void Refresh(IComponent component) => Refreshed?.Invoke(this, new ComponentEventArgs(component));

        /// <summary>Raised when a component's smart-tag panel is to close (the client closes it).</summary>
        public event EventHandler<ComponentEventArgs> Hidden;
        public void HideUI(IComponent component) => Hidden?.Invoke(this, new ComponentEventArgs(component));
    }
}

namespace Microsoft.DotNet.DesignTools.Serialization
{
    public class CodeDomSerializer : System.ComponentModel.Design.Serialization.CodeDomSerializer { }

    public class CollectionCodeDomSerializer : System.ComponentModel.Design.Serialization.CollectionCodeDomSerializer { }

    /// <summary>The expression that the serializer is writing for an object (System.Design's own is sealed).</summary>
    public sealed class ExpressionContext
    {
        public ExpressionContext(CodeExpression expression, Type expressionType, object owner) : this(expression, expressionType, owner, null) { }
        public ExpressionContext(CodeExpression expression, Type expressionType, object owner, object presetValue)
        {
            Expression = expression ?? throw new ArgumentNullException(nameof(expression));
            ExpressionType = expressionType ?? throw new ArgumentNullException(nameof(expressionType));
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            PresetValue = presetValue;
        }

        public CodeExpression Expression { get; }
        public Type ExpressionType { get; }
        public object Owner { get; }
        public object PresetValue { get; }
    }
}

namespace Microsoft.DotNet.DesignTools.Undo
{
    public abstract class UndoEngine : System.ComponentModel.Design.UndoEngine
    {
        protected UndoEngine(IServiceProvider provider) : base(provider) { }
    }
}
