// Stand-in for Microsoft.DotNet.DesignTools.Protocol.DataPipe: the keyed value stream that carries
// requests, responses and notifications between the designer client and the design server.
// Each object is a list of named, tagged values ending with an end tag; objects that are not plain
// values travel as handles that each side resolves (the server to its objects, the client to proxies).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.DotNet.DesignTools.Protocol.Values;

namespace Microsoft.DotNet.DesignTools.Protocol.Values
{
    /// <summary>Turns a remote object into a handle and back, on one side of the pipe.</summary>
    public interface IObjectHandleResolver
    {
        int GetHandle(object value);
        object GetObject(int handle);
    }
}

namespace Microsoft.DotNet.DesignTools.Protocol.DataPipe
{
    public interface IDataPipeObject
    {
        void ReadProperties(IDataPipeReader reader);
        void WriteProperties(IDataPipeWriter writer);
    }

    public interface IDataPipeWriter
    {
        void Write(string propertyName, string value);
        void Write(string propertyName, int value);
        void Write(string propertyName, bool value);
        void Write(string propertyName, float value);
        void Write(string propertyName, double value);
        void WriteIfNotFalse(string propertyName, bool value);
        void WriteObject(string propertyName, object value);
        void WriteDataPipeObject<T>(string propertyName, T value) where T : IDataPipeObject;
        void WriteDataPipeObjectArray<T>(string propertyName, IReadOnlyList<T> values) where T : IDataPipeObject;
    }

    public interface IDataPipeReader
    {
        string ReadString(string propertyName);
        int ReadInt32(string propertyName);
        bool ReadBoolean(string propertyName);
        bool ReadBooleanOrFalse(string propertyName);
        float ReadSingle(string propertyName);
        double ReadDouble(string propertyName);
        float? ReadAsSingle(string propertyName);
        double? ReadAsDouble(string propertyName);
        object ReadObject(string propertyName);
        T ReadDataPipeObject<T>(string propertyName) where T : class, IDataPipeObject, new();
        T[] ReadDataPipeObjectArray<T>(string propertyName) where T : class, IDataPipeObject, new();
    }

    internal enum Tag : byte { End, Null, String, Int32, Boolean, Single, Double, Int64, Handle, Object, Array }

    public sealed class DataPipeWriter : IDataPipeWriter
    {
        private readonly BinaryWriter _writer;
        private readonly IObjectHandleResolver _resolver;

        public DataPipeWriter(Stream stream, IObjectHandleResolver resolver)
        {
            _writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true);
            _resolver = resolver;
        }

        /// <summary>Writes one whole object: its properties, then the end tag.</summary>
        public void WriteRoot(IDataPipeObject value)
        {
            value.WriteProperties(this);
            _writer.Write((byte)Tag.End);
            _writer.Flush();
        }

        private void Key(string name, Tag tag)
        {
            _writer.Write((byte)tag);
            _writer.Write(name);
        }

        public void Write(string propertyName, string value)
        {
            if (value == null) { Key(propertyName, Tag.Null); return; }
            Key(propertyName, Tag.String);
            _writer.Write(value);
        }

        public void Write(string propertyName, int value) { Key(propertyName, Tag.Int32); _writer.Write(value); }
        public void Write(string propertyName, bool value) { Key(propertyName, Tag.Boolean); _writer.Write(value); }
        public void Write(string propertyName, float value) { Key(propertyName, Tag.Single); _writer.Write(value); }
        public void Write(string propertyName, double value) { Key(propertyName, Tag.Double); _writer.Write(value); }

        public void WriteIfNotFalse(string propertyName, bool value)
        {
            if (value) Write(propertyName, true);
        }

        public void WriteObject(string propertyName, object value)
        {
            switch (value)
            {
                case null: Key(propertyName, Tag.Null); break;
                case string s: Write(propertyName, s); break;
                case int i: Write(propertyName, i); break;
                case bool b: Write(propertyName, b); break;
                case float f: Write(propertyName, f); break;
                case double d: Write(propertyName, d); break;
                case long l: Key(propertyName, Tag.Int64); _writer.Write(l); break;
                default:
                    if (_resolver == null)
                        throw new InvalidOperationException($"'{propertyName}' holds a {value.GetType()}, which this pipe can't carry.");
                    Key(propertyName, Tag.Handle);
                    _writer.Write(_resolver.GetHandle(value));
                    break;
            }
        }

        public void WriteDataPipeObject<T>(string propertyName, T value) where T : IDataPipeObject
        {
            if (value == null) { Key(propertyName, Tag.Null); return; }
            Key(propertyName, Tag.Object);
            WriteRoot(value);
        }

        public void WriteDataPipeObjectArray<T>(string propertyName, IReadOnlyList<T> values) where T : IDataPipeObject
        {
            if (values == null) { Key(propertyName, Tag.Null); return; }
            Key(propertyName, Tag.Array);
            _writer.Write(values.Count);
            foreach (var value in values)
            {
                if (value == null) _writer.Write((byte)Tag.Null);
                else { _writer.Write((byte)Tag.Object); WriteRoot(value); }
            }
        }
    }

    public sealed class DataPipeReader : IDataPipeReader
    {
        private readonly Dictionary<string, object> _values;
        private readonly IObjectHandleResolver _resolver;

        private sealed class Handle { public int Value; }

        /// <summary>Reads one whole object (up to its end tag) from the stream.</summary>
        public DataPipeReader(Stream stream, IObjectHandleResolver resolver)
            : this(ReadEntries(new BinaryReader(stream, Encoding.UTF8, leaveOpen: true)), resolver) { }

        private DataPipeReader(Dictionary<string, object> values, IObjectHandleResolver resolver)
        {
            _values = values;
            _resolver = resolver;
        }

        private static Dictionary<string, object> ReadEntries(BinaryReader reader)
        {
            var values = new Dictionary<string, object>();
            Tag tag;
            while ((tag = (Tag)reader.ReadByte()) != Tag.End)
            {
                string name = reader.ReadString();
                values[name] = tag switch
                {
                    Tag.Null => null,
                    Tag.String => reader.ReadString(),
                    Tag.Int32 => reader.ReadInt32(),
                    Tag.Boolean => reader.ReadBoolean(),
                    Tag.Single => reader.ReadSingle(),
                    Tag.Double => reader.ReadDouble(),
                    Tag.Int64 => reader.ReadInt64(),
                    Tag.Handle => new Handle { Value = reader.ReadInt32() },
                    Tag.Object => ReadEntries(reader),
                    Tag.Array => ReadArray(reader),
                    _ => throw new InvalidDataException($"Unknown data pipe tag {tag} for '{name}'."),
                };
            }
            return values;
        }

        private static Dictionary<string, object>[] ReadArray(BinaryReader reader)
        {
            var items = new Dictionary<string, object>[reader.ReadInt32()];
            for (int i = 0; i < items.Length; i++)
                items[i] = (Tag)reader.ReadByte() == Tag.Object ? ReadEntries(reader) : null;
            return items;
        }

        private T Required<T>(string name)
        {
            if (!_values.TryGetValue(name, out var value))
                throw new InvalidOperationException($"The data pipe holds no value named '{name}'.");
            return (T)value;
        }

        private T? Optional<T>(string name) where T : struct
            => _values.TryGetValue(name, out var value) ? (T?)value : null;

        public string ReadString(string propertyName) => _values.TryGetValue(propertyName, out var v) ? (string)v : null;
        public int ReadInt32(string propertyName) => Required<int>(propertyName);
        public bool ReadBoolean(string propertyName) => Required<bool>(propertyName);
        public bool ReadBooleanOrFalse(string propertyName) => Optional<bool>(propertyName) ?? false;
        public float ReadSingle(string propertyName) => Required<float>(propertyName);
        public double ReadDouble(string propertyName) => Required<double>(propertyName);
        public float? ReadAsSingle(string propertyName) => Optional<float>(propertyName);
        public double? ReadAsDouble(string propertyName) => Optional<double>(propertyName);

        public object ReadObject(string propertyName)
        {
            _values.TryGetValue(propertyName, out var value);
            if (value is Handle handle)
                return (_resolver ?? throw new InvalidOperationException($"'{propertyName}' is a remote object and this pipe has no resolver."))
                    .GetObject(handle.Value);
            return value;
        }

        private T ToObject<T>(Dictionary<string, object> values) where T : class, IDataPipeObject, new()
        {
            if (values == null) return null;
            var result = new T();
            result.ReadProperties(new DataPipeReader(values, _resolver));
            return result;
        }

        public T ReadDataPipeObject<T>(string propertyName) where T : class, IDataPipeObject, new()
            => _values.TryGetValue(propertyName, out var v) ? ToObject<T>((Dictionary<string, object>)v) : null;

        public T[] ReadDataPipeObjectArray<T>(string propertyName) where T : class, IDataPipeObject, new()
        {
            if (!_values.TryGetValue(propertyName, out var v) || v == null) return null;
            var entries = (Dictionary<string, object>[])v;
            var result = new T[entries.Length];
            for (int i = 0; i < entries.Length; i++) result[i] = ToObject<T>(entries[i]);
            return result;
        }
    }
}
