using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;

namespace C1.Framework
{
    /// <summary>
    /// Provides a type converter for converting <see cref="C1Icon"/> objects to other representations or types.
    /// </summary>
    /// <exclude />
    class C1IconConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Determines whether the standard values can be obtained from all contexts.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The values are exclusive, so the property grid shows a fixed drop-down of icon kinds
            // and "None".
            return true;
        }

        /// <summary>
        /// Determines whether the standard values returned from <see cref="GetStandardValues"/>
        /// constitute an exclusive list of possible values.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the <see cref="C1Icon"/> derived object.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        /// <returns>A collection containing a list of standard values for the data type that this type converter is designed for.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                List<string> values = new List<string>();
                values.Add("C1BitmapIcon");
                values.Add("C1FontIcon");
                values.Add("C1PathIcon");
                values.Add(C1.Win.DesignStrings.None);

                return new StandardValuesCollection(values);
            }

            return base.GetStandardValues(context);
        }

        /// <summary>
        /// Returns whether this converter can convert an object from the given source type to the type of this converter.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        /// <param name="sourceType">A <see cref="Type"/> that represents the type you wish to convert from.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if(sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        /// <param name="destinationType">A <see cref="Type"/> that represents the type you wish to convert to.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if(destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The value to convert.</param>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (context != null)
            {
                // Accepts only the names listed in GetStandardValues. Any other string, including
                // "None", gives null, which clears the property. A new icon starts at 16x16.
                switch ((string)value)
                {
                    case "C1BitmapIcon":
                        return new C1BitmapIcon { Size = new Size(16, 16) };
                    case "C1FontIcon":
                        return new C1FontIcon { Size = new Size(16, 16) };
                    case "C1PathIcon":
                        return new C1PathIcon { Size = new Size(16, 16) };
                    default:
                        return null;
                }
            }

            // Without a context the base converter is used, which does not handle strings.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the arguments.
        /// </summary>
        /// <param name="context">A <see cref="ITypeDescriptorContext"/> containing context of this converter.</param>
        /// <param name="culture">The <see cref="System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The <see cref="Type"/> to convert the value parameter to.</param>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Null converts to the "None" text for any destination type, matching the choice that
            // cleared it.
            if (value == null)
            {
                return C1.Win.DesignStrings.None;
            }

            C1Icon icon = value as C1Icon;
            
            if (icon != null)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // A constructor call is produced only with empty padding and a matching
                    // constructor. Otherwise the type name is returned, even when an
                    // InstanceDescriptor was requested.
                    if (icon.Padding.IsEmpty)
                    {
                        C1FontIcon fonticon = value as C1FontIcon;
                        if (fonticon != null)
                        {
                            return new InstanceDescriptor(
                                typeof(C1FontIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(string), typeof(Font), typeof(Color) }),
                                new object[] { fonticon.Key, fonticon.Size, fonticon.Color, fonticon.Text, fonticon.Font, fonticon.BackColor },
                                true);
                        }

                        C1BitmapIcon bitmapicon = value as C1BitmapIcon;
                        // Bitmap icons qualify only with Auto monochrome and Fill stretch. Source
                        // selects the image constructor, otherwise ImageList and ImageIndex are
                        // used.
                        if (bitmapicon != null && bitmapicon.ShowAsMonochrome == ShowAsMonochrome.Auto && bitmapicon.Stretch == Stretch.Fill)
                        {
                            if (bitmapicon.Source != null)
                            {
                                return new InstanceDescriptor(
                                    typeof(C1BitmapIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(Image) }),
                                    new object[] { bitmapicon.Key, bitmapicon.Size, bitmapicon.Color, bitmapicon.Source },
                                    true);
                            }
                            else
                            {
                                return new InstanceDescriptor(
                                    typeof(C1BitmapIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(object), typeof(int) }),
                                    new object[] { bitmapicon.Key, bitmapicon.Size, bitmapicon.Color, bitmapicon.ImageList, bitmapicon.ImageIndex },
                                    true);
                            }
                        }

                        C1PathIcon pathicon = value as C1PathIcon;
                        if (pathicon != null)
                        {
                            // Path icons qualify only with an empty view box, zero stroke and
                            // smoothing on.
                            if (pathicon.ViewBox.IsEmpty && pathicon.StrokeThickness == 0f && pathicon.AllowSmoothing)
                            {
                                if (pathicon.Padding.IsEmpty && pathicon.StrokeThickness == 0f)
                                {
                                    return new InstanceDescriptor(
                                        typeof(C1PathIcon).GetConstructor(new Type[] { typeof(string), typeof(Size), typeof(Color), typeof(string), typeof(Color) }),
                                        new object[] { pathicon.Key, pathicon.Size, pathicon.Color, pathicon.Data, pathicon.BackColor },
                                        true);
                                }
                            }
                        }
                    }
                }
                
                return value.GetType().Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Provides a user interface for editing a collection of <see cref="C1Icon"/> objects.
    /// </summary>
    class C1IconCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1IconCollectionEditor"/> class.
        /// </summary>
        /// <param name="type">Specifies the <see cref="Type"/> of the collection</param>
        public C1IconCollectionEditor(Type type) : base(type)
        {

        }

        /// <summary>
        /// Creates an array of <see cref="Type"/> objects that can be created for the collection.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            // The same three kinds offered by the converter's drop-down, in the same order.
            List<Type> newItemTypes = new List<Type>();
            newItemTypes.Add(typeof(C1BitmapIcon));
            newItemTypes.Add(typeof(C1FontIcon));
            newItemTypes.Add(typeof(C1PathIcon));
            return newItemTypes.ToArray();
        }
    }
}
