/*
 * Holds a typed theme property value in one of three states: a constant, a reference to another
 * theme property, or empty, and reads and writes it through the serializer. The generic base class
 * keeps the state and the logic for lookup, comparison and reference rewriting. Each concrete
 * subclass supplies how its constant is read, written and turned into a string, how a fresh or
 * empty instance is made, and which ValueConverter turns a referenced property's raw value into T.
 * A lookup prefers the constant and otherwise follows the reference and converts its current
 * value. Reference rewriting builds new instances and returns the same object when nothing
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Every path that changes the state sets either the constant or the reference and clears the
    /// other, so the two are never set together; m_Value is reset to default(T) whenever it is not
    /// the active part.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ThemeValue<T> : ThemeValueBase
    {
        /// <summary>
        /// These are the element names for the two serialized forms; SerializeReadProp dispatches
        /// on them, and the subclasses write their constant under c_propValue so that reading
        /// matches writing.
        /// </summary>
        private const string c_propRef = "Ref";
        protected const string c_propValue = "Value";

        protected
        ThemeValue()
        {
        }

        /// <summary>
        /// Any value passed here counts as set, including default(T); for example, new
        /// ThemeFloatValue(0f) is a constant 0, not an empty value.
        /// </summary>
        public
        ThemeValue(T value)
        {
            m_Value = value;
            m_IsValueSet = true;
        }

        /// <summary>
        /// Passing null leaves both the reference and the constant unset, which gives an empty
        /// value.
        /// </summary>
        public
        ThemeValue(ThemePropBase r)
        {
            m_Ref = r;
        }

        /// <summary>
        /// SerializeReadValue reads only the content of a Value element, while SerializeWriteValue
        /// writes the whole element, including its name.
        /// </summary>
        public abstract T SerializeReadValue(Serializer serializer);

        public abstract void SerializeWriteValue(Serializer serializer);

        /// <summary>
        /// Storing default(T) matters because Equals compares m_Value even when it is not set;
        /// without it, two empty values could compare unequal.
        /// </summary>
        protected override void
        SerializeReset()
        {
            m_Ref = null;
            m_IsValueSet = false;
            m_Value = default(T);
        }

        protected override void
        SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            switch (propName)
            {
                // A reference is not returned directly; it arrives through the SetReference
                // callback, so the state changes only when the serializer invokes that callback.
                case c_propRef:
                    serializer.ReadRef(SetReference);
                    return;

                // Reading a Value element makes this a constant and drops any reference that is
                // already set.
                case c_propValue:
                    m_Value = SerializeReadValue(serializer);
                    m_IsValueSet = true;
                    m_Ref = null;
                    return;

                // Unrecognized element names are skipped rather than treated as an error.
                default:
                    serializer.SkipCurrentElement();
                    return;
            }
        }

        /// <summary>
        /// The resolved object is cast to ThemePropBase, which throws InvalidCastException if it is
        /// some other type. m_Value is cleared so that equality between two references does not
        /// depend on a leftover constant.
        /// </summary>
        private void
        SetReference(Serializer s, object propRef)
        {
            m_Ref = (ThemePropBase)propRef;
            m_IsValueSet = false;
            m_Value = default(T);
        }

        /// <summary>
        /// At most one element is written: Ref when there is a reference, otherwise Value when
        /// there is a constant. An empty value writes nothing.
        /// </summary>
        protected override void
        SerializeWrite(Serializer serializer)
        {
            if (m_Ref != null)
            {
                serializer.WriteRefProp(c_propRef, m_Ref);
            }
            else if (m_IsValueSet)
            {
                SerializeWriteValue(serializer);
            }
        }

        /// <summary>
        /// Only constants have a string form; a reference or an empty value gives null. The base
        /// SerializeValueToString also returns null, so ThemeBlendValue and ThemeColorBlendValue
        /// give null even for constants.
        /// </summary>
        public override string
        SerializeToString(Serializer serializer)
        {
            if (m_IsValueSet)
                return SerializeValueToString(serializer, m_Value);
            return null;
        }

        /// <summary>
        /// Parsing always produces a constant. For subclasses that do not override
        /// SerializeValueFromString, the stored constant becomes default(T) whatever the text was.
        /// </summary>
        public override void
        SerializeFromString(Serializer serializer, string value)
        {
            m_Ref = null;
            m_IsValueSet = true;
            m_Value = SerializeValueFromString(serializer, value);
        }

        public virtual T
        SerializeValueFromString(Serializer serializer, string value)
        {
            return default(T);
        }

        public virtual string
        SerializeValueToString(Serializer serializer, T value)
        {
            return null;
        }

        /// <summary>
        /// The subclass's Converter maps the referenced property's raw value first, and the result
        /// is then unboxed or cast to T. For example, ThemeColorValue uses VcColor, so a referenced
        /// ThemeBackground that has no solid color yields Color.Transparent.
        /// </summary>
        protected virtual T
        ConvertReferenceValue(object value)
        {
            return (T)Converter.ConvertFrom(value);
        }

        /// <summary>
        /// Goes through Value, so it throws ThemeValueNotSpecifiedException when the value is empty
        /// or the referenced property has no value.
        /// </summary>
        protected override object
        GetValue()
        {
            return Value;
        }

        /// <summary>
        /// The direct reference is compared by identity. A constant can contain references only if
        /// it implements IThemeItemRefOwner, so plain constants such as a double or a Color never
        /// do.
        /// </summary>
        public override bool
        ContainsReference(ThemeItem r)
        {
            if (m_Ref == r)
                return true;

            if (IsValueConst)
            {
                var refOwner = m_Value as IThemeItemRefOwner;
                if (refOwner != null)
                    return refOwner.ContainsReference(r);
            }

            return false;
        }

        /// <summary>
        /// Items are appended without clearing the list, so results from several values can be
        /// gathered into one list. A reference contributes only that item; a constant contributes
        /// whatever its IThemeItemRefOwner implementation reports.
        /// </summary>
        public override void
        GetReferences(List<ThemeItem> references)
        {
            if (m_Ref != null)
            {
                references.Add(m_Ref);
            }
            else
            {
                if (!IsValueConst)
                    return;

                var refOwner = m_Value as IThemeItemRefOwner;
                if (refOwner == null)
                    return;

                refOwner.GetReferences(references);
            }
        }

        /// <summary>
        /// Never modifies this object. When oldRef is involved, a new instance is built; a null
        /// newRef means the reference is removed and the current value is copied in as a constant.
        /// For example, a ThemeColorValue that refers to a property holding Color.Red becomes a new
        /// constant Red. If the referenced property has no value, the shared EmptyInstance is
        /// returned.
        /// </summary>
        public override ThemeValueBase
        ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
        {
            if (m_Ref == oldRef)
            {
                if (newRef == null)
                {
                    // oldRef only
                    if (!((ThemePropBase)oldRef).HasValue)
                        return EmptyInstance;

                    // The cast of oldRef is valid here because it equals m_Ref. The converted
                    // value may itself hold oldRef, for example a blend, so that inner reference
                    // is replaced as well.
                    T val = ConvertReferenceValue(((ThemePropBase)oldRef).Value);

                    var refOwner = val as IThemeItemRefOwner;
                    if (refOwner != null)
                        val = (T)refOwner.ReplaceReference(oldRef, newRef);

                    // CreateInstance returns the concrete subclass, so the cast to ThemeValue<T>
                    // holds, and a value copied from a reference keeps its subclass type.
                    var newValue = (ThemeValue<T>)CreateInstance();
                    newValue.m_Value = val;
                    newValue.m_IsValueSet = true;
                    return newValue;
                }
                else
                {
                    // Both oldRef and newRef.
                    // Change ref to newRef.
                    var newValue = (ThemeValue<T>)CreateInstance();
                    // The new reference is cast to ThemePropBase, which throws
                    // InvalidCastException if newRef is a different kind of ThemeItem.
                    newValue.m_Ref = (ThemePropBase)newRef;
                    return newValue;
                }
            }
            else if (IsValueConst)
            {
                // The constant is rebuilt only if it actually contains oldRef; otherwise this same
                // object is returned, so an unchanged value keeps its identity.
                var refOwner = m_Value as IThemeItemRefOwner;
                if (refOwner == null || !refOwner.ContainsReference(oldRef))
                    return this;

                var newValue = (ThemeValue<T>)CreateInstance();
                newValue.m_Value = (T)refOwner.ReplaceReference(oldRef, newRef);
                newValue.m_IsValueSet = true;
                return newValue;
            }
            else
            {
                // The value is empty, so there is no reference to replace.
                return this;
            }
        }

        /// <summary>
        /// The reference is compared by object identity, not by path; IsStateEqual compares paths
        /// instead. Two empty values are equal because m_Value is always default(T) when it is not
        /// set.
        /// </summary>
        public override bool
        Equals(object obj)
        {
            var propValue = obj as ThemeValue<T>;
            if (propValue == null)
                return false;

            return m_Ref == propValue.m_Ref
                && m_IsValueSet == propValue.m_IsValueSet
                && Utils.Utils.IsEqual(m_Value, propValue.m_Value);
        }

        /// <summary>
        /// Only the active part is hashed: the constant's hash for a constant, the reference's hash
        /// for a reference, and 0 for an empty value or a null constant.
        /// </summary>
        public override int
        GetHashCode()
        {
            if (m_IsValueSet)
            {
                if (m_Value != null)
                    return m_Value.GetHashCode();
                else
                    return 0;
            }
            else
            {
                if (m_Ref != null)
                    return m_Ref.GetHashCode();
                else
                    return 0;
            }
        }

        /// <summary>
        /// The constant is checked first, then the reference. A reference is resolved and converted
        /// on every call with nothing cached, so a change to the referenced property shows on the
        /// next read. Returns false with default(T) when the value is empty or the referenced
        /// property has no value.
        /// </summary>
        public bool
        TryGetValue(out T value)
        {
            if (m_IsValueSet)
            {
                value = m_Value;
                return true;
            }
            else if (m_Ref != null)
            {
                if (!m_Ref.HasValue)
                {
                    value = default(T);
                    return false;
                }
                else
                {
                    value = ConvertReferenceValue(m_Ref.Value);
                    return true;
                }
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        /// <summary>
        /// Throws instead of returning default(T); check HasValue or call TryGetValue first if the
        /// value may be missing.
        /// </summary>
        public
        T Value
        {
            get
            {
                T val;
                if (!TryGetValue(out val))
                    throw new ThemeValueNotSpecifiedException(this);

                return val;
            }
        }

        /// <summary>
        /// Gives the same answer as TryGetValue's success result but without converting a
        /// referenced value.
        /// </summary>
        public override bool
        HasValue
        {
            get
            {
                if (m_IsValueSet)
                    return true;
                else if (m_Ref != null && m_Ref.HasValue)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// True only for constants; a reference whose target has a value reports HasValue but not
        /// IsValueConst.
        /// </summary>
        public override bool
        IsValueConst
        {
            get { return m_IsValueSet; }
        }

        public override bool
        IsEmpty
        {
            get { return m_Ref == null && !m_IsValueSet; }
        }

        public override ThemePropBase
        Ref
        {
            get { return m_Ref; }
        }

        /// <summary>
        /// Unlike Equals, references are compared by path through Utils.IsRefPathEqual. A constant
        /// and a reference are never state-equal, even if they would yield the same value. Two
        /// empty values fall through to IsRefPathEqual with two nulls.
        /// </summary>
        public override bool
        IsStateEqual(ThemeValueBase obj)
        {
            var other = obj as ThemeValue<T>;

            if (other == null)
                return false;

            if (IsValueConst && other.IsValueConst)
            {
                var refOwner = m_Value as IThemeItemRefOwner;
                if (refOwner == null)
                    return Utils.Utils.IsEqual(m_Value, other.m_Value);

                return refOwner.IsStateEqual(other.m_Value);
            }
            else if (IsValueConst != other.IsValueConst)
                return false;
            else
                return Utils.Utils.IsRefPathEqual(m_Ref, other.m_Ref);
        }

        private ThemePropBase m_Ref;
        private bool m_IsValueSet;
        /// <summary>
        /// m_Value is protected so that a subclass's SerializeWriteValue can write it directly; it
        /// is meaningful only while m_IsValueSet is true.
        /// </summary>
        protected T m_Value;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeDoubleValue
    : ThemeValue<double>
    {
        /// <summary>
        /// This shared empty instance is what EmptyInstance returns, so empty results from
        /// ReplaceReference are this same object.
        /// </summary>
        static readonly public ThemeDoubleValue Empty = new ThemeDoubleValue();

        /// <summary>
        /// The parameterless constructor creates an empty value; CreateInstance uses it before
        /// filling in the new state.
        /// </summary>
        internal
        ThemeDoubleValue()
        {
        }

        public
        ThemeDoubleValue(double value)
        : base(value)
        {
        }

        public
        ThemeDoubleValue(ThemePropBase r)
        : base(r)
        {
        }

        public override double
        SerializeReadValue(Serializer serializer)
        {
            return serializer.ReadDouble();
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WriteDoubleProp(c_propValue, m_Value);
        }

        /// <summary>
        /// The invariant culture makes 0.5 always become "0.5", whatever the current culture of the
        /// thread is.
        /// </summary>
        public override string
        SerializeValueToString(Serializer serializer, double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NumberStyles.Any accepts surrounding white space, a sign and an exponent, so " 1e3 "
        /// parses as 1000. Text that does not parse raises SerializerException, which is given the
        /// reader.
        /// </summary>
        public override double
        SerializeValueFromString(Serializer serializer, string value)
        {
            double r;
            if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out r))
            {
                throw new SerializerException(string.Format(Strings.InvalidString, value, typeof(double)), serializer.Reader);
            }
            return r;
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeDoubleValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        /// <summary>
        /// VcDouble keeps the base pass-through ConvertFrom, so a referenced value must already be
        /// a boxed double or the unboxing in ConvertReferenceValue throws.
        /// </summary>
        public override ValueConverter
        Converter
        {
            get { return ValueConverter.Double; }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeFloatValue
    : ThemeValue<float>
    {
        static readonly public ThemeFloatValue Empty = new ThemeFloatValue();
        /// <summary>
        /// Zero and One are shared constant instances, alongside the shared Empty.
        /// </summary>
        static readonly public ThemeFloatValue Zero = new ThemeFloatValue(0f);
        static readonly public ThemeFloatValue One = new ThemeFloatValue(1f);

        internal
        ThemeFloatValue()
        {
        }

        public
        ThemeFloatValue(float value)
        : base(value)
        {
        }

        public
        ThemeFloatValue(ThemePropBase r)
        : base(r)
        {
        }

        public override float
        SerializeReadValue(Serializer serializer)
        {
            return serializer.ReadFloat();
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WriteFloatProp(c_propValue, m_Value);
        }

        public override string
        SerializeValueToString(Serializer serializer, float value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public override float
        SerializeValueFromString(Serializer serializer, string value)
        {
            float r;
            if (!float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out r))
            {
                throw new SerializerException(string.Format(Strings.InvalidString, value, typeof(float)), serializer.Reader);
            }
            return r;
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeFloatValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        /// <summary>
        /// VcFloat.CanReference returns false for every item, so no theme item kind is accepted as
        /// a reference target for float values.
        /// </summary>
        public override ValueConverter
        Converter
        {
            get { return ValueConverter.Float; }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeColorValue
    : ThemeValue<Color>
    {
        static readonly public ThemeColorValue Empty = new ThemeColorValue();
        static readonly public ThemeColorValue White = new ThemeColorValue(Color.White);
        static readonly public ThemeColorValue Transparent = new ThemeColorValue(Color.Transparent);

        internal
        ThemeColorValue()
        {
        }

        public
        ThemeColorValue(Color value)
        : base(value)
        {
        }

        public
        ThemeColorValue(ThemePropBase r)
        : base(r)
        {
        }

        public override Color
        SerializeReadValue(Serializer serializer)
        {
            return serializer.ReadColor();
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            // Writes the whole Value element through the serializer's color writer, which pairs
            // with ReadColor in SerializeReadValue.
            serializer.WriteColorProp(c_propValue, m_Value);
        }

        public override string
        SerializeValueToString(Serializer serializer, Color value)
        {
            return Utils.Utils.ColorToString(value);
        }

        public override Color
        SerializeValueFromString(Serializer serializer, string value)
        {
            Color r;
            // Text that Utils.TryColorFromString rejects raises SerializerException rather than
            // leaving a default color in place.
            if (!Utils.Utils.TryColorFromString(value, out r))
            {
                throw new SerializerException(string.Format(Strings.InvalidString, value, typeof(Color)), serializer.Reader);
            }
            return r;
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeColorValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        /// <summary>
        /// VcColor reduces a referenced ThemeBackground to its solid color, or to Transparent when
        /// the background has none.
        /// </summary>
        public override ValueConverter
        Converter
        {
            get { return ValueConverter.Color; }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeEnumValue<T>
    : ThemeValue<T>
    where T : struct
    {
        /// <summary>
        /// Because this static field is in a generic class, each enum type T gets its own Empty
        /// instance.
        /// </summary>
        static readonly public ThemeEnumValue<T> Empty = new ThemeEnumValue<T>();

        public
        ThemeEnumValue()
        {
        }

        public
        ThemeEnumValue(T value)
        : base(value)
        {
        }

        public
        ThemeEnumValue(ThemePropBase r)
        : base(r)
        {
        }

        /// <summary>
        /// ValueConverter.Enum&lt;T&gt;() caches converters, so every call here for the same T
        /// returns the same instance.
        /// </summary>
        public override ValueConverter
        Converter
        {
            get { return ValueConverter.Enum<T>(); }
        }

        public override T
        SerializeReadValue(Serializer serializer)
        {
            return (T)serializer.ReadEnum(typeof(T));
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WriteEnumProp<T>(c_propValue, m_Value);
        }

        /// <summary>
        /// Enum ToString gives the member name, or the number when the value is not a defined
        /// member.
        /// </summary>
        public override string
        SerializeValueToString(Serializer serializer, T value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and also accepts numeric text and comma-separated names.
        /// Any failure, including null or empty text, is rethrown as SerializerException.
        /// </summary>
        public override T
        SerializeValueFromString(Serializer serializer, string value)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), value);
            }
            catch (Exception)
            {
                throw new SerializerException(string.Format(Strings.InvalidString, value, typeof(T)), serializer.Reader);
            }
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeEnumValue<T>();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }
    }

    public class ThemeGradientCenterValue
    : ThemeValue<Point>
    {
        /// <summary>
        /// The shared Default instance is a constant holding this point.
        /// </summary>
        static readonly public Point DefaultValue = new Point(50, 50);
        static readonly public ThemeGradientCenterValue Empty = new ThemeGradientCenterValue();
        static readonly public ThemeGradientCenterValue Default = new ThemeGradientCenterValue(DefaultValue);

        internal
        ThemeGradientCenterValue()
        {
        }

        public
        ThemeGradientCenterValue(Point value)
        : base(value)
        {
        }

        public
        ThemeGradientCenterValue(ThemePropBase r)
        : base(r)
        {
        }

        public override Point
        SerializeReadValue(Serializer serializer)
        {
            return serializer.ReadPoint();
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WritePointProp(c_propValue, m_Value);
        }

        public override string
        SerializeValueToString(Serializer serializer, Point value)
        {
            return Utils.Utils.PointToString(value);
        }

        public override Point
        SerializeValueFromString(Serializer serializer, string value)
        {
            Point r;
            if (!Utils.Utils.TryPointFromString(value, out r))
            {
                throw new SerializerException(string.Format(Strings.InvalidString, value, typeof(Point)), serializer.Reader);
            }
            return r;
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeGradientCenterValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        public override ValueConverter
        Converter
        {
            get { return ValueConverter.GradientCenter; }
        }
    }

    public class ThemeBlendValue
    : ThemeValue<ThemeBlend>
    {
        static readonly public ThemeBlendValue Empty = new ThemeBlendValue();
        static readonly public ThemeBlendValue Default = new ThemeBlendValue(ThemeBlend.Default);

        internal
        ThemeBlendValue()
        {
        }

        public
        ThemeBlendValue(ThemeBlend value)
        : base(value)
        {
        }

        /// <summary>
        /// The items are wrapped in a new ThemeBlend, so the value is a constant.
        /// </summary>
        public
        ThemeBlendValue(params ThemeBlendItem[] value)
        : base(new ThemeBlend(value))
        {
        }

        public
        ThemeBlendValue(ThemePropBase r)
        : base(r)
        {
        }

        /// <summary>
        /// Each read fills a new ThemeBlend, so separately read values never share one object.
        /// There is no string override, so SerializeToString gives null for this type.
        /// </summary>
        public override ThemeBlend
        SerializeReadValue(Serializer serializer)
        {
            var value = new ThemeBlend();
            serializer.ReadObject(value);
            return value;
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WriteObjectProp(c_propValue, m_Value, false);
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeBlendValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        public override ValueConverter
        Converter
        {
            get { return ValueConverter.ThemeBlend; }
        }
    }

    public class ThemeColorBlendValue
    : ThemeValue<ThemeColorBlend>
    {
        static readonly public ThemeColorBlendValue Empty = new ThemeColorBlendValue();
        static readonly public ThemeColorBlendValue Default = new ThemeColorBlendValue(ThemeColorBlend.Default);

        internal
        ThemeColorBlendValue()
        {
        }

        public
        ThemeColorBlendValue(ThemeColorBlend value)
        : base(value)
        {
        }

        public
        ThemeColorBlendValue(params ThemeColorBlendItem[] value)
        : base(new ThemeColorBlend(value))
        {
        }

        public
        ThemeColorBlendValue(ThemePropBase r)
        : base(r)
        {
        }

        public override ThemeColorBlend
        SerializeReadValue(Serializer serializer)
        {
            // As with ThemeBlendValue, each read creates its own object, and there is no string
            // form.
            var value = new ThemeColorBlend();
            serializer.ReadObject(value);
            return value;
        }

        public override void
        SerializeWriteValue(Serializer serializer)
        {
            serializer.WriteObjectProp(c_propValue, m_Value, false);
        }

        protected override ThemeValueBase
        CreateInstance()
        {
            return new ThemeColorBlendValue();
        }

        protected override ThemeValueBase
        EmptyInstance
        {
            get { return Empty; }
        }

        public override ValueConverter
        Converter
        {
            get { return ValueConverter.ThemeColorBlend; }
        }
    }
}
