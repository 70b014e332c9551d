/*
 * An abstract JSON writer that records the last token written in writeState. It uses that state
 * both to decide when a comma is needed and to reject writes made out of order. Subclasses supply
 * the raw token output. The base adds helpers that pair a property name with a typed value, and a
 * dispatcher that routes boxed values to the int, double, bool, byte-array or string writer.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using GrapeCity.Documents.Drawing;
    using Microsoft.Extensions.Logging;

    abstract class JsonStreamWriter2:IDisposable
    {
        private static readonly ILogger _logger = LogHelper.GetLogger<JsonStreamWriter2>();

        /// <summary>
        /// Last token written. NeedsSeparator and the Check methods read it, and subclasses set it
        /// directly or through SetWriteState.
        /// </summary>
        protected JsonWriteToken writeState;

        public abstract void WriteString(string a);
        public abstract void WritePropertyName(string a);
        public abstract void EndProperty();

        public virtual void WriteValue(string a)
        {
            WriteString(a);
            // Marks a finished value, so NeedsSeparator asks for a comma before the next token.
            writeState = JsonWriteToken.EndWriteProperty;
        }

        public abstract void WriteValue(int a);
        public abstract void WriteValue(double a);
        public abstract void WriteValue(bool a);
        public abstract void WriteValue(object a);

        public virtual void WriteValue(byte[] a)
        {
            WriteByteArray(a);
            writeState = JsonWriteToken.EndWriteProperty;
        }
        public virtual void WriteProperty(string a, string value)
        {
            WritePropertyName(a);
            WriteValue(value);
        }

        public virtual void WriteProperty(string a, int value)
        {
            WritePropertyName(a);
            WriteValue(value);
        }

        public virtual void WriteProperty(string a, double value)
        {
            WritePropertyName(a);
            WriteValue(value);
        }

        public virtual void WriteProperty(string a, bool value)
        {
            WritePropertyName(a);
            WriteValue(value);
        }

        public virtual void WriteProperty(string a, object value)
        {
            WritePropertyName(a);
            // Convert.GetTypeCode(null) returns Empty, so a null value falls to default and is
            // written as WriteValue((string)null).
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    WriteValue(Convert.ToInt32(value));
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    WriteValue(Convert.ToDouble(value));
                    break;
                // A byte[] has TypeCode Object, and the guard picks it out. Any other object falls
                // to default, where "as string" gives null.
                case TypeCode.Object when value is byte[]:
                    WriteValue((byte[]) value);
                    break;
                case TypeCode.Boolean:
                    WriteValue(Convert.ToBoolean(value));
                    break;
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    // Wide integers go through double and are written as int when they fit. For
                    // example, 5L is written as 5, while 3000000000 stays a double.
                    double aya = Convert.ToDouble(value);
                    if (aya <= int.MaxValue && aya >= int.MinValue)
                    {
                        WriteValue((int)aya);
                    }
                    else
                    {
                        WriteValue(aya);
                    }
                    break;
                default:
                    // Strings are written as they are, while Char, DateTime and other non-string
                    // values become null here.
                    WriteValue(value as string);
                    break;
            }
        }

        public virtual void WriteProperty(string a, object b, Action<object, JsonStreamWriter2> c)
        {
            WritePropertyName(a);
            // The callback writes the object's members between the StartObject and EndObject it is
            // wrapped in.
            WritePropertyValueWith(b, c);
            EndProperty();
        }

        public virtual void WritePropertyValueWith(object a, Action<object, JsonStreamWriter2> b)
        {
            StartObject();
            b(a, this);
            EndObject();
        }

        public abstract void WriteRawValue(object a);

        public abstract void StartObject();

        public abstract void EndObject();

        public abstract void StartArray();

        public abstract void EndArray();

        public abstract void WriteArray(object[] a);
        public abstract void WriteArray(string[] a);
        public abstract void WriteArray(int[] a);

        public abstract void WriteRawContent(string a);
        public abstract void WriteByteArray(byte[] a);
        public abstract void WriteCharArray(char[] a);

        public void WriteNull()
        {
            CheckCanWriteValue();
            // A comma goes first when the previous token closed a value, an array or an object.
            if (NeedsSeparator())
                WriteRawContent(",");
            WriteRawContent("null");
            // null is recorded as EndWriteObject, which still triggers a separator before the next
            // token.
            writeState = JsonWriteToken.EndWriteObject;
        }

        public virtual string ToString()
        {
            return string.Empty;
        }

        public virtual bool NeedsSeparator()
        {
            if (writeState == JsonWriteToken.EndWriteArray || writeState == JsonWriteToken.EndWriteObject || writeState == JsonWriteToken.EndWriteProperty)
            {
                return true;
            }
            return false;
        }

        public virtual void SetWriteState(JsonWriteToken state)
        {
            writeState = state;
        }

        public virtual void CheckCanWriteValue()
        {
            // Throws when the last token was a value, a closed array, or an object start.
            if (writeState == JsonWriteToken.EndWriteProperty || writeState == JsonWriteToken.EndWriteArray ||
                writeState == JsonWriteToken.StartWriteObject)
            {
                // The message ends with the offending state and is logged before the exception is
                // thrown.
                var err = Resources.ResourceStrings.ExceptionJsonInvalidState2 + writeState;
                _logger.LogError(err);
                throw new InvalidOperationException(err);
            }
        }

        public virtual void CheckCanWriteStart()
        {
            // Throws when the last token was a property name or an array start.
            if (writeState == JsonWriteToken.StartWriteProperty || writeState == JsonWriteToken.StartWriteArray)
            {
                var err = Resources.ResourceStrings.ExceptionJsonInvalidState2 + writeState;
                _logger.LogError(err);
                throw new InvalidOperationException(err);
            }
        }

        public virtual void CheckCanWriteEnd()
        {
            // Throws when the last token was a value or an object start.
            if (writeState == JsonWriteToken.EndWriteProperty ||
                writeState == JsonWriteToken.StartWriteObject)
            {
                var err = Resources.ResourceStrings.ExceptionJsonInvalidState2 + writeState;
                _logger.LogError(err);
                throw new InvalidOperationException(err);
            }
        }
        public virtual void Dispose()
        {
        }
    }
}
