/*
 * MultiType wraps a value of any type and remembers its runtime type; MultiTypeAdaptiveConverter
 * lets Newtonsoft.Json rebuild one from JSON. Default serialization writes MultiType's public
 * ValueType field and _Value property, and those are the two keys ReadJson looks for. Each query
 * on MultiType (IsType, IsNumber, IsNull, GetValue) first unwraps a MultiType stored inside
 * another, so nesting is transparent to callers. Equals converts the other side's value into this
 * side's type before comparing, and the == and != operators build on it with their own null rules.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DataVisualization
{
    public class MultiTypeAdaptiveConverter : JsonConverter
    {
        /// <summary>
        /// Returns true for every type, so the converter never declines a type it is offered.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // You can set specific type to convert.
            return true;
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Reads the whole token first. Anything that is not a JSON object, or an object
            // without a usable ValueType, becomes a MultiType holding null.
            var jo = serializer.Deserialize(reader) as JObject;
            if(jo == null || jo["ValueType"] == null || jo["ValueType"].Type == JTokenType.Null || jo["ValueType"].Type == JTokenType.Undefined)
            {
                return new MultiType(null);
            }
            // Resolves the recorded type name back to a Type with System.Type.GetType.
            var type = System.Type.GetType(jo["ValueType"].ToString());
            // Enums are parsed from _Value's text with Enum.Parse, which accepts either a member
            // name or its numeric value.
            if(typeof(System.Enum).IsAssignableFrom(type))
            {
                return new MultiType(System.Enum.Parse(type,jo["_Value"].ToString()));
            }
            else
            {
                // Other types are chosen by their short Type.Name. String takes _Value's text and
                // Boolean reads it as bool. The names int and double keep the raw JSON value as
                // object, and any other name deserializes _Value's JSON text into the recorded
                // type.
                switch (type.Name)
                {
                    case "string":
                    case "String":
                        return new MultiType(jo["_Value"].ToString());
                    case "Boolean":
                        return new MultiType(jo.Value<bool>("_Value"));
                    case "int":
                    case "double":
                        return new MultiType(jo.Value<object>("_Value"));
                    default:
                        return new MultiType(JsonConvert.DeserializeObject(jo["_Value"].ToString(),type));
                }
            }
        }
        /// <summary>
        /// Writes the MultiType through the serializer's normal path, which produces the ValueType
        /// and _Value keys that ReadJson expects.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer,value);
        }
    }

    public class MultiType
    {
        /// <summary>
        /// Held privately and exposed read-only through _Value. ValueType stays null when the value
        /// is null.
        /// </summary>
        private object Value;
        public Type ValueType;
        public object _Value => this.Value;
        public MultiType(object value)
        {
            this.Value = value;
            if(value != null)
            {
                this.ValueType = value.GetType();
            }
        }

        /// <summary>
        /// True when the runtime type is exactly T or the value is assignable to T, so a base class
        /// or interface also matches. A null value never matches any type.
        /// </summary>
        internal bool IsType<T>()
        {
            if(this.Value is MultiType)
            {
                return ((MultiType)this.Value).IsType<T>();
            }
            if(this.Value == null)
            {
                return false;
            }else
            {
                return typeof(T) == this.Value.GetType() || this.Value is T;
            }
        }

        /// <summary>
        /// Counts only the listed integer, floating and decimal types, by exact runtime type. byte,
        /// sbyte, a numeric string, a boxed enum and null all return false.
        /// </summary>
        internal bool IsNumber()
        {
            if(this.Value is MultiType)
            {
                return ((MultiType)this.Value).IsNumber();
            }
            else
            {
                if (this.Value != null)
                {
                    var type = this.Value.GetType();
                    if(type == typeof(int) || type == typeof(short) || type == typeof(Int32) || type == typeof(long) ||
                        type == typeof(uint) || type == typeof(ushort) || type == typeof(UInt32) || type == typeof(ulong) ||
                        type == typeof(Int64) || type == typeof(UInt64) || type == typeof(Single) || type == typeof(float) ||
                        type == typeof(double) || type == typeof(Double) || type == typeof(decimal) || type == typeof(Decimal))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        
        internal bool IsNull()
        {
            if(this.Value is MultiType)
            {
                return ((MultiType)this.Value).IsNull();
            }
            else
            {
                return this.Value == null;
            }   
        }
        /// <summary>
        /// Returns default(T) for null, for example 0 for int. IConvertible values go through
        /// Convert.ChangeType, so a double 2.5 read as int gives 2 and 3.5 gives 4 (round half to
        /// even), while the text "abc" read as double throws. Other values are returned as they are
        /// when already T, turned into text when T is String, and otherwise rejected with an
        /// exception.
        /// </summary>
        internal T GetValue<T>()
        {
            if (this.Value == null)
            {
                return default(T);
            }
            else
            {
                if (this.Value is MultiType)
                {
                    return ((MultiType)this.Value).GetValue<T>();
                }
                else
                {
                    if (this.Value is IConvertible)
                    {
                        return (T)Convert.ChangeType(this.Value, typeof(T));
                    }
                    else if(this.Value is T)
                    {
                        return (T)this.Value;
                    }
                    else if(typeof(T) == typeof(String))
                    {
                        return (T)(object)this.Value.ToString();
                    }
                    else
                    {
                        throw new System.Exception("not support");
                    }
                }
            }
        }

        public override string ToString()
        {
            // A null value gives a null string rather than throwing.
            return this.Value?.ToString();
        }

        /// <summary>
        /// Only another MultiType can be equal: two nulls are equal, and a null on one side only is
        /// not. Otherwise the other value is converted into this value's runtime type, so
        /// MultiType(1) equals MultiType(1.0) and MultiType(1.0) equals MultiType("1"). Order
        /// matters: MultiType(1) equals MultiType(1.4), since 1.4 converts to int 1, but
        /// MultiType(1.4) does not equal MultiType(1). A failed conversion counts as not equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            MultiType objAsPart = obj as MultiType;
            if ((object)objAsPart != null)
            {
                if (objAsPart.Value == null && this.Value == null)
                {
                    return true;
                }
                else if (objAsPart.Value == null)
                {
                    return false;
                }
                else
                {
                    try
                    {
                        if (objAsPart.Value is IConvertible && this.Value is IConvertible)
                        {
                            return this.Value != null && objAsPart.Value != null ? Convert.ChangeType(this.Value, this.Value.GetType()).Equals(Convert.ChangeType(objAsPart.Value, this.Value.GetType())) : false;
                        }
                        else if (objAsPart.Value is IConvertible)
                        {
                            return this.Value != null && objAsPart.Value != null ? this.Value.Equals(Convert.ChangeType(objAsPart.Value, this.Value.GetType())) : false;
                        }
                        else if (this.Value is IConvertible)
                        {
                            return this.Value != null && objAsPart.Value != null ? (Convert.ChangeType(this.Value, this.Value.GetType()).Equals(objAsPart.Value)) : false;
                        }
                        else
                        {
                            return this.Value != null && objAsPart.Value != null ? this.Value.Equals(objAsPart.Value) : false;
                        }

                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Both operators test for null with object casts so they do not call themselves. Two nulls
        /// are equal, a single null is not, and otherwise Equals decides.
        /// </summary>
        public static bool operator ==(MultiType src, MultiType dst)
        {
            if ((object)src == null && (object)dst == null)
            {
                return true;
            }
            else if ((object)src == null || (object)dst == null)
            {
                return false;
            }
            return src.Equals(dst);
        }

        public static bool operator !=(MultiType src, MultiType dst)
        {
            if ((object)src == null && (object)dst == null)
                return false;

            if ((object)src == null || (object)dst == null)
                return true;

            return !src.Equals(dst);
        }
    }
}
