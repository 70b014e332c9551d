/*
 * Keeps a named, typed value slot for each styleable public property of the runtime type, plus any
 * extra property infos passed to the constructor. Reads go through ReadValue: the value stored
 * here, else the Parent chain, else OnGetUninitializedProperty. Writes go through WriteValue,
 * which checks the type, skips unchanged values, adopts nested collections as children and raises
 * PropertyChanged. Each entry forwards change events from its value, and the collection re-raises
 * them. A counter raised by BeginUpdate and lowered by EndUpdate holds back every event until it
 * returns to zero, when one "Collection" change is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace C1.Win.Themes
{
    /// <summary>
    /// Represents a collection of styleable properties.
    /// </summary>
    internal class StyledPropertyCollection : INotifyPropertyChanged, IDisposable
    {
        #region Types

        // summary:
        //     Provides the exception that is thrown when a read operation is attempted on
        //     an uninitialized property.
        public class UninitializedPropertyException : Exception
        {
            // summary:
            //     Initializes a new instance of the UninitializedPropertyException
            //     class.
            //
            // parameters:
            //   propertyName:
            //     The name of the property for which the read operation failed.
            public UninitializedPropertyException(string propertyName)
            {
                // Only the name is stored; the exception message is left at its default.
                this.PropertyName = propertyName;
            }

            // summary:
            //     Gets the name of the property that could not be read.
            //
            // returns:
            //     The name of the property that could not be read.
            public string PropertyName { get; private set; }
        }

        /// <summary>
        /// Excludes properties from being styled
        /// </summary>
        public class ExcludeFromStyledPropertyAttribute : Attribute
        {
        }

        internal interface IPropertyEntry
        {
            StyledPropertyInfo Info { get; }

            object Value { get; set; }

            bool IsValueSet { get; }

            void Reset();

            event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Keeps a flag apart from the value, so "set to null" differs from "never set", and relays
        /// change events from the stored value.
        /// </summary>
        internal class PropertyEntry : IPropertyEntry, INotifyPropertyChanged, IDisposable
        {
            object styleablePropertyValue;
            /// <summary>
            /// Once true, no new value gets hooked, so values assigned after disposal raise nothing
            /// through this entry.
            /// </summary>
            bool isDisposed;

            public PropertyEntry(StyledPropertyInfo info)
            {
                Info = info;
            }

            private bool _PropertyIsInitialized;
            public bool IsValueSet
            {
                get { return _PropertyIsInitialized; }
                private set { _PropertyIsInitialized = value; }
            }

            private StyledPropertyInfo _PropertyInfo;
            public StyledPropertyInfo Info
            {
                get { return _PropertyInfo; }
                private set { _PropertyInfo = value; }
            }


            public object Value
            {
                get { return styleablePropertyValue; }
                set
                {
                    // The flag is set even when the value is unchanged, so assigning null to a
                    // fresh entry marks it set while its value stays null.
                    IsValueSet = true;
                    if (!object.Equals(value, styleablePropertyValue))
                    {
                        // The old value is unhooked before it is replaced, so its later changes no
                        // longer reach this entry.
                        UnsubscribePropertyChanged();
                        styleablePropertyValue = value;
                        SubscribePropertyChanged();
                    }
                }
            }

            public void Reset()
            {
                // The order matters: Value = null unhooks the old value but also sets the flag, so
                // the flag is cleared only afterwards.
                Value = null;
                IsValueSet = false;
            }

            void SubscribePropertyChanged()
            {
                if (!isDisposed)
                {
                    // Only values that implement INotifyPropertyChanged are hooked; other values
                    // are stored silently.
                    var c = styleablePropertyValue as INotifyPropertyChanged;
                    if (c != null)
                    {
                        c.PropertyChanged += OnInnerPropertyChanged;
                    }
                }
            }

            void UnsubscribePropertyChanged()
            {
                // This also runs after disposal, so a value can still be unhooked.
                var c = styleablePropertyValue as INotifyPropertyChanged;
                if (c != null)
                {
                    c.PropertyChanged -= OnInnerPropertyChanged;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnInnerPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // The sender becomes the entry, but the arguments pass through, so the name
                // carried is the inner object's property name.
                PropertyChanged?.Invoke(this, e);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    isDisposed = true;
                    UnsubscribePropertyChanged();
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #endregion Types

        #region Fields

        [ExcludeFromStyledProperty]
        internal Dictionary<string, PropertyEntry> Properties { get; private set; } = new Dictionary<string, PropertyEntry>();
        /// <summary>
        /// Nesting depth of updates; while it is above zero, OnPropertyChanged raises nothing.
        /// </summary>
        private int _PropertyRewiringActiveCount;
        private const string _CollectionDescription = "Collection";
        #endregion Fields

        #region Properties

        #region INamedStyleSubject

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ExcludeFromStyledProperty]
        public virtual string Name { get; protected set; }

        [ExcludeFromStyledProperty]
        protected StyledPropertyCollection Owner { get; private set; }

        [ExcludeFromStyledProperty]
        protected StyledPropertyCollection TopOwner
        {
            get
            {
                var c = Owner;
                // Owner must not be null, because the loop reads c.Owner before testing it.
                // Example: with A owning B and B owning C, C.TopOwner starts at B, moves to A, and
                // A has no owner, so it returns A.
                for (; c.Owner != null; c = c.Owner) ;
                return c;
            }
        }

        #endregion INamedStyleSubject

        #endregion Properties

        #region Methods

        #region public

        protected void BeginUpdate()
        {
            // Calls may nest; only the matching outermost EndUpdate raises the change event.
            ++_PropertyRewiringActiveCount;
        }

        protected void EndUpdate()
        {
            // After two BeginUpdate calls, the first EndUpdate leaves 1 and raises nothing, and
            // the second reaches 0 and raises "Collection". An extra EndUpdate gives -1, raises
            // nothing, and is clamped back to 0.
            if (--_PropertyRewiringActiveCount == 0)
            {
                OnPropertyChanged(_CollectionDescription);
            }

            if (_PropertyRewiringActiveCount < 0)
            {
                _PropertyRewiringActiveCount = 0;
            }
        }

        protected bool HasProperty(string name)
        {
            return Properties.ContainsKey(name);
        }

        protected bool IsInitialized(string name)
        {
            return Properties[name].IsValueSet;
        }

        /// <summary>
        /// CallerMemberName lets a property getter call this with no argument and pass its own
        /// name.
        /// </summary>
        public object GetProperty([CallerMemberName] string name = "")
        {
            return ReadValue(Properties[name]);
        }

        internal object ReadValue(PropertyEntry record)
        {
            if (record.IsValueSet)
            {
                return record.Value;
            }
            else
            {
                string name = record.Info.Name;
                object v;
                // The Parent's TryGetProperty walks further up by itself but never calls a
                // fallback, so only this collection's OnGetUninitializedProperty is used.
                if (Parent?.TryGetProperty(out v, name) == true)
                {
                    return v;
                }
                else
                {
                    // The counter is raised so that any property writes the fallback makes are not
                    // announced while it runs. The counter is lowered again even if
                    // OnGetUninitializedProperty throws.
                    ++_PropertyRewiringActiveCount;
                    try
                    {
                        return OnGetUninitializedProperty(name);
                    }
                    finally
                    {
                        --_PropertyRewiringActiveCount;
                    }
                }
            }
        }

        public bool TryGetProperty(out object value, [CallerMemberName] string name = "")
        {
            value = null;
            // Unlike GetProperty, an unknown name gives false here instead of throwing.
            if (!HasProperty(name)) return false;

            var record = Properties[name];
            if (record.IsValueSet)
            {
                value = record.Value;
                return true;
            }
            else
            {
                // The Parent's answer is passed straight through; with no Parent, value stays null
                // and false is returned.
                return (Parent?.TryGetProperty(out value, name) == true);
            }
        }

        protected internal Dictionary<string, T> GetPropertiesByType<T>()
        {
            // Only stored values count: unset entries and entries holding null fail the "is T"
            // test, and nothing is read from Parent.
            return Properties.Where(x => x.Value.Value is T).ToDictionary(x => x.Key, x => (T)x.Value.Value);
        }

        protected internal bool SetProperty(object value, [CallerMemberName] string name = "")
        {
            // Writes to a disposed collection are ignored and report no change.
            if (IsDisposed)
            {
                return false;
            }

            return WriteValue(value, Properties[name]);
        }

        internal bool WriteValue(object value, PropertyEntry record)
        {
            // Null passes for any property type. Otherwise the runtime type must be assignable: a
            // string fits an object property, but an int for a string property throws.
            if (value != null && !record.Info.PropertyType.IsAssignableFrom(value.GetType()))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            // A write is skipped only when a value is already set and equal, so writing null to an
            // unset entry still marks it set, raises the event and returns true.
            if (record.IsValueSet && object.Equals(record.Value, value))
            {
                return false;
            }

            record.Value = value;
            string name = record.Info.Name;
            // A nested collection takes the property's name and this collection as Owner, then
            // gets its OnOwnerChanged call, so it can later find its TopOwner.
            if (value is StyledPropertyCollection named)
            {
                named.Name = name;
                named.Owner = this;
                named.OnOwnerChanged();
            }

            // This still goes through the gate, so it is dropped during an update or after
            // disposal.
            OnPropertyChanged(name);

            return true;
        }

        #endregion public

        #region protected/internal

        [Browsable(false)]
        [ExcludeFromStyledProperty]
        protected virtual StyledPropertyCollection Parent { get { return null; } }

        protected virtual void ResetProperty(string name)
        {
            if (IsDisposed) return;
            Properties[name].Reset();
            // The change is raised even if the property was never set.
            OnPropertyChanged(name);
        }

        protected virtual object OnGetUninitializedProperty(string name)
        {
            // The default makes reading an unset property with no parent value throw; an override
            // can return a value instead, and ReadValue holds back events while it runs.
            throw new UninitializedPropertyException(name);
        }

        protected virtual void OnOwnerChanged()
        {
        }

        protected internal StyledPropertyCollection(params StyledPropertyInfo[] props)
        {
            // Reflected properties are registered first, so an extra info with the same name is
            // ignored; among the extras, the first of a given name wins.
            RegisterStyledProperties();
            if (props != null && props.Length > 0)
            {
                foreach (var newProp in props)
                {
                    if (!Properties.ContainsKey(newProp.Name))
                        RegisterStyledProperty(newProp);
                }
            }
        }

        protected internal StyledPropertyCollection()
        {
            RegisterStyledProperties();
        }

        void RegisterStyledProperties()
        {
            // Runs on the runtime instance inside the base constructor, so a derived type's public
            // properties are included, except those marked ExcludeFromStyledProperty.
            var c = TypeDescriptor.GetProperties(this);
            if (c != null && c.Count > 0)
            {
                var excludeAttrType = typeof(ExcludeFromStyledPropertyAttribute);
                foreach (PropertyDescriptor d in c)
                {
                    if (d.Attributes[excludeAttrType] == null)
                        RegisterStyledProperty(new StyledPropertyInfo(d.Name, d.PropertyType));
                }
            }
        }

        void RegisterStyledProperty(StyledPropertyInfo info)
        {
            var record = new PropertyEntry(info);
            // Change events from entry values flow into the gated OnPropertyChanged below.
            record.PropertyChanged += OnPropertyChanged;
            Properties.Add(record.Info.Name, record);
        }

        #endregion protected/internal
        #region Event INotifyPropertyChanged.PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // One gate serves both direct writes and relayed inner changes.
            if (!IsDisposed && _PropertyRewiringActiveCount == 0)
            {
                PropertyChanged?.Invoke(this, e);
            }
        }

        void OnPropertyChanged(string name)
        {
            OnPropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        [Browsable(false)]
        [ExcludeFromStyledProperty]
        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The flag is set first, so SetProperty and ResetProperty do nothing from here on.
                IsDisposed = true;
                foreach (var i in Properties)
                {
                    var record = i.Value;
                    // Each entry is unhooked before it is disposed, so no later event from it can
                    // reach this collection.
                    record.PropertyChanged -= OnPropertyChanged;
                    record.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Event INotifyPropertyChanged.PropertyChanged

        #endregion Methods
    }

    /// <summary>
    /// Holds a property's name and declared type; WriteValue checks every assigned value against
    /// this type.
    /// </summary>
    internal class StyledPropertyInfo : IBindableProperty
    {
        public StyledPropertyInfo(string name, Type type)
        {
            Name = name;
            PropertyType = type;
        }

        public Type PropertyType { get; private set; }

        public string Name { get; private set; }
    }
}
