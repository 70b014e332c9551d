/*
 * Describes a border line as a style plus a color, with value equality, cloning, and a
 * PropertyChanged event raised when either part changes. LineWidth maps each style to the pixel
 * width it occupies. LineConverter lets the designer write a Line as a "new Line(style, color)"
 * call through an InstanceDescriptor, show its properties as expandable, and rebuild it from
 * edited Style and Color values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [Serializable()]
    [TypeConverter(typeof(LineConverter))]
    public class Line : ICloneable
    {

        #region Static (Shared in VB.Net) fields and constructor

        /// <summary>
        /// Returns a new instance on every call, so changing the result does not affect any other
        /// Line.
        /// </summary>
        public static Line Empty
        {
            get
            {
                return new Line(LineStyle.None, Color.Empty);
            }
        }

        #endregion


        #region Fields

        private LineStyle _style;
        private Color _color;
        /// <summary>
        /// Subscribers are left out when the line is serialized.
        /// </summary>
        [NonSerialized()]
        private PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region Constructor

        public Line() : this(LineStyle.None, Color.Empty) { }

        public Line(LineStyle lineStyle, Color color)
        {
            this._style = lineStyle;
            this._color = color;
        }

        #endregion

        #region Properties

        #region Public

        [
        SRDescription("Line.Style"),
        EditorAttribute("GrapeCity.Win.Spread.InputMan.CellType.Design.LineStyleEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))
        ]
        public LineStyle Style
        {
            get
            {
                return this._style;
            }
            set
            {
                // Undefined numeric values, such as (LineStyle)99, throw before anything changes.
                if (!Enum.IsDefined(typeof(LineStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(LineStyle));
                }
                // PropertyChanged is raised only for a real change; assigning the current style is
                // silent.
                if (this._style != value)
                {
                    this._style = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Style"));
                }
            }
        }


        [
        SRDescription("Line.Color"),
        ]
        public Color Color
        {
            get
            {
                return this._color;
            }
            set
            {
                if (value != this._color)
                {
                    this._color = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Color"));
                }
            }
        }

        /// <summary>
        /// Width of this line.
        /// </summary>
        /// <remarks>
        /// This is readonly.
        /// </remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public int LineWidth
        {
            get
            {
                // Width in pixels: None 0, Single 1, Double 3, Thick, Inset and Raised 2, the
                // dotted and dashed styles 1, and any other value 0.
                switch (Style)
                {
                    case LineStyle.None:
                        return 0;

                    case LineStyle.Single:
                        return 1;

                    case LineStyle.Double:
                        return 3;

                    case LineStyle.Thick:
                    case LineStyle.Inset:
                    case LineStyle.Raised:
                        return 2;

                    case LineStyle.Dotted:
                    case LineStyle.Dashed:
                    case LineStyle.DashDotDot:
                    case LineStyle.DashDot:
                    case LineStyle.Hair:
                        return 1;

                    default:
                        return 0;
                }
            }
        }
        #endregion

        #region Internal

        internal event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                this._propertyChanged += value;
            }
            remove
            {
                this._propertyChanged -= value;
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, e);
            }
        }
        #endregion

        #endregion

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            if (!(obj is Line))
            {
                return false;
            }

            Line l = (Line)obj;

            // Two lines are equal when color and style match; a null or non-Line argument gives
            // false.
            return Color == l.Color
                    && Style == l.Style;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Produces text such as "Color [Red], Single", since Color.ToString wraps the color
            // name.
            return string.Format("{0}, {1}", Color, Style);
        }
        #endregion


        #region ICloneable

        public object Clone()
        {
            // Copies style and color only; PropertyChanged subscribers stay with the original.
            return new Line(Style, Color);
        }

        #endregion
    }

    internal class LineConverter : CommonTypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // InstanceDescriptor is what the designer serializer asks for when writing constructor
            // code.
            if (destType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
                // A null value shows as a text taken from resources, not as an empty string.
                if (value == null)
                {
                    return GrapeCity.Win.SR.GetString("FormatList.NullString");
                }
                else
                    return value.ToString();
            }
            else if (destinationType == typeof(InstanceDescriptor) && value != null && value is Line)
            {
                Line lineValue = (Line)value;

                // Looks up the (LineStyle, Color) constructor, so generated code calls it with
                // this line's style and color.
                ConstructorInfo ctor = typeof(Line).GetConstructor(new Type[] { typeof(LineStyle), typeof(Color) });

                if (ctor != null)
                {
                    return new InstanceDescriptor(ctor, new object[] { lineValue.Style, lineValue.Color});
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes Style, Color and the other browsable properties of the value, which lets the
            // property grid expand a Line.
            return TypeDescriptor.GetProperties(value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Expects both "Style" and "Color" entries; a missing entry yields null, and unboxing
            // it to LineStyle or Color throws.
            return new Line((LineStyle)propertyValues["Style"], (Color)propertyValues["Color"]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
