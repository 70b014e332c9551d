/*
 * Exposes the simple properties of a wrapped report-model object as shadow property descriptors,
 * and sends every change back up a chain of owners until it reaches a ReportItem.
 * CompositeDesignPropertyBase reflects the wrapped object's basic-typed public properties into
 * CompositeShadowProperty entries. Each entry buffers a written value and commits it at once when
 * no update batch is open. Inside a BeginUpdate/EndUpdate batch, commits wait until the outermost
 * EndUpdate, which then calls UpdateProperty only once. CompositeDesignCollectionBase does the
 * same for a CollectionBase mirror of a wrapped collection: subclasses supply Commit* methods that
 * apply inserts, removals and sets to it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Composite owners are resolved by name through SetValue rather than through a descriptor, so
    /// propertyDescriptor stays null when the owner is itself a composite.
    /// </summary>
    abstract class CompositeDesignPropertyBase : ICompositeDesignProperty
    {
        private string name;

        private object wrappedObject;
        private object owner;

        private readonly ShadowPropertyCollection shadowProperties;

        /// <summary>
        /// Nesting depth of BeginUpdate calls; zero means every write commits immediately.
        /// </summary>
        private int transactionLevel;

        private PropertyDescriptor propertyDescriptor;
        private IComponentChangeService componentChangeService;

        /// <summary>
        /// Lets subclasses build first and call Initialize later, while still guaranteeing a
        /// non-null shadow collection.
        /// </summary>
        protected CompositeDesignPropertyBase()
        {
            shadowProperties = new ShadowPropertyCollection();
            transactionLevel = 0;
        }

        protected CompositeDesignPropertyBase(object wrappedObject, string name,
            object owner)
            : this()
        {
            if (wrappedObject == null)
            {
                throw new ArgumentNullException(nameof(wrappedObject));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            Initialize(wrappedObject, name, owner);
        }

        /// <summary>
        /// Only the first call takes effect, because the check reads the fields rather than the
        /// arguments. Order matters here: the fields are set first, then the descriptor and change
        /// service are looked up from the owner, and then the wrapped object's properties are
        /// reflected.
        /// </summary>
        protected void Initialize(object wrappedObject, string propertyName, object propertyOwner)
        {
            if (this.wrappedObject != null || owner != null)
            {
                //Already initialized
                return;
            }

            this.wrappedObject = wrappedObject;
            this.name = propertyName;
            this.owner = propertyOwner;

            // A composite owner gets no descriptor; UpdateProperty then climbs through the owner's
            // SetValue instead.
            if (!(propertyOwner is ICompositeDesignProperty))
            {
                var properties = TypeDescriptor.GetProperties(propertyOwner.GetType());
                if (properties != null && properties.Count != 0)
                {
                    this.propertyDescriptor = properties[propertyName];
                }
            }

            if (propertyOwner is IComponent)
            {
                this.componentChangeService = (propertyOwner as IComponent).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            }

            this.ReflectChildrenProperties();
        }

        #region Reflecting properties and shadow properties

        protected void AddReflectedShadowProperty(string propertyName)
        {
            AddReflectedShadowProperty(propertyName, propertyName);
        }

        /// <summary>
        /// Reflects on the subclass's own type, including non-public members, and binds the shadow
        /// to this instance, so reads and writes go through the subclass property. If the property
        /// does not exist, nothing is added. An existing entry with the same shadow name is
        /// replaced.
        /// </summary>
        protected void AddReflectedShadowProperty(string propertyName, string shadowPropertyName)
        {
            PropertyInfo propertyInfo = this.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (propertyInfo != null)
            {
                this.ShadowProperties[shadowPropertyName] = new CompositeShadowProperty(this, propertyInfo, this, shadowPropertyName);
            }
        }
        #endregion
        #region ICompositeDesignProperty Members

        string ICompositeDesignProperty.Name
        {
            get { return this.name; }
        }

        public object WrappedInstance
        {
            get { return wrappedObject; }
        }

        object ICompositeDesignProperty.Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Calls nest: Begin, Begin, End leaves the level at 1 with nothing committed; the second
        /// End brings it to 0 and triggers the commit pass.
        /// </summary>
        void ICompositeDesignProperty.BeginUpdate()
        {
            this.transactionLevel++;
        }

        void ICompositeDesignProperty.EndUpdate()
        {
            this.transactionLevel--;
            // A surplus EndUpdate is logged and clamped to 0, and it still runs the commit pass
            // below.
            if (this.transactionLevel < 0)
            {
                Trace.TraceError("Unmatched call to EndUpdate");
                this.transactionLevel = 0;
            }

            if (this.transactionLevel == 0)
            {
                bool needsUpdate = false;
                // Commit(false) writes each pending value straight through reflection without
                // propagating it. One UpdateProperty afterwards then covers all of them.
                foreach (CompositeShadowProperty property in this.shadowProperties.PropertyDescriptors)
                {
                    if (property.Commit(false))
                    {
                        needsUpdate = true;
                    }
                }

                if (needsUpdate)
                {
                    UpdateProperty();
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException for unknown names. The component argument is ignored by
        /// CompositeShadowProperty, which reads its own bound instance.
        /// </summary>
        object ICompositeDesignProperty.GetValue(string propertyName)
        {
            PropertyDescriptor property = this.shadowProperties[propertyName];
            if (property == null)
            {
                throw new ArgumentException(propertyName);
            }

            return property.GetValue(this);
        }

        /// <summary>
        /// The write is not forced, so a value equal to the current one is dropped.
        /// </summary>
        void ICompositeDesignProperty.SetValue(string propertyName, object value)
        {
            this.SetValue(propertyName, value, false);
        }
        #endregion

        internal ShadowPropertyCollection ShadowProperties
        {
            get { return this.shadowProperties; }
        }

        private bool AutoCommitChanges
        {
            get { return this.transactionLevel == 0; }
        }

        /// <summary>
        /// Only public instance properties of basic types get a shadow entry, keyed by property
        /// name and bound to the wrapped object; properties of other types are not shadowed here.
        /// </summary>
        private void ReflectChildrenProperties()
        {
            var reflectProperties = wrappedObject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo property in reflectProperties)
            {
                if (this.IsBasicProperty(property.PropertyType))
                {
                    shadowProperties[property.Name] = new CompositeShadowProperty(this, property, wrappedObject);
                }
            }
        }

        /// <summary>
        /// forceUpdate skips the "same value" short-circuit. Child composites need this at the
        /// UpdateProperty call: they pass the same instance each time, which would otherwise
        /// compare equal and be ignored.
        /// </summary>
        public void SetValue(string propertyName, object value, bool forceUpdate)
        {
            CompositeShadowProperty property = this.shadowProperties[propertyName] as CompositeShadowProperty;
            if (property == null)
            {
                throw new ArgumentException(propertyName);
            }

            property.SetValue(this, value, forceUpdate);
        }

        /// <summary>
        /// While a write is pending, this returns the uncommitted value rather than what the
        /// wrapped object holds.
        /// </summary>
        public object GetValue(string propertyName)
        {
            CompositeShadowProperty property = this.shadowProperties[propertyName] as CompositeShadowProperty;
            if (property == null)
            {
                throw new ArgumentException(propertyName);
            }

            return property.GetValue(this);
        }

        /// <summary>
        /// With a ReportItem owner, the wrapped object is written back through the descriptor and a
        /// component change is raised. Otherwise this composite is handed to its owner under its
        /// own name with forceUpdate, so the owner commits and calls its own UpdateProperty. This
        /// repeats up the chain. The owner must have a shadow entry with this name, or SetValue
        /// throws ArgumentException.
        /// </summary>
        private void UpdateProperty()
        {
            if (owner is ReportItem)
            {//this one is the first on the way up
                if (this.propertyDescriptor != null)
                {
                    this.propertyDescriptor.SetValue(this.owner, this.wrappedObject);
                }

                // The change notification is raised only when the descriptor's component type is
                // not a ReportItem subclass and a change service was found.
                if (!propertyDescriptor.ComponentType.IsSubclassOf(typeof(ReportItem)) && componentChangeService != null)
                {
                    componentChangeService.OnComponentChanged(this.owner, this.propertyDescriptor, this.wrappedObject, this.wrappedObject);
                }
            }
            else
            {
                ICompositeDesignProperty compositeOwner = this.owner as ICompositeDesignProperty;
                if (compositeOwner != null)
                {
                    CompositeDesignPropertyBase ownerBase = compositeOwner as CompositeDesignPropertyBase;
                    if (ownerBase != null)
                    {
                        ownerBase.SetValue(this.name, this, true);
                    }
                    else
                    {
                        compositeOwner.SetValue(this.name, this);
                    }
                }
                else
                {//Should never happen because composite properties are always deeply nested
                    this.propertyDescriptor.SetValue(this.owner, this);
                }
            }
        }


        /// <summary>
        /// Determines whether we consider shadow properties for the given type as basic.
        /// </summary>
        /// <param name="propertyType">The type to check.</param>
        /// <returns>true if the type is considered basic; false otherwise.</returns>
        private bool IsBasicProperty(Type propertyType)
        {
            // For example, int, bool, double and enums qualify, but decimal and DateTime do not,
            // because they are not primitive types.
            return propertyType.IsPrimitive ||
                   propertyType.IsEnum ||
                   propertyType == typeof(string) ||
                   propertyType == typeof(Length) ||
                   propertyType == typeof(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo);
        }

        /// <summary>
        /// Walks up Owner links to the first ReportItem and takes that item's descriptor for the
        /// name of the composite directly beneath it. It then raises OnComponentChanged with null
        /// old and new values. It returns silently if there is no ReportItem, no site or no change
        /// service.
        /// </summary>
        protected void NotifyReportItemOfComponentChange()
        {
            ICompositeDesignProperty prop = this;
            PropertyDescriptor desc = null;
            ReportItem item = null;
            while (prop != null)
            {
                item = prop.Owner as ReportItem;
                if (item != null)
                {
                    desc = TypeDescriptor.GetProperties(item)[prop.Name];
                    break;
                }
                prop = prop.Owner as ICompositeDesignProperty;
            }
            if (item == null)
            {
                return;
            }
            if (item.Site == null)
            {
                return;
            }
            var componentChange = item.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (componentChange == null)
            {
                return;
            }
            componentChange.OnComponentChanged(item, desc, null, null);
        }

        #region CompositeShadowProperty

        /// <summary>
        /// Holds one pending value for a single property. The owner field is the instance actually
        /// read and written, either the wrapped object or the composite itself. Component arguments
        /// passed in by callers are ignored for reads.
        /// </summary>
        protected sealed class CompositeShadowProperty : ShadowProperty
        {
            private object currentValue;
            private bool pendingCommit;
            private readonly CompositeDesignPropertyBase compositeProperty;
            private readonly object owner;
            private PropertyInfo propertyInfo;

            public CompositeShadowProperty(CompositeDesignPropertyBase ownerProperty, PropertyInfo propertyInfo, object ownerInstance)
                : this(ownerProperty, propertyInfo, ownerInstance, propertyInfo.Name)
            {
            }

            public CompositeShadowProperty(CompositeDesignPropertyBase ownerProperty, PropertyInfo propertyInfo, object ownerInstance, string displayNameOverride)
                : base(TypeDescriptor.CreateProperty(propertyInfo.ReflectedType, propertyInfo.Name, propertyInfo.PropertyType, null), displayNameOverride, false)
            {
                if (ownerProperty == null)
                {
                    throw new ArgumentNullException(nameof(ownerProperty));
                }
                if (ownerInstance == null)
                {
                    throw new ArgumentNullException(nameof(ownerInstance));
                }
                this.compositeProperty = ownerProperty;
                this.owner = ownerInstance;
                this.propertyInfo = propertyInfo;
                this.pendingCommit = false;
            }

            /// <summary>
            /// A pending value takes precedence, so reads inside an update batch see writes that
            /// have not been committed yet.
            /// </summary>
            public override object GetValue(object component)
            {
                if (pendingCommit)
                {
                    return this.currentValue;
                }
                return base.GetValue(owner);
            }

            public override void SetValue(object component, object value)
            {
                this.SetValue(component, value, false);
            }

            public void SetValue(object component, object value, bool forceUpdate)
            {
                // Returns early when the new value is the same as the current one, unless
                // forceUpdate is set.
                if (!forceUpdate && this.GetValue(component) == value)
                {
                    return;
                }
                this.currentValue = value;
                this.pendingCommit = true;
                // With no batch open, the value is committed at once through the descriptor path;
                // inside a batch it waits for EndUpdate.
                if (compositeProperty.AutoCommitChanges)
                {
                    Commit(true);
                }
            }

            public override void ResetValue(object component)
            {
                base.ResetValue(component);
                // Resynchronizes the cached value from the bound instance and drops any pending
                // write.
                this.currentValue = base.GetValue(this.owner);
                this.pendingCommit = false;
            }

            /// <summary>
            /// Returns true only when a pending value was written, so that EndUpdate knows whether
            /// propagation is needed. The descriptor path propagates at once. The reflection path
            /// only sets the property and leaves propagation to the caller.
            /// </summary>
            public bool Commit(bool usePropertyDescriptorTransaction)
            {
                if (pendingCommit == false)
                {
                    return false;
                }

                if (usePropertyDescriptorTransaction)
                {
                    base.SetValue(owner, this.currentValue);
                    if (!(owner is ReportItem)) //to avoid spurious hasChanges marking that causes unnecessary saving
                        //composite reportItem property wraps non-readonly property of a reportItem, and 
                        //call for the latter will be automatically setting model hasChanges flag if value actually changes.
                    {
                        compositeProperty.UpdateProperty();
                    }
                }
                else
                {//we are in the process of updating the component and cannot modifying the
                    //wrapped object with designer transactions (RS is in call with serialization engine). 
                    this.propertyInfo.SetValue(this.owner, this.currentValue, null);
                }
                // Cleared only after the write succeeds; if the setter throws, the value stays
                // pending.
                this.pendingCommit = false;

                return true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Keeps a CollectionBase copy whose edits are pushed into the wrapped collection by the
    /// subclass's Commit* methods. The owner chain is then updated the same way as in
    /// CompositeDesignPropertyBase.
    /// </summary>
    abstract class CompositeDesignCollectionBase : CollectionBase, ICompositeDesignProperty
    {
        private readonly PropertyDescriptor propertyDescriptor;
        private readonly string name;
        private readonly object wrappedInstance;
        private readonly object owner;

        private int transactionLevel;
        private bool pendingChanges;

        protected abstract void CommitAll();
        protected abstract void CommitInsert(int index);
        protected abstract void CommitRemove(object value);
        protected abstract void CommitSet(int index);

        private CompositeDesignCollectionBase()
        {
            this.pendingChanges = false;
            this.transactionLevel = 0;
        }

        /// <summary>
        /// Looks for the descriptor first on the owner's type, then on the type of a composite
        /// owner's wrapped instance. It throws InvalidOperationException if neither has a property
        /// with this name.
        /// </summary>
        public CompositeDesignCollectionBase(object wrappedCollection, string propertyName, object owner)
            : this()
        {
            if (wrappedCollection == null)
            {
                throw new ArgumentNullException(nameof(wrappedCollection));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            this.wrappedInstance = wrappedCollection;
            this.name = propertyName;
            this.owner = owner;

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(owner.GetType());
            if (properties != null && properties.Count > 0)
            {
                this.propertyDescriptor = properties[propertyName];
                if (this.propertyDescriptor != null)
                {
                    return;
                }
            }
            properties = null;
            ICompositeDesignProperty compositeOwner = owner as ICompositeDesignProperty;
            if (compositeOwner != null)
            {
                properties = TypeDescriptor.GetProperties(compositeOwner.WrappedInstance.GetType());
            }

            if (properties != null && properties.Count > 0)
            {
                this.propertyDescriptor = properties[propertyName];
            }

            if (this.propertyDescriptor == null)
            {
                throw new InvalidOperationException("Invalid chart object");
            }
        }

        protected PropertyDescriptor PropertyDescriptor
        {
            get { return this.propertyDescriptor; }
        }
        #region ICompositeDesignProperty Members

        string ICompositeDesignProperty.Name
        {
            get { return this.name; }
        }

        object ICompositeDesignProperty.WrappedInstance
        {
            get { return this.wrappedInstance; }
        }

        object ICompositeDesignProperty.Owner
        {
            get { return this.owner; }
        }

        public void BeginUpdate()
        {
            this.transactionLevel++;
        }

        /// <summary>
        /// At the outermost EndUpdate with pending edits, one CommitAll replaces the individual
        /// commits skipped during the batch, followed by a single UpdateProperty.
        /// </summary>
        public void EndUpdate()
        {
            this.transactionLevel--;
            if (this.transactionLevel < 0)
            {
                Trace.TraceError("Unmatched call to EndUpdate");
                this.transactionLevel = 0;
            }
            if (this.transactionLevel == 0 && this.HasPendingChanges)
            {
                this.CommitAll();
                UpdateProperty();
                this.HasPendingChanges = false;
            }
        }

        object ICompositeDesignProperty.GetValue(string name)
        {
            return null;
        }

        /// <summary>
        /// Child composites call this to signal a change. The name and value are ignored; the
        /// collection either propagates itself upward now or marks itself pending.
        /// </summary>
        void ICompositeDesignProperty.SetValue(string name, object value)
        {
            if (this.AutoCommitChanges)
            {
                this.UpdateProperty();
                this.HasPendingChanges = false;
            }
            else
            {
                this.HasPendingChanges = true;
            }
        }


        #endregion

        private bool AutoCommitChanges
        {
            get { return this.transactionLevel == 0; }
        }

        protected bool HasPendingChanges
        {
            get { return this.pendingChanges; }
            set { this.pendingChanges = value; }
        }

        /// <summary>
        /// Each hook runs after CollectionBase has changed the inner list. With no batch open, it
        /// applies just that change to the wrapped collection and propagates; otherwise it only
        /// flags pending changes for CommitAll.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            if (this.AutoCommitChanges)
            {
                this.CommitInsert(index);
                UpdateProperty();
                this.HasPendingChanges = false;
            }
            else
            {
                this.pendingChanges = true;
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            if (this.AutoCommitChanges)
            {
                this.CommitRemove(value);
                UpdateProperty();
                this.HasPendingChanges = false;
            }
            else
            {
                this.HasPendingChanges = true;
            }
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            if (this.AutoCommitChanges)
            {
                this.CommitSet(index);
                UpdateProperty();
                this.HasPendingChanges = false;
            }
            else
            {
                this.HasPendingChanges = true;
            }
        }

        /// <summary>
        /// Same upward climb as the property version, passing this collection itself as the value.
        /// It falls back to setting the owner's descriptor when the owner is not a composite.
        /// </summary>
        protected virtual void UpdateProperty()
        {
            ICompositeDesignProperty parentProperty = this.owner as ICompositeDesignProperty;
            if (parentProperty != null)
            {
                CompositeDesignPropertyBase compositeParent = parentProperty as CompositeDesignPropertyBase;
                if (compositeParent != null)
                {
                    compositeParent.SetValue(this.name, this, true);
                }
                else
                {
                    parentProperty.SetValue(this.name, this);
                }
            }
            else
            {
                this.propertyDescriptor.SetValue(this.owner, this);
            }
        }
    }
}
