/*
 * Type converters that let the Windows Forms designer show and persist the char-box cell settings.
 * The border converter makes a CharBoxBorderInfo expandable in the property grid and adds a
 * synthetic, design-only "All" property of type Line. The three box-info converters and the
 * collection converter each turn an instance into an InstanceDescriptor, which pairs a public
 * constructor with the argument values to pass to it so that a code serializer can recreate the
 * object. Each ConvertTo hands the call to CommonTypeConverter when the destination type or the
 * value does not match, or when no constructor with the exact parameter list is found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region TypeConverter

    /// <summary>
    /// Exposes the border settings as expandable sub-properties and adds one extra "All" entry next
    /// to them.
    /// </summary>
    internal class CharBoxBorderInfoTypeConverter
        : ExpandableObjectConverter
    {

        /// <summary>
        /// Returning true makes the property grid call GetProperties, so the border object can be
        /// expanded.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The base descriptors are copied into a list so that one more descriptor can be
            // appended before a new collection is built from them.
            List<PropertyDescriptor> listProperty = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor des in base.GetProperties(context, value, attributes))
            {
                listProperty.Add(des);
            }

            // The "All" descriptor is marked Hidden for designer serialization, so it is never
            // written to generated code; only the base properties carry the persisted state.
            // DesignOnly and Browsable make it appear only in the designer grid.
            PropertyDescriptor newPropDes =
                TypeDescriptor.CreateProperty(
                    typeof(CharBoxBorderInfo), "All", typeof(Line),
                    DesignerSerializationVisibilityAttribute.Hidden,
                    BrowsableAttribute.Yes,
                    CategoryAttribute.Design,
                     DesignOnlyAttribute.Yes,
                     new TypeConverterAttribute(typeof(Line))
                     );
            listProperty.Add(newPropDes);
            return new PropertyDescriptorCollection(listProperty.ToArray());
        }
    }

    /// <summary>
    /// Describes an InputBoxInfo as a call to its ten-argument constructor.
    /// </summary>
    internal class InputBoxInfoTypeConverter
        : CommonTypeConverter
    {
        public override bool CanConvertTo(
           ITypeDescriptorContext context,
           Type destinationType)
        {
            // InstanceDescriptor is reported as supported for any context, so the serializer goes
            // on to ask ConvertTo for it.
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
             ITypeDescriptorContext context,
             System.Globalization.CultureInfo culture,
             object value, Type destinationType)
        {
            // The destination and the value must both match. A null value or another type goes to
            // the base converter.
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                    && value != null && value is InputBoxInfo)
            {
                InputBoxInfo info = (InputBoxInfo)value;
                // The parameter types must match, position by position, the argument array built
                // below. If the two lists drift apart, the descriptor would name a call that
                // cannot be made.
                System.Reflection.ConstructorInfo ctor =
                    typeof(InputBoxInfo).GetConstructor(
                        new Type[]{
                        typeof(bool),
                        typeof(Size),
                        typeof(Color),
                        typeof(Color),
                        typeof(CharBoxStyle),
                        typeof(Padding),
                        typeof(Padding),
                        typeof(CharBoxBorderInfo),
                        typeof(Font),
                        typeof(ContentAlignment)});
                // When no public constructor has this exact signature, control falls through to
                // the base conversion.
                if (ctor != null)
                {
                    {
                        // Arguments are read from the instance's current properties, in the same
                        // order as the parameter types above.
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                            ctor,
                            new object[]{
                                info.AutoSize,
                                info.Size,
                                info.BackColor,
                                info.ForeColor,
                                info.Style,
                                info.Margin,
                                info.Padding,
                                info.Border,
                                info.Font,
                                info.ContentAlignment});
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Same scheme as the input-box converter, with the literal text added as an eleventh
    /// constructor argument.
    /// </summary>
    internal class LiteralBoxInfoTypeConverter
        : CommonTypeConverter
    {
        public override bool CanConvertTo(
           ITypeDescriptorContext context,
           Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
             ITypeDescriptorContext context,
             System.Globalization.CultureInfo culture,
             object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                    && value != null && value is LiteralBoxInfo)
            {
                LiteralBoxInfo info = (LiteralBoxInfo)value;
                // The first ten parameter types match the input-box constructor; the trailing
                // string takes info.Text.
                System.Reflection.ConstructorInfo ctor =
                    typeof(LiteralBoxInfo).GetConstructor(
                        new Type[]{
                        typeof(bool),
                        typeof(Size),
                        typeof(Color),
                        typeof(Color),
                        typeof(CharBoxStyle),
                        typeof(Padding),
                        typeof(Padding),
                        typeof(CharBoxBorderInfo),
                        typeof(Font),
                        typeof(ContentAlignment),
                        typeof(string)});
                // A missing eleven-argument constructor leads to the base conversion.
                if (ctor != null)
                {
                    {
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                            ctor,
                            new object[]{
                                info.AutoSize,
                                info.Size,
                                info.BackColor,
                                info.ForeColor,
                                info.Style,
                                info.Margin,
                                info.Padding,
                                info.Border,
                                info.Font,
                                info.ContentAlignment,
                                info.Text});
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Same scheme, extended with the separator's shape and its own size.
    /// </summary>
    internal class SeparatorBoxInfoTypeConverter
        : CommonTypeConverter
    {
        public override bool CanConvertTo(
           ITypeDescriptorContext context,
           Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
             ITypeDescriptorContext context,
             System.Globalization.CultureInfo culture,
             object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                    && value != null && value is SeparatorBoxInfo)
            {
                SeparatorBoxInfo info = (SeparatorBoxInfo)value;
                // Two Size parameters appear in this list. The first is the box Size and the last
                // is SeparatorSize; only their position tells them apart, so the argument order
                // below must keep them in the same slots.
                System.Reflection.ConstructorInfo ctor =
                    typeof(SeparatorBoxInfo).GetConstructor(
                        new Type[]{
                        typeof(bool),
                        typeof(Size),
                        typeof(Color),
                        typeof(Color),
                        typeof(CharBoxStyle),
                        typeof(Padding),
                        typeof(Padding),
                        typeof(CharBoxBorderInfo),
                        typeof(Font),
                        typeof(ContentAlignment),
                        typeof(SeparatorShape),
                        typeof(Size)});
                // A missing twelve-argument constructor leads to the base conversion.
                if (ctor != null)
                {
                    {
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                            ctor,
                            new object[]{
                                info.AutoSize,
                                info.Size,
                                info.BackColor,
                                info.ForeColor,
                                info.Style,
                                info.Margin,
                                info.Padding,
                                info.Border,
                                info.Font,
                                info.ContentAlignment,
                                info.Shape,
                                info.SeparatorSize});
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Describes a whole CharBoxInfoCollection as a call to a constructor that takes an array of
    /// its items.
    /// </summary>
    internal class CharBoxInfoCollectionTypeConverter
        : CommonTypeConverter
    {
        public override bool CanConvertTo(
           ITypeDescriptorContext context,
           Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
             ITypeDescriptorContext context,
             System.Globalization.CultureInfo culture,
             object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                    && value != null && value is CharBoxInfoCollection)
            {
                CharBoxInfoCollection s_value = (CharBoxInfoCollection)value;

                // The constructor is looked up by its single CharBoxInfo[] parameter.
                System.Reflection.ConstructorInfo ctor =
                    typeof(CharBoxInfoCollection).GetConstructor(new Type[] { typeof(CharBoxInfo[]) });
                if (ctor != null)
                {
                    {
                        // The items are copied by index into an array of exactly Count elements.
                        // For example, a collection of 3 items gives arg[0] to arg[2] in
                        // collection order. An empty collection gives a zero-length array, which
                        // describes an empty collection.
                        CharBoxInfo[] arg = new CharBoxInfo[s_value.Count];
                        for (int i = 0; i < s_value.Count; i++)
                        {
                            arg[i] = s_value[i];
                        }
                        // The array is wrapped in a one-element object[] because the constructor
                        // takes one array parameter. Passing arg directly would be read as one
                        // argument per item.
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                            ctor, new object[] { arg });
                    }
                }
            }
            // A non-matching destination, a null or foreign value, or a missing array constructor
            // is handled by CommonTypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    #endregion
}
