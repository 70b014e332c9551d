/*
 * Wraps property descriptors so designer property UIs can show a property under its own display
 * name and attributes, override its read-only state, apply a DefaultValueAttribute, resolve
 * converters and editors from attributes, and optionally wrap writes in a designer transaction.
 * ShadowProperty forwards reads and writes to an inner descriptor. MergedShadowProperty extends it
 * to a grid row or column: it sends writes to the style designer of each report item in the row
 * and folds their values into one, with MergedFont combining fonts field by field.
 * ShadowPropertyCollection builds ShadowProperty entries by reflection and keys them by name.
 * RangeBarWrapper holds expression-valued range bar settings with starting values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.Windows.Forms;
using System.Collections.Generic;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Presents an inner descriptor under a separate display name and attribute set. Reads, writes,
    /// the component type and the property type all go to Descriptor; this class only adds
    /// attribute, default-value, read-only and error-handling behaviour on top.
    /// </summary>
    internal class ShadowProperty : PropertyDescriptor
    {
        /// <summary>
        /// Replaced as a whole by SetVisibility and never changed in place, so a collection
        /// returned earlier keeps its old contents.
        /// </summary>
        private AttributeCollection _attributes;
        private readonly string _displayName;
        /// <summary>
        /// Lazy cache for HasDefaultValue: null means not yet checked. Once set it is never
        /// cleared, so a DefaultValueAttribute added later by a visibility change is not seen.
        /// </summary>
        private bool? _hasDefaultValue;
        private object _defaultValue;
        /// <summary>
        /// Null means no override, so IsReadOnly falls back to the inner descriptor.
        /// </summary>
        private bool? _customReadonly;
        private DefaultValueAttribute _defaultValueAttribute;
        /// <summary>
        /// Set only through the constructors; when true, SetValue wraps the write in a designer
        /// transaction if the component is sited.
        /// </summary>
        private readonly bool _useTransaction;
        /// <summary>
        /// Resolved once on the first Converter read and reused after that.
        /// </summary>
        private TypeConverter _customConverter;
        /// <summary>
        /// The wrapped descriptor that supplies every value, type and fallback behaviour.
        /// </summary>
        public PropertyDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Keeps the source descriptor's own name, so only the display name changes; the attribute
        /// list is built by InitializeAttributes.
        /// </summary>
        public ShadowProperty(PropertyDescriptor fromDescriptor, string displayName, bool useTransaction = false)
            : this(fromDescriptor, fromDescriptor.Name, displayName, InitializeAttributes(fromDescriptor), useTransaction)
        {
        }

        protected ShadowProperty(PropertyDescriptor descriptor, string name, string displayName)
            : this(descriptor, name, displayName, InitializeAttributes(descriptor), false)
        {
        }

        /// <summary>
        /// Takes the attribute array as given; the base class and _attributes both receive it.
        /// </summary>
        internal ShadowProperty(PropertyDescriptor descriptor, string name, string displayName, Attribute[] attributes, bool useTransaction = false)
            : base(name, attributes)
        {
            Descriptor = descriptor;
            _displayName = displayName;
            _attributes = new AttributeCollection(attributes);
            _useTransaction = useTransaction;
        }

        /// <summary>
        /// Attributes from PropertyAttributeFactory for the component type and display name come
        /// first in the array, followed by every attribute of the source descriptor.
        /// </summary>
        private static Attribute[] InitializeAttributes(PropertyDescriptor fromDescriptor)
        {
            var displayName = fromDescriptor.DisplayName;
            return PropertyAttributeFactory.CreateAttributes(fromDescriptor.ComponentType, displayName).Concat(fromDescriptor.Attributes.Cast<Attribute>()).ToArray();
        }

        public override TypeConverter Converter
        {
            get
            {
                // Read through the property so that a derived class's attribute set is the one
                // searched.
                var attributes = Attributes;
                if (_customConverter == null)
                {
                    var converterAttribute =
                        (TypeConverterAttribute)
                            attributes[typeof(TypeConverterAttribute)];
                    // AttributeCollection returns the default TypeConverterAttribute when none was
                    // declared; its type name is empty, so this branch is skipped and the fallback
                    // below is used.
                    if (!String.IsNullOrEmpty(converterAttribute.ConverterTypeName))
                    {
                        // The name may not resolve, or may name a type that is not a
                        // TypeConverter; both cases leave _customConverter null.
                        var type = Type.GetType(converterAttribute.ConverterTypeName);
                        if (type != null && typeof(TypeConverter).IsAssignableFrom(type))
                        {
                            // PropertyDescriptor.CreateInstance passes PropertyType to the
                            // constructor when the converter has one that takes a Type.
                            _customConverter = (TypeConverter)CreateInstance(type);
                        }
                    }

                    // fallback 
                    if (_customConverter == null)
                    {
                        _customConverter = TypeDescriptor.GetConverter(PropertyType);
                    }
                }

                return _customConverter;
            }
        }

        /// <summary>
        /// Searches this descriptor's attributes rather than the base lookup, so an EditorAttribute
        /// placed on the shadow wins. The result is not cached; each call creates a new editor
        /// instance.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            object editor = null;
            var attributes = Attributes;
            for (var i = 0; i < attributes.Count; i++)
            {
                var editorAttribute = attributes[i] as EditorAttribute;
                if (editorAttribute != null)
                {
                    // Base type names are resolved and compared as Type objects, so a name that
                    // does not resolve never matches.
                    var baseType = Type.GetType(editorAttribute.EditorBaseTypeName);
                    if (editorBaseType == baseType)
                    {
                        var type = Type.GetType(editorAttribute.EditorTypeName);
                        if (type != null)
                        {
                            editor = CreateInstance(type);
                            break;
                        }
                    }
                }
            }

            // Falls back to the base lookup when no attribute matched or the editor type could not
            // be loaded.
            return editor ?? base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Passing null removes the override and restores the inner descriptor's read-only state.
        /// </summary>
        public void SetReadonly(bool? setReadonly)
        {
            _customReadonly = setReadonly;
        }

        /// <summary>
        /// Removes any BrowsableAttribute from the stored attributes and adds one with the given
        /// value.
        /// </summary>
        public void SetVisibility(bool visible)
        {
            _attributes = SetVisibility(_attributes, visible);
        }

        /// <summary>
        /// Builds a new collection instead of changing the old one; the new BrowsableAttribute goes
        /// at the end, so exactly one remains.
        /// </summary>
        private static AttributeCollection SetVisibility(AttributeCollection attributes, bool visible)
        {
            return new AttributeCollection(attributes.Cast<Attribute>().Where(x => !(x is BrowsableAttribute)).Concat(new []{new BrowsableAttribute(visible)}).ToArray());
        }

        /// <summary>
        /// Two shadows with the same underlying name can still differ here when one has a different
        /// display name or read-only override.
        /// </summary>
        public override bool Equals(object obj)
        {
            var shadow = obj as ShadowProperty;
            if (shadow == null)
            {
                return false;
            }

            if (_displayName != shadow._displayName)
            {
                return false;
            }

            if (_customReadonly != shadow._customReadonly)
            {
                return false;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// When a ConditionalBrowsableAttribitue is present, its Condition is evaluated on every
        /// read and the returned collection gets a Browsable value set from that result. The stored
        /// collection is left unchanged, so the condition stays live.
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                var attribute = _attributes[typeof(ConditionalBrowsableAttribitue)] as ConditionalBrowsableAttribitue;
                if (attribute != null)
                    return SetVisibility(_attributes, attribute.Condition());
                return _attributes;
            }
        }

        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // For example, SetReadonly(false) makes the property editable even when the inner
                // descriptor reports read-only.
                return _customReadonly ?? Descriptor.IsReadOnly;
            }
        }

        /// <summary>
        /// With a DefaultValueAttribute, a value can be reset whenever it differs from the default:
        /// with a default of 0 and a current value of 5 this returns true, and with a current value
        /// of 0 it returns false.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            if (HasDefaultValue)
            {
                return !Equals(DefaultValue, GetValue(component));
            }

            return Descriptor.CanResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            // A non-null value of the wrong type is dropped with only a trace message and no
            // exception; null is passed through to the inner descriptor.
            if (value != null && !Descriptor.PropertyType.IsInstanceOfType(value))
            {
                Trace.TraceInformation("Value {0} for property {1} was scipped", value, Descriptor.Name);
                return;
            }

            // The transaction is created only when asked for and only for a sited component. It is
            // committed only on success; on an exception it is cancelled.
            var transaction = _useTransaction ? CreateTransaction(component as IComponent) : null;
            try
            {
                Descriptor.SetValue(component, value);
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Cancel();

                // The message comes from the IErrorMessageProvider of the component's designer
                // host; an unsited component yields null.
                var msg = GetLocalizedErrorMessage(component, ex);

                // When the provider returns the exception's own text, the original exception is
                // rethrown unchanged.
                if (msg == ex.Message) throw;

                // A different non-empty message becomes a new exception that keeps the original as
                // its inner exception; a null or empty message rethrows the original.
                if (!string.IsNullOrEmpty(msg))
                    throw new Exception(msg, ex);
                else
                    throw;
            }

            if (transaction != null)
                transaction.Commit();
        }

        /// <summary>
        /// Looks up the designer host on the component's site and then the error message provider
        /// from that host.
        /// </summary>
        private string GetLocalizedErrorMessage(object component, Exception ex)
        {
            var comp = component as IComponent;
            if (comp != null && comp.Site != null)
            {
                return ((comp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost).GetService(typeof(IErrorMessageProvider)) as IErrorMessageProvider)
                    .GetErrorMessage(ex);
            }
            return null;
        }

        public override Object GetValue(object component)
        {
            return Descriptor.GetValue(component);
        }

        public override Type ComponentType
        {
            get
            {
                return Descriptor.ComponentType;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return Descriptor.PropertyType;
            }
        }

        /// <summary>
        /// Uses the same comparison as CanResetValue: a value equal to the DefaultValueAttribute
        /// value is not serialized.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            if (HasDefaultValue)
            {
                return !Equals(GetValue(component), DefaultValue);
            }

            return Descriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Reading this also stores the found DefaultValueAttribute, which DefaultValue needs, so
        /// it must be read first.
        /// </summary>
        private bool HasDefaultValue
        {
            get
            {
                if (_hasDefaultValue != null)
                    return _hasDefaultValue.Value;

                _defaultValueAttribute = Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                _hasDefaultValue = _defaultValueAttribute != null;
                return _hasDefaultValue.Value;
            }
        }

        /// <summary>
        /// Calls HasDefaultValue first, which fills _defaultValueAttribute. A null attribute value
        /// is not cached and is read again from the attribute on each call.
        /// </summary>
        private object DefaultValue
        {
            get
            {
                if (!HasDefaultValue)
                {
                    return null;
                }

                if (_defaultValue != null)
                {
                    return _defaultValue;
                }

                if (_defaultValueAttribute != null)
                {
                    _defaultValue = _defaultValueAttribute.Value;
                    return _defaultValue;
                }

                throw new Exception("Default value not calculated");
            }
        }

        /// <summary>
        /// With a DefaultValueAttribute, writes the default straight to the inner descriptor. This
        /// skips the type check and transaction in SetValue.
        /// </summary>
        public override void ResetValue(object component)
        {
            if (HasDefaultValue)
            {
                Descriptor.SetValue(component, DefaultValue);
                return;
            }

            Descriptor.ResetValue(component);
        }

        /// <summary>
        /// Returns null when the component is null, unsited or its site has no IDesignerHost, so
        /// SetValue then runs without a transaction.
        /// </summary>
        private static DesignerTransaction CreateTransaction(IComponent component)
        {
            var designerHost = (component != null && component.Site != null) ? component.Site.GetService<IDesignerHost>() : null;
            if (designerHost == null)
                return null;

            return designerHost.CreateTransaction();
        }
    }

    /// <summary>
    /// Stands in for several fonts at once: each font field keeps its value only when every source
    /// font agrees and is null otherwise.
    /// </summary>
    sealed internal class MergedFont : ItemDesignerBase, IFont, IMergeable
    {
        private readonly IEnumerable<IFont> _fonts;

        public MergedFont(IEnumerable<IFont> fonts)
        {
            // Copied to a list so that the source sequence is enumerated only once, here.
            _fonts = fonts.ToList();
        }

        /// <summary>
        /// Each property is computed again on every read from the stored fonts.
        /// </summary>
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FontStyle => MergeValues(_fonts, x => x.FontStyle);
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FontFamily => MergeValues(_fonts, x => x.FontFamily);
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FontSize => MergeValues(_fonts, x => x.FontSize);
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo FontWeight => MergeValues(_fonts, x => x.FontWeight);

        /// <summary>
        /// Nests the current merge inside a new one with the added font, so agreement is checked
        /// across every font merged so far.
        /// </summary>
        object IMergeable.Merge(object item)
        {
            return new MergedFont(new[] { this, (IFont)item });
        }

        /// <summary>
        /// Null fields are replaced by a fixed fallback value before hashing, so merges with the
        /// same agreed fields hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return (FontStyle ?? "\"\"").GetHashCode() ^ (FontFamily ?? "\"\"").GetHashCode() ^ (FontSize ?? "\"\"").GetHashCode() ^ (FontWeight ?? "\"\"").GetHashCode();
        }

        /// <summary>
        /// Accepts any IFont and compares all four fields, with null equal only to null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as IFont;
            if (item == null)
            {
                return false;
            }

            return ValuesEquals(FontStyle, item.FontStyle) && ValuesEquals(FontFamily, item.FontFamily) && ValuesEquals(FontSize, item.FontSize) && ValuesEquals(FontWeight, item.FontWeight);
        }

        /// <summary>
        /// Returns the common value when every item gives the same one. For example, sizes 10pt and
        /// 10pt give 10pt, while 10pt and 12pt give two distinct values and so null. An empty
        /// sequence also gives null.
        /// </summary>
        private static TValue MergeValues<TItem, TValue>(IEnumerable<TItem> items, Func<TItem, TValue> getter) where TValue : class
        {
            var values = items.Select(getter).ToArray();

            if (values.Distinct().Count() != 1)
            {
                return default(TValue);
            }

            return values[0];
        }

        /// <summary>
        /// Treats two nulls as equal and otherwise uses the first value's Equals.
        /// </summary>
        private static bool ValuesEquals<TValue>(TValue value1, TValue value2) where TValue : class
        {
            if (value1 != null)
            {
                return value1.Equals(value2);
            }

            return value2 == null;
        }
    }

    /// <summary>
    /// Serves a grid row or column whose cells each hold a report item. Each per-item operation
    /// maps onto the item's style designer or onto the matching entry of _descriptors.
    /// </summary>
    sealed internal class MergedShadowProperty : ShadowProperty
    {
        /// <summary>
        /// Entry i is applied to the i-th report item of the row. Attributes reads entry 0, so the
        /// array needs at least one element.
        /// </summary>
        private readonly PropertyDescriptor[] _descriptors;
        /// <summary>
        /// Together with _styleDesigner, a one-entry cache keyed by reference to the last component
        /// looked up in GetStyleDesigner.
        /// </summary>
        private object _lastEvaluatedObject;
        private StyleDesigner _styleDesigner;

        public MergedShadowProperty(PropertyDescriptor fromDescriptor, string displayName, PropertyDescriptor[] descriptors)
            : base(fromDescriptor, displayName, false)
        {
            _descriptors = descriptors;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                // Comes from the first descriptor alone, so the base class's conditional
                // visibility and default-value handling do not apply here.
                return _descriptors[0].Attributes;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // Read-only only when every descriptor is; an empty array counts as read-only.
                return _descriptors.All(t => t.IsReadOnly);
            }
        }

        /// <summary>
        /// Resettable only when every descriptor can reset its own item; one refusal returns false
        /// at once.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            for (var i = 0; i < _descriptors.Length; i++)
            {
                if (!_descriptors[i].CanResetValue(GetPropertyComponent(component, i)))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool ShouldSerializeValue(object component)
        {
            for (var i = 0; i < _descriptors.Length; i++)
            {
                if (!_descriptors[i].ShouldSerializeValue(GetPropertyComponent(component, i)))
                {
                    return false;
                }
            }

            return true;
        }

        public override void ResetValue(object component)
        {
            for (var i = 0; i < _descriptors.Length; i++)
            {
                _descriptors[i].ResetValue(GetPropertyComponent(component, i));
            }
        }

        /// <summary>
        /// Writes the value to the same named style property of every report item in the row,
        /// inside a single designer transaction.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            // Computed once, so every item in the loop below is handled the same way.
            bool isPropertyType = value != null && Descriptor.PropertyType.IsInstanceOfType(value);
            IMergeable merge = value as IMergeable;
            if (!isPropertyType && merge == null)
            {
                Trace.TraceInformation("Value {0} for property {1} was scipped", value, Descriptor.Name);
                return;
            }

            // Components other than a grid row or column are ignored with no write.
            var row = component as GridRowColumn;
            if (row == null)
            {
                return;
            }

            var host = GetHost(component);
            // Null when the row is unsited, in which case the writes run without a transaction.
            var transaction = host != null ? host.CreateTransaction() : null;
            try
            {
                foreach (var item in row.GetReportItems())
                {
                    var styleDesigner = GetStyleDesigner(item);
                    if (styleDesigner != null)
                    {
                        PropertyDescriptor d = StyleDesigner.GetPropertyDescriptor(styleDesigner, this.Descriptor.Name);
                        if (d != null)
                        {
                            // A value that is only IMergeable is merged with each item's own
                            // current value. The original merge object is reused each time, so
                            // item B's result does not include item A's value.
                            if (!isPropertyType)
                            {
                                object val = d.GetValue(styleDesigner);
                                value = merge.Merge(val);
                            }
                            d.SetValue(styleDesigner, value);
                        }
                    }
                }
                // The transaction is committed in the finally block, so it is closed however the
                // loop ends.
                return;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// For style properties, returns the value shared by all items in the row, a merged value
        /// where the values can merge, or null where they conflict. Other component types read the
        /// inner descriptor directly.
        /// </summary>
        public override object GetValue(object component)
        {
            if (this.ComponentType != typeof(StyleDesigner))
            {
                return Descriptor.GetValue(component);
            }

            GridRowColumn row = component as GridRowColumn;
            if (row == null)
            {
                return null;
            }

            object combined = null;
            // Report items without a reachable style designer are left out of the combination.
            List<StyleDesigner> disigners = row.GetReportItems().Select(GetStyleDesigner).Where(styleDisigner => styleDisigner != null).ToList();

            foreach (var styleDesigner in disigners)
            {
                var mergeValue = combined as IMergeable;
                // Font is read from the computed style so that inherited values take part; every
                // other property is read from the item's own style.
                object val = Descriptor.Name == "Font" ? GetComputedValue(styleDesigner) : GetReportItemValue(styleDesigner);

                // Takes the value when it is the first non-null value or equals the running one.
                // For example, values A, A, A give A.
                if ((combined == null && val != null) ||
                    combined != null && combined.Equals(val))
                {
                    combined = val;
                }
                else if (mergeValue != null && val != null)
                {
                    // A running value that implements IMergeable absorbs a differing value, so two
                    // differing fonts can become one MergedFont.
                    combined = mergeValue.Merge(val);
                }
                else
                {
                    // A null value, or a conflict that cannot merge, ends the scan with null. A
                    // null first value also ends here.
                    combined = null;
                    break;
                }
            }
            // When the computed fonts did not produce a MergedFont, the Font property shows the
            // first item's own style value.
            if (!(combined is MergedFont) && Descriptor.Name == "Font" && disigners.Count > 0)
            {
                combined = GetReportItemValue(disigners[0]);
            }
            return combined;
        }

        private object GetReportItemValue(IComponent styleDesigner)
        {
            PropertyDescriptor des = StyleDesigner.GetPropertyDescriptor(styleDesigner, this.Descriptor.Name);
            if (des != null)
            {
                return des.GetValue(styleDesigner);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the style designer has no computed style or ComputedStyle has no
        /// property with this name.
        /// </summary>
        private object GetComputedValue(StyleDesigner styleDesigner)
        {
            PropertyDescriptor fontDescriptor = styleDesigner.ComputedStyle != null
                ? TypeDescriptor.GetProperties(typeof(ComputedStyle))[Descriptor.Name]
                : null;
            return fontDescriptor?.GetValue(styleDesigner.ComputedStyle);
        }

        /// <summary>
        /// Gives the i-th report item for a row or column, or the component itself when it is not
        /// one or the row has fewer than i+1 items.
        /// </summary>
        private static object GetPropertyComponent(object component, int i)
        {
            if (component is GridRowColumn)
            {
                var reportItems = (component as GridRowColumn).GetReportItems();
                if (i < reportItems.Count)
                {
                    return reportItems[i];
                }
            }

            return component;
        }

        private static IDesignerHost GetHost(object target)
        {
            var component = target as IComponent;
            if (component == null || component.Site == null)
            {
                return null;
            }

            return component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
        }

        /// <summary>
        /// Maps a sited component to the style designer of its ReportComponentDesigner. Failed
        /// lookups are not cached, so they are tried again on the next call.
        /// </summary>
        private StyleDesigner GetStyleDesigner(object target)
        {
            // Repeated calls for the same item skip the host and designer lookup.
            if (_lastEvaluatedObject == target)
            {
                return _styleDesigner;
            }

            var component = target as IComponent;
            if (component == null || component.Site == null)
            {
                return null;
            }

            var host = GetHost(target);
            ReportComponentDesigner rcd = host == null ? null : host.GetDesigner(component) as ReportComponentDesigner;
            if (rcd == null)
            {
                return null;
            }

            // Both fields are set together so that the cached object and its style designer always
            // match.
            _lastEvaluatedObject = component;
            _styleDesigner = rcd.StyleDesigner;
            return _styleDesigner;
        }
    }

    /// <summary>
    /// Name-to-descriptor table built from properties marked with ShadowPropertyAttribute; names
    /// are compared with exact, case-sensitive ordinal matching.
    /// </summary>
    sealed internal class ShadowPropertyCollection
    {
        private readonly IDictionary<string, PropertyDescriptor> _dictionary;

        public ShadowPropertyCollection()
        {
            _dictionary = new Dictionary<string, PropertyDescriptor>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing; the setter adds the entry or
        /// replaces an existing one.
        /// </summary>
        public PropertyDescriptor this[string propertyName]
        {
            get
            {
                PropertyDescriptor d;
                if (_dictionary.TryGetValue(propertyName, out d))
                {
                    return d;
                }

                return null;
            }

            set
            {
                _dictionary[propertyName] = value;
            }
        }

        public bool Contains(string propertyName)
        {
            return _dictionary.ContainsKey(propertyName);
        }

        public ICollection<string> PropertyNames
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public ICollection<PropertyDescriptor> PropertyDescriptors
        {
            get
            {
                return _dictionary.Values;
            }
        }

        public IEnumerable<KeyValuePair<string, PropertyDescriptor>> Properties
        {
            get
            {
                return _dictionary;
            }
        }

        /// <summary>
        /// Builds a descriptor from the reflected property's declared attributes and stores it in a
        /// ShadowProperty under the property's name. The display name and transaction flag come
        /// from the shadow attribute.
        /// </summary>
        public void Add(Type owner, System.Reflection.PropertyInfo propertyInfo, ShadowPropertyAttribute shadowAttribute)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            if (propertyInfo == null) throw new ArgumentNullException("propertyInfo");
            if (shadowAttribute == null) throw new ArgumentNullException("shadowAttribute");

            // A DescriptionAttribute declared on the property is kept; one built from the shadow
            // attribute is added only when none exists.
            var attributes = propertyInfo.GetCustomAttributes(false).Cast<Attribute>().ToList();
            if (!attributes.Any(attribute => attribute is DescriptionAttribute))
            {
                attributes.Add(new DescriptionAttribute(shadowAttribute.Description));
            }

            // The descriptor is created for the given owner type, which can differ from the type
            // that declares the property.
            var descriptor = TypeDescriptor.CreateProperty(owner, propertyInfo.Name, propertyInfo.PropertyType, attributes.ToArray());
            this[propertyInfo.Name] = new ShadowProperty(descriptor, shadowAttribute.DisplayName, shadowAttribute.UseTransaction);
        }

        public void Remove(string propertyName)
        {
            // Null or empty names are ignored, so a missing name is never an error here.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            _dictionary.Remove(propertyName);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        /// <summary>
        /// Adds every instance property of the owner, public or not, that carries a
        /// ShadowPropertyAttribute. A later entry with the same name replaces an earlier one.
        /// </summary>
        public void InferShadowProperties(Type owner)
        {
            if (owner == null) throw new ArgumentNullException("owner");

            foreach (var propertyInfo in owner.GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                // Only attributes declared directly on the property count, because inherit is
                // false; when several are found, the first is used.
                var attributes = propertyInfo.GetCustomAttributes(typeof(ShadowPropertyAttribute), false) as ShadowPropertyAttribute[];
                var attribute = (attributes ?? Enumerable.Empty<ShadowPropertyAttribute>()).FirstOrDefault();
                if (attribute != null)
                {
                    Add(owner, propertyInfo, attribute);
                }
            }
        }
    }

    /// <summary>
    /// Holds seven expression-valued range bar settings; each property's attributes choose its
    /// editor and type converter.
    /// </summary>
    sealed internal class RangeBarWrapper
    {
        private ExpressionInfo _minimum;
        private ExpressionInfo _maximum;
        private ExpressionInfo _startingValue;
        private ExpressionInfo _length;
        private ExpressionInfo _color;
        private ExpressionInfo _progressLength;
        private ExpressionInfo _progressColor;

        /// <summary>
        /// Starts with minimum 0, maximum 100, starting value 25, length 50 and progress length 30,
        /// so both bars begin inside the range.
        /// </summary>
        internal RangeBarWrapper()
        {
            _minimum = ExpressionInfo.FromString("0");
            _maximum = ExpressionInfo.FromString("100");
            _startingValue = ExpressionInfo.FromString("25");
            _length = ExpressionInfo.FromString("50");
            _color = ExpressionInfo.FromString("Green");
            _progressLength = ExpressionInfo.FromString("30");
            _progressColor = ExpressionInfo.FromString("Red");           
        }

        /// <summary>
        /// Gets or sets the minimum value on the gauge.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Minimum
        {
            get { return this._minimum; }
            set { this._minimum = value;}
        }

        /// <summary>
        /// Gets or sets the maximum value on the gauge.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Maximum
        {
            get { return this._maximum; }
            set { this._maximum = value; }
        }

        /// <summary>
        /// Gets or sets the starting value on the progress bar.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo StartingValue
        {
            get { return this._startingValue; }
            set { this._startingValue = value; }
        }

        /// <summary>
        /// Gets or sets the length of the range bar.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Length
        {
            get { return this._length; }
            set { this._length = value; }
        }

        /// <summary>
        /// Gets or sets the color of the range bar.
        /// </summary>
        [Editor(typeof(Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo Color
        {
            get { return this._color; }
            set { this._color = value; }
        }

        /// <summary>
        /// Gets or sets the length of the progress bar.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo ProgressLength
        {
            get { return this._progressLength; }
            set { this._progressLength = value; }
        }

        /// <summary>
        /// Gets or sets the color of the progress bar.
        /// </summary>
        [Editor(typeof(Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo ProgressColor
        {
            get { return this._progressColor; }
            set { this._progressColor = value; }
        }
    }
}
