/*
 * Maps the raw values of referenced theme properties to the types that theme values need, and
 * states which theme item kinds each kind of value may reference. One shared converter per kind is
 * exposed as a static field. Enum converters are created on first request and cached per enum
 * type. All converters except VcColor and VcBackground return values unchanged; those two
 * translate between solid colors and backgrounds. ThemeValue<T>.ConvertReferenceValue calls
 * ConvertFrom and then casts the result to T.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Class is used for converting values from ThemeProp to different data types.
    /// </summary>
    public abstract class
    ValueConverter
    {
        /// <summary>
        /// This cache maps each enum type to its VcEnum&lt;T&gt;; Enum&lt;T&gt;() fills it on first
        /// use and reads from it after that.
        /// </summary>
        static Dictionary<Type, ValueConverter> enums = new Dictionary<Type, ValueConverter>();

        static readonly public VcColor Color = new VcColor();
        static readonly public VcBackground Background = new VcBackground();
        static readonly public VcInt Int = new VcInt();
        static readonly public VcDouble Double = new VcDouble();
        static readonly public VcFloat Float = new VcFloat();
        static readonly public VcFontSize FontSize = new VcFontSize();
        static readonly public VcBool Bool = new VcBool();
        static readonly public VcGradientCenter GradientCenter = new VcGradientCenter();
        static readonly public VcString String = new VcString();
        static readonly public VcFontName FontName = new VcFontName();
        static readonly public VcImage Image = new VcImage();
        static readonly public VcFont Font = new VcFont();
        static readonly public VcThickness Thickness = new VcThickness();
        static readonly public VcThemeBlend ThemeBlend = new VcThemeBlend();
        static readonly public VcThemeColorBlend ThemeColorBlend = new VcThemeColorBlend();

        protected
        ValueConverter()
        {
        }

        /// <summary>
        /// Converts given value to object of another type (only basic ones).
        /// Conversion may not succeed.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Another value.</returns>
        public virtual object
        ConvertFrom(object value)
        {
            // Passing the value through unchanged means it must already be of the target type for
            // the later cast to T to succeed.
            return value;
        }

        /// <summary>
        /// Non-enum converters report null here; VcEnum&lt;T&gt; reports its enum type.
        /// </summary>
        public virtual Type
        GetEnumType()
        {
            return null;
        }

        /// <summary>
        /// The first call for an enum type creates a VcEnum&lt;T&gt; and stores it, and later calls
        /// return that same object. For example, two calls for one enum type give one instance.
        /// </summary>
        public static ValueConverter
        Enum<T>()
        where T : struct
        {
            ValueConverter r;
            if (enums.TryGetValue(typeof(T), out r))
                return r;
            r = new VcEnum<T>();
            enums.Add(typeof(T), r);
            return r;
        }

        public abstract bool
        CanReference(ThemeItem ti);
    }

    public class
    VcColor
    : ValueConverter
    {
        /// <summary>
        /// A ThemeBackground is reduced to its solid color, or to Transparent when GetSolidColor
        /// has no value; every other value, including a Color, passes through unchanged.
        /// </summary>
        public override object
        ConvertFrom(object value)
        {
            var bg = value as ThemeBackground;
            if (bg == null)
                return base.ConvertFrom(value);

            var color = bg.GetSolidColor();
            return color.HasValue ? color.Value : System.Drawing.Color.Transparent;
        }

        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is BackgroundProp || ti is ColorProp;
        }
    }

    public class
    VcBackground
    : ValueConverter
    {
        /// <summary>
        /// A Color is wrapped in a new ThemeSolidBackground, and a ThemeBackground is returned as
        /// is.
        /// </summary>
        public override object
        ConvertFrom(object value)
        {
            ThemeBackground res;

            if (value is Color)
                res = new ThemeSolidBackground((Color)value);
            else
                res = value as ThemeBackground;

            // Anything else, including null, falls through to the base method and is returned
            // unchanged.
            if (res == null)
                return base.ConvertFrom(value);

            return res;
        }

        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is BackgroundProp || ti is ColorProp;
        }
    }

    public class
    VcInt
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is IntProp;
        }
    }

    public class
    VcDouble
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is DoubleProp;
        }
    }

    public class
    VcFloat
    : ValueConverter
    {
        /// <summary>
        /// Returning false for every item means no theme item can be the reference target of a
        /// float value.
        /// </summary>
        public override bool
        CanReference(ThemeItem ti)
        {
            return false;
        }
    }

    public class
    VcFontSize
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is FontSizeProp;
        }
    }

    public class
    VcEnum<T>
    : ValueConverter
    where T: struct
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is EnumProp<T>;
        }

        /// <summary>
        /// The generic argument of the runtime type is T itself, so this returns typeof(T).
        /// </summary>
        public override Type
        GetEnumType()
        {
            return GetType().GetGenericArguments()[0];
        }
    }

    public class
    VcBool
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is BoolProp;
        }
    }

    public class
    VcGradientCenter
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is GradientCenterProp;
        }
    }

    public class
    VcString
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is StringProp;
        }
    }

    public class
    VcFontName
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is FontNameProp;
        }
    }

    public class
    VcImage
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is ImageProp;
        }
    }

    public class
    VcFont
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is FontProp;
        }
    }

    public class
    VcThickness
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is ThicknessProp;
        }
    }

    public class
    VcThemeBlend
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is BlendProp;
        }
    }

    public class
    VcThemeColorBlend
    : ValueConverter
    {
        public override bool
        CanReference(ThemeItem ti)
        {
            return ti is ColorBlendProp;
        }
    }
}
