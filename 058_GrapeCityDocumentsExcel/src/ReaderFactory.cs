/*
 * Wraps a JSON stream in a pull reader that can replay a set of captured properties before it
 * carries on with the stream. ReaderFactory hands the stream to JsonStreamReader, which forwards
 * reads to a Newtonsoft JsonTextReader. Its ReadObject turns the current value into a
 * TableJsonNode, a JsonArray or a scalar, and ReadProperty stores such a value under a name in a
 * JsonObjectReader buffer. While IsBuffering is set and the buffer is non-empty, the read, depth
 * and token methods (but not ReadObject or ReadProperty) go to the buffer. The buffer walks its
 * values with a stack of enumerators and empties itself at the end, so later calls fall back to
 * the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.Reader;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The returned reader belongs to the caller, who disposes it once reading is finished.
    /// </summary>
    internal class ReaderFactory
    {
        public static JsonReaderBase Create(System.IO.Stream stream)
        {
            return new JsonStreamReader(stream);
        }
    }


    /// <summary>
    /// Pull-reader contract. JsonStreamReader implements all of it, while JsonObjectReader throws
    /// NotSupportedException for Pending, IsBuffering, ResolveStrings, ReadProperty and ReadObject.
    /// </summary>
    internal abstract class JsonReaderBase : IDisposable
    {
        public abstract void Clear();

        public abstract int GetDepth();

        public abstract bool Read();

        public abstract bool ReadBool();


        public abstract int ReadInt();


        public abstract double ReadDouble();


        public abstract string ReadString();


        /// <summary>
        /// A no-op by default; JsonStreamReader overrides it to close its reader and empty its
        /// buffer.
        /// </summary>
        public virtual void Dispose()
        {

        }

        public abstract object ReadObject();

        public abstract object ReadRaw();

        public abstract string ReadRawString();

        public abstract Newtonsoft.Json.JsonToken GetTokenType();

        public abstract PendingEntry Pending { get; }

        public abstract void ReadProperty();

        public abstract bool IsBuffering { get; set; }

        public abstract void Flush();

        public abstract bool ResolveStrings { get; set; }
    }

    /// <summary>
    /// A name and a value that ReadProperty uses instead of reading from the stream; a null member
    /// counts as not set.
    /// </summary>
    internal class PendingEntry
    {
        private string name;
        public string Name
        {
            get => name;
            set => name = value;
        }

        private object value;
        public object Value
        {
            get => value;
            set => this.value = value;
        }

        /// <summary>
        /// ReadProperty calls this after each use, so a pending entry applies to one property only.
        /// </summary>
        public void Reset()
        {
            Name = null;
            Value = null;
        }
    }

    internal class JsonStreamReader : JsonReaderBase
    {
        private readonly Newtonsoft.Json.JsonTextReader reader;
        private readonly XmlEntityEscaper escaper;

        private PendingEntry pending;

        /// <summary>
        /// Created on first access, so callers can set Name or Value without a null check.
        /// </summary>
        public override PendingEntry Pending
        {
            get
            {
                if (pending == null)
                {
                    pending = new PendingEntry();
                }
                return pending;
            }
        }

        /// <summary>
        /// Holds properties captured by ReadProperty; Read and the other read methods serve from it
        /// only while IsBuffering is true and Count is above zero.
        /// </summary>
        private JsonObjectReader buffer = new JsonObjectReader();

        private bool isBuffering;
        public override bool IsBuffering
        {
            get => isBuffering;
            set => isBuffering = value;
        }

        private bool resolveStrings;

        public override bool ResolveStrings
        {
            get => resolveStrings;
            set => resolveStrings = value;
        }

        public JsonStreamReader(System.IO.Stream stream)
        {
            // The StreamReader is not kept, so its only cleanup path is through reader.Close() in
            // Clear and Dispose.
            reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StreamReader(stream));
            // One shared converter instance, applied to string values only while ResolveStrings is
            // set.
            escaper = ValueConverter<string, string, XmlEntityEscaper>.Instance;
        }

        /// <summary>
        /// Does the same as Dispose: closes the text reader and drops any buffered properties.
        /// </summary>
        public override void Clear()
        {
            reader.Close();
            buffer.Clear();
        }

        public override int GetDepth()
        {
            // The buffer's depth counts nesting below its root, so with the stream at depth 2 and
            // one nested node open in the buffer (stack of 2), the result is 2 + 1 = 3.
            if (IsBuffering && buffer.Count > 0)
            {
                return reader.Depth + buffer.GetDepth();
            }
            return reader.Depth;
        }

        public override Newtonsoft.Json.JsonToken GetTokenType()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                return buffer.GetTokenType();
            }
            return (Newtonsoft.Json.JsonToken)reader.TokenType;
        }

        public override object ReadRaw()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                // While the buffer is replaying, the stream's current value is ignored.
                return buffer.ReadRaw();
            }
            if (ResolveStrings)
            {
                var val = reader.Value as string;
                if (val != null)
                {
                    return escaper.ConvertTo(val);
                }
            }
            return reader.Value;
        }

        public override bool Read()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                // The buffer's Read returns false once its last value is consumed and it has
                // cleared itself, so this call moves on to the stream's next token without a gap.
                return buffer.Read() || reader.Read();
            }
            return reader.Read();
        }

        public override bool ReadBool()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                return buffer.ReadBool();
            }
            // Unlike ReadRaw, this advances to the next token first and converts that token's
            // value.
            reader.Read();
            return JsonModelHelper.ToBool(reader.Value);
        }

        public override double ReadDouble()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                return buffer.ReadDouble();
            }
            // ReadAsDouble gives an empty nullable for a JSON null or at end of input, and .Value
            // then throws InvalidOperationException; ReadInt below behaves the same.
            return reader.ReadAsDouble().Value;
        }

        public override int ReadInt()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                return buffer.ReadInt();
            }
            return reader.ReadAsInt32().Value;
        }

        public override string ReadString()
        {
            if (IsBuffering && buffer.Count > 0)
            {
                return buffer.ReadString();
            }
            if (ResolveStrings)
            {
                // The escaper converts the string the stream yields after it advances one token.
                return escaper.ConvertTo(reader.ReadAsString());
            }
            return reader.ReadAsString();
        }

        public override void Dispose()
        {
            reader.Close();
            buffer.Clear();
        }


        /// <summary>
        /// Builds an in-memory value from the current token, recursing into objects and arrays, and
        /// leaves the stream on the value's last token: the EndObject or EndArray for containers,
        /// the scalar itself otherwise.
        /// </summary>
        public override object ReadObject()
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
            {
                // Called on a property name, it steps to that property's value first.
                reader.Read();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                int initDepth = reader.Depth;
                List<JsonProperty> jsonProperties = new List<JsonProperty>();
                string jsonName = null;
                while (reader.Read())
                {
                    // Nested objects are consumed by the recursive call below, so the first
                    // EndObject seen at this level closes this object.
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                    {
                        if (reader.Depth == initDepth)
                        {
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                    {
                        JsonProperty jsonProperty = new JsonProperty();
                        jsonProperty.Name = reader.Value as string;

                        reader.Read();
                        // The recursion returns with the stream on the value's last token, so the
                        // next loop Read moves to the following property or to this object's
                        // EndObject.
                        jsonProperty.Value = this.ReadObject();

                        // The "n_" member becomes the node's name and is left out of its property
                        // list, so {"n_":"s1","a":1} gives a node named "s1" with one property, a
                        // = 1.
                        if (jsonProperty.Name == "n_")
                        {
                            jsonName = jsonProperty.Value as string;
                        }
                        else
                        {
                            jsonProperties.Add(jsonProperty);
                        }
                    }
                }

                return new TableJsonNode(jsonName, jsonProperties);
            }
            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
            {
                int num = reader.Depth;
                List<object> val = new List<object>();
                while (reader.Read())
                {
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray)
                    {
                        if (reader.Depth == num)
                        {
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Each element starts at its own first token; the recursion leaves the stream
                    // on its last token before the next Read.
                    val.Add(this.ReadObject());
                }
                return new JsonArray(val);
            }
            else if (reader.TokenType == Newtonsoft.Json.JsonToken.Float)
            {
                return Convert.ToDouble(reader.Value);
            }
            else if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
            {
                // Json.NET reports integers as Int64, and Convert.ToInt32 throws OverflowException
                // for values outside the Int32 range.
                return Convert.ToInt32(reader.Value);
            }
            else if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
            {
                // Going through ReadRaw applies the escaper when ResolveStrings is set; while the
                // buffer is active and non-empty, ReadRaw returns the buffer's current value
                // instead.
                return Convert.ToString(this.ReadRaw());
            }
            else if (reader.TokenType == Newtonsoft.Json.JsonToken.Boolean)
            {
                return Convert.ToBoolean(reader.Value);
            }
            // Any other token, including Null, gives null.
            return null;
        }

        /// <summary>
        /// Moves one property into the buffer. The name comes from Pending.Name or, failing that,
        /// from the current PropertyName token. The value comes from Pending.Value or, failing
        /// that, from reading the next token and materializing it with ReadObject.
        /// </summary>
        public override void ReadProperty()
        {
            string container;
            if (Pending.Name != null)
            {
                container = Pending.Name;
            }
            else
            {
                container = reader.Value as string;
            }
            object jsonItem;
            if (Pending.Value != null)
            {
                jsonItem = Pending.Value;
            }
            else
            {
                reader.Read();
                jsonItem = ReadObject();
            }
            // Clearing Pending here keeps it from being reused for the next property.
            Pending.Reset();
            // Dictionary.Add throws ArgumentException for a name already buffered and
            // ArgumentNullException for a null name.
            buffer.AddProperty(container, jsonItem);
        }

        public override void Flush()
        {
            buffer.Flush();
        }

        public override string ReadRawString()
        {
            return ReadRaw() as string;
        }
    }

    /// <summary>
    /// Replays a dictionary of materialized properties as a token stream. Each property gives a
    /// PropertyName token and then its value; a nested TableJsonNode or JsonArray opens a
    /// StartObject or StartArray and closes with an EndObject or EndArray.
    /// </summary>
    internal class JsonObjectReader : JsonReaderBase
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Holds one enumerator per open container, with the enumerator of the root properties at
        /// the bottom. It is created on the first Read.
        /// </summary>
        private Stack<object> stack;

        private KeyValuePair<string, object>? currentProperty;

        private object currentValue;

        /// <summary>
        /// Starts as None, which Read treats like a finished value and so moves on to the next root
        /// property.
        /// </summary>
        private Newtonsoft.Json.JsonToken tokenType;


        public int Count
        {
            get => properties.Count;
        }
        public object GetCurrentValue() => currentValue;

        public override PendingEntry Pending
        {
            get => throw new NotSupportedException();
        }

        public override bool IsBuffering
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override bool ResolveStrings { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public void AddProperty(string container, object jsonItem)
        {
            properties.Add(container, jsonItem);
        }


        /// <summary>
        /// Given properties {"a": 5}, the first Read gives PropertyName "a", the second gives 5 as
        /// a String token, and the third finds the root exhausted, clears the properties and
        /// returns false.
        /// </summary>
        public override bool Read()
        {
            if (stack == null)
            {
                InitializeStack();
            }
            if (stack.Count == 0)
            {
                properties.Clear();
                return false;
            }
            switch (tokenType)
            {
                // After a name, the next step reports that property's value and, for containers,
                // opens them.
                case Newtonsoft.Json.JsonToken.PropertyName:
                    currentValue = currentProperty.Value.Value;
                    ClassifyCurrent();
                    return true;
                case Newtonsoft.Json.JsonToken.None:
                case Newtonsoft.Json.JsonToken.StartObject:
                case Newtonsoft.Json.JsonToken.StartArray:
                case Newtonsoft.Json.JsonToken.Integer:
                case Newtonsoft.Json.JsonToken.Float:
                case Newtonsoft.Json.JsonToken.String:
                case Newtonsoft.Json.JsonToken.Boolean:
                case Newtonsoft.Json.JsonToken.Null:
                case Newtonsoft.Json.JsonToken.EndObject:
                case Newtonsoft.Json.JsonToken.EndArray:
                    // After a value or a container boundary, the innermost open container moves to
                    // its next item.
                    return MoveNextItem(stack.Peek());
            }
            return false;
        }

        private bool MoveNextItem(object obj)
        {
            // The dictionary's struct enumerator was boxed once when it was pushed, so MoveNext
            // here advances the same boxed instance that stays on the stack.
            var obj_dic = obj as IEnumerator<KeyValuePair<string, object>>;
            if (obj_dic != null)
            {
                if (obj_dic.MoveNext())
                {
                    currentProperty = obj_dic.Current;
                    currentValue = currentProperty.Value.Key;
                    tokenType = Newtonsoft.Json.JsonToken.PropertyName;
                }
                else
                {
                    // A finished container is removed; if it was the root, the replay ends.
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        properties.Clear();
                        // Clearing the properties makes Count zero, so JsonStreamReader stops
                        // consulting the buffer.
                        this.tokenType = Newtonsoft.Json.JsonToken.String;
                        return false;
                    }
                    else
                    {
                        currentProperty = null;
                        currentValue = null;
                        tokenType = Newtonsoft.Json.JsonToken.EndObject;
                    }
                }
            }
            else
            {
                var obj_list = obj as IEnumerator<object>;
                if (obj_list.MoveNext())
                {
                    currentValue = obj_list.Current;
                    this.ClassifyCurrent();
                }
                else
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        properties.Clear();
                        tokenType = Newtonsoft.Json.JsonToken.String;
                        return false;
                    }
                    else
                    {
                        currentProperty = null;
                        currentValue = null;
                        tokenType = Newtonsoft.Json.JsonToken.EndArray;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the token for currentValue. Int, double, string and bool are all reported as
        /// String, and the caller converts them when needed. A TableJsonNode or JsonArray pushes
        /// its enumerator, so the next Read walks its items. Any other value leaves tokenType as it
        /// was.
        /// </summary>
        private void ClassifyCurrent()
        {
            if (currentValue is int || currentValue is double || currentValue is string || currentValue is Boolean)
            {
                tokenType = Newtonsoft.Json.JsonToken.String;
                return;
            }
            TableJsonNode hVal = currentValue as GrapeCity.Documents.Excel.Reader.TableJsonNode;
            if (hVal != null)
            {
                // Containers expose no raw value; their content comes through the following Reads.
                currentValue = null;
                tokenType = Newtonsoft.Json.JsonToken.StartObject;
                stack.Push(hVal.GetEnumerator());
                return;
            }
            var arr = currentValue as GrapeCity.Documents.Excel.Reader.JsonArray;
            if (arr != null)
            {
                currentValue = null;
                tokenType = Newtonsoft.Json.JsonToken.StartArray;
                stack.Push(arr.GetEnumerator());
                return;
            }
        }

        /// <summary>
        /// Pushes the root enumerator over properties; AddProperty calls made after this change the
        /// dictionary the enumerator is walking.
        /// </summary>
        public void InitializeStack()
        {
            stack = new Stack<object>();
            stack.Push(properties.GetEnumerator());
        }

        public override void Clear()
        {
            properties.Clear();
        }


        public override int GetDepth()
        {
            if (this.stack == null)
            {
                return 0;
            }
            // The root counts as depth 0, and each open nested container adds 1.
            return this.stack.Count - 1;
        }

        /// <summary>
        /// Each typed read first advances one token and then converts currentValue; a container
        /// value at that point is null after ClassifyCurrent.
        /// </summary>
        public override bool ReadBool()
        {
            this.Read();
            return JsonModelHelper.ToBool(this.ReadRaw());
        }


        public override int ReadInt()
        {
            this.Read();
            return Convert.ToInt32(this.currentValue);
        }

        public override double ReadDouble()
        {
            this.Read();
            return Convert.ToDouble(this.currentValue);
        }

        public override string ReadString()
        {
            this.Read();
            return Convert.ToString(this.currentValue);
        }

        public override object ReadRaw()
        {
            return this.currentValue;
        }

        public override Newtonsoft.Json.JsonToken GetTokenType()
        {
            return this.tokenType;
        }

        public override void ReadProperty()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Drops all buffered properties, so Count becomes zero.
        /// </summary>
        public override void Flush()
        {
            properties.Clear();
        }

        public override object ReadObject()
        {
            throw new NotSupportedException();
        }

        public override string ReadRawString()
        {
            return ReadRaw() as string;
        }
    }
}
