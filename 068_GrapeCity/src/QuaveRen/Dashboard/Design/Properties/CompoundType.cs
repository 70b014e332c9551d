/*
 * Exposes groups of custom properties of a CustomReportItem as expandable sub-properties in a
 * property grid. Each CompoundType owns a CustomPropertyCollection of CustomProperty descriptors,
 * and each descriptor reads and writes one named entry in the item's CustomProperties as an
 * ExpressionInfo, dropping the entry when it is set back to its default. The default string given
 * to a CompoundType is split on the invariant list separator and handed to InitDefaultValues from
 * the base constructor. This runs before the derived constructor body builds its descriptors from
 * the parsed default fields. Serialize and Deserialize copy values between these descriptors and a
 * NameValueCollection keyed by descriptor name, recursing into nested compounds.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    /// <summary>
    /// The converter makes the grid show the CustomProperties descriptors as child rows and show
    /// the whole value as one joined string.
    /// </summary>
    [TypeConverter(typeof(CompoundTypeConverter))]
    internal abstract class CompoundType
    {
        /// <summary>
        /// The item whose CustomProperties every descriptor of this compound reads and writes; the
        /// constructor rejects null.
        /// </summary>
        private readonly CustomReportItem _reportItem;
        private readonly string _defaultValue;
        private readonly CustomPropertyCollection _properties;

        /// <summary>
        /// ParseDefaultValue runs last here, so the virtual InitDefaultValues is called before any
        /// derived constructor body; derived classes depend on this to have their default fields
        /// filled when they create their descriptors.
        /// </summary>
        protected CompoundType(CustomReportItem reportItem, string defaultValue)
        {
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));

            _reportItem = reportItem;
            _defaultValue = defaultValue;
            _properties = new CustomPropertyCollection();
            ParseDefaultValue();
        }

        /// <summary>
        /// Writes each sub-property whose ShouldSerializeValue is true. ExpressionInfo values are
        /// written as text under the descriptor Name, and nested CompoundType values are written
        /// recursively into the same stream, so nested names share one key space. Sub-properties of
        /// any other type are skipped.
        /// </summary>
        public void Serialize(NameValueCollection stream)
        {
            foreach (PropertyDescriptor subProperty in CustomProperties.PropertyDescriptors)
            {
                if (subProperty.ShouldSerializeValue(CustomReportItem))
                {
                    var value = subProperty.GetValue(CustomReportItem);
                    if (subProperty.PropertyType == typeof(Enterprise.Data.Expressions.ExpressionInfo))
                    {
                        var exprInfo = (Enterprise.Data.Expressions.ExpressionInfo)value;
                        stream.Set(subProperty.Name, exprInfo.ToString());
                    }
                    else if (subProperty.PropertyType.IsSubclassOf(typeof(CompoundType))) //Should Serialize compound value
                        ((CompoundType)value).Serialize(stream);
                }
            }
        }

        /// <summary>
        /// Reverse of Serialize: a key absent from the stream leaves the current value untouched,
        /// so a partial stream changes only what it names. Nested compounds read from the same
        /// stream.
        /// </summary>
        public void Deserialize(NameValueCollection stream)
        {
            foreach (PropertyDescriptor subProperty in CustomProperties.PropertyDescriptors)
            {
                if (subProperty.PropertyType == typeof(Enterprise.Data.Expressions.ExpressionInfo))
                {
                    var str = stream[subProperty.Name];
                    if (str != null)
                        subProperty.SetValue(CustomReportItem, Enterprise.Data.Expressions.ExpressionInfo.FromString(str));
                }
                else if (subProperty.PropertyType.IsSubclassOf(typeof(CompoundType))) //Compound value
                    ((CompoundType)subProperty.GetValue(CustomReportItem)).Deserialize(stream);
            }
        }

        /// <summary>
        /// ResetValue passes DefaultValue to SetValue, which finds the value equal to the default
        /// and removes the stored entry, so the item falls back to defaults.
        /// </summary>
        public void ResetProperties()
        {
            foreach (PropertyDescriptor subProperty in CustomProperties.PropertyDescriptors)
            {
                subProperty.ResetValue(CustomReportItem);
            }
        }


        /// <summary>
        /// Example: "Linear, Red" splits on the invariant list separator, a comma, into "Linear"
        /// and " Red", which are trimmed to "Linear" and "Red". Null or empty input skips
        /// InitDefaultValues, so derived default fields stay null.
        /// </summary>
        private void ParseDefaultValue()
        {
            if ((_defaultValue != null) && (_defaultValue.Length > 0))
            {
                // Only the first character of the separator is used for splitting.
                var sep = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator[0];
                var s = _defaultValue.Split(sep);
                string[] defaultValues = s.Select(str =>
                {
                    return str.Trim();
                }).ToArray();
                InitDefaultValues(defaultValues);
            }
        }

        /// <summary>
        /// Receives the trimmed pieces in their original order. It is called during the base
        /// constructor, so implementations cannot use anything a derived constructor sets.
        /// </summary>
        protected abstract void InitDefaultValues(string[] defaultValues);

        public CustomReportItem CustomReportItem { get { return _reportItem; } }

        public string DefaultValue { get { return _defaultValue; } }

        public CustomPropertyCollection CustomProperties { get { return _properties; } }

        /// <summary>
        /// Makes the compound value expandable in the grid, with rows taken from the compound's own
        /// descriptors instead of its CLR properties.
        /// </summary>
        internal class CompoundTypeConverter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Falls back to the base behaviour for values that are not CompoundType. Otherwise it
            /// returns the compound's descriptors in Hashtable enumeration order, which is
            /// unspecified, so the derived converters sort the result.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                if (!(value is CompoundType))
                    return base.GetProperties(context, value, attributes);

                var compoundType = (CompoundType)value;
                var propertyDescriptors = new List<PropertyDescriptor>();

                foreach (PropertyDescriptor descriptor in compoundType.CustomProperties.PropertyDescriptors)
                {
                    propertyDescriptors.Add(descriptor);
                }

                return new PropertyDescriptorCollection(propertyDescriptors.ToArray());
            }

            /// <summary>
            /// Joins non-null sub-values with the culture's list separator plus a space, each
            /// formatted by that sub-property's own converter. For example, None, Black and White
            /// with a comma separator give "None, Black, White". It uses CurrentUICulture when no
            /// culture is given, while ParseDefaultValue always uses the invariant culture.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    if (culture == null)
                        culture = System.Globalization.CultureInfo.CurrentUICulture;

                    string itemSeparator = culture.TextInfo.ListSeparator + " ";

                    var sb = new System.Text.StringBuilder();

                    // This goes through the virtual GetProperties, so a derived converter's
                    // ordering and hidden rows also shape the string.
                    PropertyDescriptorCollection props = GetProperties(context, value);
                    for (int i = 0; i < props.Count; i++)
                    {
                        object propVal = props[i].GetValue(value);
                        if (propVal != null)
                        {
                            if (sb.Length > 0)
                                sb.Append(itemSeparator);
                            sb.Append(props[i].Converter.ConvertToString(context, culture, propVal));
                        }
                    }

                    return sb.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    /// <summary>
    /// PropertyDescriptor that maps a grid row name to a custom property entry stored by name on a
    /// CustomReportItem. The component passed in may be the item itself or a CompoundType that
    /// wraps it.
    /// </summary>
    internal class CustomProperty : PropertyDescriptor
    {
        /// <summary>
        /// Key into the item's CustomProperties; it can differ from the descriptor Name, which the
        /// grid and Serialize use.
        /// </summary>
        private readonly string _customPropertyName;
        private readonly Type _propertyType;
        /// <summary>
        /// Converted lazily from the DefaultValueAttribute; with no such attribute it stays null
        /// and the lookup repeats on each access.
        /// </summary>
        private object _defaultValue;
        /// <summary>
        /// Resolved once on the first read of Converter, then reused.
        /// </summary>
        private TypeConverter _customConverter;

        protected CustomProperty(string designerPropertyName, Attribute[] attributes, Type propertyType)
           : base(designerPropertyName, attributes)
        {
            if (propertyType == null)
                throw new ArgumentNullException(nameof(propertyType));

            _propertyType = propertyType;
        }

        protected CustomProperty(string designerPropertyName, Attribute[] attributes, string customPropertyName, Type propertyType)
            : this(designerPropertyName, attributes, propertyType)
        {
            if (customPropertyName == null)
                throw new ArgumentNullException(nameof(customPropertyName));

            _customPropertyName = customPropertyName;
        }

        /// <summary>
        /// The only public factory. The property type is null-checked before the custom property
        /// name, and both must be non-null.
        /// </summary>
        public static CustomProperty Create(string designerPropertyName, string customPropertyName, Type propertyType, Attribute[] attributes)
        {
            return new CustomProperty(designerPropertyName, attributes, customPropertyName, propertyType);
        }

        public object DefaultValue
        {
            get
            {
                if (_defaultValue == null)
                {
                    // The attribute holds the raw default text; Converter turns it into a value of
                    // PropertyType.
                    if (this.Attributes[typeof(DefaultValueAttribute)] is DefaultValueAttribute defValueAttr)
                        _defaultValue = this.Converter.ConvertFrom(defValueAttr.Value);
                }
                return _defaultValue;
            }
        }

        /// <summary>
        /// Lookup order is the cached converter, then a TypeConverterAttribute type resolved by
        /// name through Type.GetType and built with CreateInstance, then the default converter for
        /// PropertyType. A name that does not resolve, or is not a TypeConverter, falls through to
        /// the default.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                var attributes = this.Attributes;

                if (_customConverter != null)
                    return _customConverter;

                if (attributes[typeof(TypeConverterAttribute)] is TypeConverterAttribute convAttr)
                {
                    if (!string.IsNullOrEmpty(convAttr.ConverterTypeName))
                    {
                        var convType = Type.GetType(convAttr.ConverterTypeName);

                        if ((convType != null) && typeof(TypeConverter).IsAssignableFrom(convType))
                        {
                            _customConverter = (TypeConverter)CreateInstance(convType);
                        }
                    }
                }
                if (_customConverter == null)
                {
                    _customConverter = TypeDescriptor.GetConverter(PropertyType);
                }

                return _customConverter;
            }
        }

        /// <summary>
        /// Scans the attributes for an EditorAttribute whose base type, resolved by name, equals
        /// editorBaseType. The first such attribute whose editor type resolves is instantiated;
        /// otherwise the base lookup runs. A new editor instance is created on every call.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            object editorInstance = null;
            var attributes = this.Attributes;
            for (int i = 0; i < attributes.Count; i++)
            {
                if (attributes[i] is EditorAttribute editorAttr)
                {
                    Type editorBase = Type.GetType(editorAttr.EditorBaseTypeName);
                    if (editorBaseType == editorBase)
                    {
                        Type editorType = Type.GetType(editorAttr.EditorTypeName);
                        if (editorType != null)
                        {
                            editorInstance = CreateInstance(editorType);
                            break;
                        }
                    }
                }
            }

            return editorInstance ?? base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// The value can be reset only when there is a default to reset to.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return (DefaultValue != null ? true : false);
        }

        public override void ResetValue(object component)
        {
            SetValue(component, DefaultValue);
        }

        /// <summary>
        /// Accepts the CustomReportItem or a CompoundType, which stands for its item; anything else
        /// throws. An absent entry yields DefaultValue, which is how SetValue's removal of defaults
        /// reads back.
        /// </summary>
        public override object GetValue(object component)
        {
            CustomReportItem customReportItem = component as CustomReportItem;
            if (customReportItem == null)
            {
                CompoundType compoundType = component as CompoundType;
                if (compoundType != null)
                    customReportItem = compoundType.CustomReportItem;
            }

            if (customReportItem == null)
                throw new ArgumentException("Invalid component type expected CustomReportItem!");

            CustomPropertyDefinitionCollection collection = customReportItem.CustomProperties;
            if (collection == null)
                throw new ArgumentException("Custom property collection is null!");

            var property = collection[_customPropertyName];

            if (property == null) //If property is missing -> return default value
                return this.DefaultValue;

            // ExpressionInfo-typed properties return the stored expression unchanged; other types
            // parse the expression text through Converter.
            if (PropertyType == typeof(Enterprise.Data.Expressions.ExpressionInfo))
                return property.Value;

            return Converter.ConvertFromString(property.Value.Expression);
        }

        /// <summary>
        /// Brackets the change with OnComponentChanging and OnComponentChanged when the item is
        /// sited, so the designer can track it. The value is stored as an ExpressionInfo, going
        /// through Converter text when it is not one already.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            CustomReportItem customReportItem = component as CustomReportItem;
            if (customReportItem == null)
            {
                CompoundType compoundType = component as CompoundType;
                if (compoundType != null)
                    customReportItem = compoundType.CustomReportItem;
            }

            if (customReportItem == null)
                throw new ArgumentException("Invalid component type expected CustomReportItem!");

            CustomPropertyDefinitionCollection collection = customReportItem.CustomProperties;
            if (collection == null)
                throw new ArgumentException("Custom property collection is null!");

            var componentChangeSvc = MemberDescriptor.GetSite(customReportItem)?.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

            componentChangeSvc?.OnComponentChanging(customReportItem, this);

            var property = collection[_customPropertyName];
            // Read before any change so OnComponentChanged receives the prior value; when the
            // entry is absent this is the default.
            var oldValue = GetValue(component);

            Enterprise.Data.Expressions.ExpressionInfo stringValue = value as Enterprise.Data.Expressions.ExpressionInfo;
            if (stringValue == null)
                stringValue = Enterprise.Data.Expressions.ExpressionInfo.FromString(Converter.ConvertToString(value));

            // The incoming value, not the converted stringValue, is compared with the default.
            // Equality removes the entry, so "absent" always means "default" for GetValue.
            if (object.Equals(value, DefaultValue)) //Value is default
            {
                //Remove if exists
                if (property != null)
                    collection.Remove(property);
            }
            else if (property == null) //New value
            {
                collection.Add(new CustomPropertyDefinition(_customPropertyName, stringValue));
            }
            else property.Value = stringValue; //Just update value

            // Notifies ValueChanged handlers registered on this descriptor for this item.
            OnValueChanged(customReportItem, EventArgs.Empty);
            componentChangeSvc?.OnComponentChanged(customReportItem, this, oldValue, value);
        }

        /// <summary>
        /// True when no default exists or the current value differs from it; Serialize uses this to
        /// skip values left at their default.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return (DefaultValue == null || !object.Equals(DefaultValue, GetValue(component)));
        }

        /// <summary>
        /// Reports CustomReportItem even though GetValue and SetValue also accept a CompoundType.
        /// </summary>
        public override Type ComponentType { get { return typeof(CustomReportItem); } }

        public override Type PropertyType { get { return _propertyType; } }

        public override bool IsReadOnly { get { return false; } }
    }

    /// <summary>
    /// Name-keyed store of descriptors. Adding a descriptor with an existing Name replaces the
    /// earlier one, and looking up an unknown name returns null.
    /// </summary>
    internal sealed class CustomPropertyCollection
    {
        private readonly Hashtable _nameDictionary;

        public CustomPropertyCollection()
        {
            _nameDictionary = new Hashtable();
        }

        public void Add(CustomProperty property)
        {
            _nameDictionary[property.Name] = property;
        }

        public CustomProperty this[string propertyName]
        {
            get { return _nameDictionary[propertyName] as CustomProperty; }
        }

        public ICollection PropertyDescriptors
        {
            // Enumerates in Hashtable order, not in the order descriptors were added.
            get { return _nameDictionary.Values; }
        }
    }

    /// <summary>
    /// Three fill sub-properties stored as expressions under names built by CombinePropertyName
    /// from the substitution prefix; the converter hides the gradient end colour while the style is
    /// None.
    /// </summary>
    [TypeConverter(typeof(FillStyleConverter))]
    internal sealed class DesignFillStyle : CompoundType
    {
        /// <summary>
        /// The _default fields read below were set by InitDefaultValues in the base constructor;
        /// with an empty defaultValue they are null.
        /// </summary>
        public DesignFillStyle(CustomReportItem reportItem, string substitution, string defaultValue) : base(reportItem, defaultValue)
        {
            // RefreshProperties.All on the style makes the grid query GetProperties again after a
            // change, so GradientEndColor appears or disappears at once.
            CustomProperties.Add(
                CustomProperty.Create(
                    GradientStylePropertyName,
                    Dashboard.Tools.Utils.CombinePropertyName(substitution, "GradientStyle"),
                    typeof(Enterprise.Data.Expressions.ExpressionInfo),
                    new Attribute[]
                    {
                        new RefreshPropertiesAttribute(RefreshProperties.All),
                        new DefaultValueAttribute(_defaultGradientStyle),
                        new Rdl.ExpressionBaseTypeAttribute(typeof(GrapeCity.QuaveRen.Rendering.Components.Dashboard.GradientType)),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.EnumExpressionInfoConverter)),
                    }
                    ));


            CustomProperties.Add(
                CustomProperty.Create(
                    FillColorPropertyName,
                    Dashboard.Tools.Utils.CombinePropertyName(substitution, "FillColor"),
                    typeof(Enterprise.Data.Expressions.ExpressionInfo),
                    new Attribute[]
                    {
                        new DefaultValueAttribute(_defaultFillColor),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorTransparentExpressionInfoConverter)),
                        new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor)),
                    }
                    ));

            CustomProperties.Add(
                 CustomProperty.Create(
                     GradientEndColorPropertyName,
                     Dashboard.Tools.Utils.CombinePropertyName(substitution, "GradientEndColor"),
                     typeof(Enterprise.Data.Expressions.ExpressionInfo),
                     new Attribute[]
                     {
                        new DefaultValueAttribute(_defaultGradientEndColor),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorTransparentExpressionInfoConverter)),
                        new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor)),
                     }
                     ));
        }

        /// <summary>
        /// Fills defaults by position over the fallback list None, Black, White, and ignores extra
        /// input items. Example: a single item "Linear" gives Linear, Black, White.
        /// </summary>
        protected override void InitDefaultValues(string[] defaultValues)
        {
            string[] deflVals = { "None", "Black", "White" }; //DefaultValue Order
            for (int i = 0; i < deflVals.Length && i < defaultValues.Length; i++)
                deflVals[i] = defaultValues[i];

            _defaultGradientStyle = deflVals[0];
            _defaultFillColor = deflVals[1];
            _defaultGradientEndColor = deflVals[2];
        }

        /// <summary>
        /// Reads through GetValue, so the result is the default when the item has no stored entry.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo GradientStyle { get { return (Enterprise.Data.Expressions.ExpressionInfo)(CustomProperties[GradientStylePropertyName].GetValue(CustomReportItem)); } }

        public Enterprise.Data.Expressions.ExpressionInfo FillColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)(CustomProperties[FillColorPropertyName].GetValue(CustomReportItem)); } }

        public Enterprise.Data.Expressions.ExpressionInfo GradientEndColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)(CustomProperties[GradientEndColorPropertyName].GetValue(CustomReportItem)); } }


        /// <summary>
        /// The converted attribute default, independent of what the item currently stores.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo DefaultGradientStyle { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[GradientStylePropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultFillColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FillColorPropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultGradientEndColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[GradientEndColorPropertyName].DefaultValue; } }


        private string _defaultFillColor;
        private string _defaultGradientEndColor;
        private string _defaultGradientStyle;

        public static readonly string GradientStylePropertyName = "GradientStyle";
        public static readonly string FillColorPropertyName = "FillColor";
        public static readonly string GradientEndColorPropertyName = "GradientEndColor";

        /// <summary>
        /// Fixed row order for the converter, since the Hashtable gives none.
        /// </summary>
        private static readonly string[] PropertySortOrder = new string[] { GradientStylePropertyName, FillColorPropertyName, GradientEndColorPropertyName };

        //Converter
        internal sealed class FillStyleConverter : CompoundTypeConverter
        {
            /// <summary>
            /// The cast assumes a DesignFillStyle. The current GradientStyle is compared with a
            /// None expression using ==, and when the comparison holds GradientEndColor is left
            /// out; the rows are then sorted by PropertySortOrder.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                DesignFillStyle fillStyle = (DesignFillStyle)value;

                bool gradientNone = Enterprise.Data.Expressions.ExpressionInfo.FromString("None") == fillStyle.GradientStyle;

                List<PropertyDescriptor> propList = new List<PropertyDescriptor>(3);
                propList.Add((PropertyDescriptor)(fillStyle.CustomProperties[GradientStylePropertyName]));
                propList.Add((PropertyDescriptor)(fillStyle.CustomProperties[FillColorPropertyName]));
                if (!gradientNone)
                    propList.Add((PropertyDescriptor)(fillStyle.CustomProperties[GradientEndColorPropertyName]));

                PropertyDescriptor[] propArr = propList.ToArray();
                return new PropertyDescriptorCollection(propArr).Sort(PropertySortOrder);
            }
        }
    }

    /// <summary>
    /// Four font sub-properties with fallback defaults Arial, 10pt, Regular and Black, each stored
    /// under a name prefixed by the substitution.
    /// </summary>
    [TypeConverter(typeof(TextStyleConverter))]
    internal sealed class DesignTextStyle : CompoundType
    {
        public DesignTextStyle(CustomReportItem reportItem, string substitution, string defaultValue) : base(reportItem, defaultValue)
        {
            CustomProperties.Add(
                CustomProperty.Create(
                    FontFamilyPropertyName,
                    Dashboard.Tools.Utils.CombinePropertyName(substitution, "FontFamily"),
                    typeof(Enterprise.Data.Expressions.ExpressionInfo),
                    new Attribute[]
                    {
                        new DefaultValueAttribute(_defaultFontFamily),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.FontFamilyExpressionInfoConverter)),
                        new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                    }
                    ));

            CustomProperties.Add(
                 CustomProperty.Create(
                     FontSizePropertyName,
                     Dashboard.Tools.Utils.CombinePropertyName(substitution, "FontSize"),
                     typeof(Enterprise.Data.Expressions.ExpressionInfo),
                     new Attribute[]
                     {
                         new DefaultValueAttribute(_defaultFontSize),
                         new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.FontSizeExpressionInfoConverter)),
                         new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                     }
                     ));

            // ExpressionBaseTypeAttribute ties this expression to System.Drawing.FontStyle for the
            // enum converter.
            CustomProperties.Add(
                 CustomProperty.Create(
                     FontStylePropertyName,
                     Dashboard.Tools.Utils.CombinePropertyName(substitution, "FontStyle"),
                     typeof(Enterprise.Data.Expressions.ExpressionInfo),
                     new Attribute[]
                     {
                         new DefaultValueAttribute(_defaultFontStyle),
                         new Rdl.ExpressionBaseTypeAttribute(typeof(System.Drawing.FontStyle)),
                         new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.EnumExpressionInfoConverter)),
                         new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                     }
                     ));

            CustomProperties.Add(
                 CustomProperty.Create(
                     FontColorPropertyName,
                     Dashboard.Tools.Utils.CombinePropertyName(substitution, "FontColor"),
                     typeof(Enterprise.Data.Expressions.ExpressionInfo),
                     new Attribute[]
                     {
                         new DefaultValueAttribute(_defaultFontColor),
                         new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorExpressionInfoConverter)),
                         new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(UITypeEditor)),
                     }
                     ));
        }

        /// <summary>
        /// Example: "Tahoma, 12pt" gives Tahoma, 12pt, Regular, Black; items beyond the fourth are
        /// ignored.
        /// </summary>
        protected override void InitDefaultValues(string[] defaultValues)
        {
            string[] deflVals = { "Arial", "10pt", "Regular", "Black" }; //DefaultValue Order
            for (int i = 0; i < deflVals.Length && i < defaultValues.Length; i++)
                deflVals[i] = defaultValues[i];

            _defaultFontFamily = deflVals[0];
            _defaultFontSize = deflVals[1];
            _defaultFontStyle = deflVals[2];
            _defaultFontColor = deflVals[3];
        }

        /// <summary>
        /// Each of these getters reads through GetValue, so the default comes back when no entry is
        /// stored.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo FontFamily { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontFamilyPropertyName].GetValue(CustomReportItem); } }

        public Enterprise.Data.Expressions.ExpressionInfo FontSize { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontSizePropertyName].GetValue(CustomReportItem); } }

        public Enterprise.Data.Expressions.ExpressionInfo FontStyle { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontStylePropertyName].GetValue(CustomReportItem); } }

        public Enterprise.Data.Expressions.ExpressionInfo FontColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontColorPropertyName].GetValue(CustomReportItem); } }


        /// <summary>
        /// Attribute defaults, converted by each property's converter.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo DefaultFontFamily { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontFamilyPropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultFontSize { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontSizePropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultFontStyle { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontStylePropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultFontColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[FontColorPropertyName].DefaultValue; } }

        internal static readonly string FontFamilyPropertyName = "FontFamily";
        internal static readonly string FontSizePropertyName = "FontSize";
        internal static readonly string FontStylePropertyName = "FontStyle";
        internal static readonly string FontColorPropertyName = "FontColor";

        /// <summary>
        /// Row order the TextStyleConverter imposes on the grid.
        /// </summary>
        private static readonly string[] PropertySortOrder = new string[] { FontFamilyPropertyName, FontSizePropertyName, FontStylePropertyName, FontColorPropertyName };

        private string _defaultFontFamily;
        private string _defaultFontSize;
        private string _defaultFontStyle;
        private string _defaultFontColor;

        internal sealed class TextStyleConverter : CompoundTypeConverter
        {
            /// <summary>
            /// Unlike the fill style converter, this one shows every row and only reorders them.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return base.GetProperties(context, value, attributes).Sort(PropertySortOrder);
            }
        }
    }
    /// <summary>
    /// Line colour and width pair stored under substitution-prefixed names, with fallback defaults
    /// Black and 1pt.
    /// </summary>
    internal sealed class DesignLineStyle : CompoundType
    {
        public DesignLineStyle(CustomReportItem reportItem, string substitution, string defaultValue) : base(reportItem, defaultValue)
        {
            CustomProperties.Add(
                CustomProperty.Create(
                    LineColorPropertyName,
                    Dashboard.Tools.Utils.CombinePropertyName(substitution, "LineColor"),
                    typeof(Enterprise.Data.Expressions.ExpressionInfo),
                    new Attribute[]
                    {
                        new DefaultValueAttribute(_defaultColor),
                        new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(UITypeEditor)),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ColorExpressionInfoConverter))
                    }
                    ));

            // The width default passes through ExpressionInfo.FromString and back to string before
            // becoming the attribute value; the other defaults are passed as raw strings.
            CustomProperties.Add(
                 CustomProperty.Create(
                     LineWidthPropertyName,
                     Dashboard.Tools.Utils.CombinePropertyName(substitution, "LineWidth"),
                     typeof(Enterprise.Data.Expressions.ExpressionInfo),
                     new Attribute[]
                     {
                        new DefaultValueAttribute((string)Enterprise.Data.Expressions.ExpressionInfo.FromString(_defaultWidth)),
                        new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Tools.LengthExpressionInfoConverter)),
                     }
                     ));
        }

        /// <summary>
        /// Example: "Red" gives Red and 1pt; an empty defaultValue never reaches here, so both
        /// fields stay null.
        /// </summary>
        protected override void InitDefaultValues(string[] defaultValues)
        {
            string[] deflVals = { "Black", "1pt" }; //DefaultValue Order
            for (int i = 0; i < deflVals.Length && i < defaultValues.Length; i++)
                deflVals[i] = defaultValues[i];

            _defaultColor = deflVals[0];
            _defaultWidth = deflVals[1];
        }

        /// <summary>
        /// Reads through GetValue, returning the default while the item has no stored entry.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo LineColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[LineColorPropertyName].GetValue(CustomReportItem); } }

        public Enterprise.Data.Expressions.ExpressionInfo LineWidth { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[LineWidthPropertyName].GetValue(CustomReportItem); } }


        /// <summary>
        /// Converted attribute defaults, not the item's current values.
        /// </summary>
        public Enterprise.Data.Expressions.ExpressionInfo DefaultLineColor { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[LineColorPropertyName].DefaultValue; } }

        public Enterprise.Data.Expressions.ExpressionInfo DefaultLineWidth { get { return (Enterprise.Data.Expressions.ExpressionInfo)CustomProperties[LineWidthPropertyName].DefaultValue; } }

        private string _defaultColor;
        private string _defaultWidth;

        /// <summary>
        /// Names of the descriptors in CustomProperties and keys used by Serialize and Deserialize.
        /// </summary>
        public static readonly string LineColorPropertyName = "LineColor";
        public static readonly string LineWidthPropertyName = "LineWidth";
    }
}
