/*
 * Models one named data field that either holds its own value or reads it from a data layer, and
 * keeps its name in step with a design-time site and its owning collection. The Value getter picks
 * a source by the field's Type: an unbound field returns what was stored, while bound fields fetch
 * from the data layer once and reuse the result until valueCached is cleared. Renames come from
 * the Name setter, a site assignment or the site's component-change service, and each goes through
 * OnFieldRename so the collection learns the old and new trimmed names. WriteXml and ReadXml store
 * name, formula, field type and default value as attributes of one element, and SetValue converts
 * unbound values to the declared FieldType.
 */
namespace GrapeCity.QuaveRen.Data
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Serialization;

    using GrapeCity.QuaveRen.Controls.Design;
    using GrapeCity.QuaveRen.Internal;

    /// <summary>
    /// Represents a single data field.
    /// </summary>
    [ToolboxItem(false)]
    [DesignerAttribute("GrapeCity.QuaveRen.Design.ArDesigner.Designers.FieldDesigner, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
    public class Field : IPersistControl, IComponent
    {
        #region Members
        /// <summary>
        /// Chooses where Value comes from: Unbound uses the stored value, List looks the value up
        /// by name, and Default reads by ordinal.
        /// </summary>
        internal Type type;
        /// <summary>
        /// Column position in the data layer; -1 means not yet resolved, and for List fields the
        /// Value getter resolves it lazily on first read.
        /// </summary>
        internal int ordinal;
        internal string name;
        /// <summary>
        /// The name without surrounding spaces, which is the form passed to the owning collection
        /// when a rename happens.
        /// </summary>
        internal string trimmedName;
        /// <summary>
        /// Owning collection that OnFieldRename notifies; while null, renames change only this
        /// field.
        /// </summary>
        internal FieldCollection fieldCollection;

        private ISite site;
        private DataLayer dataLayer;
        private bool disposed;
        private object value;
        /// <summary>
        /// Backing delegate for the Disposed event, updated by the lock-free add and remove
        /// accessors and raised once in Dispose.
        /// </summary>
        private EventHandler art;
        private object tag;
        /// <summary>
        /// When true, the Value getter returns the stored value without going back to the data
        /// layer; both the getter and the setter set it.
        /// </summary>
        internal bool valueCached;

        #region XML Members
        private string formula = null;
        internal string expressionString = null;
        private FieldTypeEnum fieldType;
        private string defaultValue;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Field object.
        /// </summary>
        public Field()
        {
            // A field built this way has no data layer and is Unbound, so Value only ever returns
            // what was assigned to it.
            this.dataLayer = null;
            this.type = Type.Unbound;
            this.ordinal = -1;
        }

        internal Field(DataLayer dataLayer, string name)
        {
            // Runs before dataLayer is set, and fieldCollection is still null here, so no
            // collection is notified of this first name.
            this.OnFieldRename(name);
            this.dataLayer = dataLayer;
            this.type = Type.List;
            this.ordinal = -1;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Fired when the component is disposed.
        /// </summary>
        public event EventHandler Disposed
        {
            add
            {
                // Lock-free subscribe: read the current delegate, build the combined one, and swap
                // it in only if art still equals what was read; otherwise retry with the newer
                // value, so concurrent subscribers never overwrite each other.
                EventHandler evnt;
                EventHandler originalEvnt = art;
                do
                {
                    evnt = originalEvnt;
                    EventHandler newEvnt = (EventHandler)Delegate.Combine(evnt, value);
                    originalEvnt = System.Threading.Interlocked.CompareExchange<EventHandler>(ref art, newEvnt, evnt);
                }
                while (originalEvnt != evnt);
            }

            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove instead of Combine.
                EventHandler evnt;
                EventHandler originalEvnt = art;
                do
                {
                    evnt = originalEvnt;
                    EventHandler newEvnt = (EventHandler)Delegate.Remove(evnt, value);
                    originalEvnt = System.Threading.Interlocked.CompareExchange<EventHandler>(ref art, newEvnt, evnt);
                }
                while (originalEvnt != evnt);
            }
        }

        ISite IComponent.Site
        {
            get
            {
                return this.site;
            }
            set
            {
                // The old site's change service is unsubscribed first, so a field moved between
                // sites does not keep reacting to renames in the old one.
                ISite oldsite = site;
                this.UnsubscribleRenameEvent(oldsite);
                site = value;
                if (site != null)
                {
                    // On joining a site, the field takes the site's name, if it has one, which
                    // replaces any name it had before.
                    if (site.Name != null)
                        this.OnFieldRename(site.Name);
                    this.SubscribleRenameEvent(site);
                }
            }
        }

        /// <summary>
        /// A site is an IServiceProvider; if it offers no IComponentChangeService, the field simply
        /// gets no rename notifications.
        /// </summary>
        private void SubscribleRenameEvent(IServiceProvider provider)
        {
            if (provider == null)
                return;
            if (!(provider.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService))
                return;
            changeService.ComponentRename += new ComponentRenameEventHandler(this.FieldRenameListener);
        }

        private void UnsubscribleRenameEvent(IServiceProvider provider)
        {
            if (provider == null)
                return;
            if (!(provider.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService))
                return;
            // Removal works with a new delegate instance because delegates for the same method on
            // the same target compare equal.
            changeService.ComponentRename -= new ComponentRenameEventHandler(this.FieldRenameListener);
        }

        /// <summary>
        /// The change service reports renames of every component, so only events whose Component is
        /// this field are applied.
        /// </summary>
        private void FieldRenameListener(object sender, ComponentRenameEventArgs e)
        {
            if (e.Component == this)
                this.OnFieldRename(e.NewName);
        }

        private void OnFieldRename(string newName)
        {
            // The old trimmed name is captured before overwriting so the collection can re-key
            // from it; e.g. renaming "Price" to " Amount " passes "Price" and "Amount".
            string oldName = this.trimmedName;
            this.name = newName;
            this.trimmedName = name.Trim();
            if (this.fieldCollection == null)
                return;
            this.fieldCollection.ApplyNewFieldName(oldName, this.trimmedName);
        }

        /// <summary>
        /// Disposes the resources used by the component.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the resources used by the component.
        /// </summary>
        /// <param name="bdisposing">A flag indicating if the Dispose method was called.</param>
        protected virtual void Dispose(bool bdisposing)
        {
            // Only the first call unsubscribes, drops the data layer and raises Disposed; later
            // calls just set the flag again.
            if (!this.disposed)
            {
                if (site != null)
                    this.UnsubscribleRenameEvent(site);
                this.dataLayer = null;
                art?.Invoke(this, EventArgs.Empty);
            }
            this.disposed = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    if (site != null)
                    {
                        // Before renaming, every other sited component in the same container is
                        // checked, and a matching site name throws ReportException and leaves the
                        // field unchanged.
                        foreach (IComponent component in site.Container.Components)
                        {
                            if (component != this && component.Site != null && component.Site.Name == value)
                                throw new ReportException("Invalid Field Name: " + value + ".  Report component already exists with that name.");
                        }
                    }
                    this.OnFieldRename(value);
                    // Keeps the site's name equal to the field name after the change.
                    if (site != null)
                        if (site.Name != name)
                            site.Name = name;
                }
            }
        }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                switch (this.type)
                {
                    case Type.Unbound:
                        return this.value;
                    default:
                        // Bound fields go to the data layer only when nothing is cached, so
                        // repeated reads within one cached state cost a single lookup.
                        if (!this.valueCached)
                        {
                            switch (this.type)
                            {
                                case Type.List:
                                    // A negative ordinal means the list position has not been
                                    // found yet; it is looked up by name once and kept for later
                                    // reads.
                                    if (this.ordinal < 0)
                                        this.ordinal = dataLayer.GetListOrdinal(name);
                                    this.value = this.dataLayer.GetListFieldValue(name, ordinal);
                                    break;
                                default:
                                    // Default-type fields read by ordinal as it stands, so the
                                    // ordinal must already be set before Value is read.
                                    this.value = this.dataLayer.GetFieldValue(ordinal);
                                    break;
                            }
                            this.valueCached = true;
                        }
                        break;
                }

                return this.value;
            }
            set
            {
                switch (this.type)
                {
                    case Type.Unbound:
                        // For unbound fields, null and DBNull are both replaced by DefaultValue
                        // passed through SetValue, so an empty input becomes the converted
                        // default.
                        if (value == null)
                        {
                            this.valueCached = true;
                            this.value = this.SetValue(DefaultValue);
                            break;
                        }
                        else if (value is System.DBNull)
                        {
                            this.valueCached = true;
                            this.value = this.SetValue(DefaultValue);
                        }
                        else
                        {
                            this.valueCached = true;
                            // Other values are converted to FieldType; e.g. with FieldType Int32,
                            // assigning 12.0 stores the int 12.
                            this.value = this.SetValue(value);
                        }
                        break;
                    // Bound fields store the value unconverted and mark it cached, so later reads
                    // return it instead of the data layer value.
                    default:
                        this.valueCached = true;
                        this.value = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the object the describes the control.
        /// </summary>
        [Browsable(false)]
        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        public string Formula
        {
            get
            {
                return this.formula;
            }
            set
            {
                this.formula = value;
            }
        }

        /// <summary>
        /// Gets or sets the data type of the value.
        /// </summary>
        public FieldTypeEnum FieldType
        {
            get
            {
                return this.fieldType;
            }
            set
            {
                this.fieldType = value;
            }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// Selects the Value source; the numeric values are fixed explicitly.
        /// </summary>
        internal enum Type
        {
            Default = 0,
            Unbound = 1,
            List = 2,
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Returns a string representation of this field.
        /// </summary>
        /// <returns>Returns a string representation of this field.</returns>
        public override string ToString()
        {
            return string.Format("Name: {0}, FieldValue {1}, FieldType {2}, DefaultValue {3}",
                name, formula, fieldType, defaultValue);
        }
        #endregion

        #region Serialization Methods
        /// <summary>
        /// Writes object properties out to the passed xml element.
        /// </summary>
        /// <param name="controlNode">The xml element that is the parent of this node.</param>
        /// <returns>True is successful, otherwise false.</returns>
        public bool WriteXml(XmlElement controlNode)
        {
            // Attributes go straight onto the passed element rather than onto a child node.
            XmlElement nameNode = controlNode;
            // Name and FieldType are always written, while Formula and DefaultValue are left out
            // when null or empty, so ReadXml keeps whatever values the field already had for them.
            ControlAttributeWriter.WriteStringAttr(nameNode, "Name", name);
            if (formula != null && formula.Length != 0)
                ControlAttributeWriter.WriteStringAttr(controlNode, "Formula", formula);

            ControlAttributeWriter.WriteStringAttr(controlNode, "FieldType", fieldType.ToString());
            if (defaultValue != null && defaultValue.Length != 0)
                ControlAttributeWriter.WriteStringAttr(controlNode, "DefaultValue", defaultValue);
            return true;
        }

        /// <summary>
        /// Reads object properties from the passed xml element.
        /// </summary>
        /// <param name="controlNode">The xml element that is the parent of this node.</param>
        /// <returns>True is successful, otherwise false.</returns>
        public bool ReadXml(XmlNode controlNode)
        {
            // Without a Name attribute nothing is read and false is returned, leaving the field as
            // it was.
            XmlNode attr = controlNode.Attributes.GetNamedItem("Name");

            if (attr == null)
                return false;

            // The name is set directly here rather than through OnFieldRename, so no collection or
            // site is told of the change.
            this.name = attr.Value;
            this.trimmedName = name.Trim();

            attr = controlNode.Attributes.GetNamedItem("Formula");
            if (attr != null)
                formula = attr.Value;

            // WriteXml stores the enum's name, such as "Int32", which GetFieldTypeEnumFromString
            // maps back case-insensitively.
            attr = controlNode.Attributes.GetNamedItem("FieldType");
            if (attr != null)
                fieldType = GetFieldTypeEnumFromString(attr.Value);

            attr = controlNode.Attributes.GetNamedItem("DefaultValue");
            if (attr != null)
                defaultValue = attr.Value;
            return true;
        }

        internal FieldTypeEnum GetFieldTypeEnumFromString(string val)
        {
            // Lower-casing first makes the match case-insensitive; the switches then narrow by
            // length and first character before the full comparison.
            val = val.ToLower(CultureInfo.InvariantCulture);

            if (val == null)
                return FieldTypeEnum.None;

            switch (val.Length)
            {
                // Example: "Int32" becomes "int32", length 5, first character 'i', and matches
                // Int32; "Integer" has length 7, is not "boolean", and falls through to None.
                case 4:
                    switch (val[0])
                    {
                        case 'd':
                            switch (val)
                            {
                                case "date":
                                    return FieldTypeEnum.Date;
                            }
                            break;
                        case 'n':
                            switch (val)
                            {
                                case "none":
                                    return FieldTypeEnum.None;
                            }
                            break;
                    }
                    break;

                case 5:
                    switch (val[0])
                    {
                        case 'i':
                            switch (val)
                            {
                                case "int32":
                                    return FieldTypeEnum.Int32;
                            }
                            break;
                        case 'f':
                            switch (val)
                            {
                                case "float":
                                    return FieldTypeEnum.Float;
                            }
                            break;
                    }
                    break;

                case 6:
                    switch (val[0])
                    {
                        case 'd':
                            switch (val)
                            {
                                case "double":
                                    return FieldTypeEnum.Double;
                            }
                            break;

                        case 's':
                            switch (val)
                            {
                                case "string":
                                    return FieldTypeEnum.String;
                            }
                            break;
                    }
                    break;

                case 7:
                    switch (val)
                    {
                        case "boolean":
                            return FieldTypeEnum.Boolean;
                    }
                    break;
            }
            // Any text that matches no known name yields None.
            return FieldTypeEnum.None;
        }

        /// <summary>
        /// Converts a value to the type named by FieldType; on a failed parse it returns the
        /// DefaultValue string as it stands, so the result need not have the declared type.
        /// </summary>
        internal object SetValue(object value)
        {
            // Null goes back as null, which is also what the Value setter gets when DefaultValue
            // itself is null.
            if (value == null)
                return null;

            string strvalue = "";
            try
            {
                // Formatting with the invariant culture gives parse input that does not depend on
                // the current culture; e.g. 3.5 becomes "3.5" for Float and Double.
                strvalue = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            }
            catch (Exception e)
            {
                // If invariant formatting throws, the value's own ToString result is used instead.
                strvalue = value.ToString();
            }
            switch (FieldType)
            {
                case FieldTypeEnum.None:
                    // With no declared type the value passes through unchanged.
                    return value;

                case FieldTypeEnum.String:
                    return value.ToString();

                case FieldTypeEnum.Date:
                    try
                    {
                        // Dates are parsed with the invariant culture, so the text must follow
                        // invariant date patterns.
                        return DateTime.Parse(strvalue, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        return this.DefaultValue;
                    }

                case FieldTypeEnum.Int32:
                    try
                    {
                        // Text that is not a whole number, such as "12.5" or "abc", makes
                        // int.Parse throw, and DefaultValue is returned.
                        return int.Parse(strvalue, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        return this.DefaultValue;
                    }

                case FieldTypeEnum.Float:
                    try
                    {
                        return float.Parse(strvalue, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        return this.DefaultValue;
                    }

                case FieldTypeEnum.Double:
                    try
                    {
                        return double.Parse(strvalue, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e)
                    {
                        return this.DefaultValue;
                    }

                case FieldTypeEnum.Boolean:
                    try
                    {
                        // Boolean uses the value's own ToString rather than the invariant text;
                        // bool.Parse accepts "true" or "false" in any letter case.
                        return bool.Parse(value.ToString());
                    }
                    catch (Exception e)
                    {
                        return this.DefaultValue;
                    }
                default:
                    // A FieldType outside the listed cases also falls back to DefaultValue.
                    return this.DefaultValue;
            }

        }
        #endregion
    }
}
