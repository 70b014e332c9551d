/*
 * Converts between .NET values and IJsonVariant trees in both directions. It provides string and
 * int coders, wrappers that turn a chosen default value into Undefined and back, collection
 * coders, and a builder that assembles an object coder from per-property coders. Coders compose:
 * property coders are registered with JsonObjectCoderBuilder through Prop, and End returns one
 * JsonCoder whose Encode walks the registered properties and whose Decode fills a new TObject.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Json;
using System.Text.Json;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl.Json.Coders
{
    internal record Coder<T1, T2>
    {
#pragma warning disable CS3003
        public Coder(Func<T1, T2> Encode, Func<T2, T1> Decode) => (this.Encode, this.Decode) = (Encode, Decode);
        public Func<T1, T2> Encode { get; init; }
        public Func<T2, T1> Decode { get; init; }
        public void Deconstruct(out Func<T1, T2> Encode, out Func<T2, T1> Decode) => (Encode, Decode) = (this.Encode, this.Decode);
#pragma warning restore CS3003
    }

    /// <summary>
    /// Fixes the encoded side to IJsonVariant; the new Deconstruct gives tuple deconstruction the
    /// T-typed signatures.
    /// </summary>
    internal record JsonCoder<T>: Coder<T, IJsonVariant>
    {
#pragma warning disable CS3003
        public JsonCoder(Func<T, IJsonVariant> Encode, Func<IJsonVariant, T> Decode) : base(Encode, Decode) { }
        public new void Deconstruct(out Func<T, IJsonVariant> Encode, out Func<IJsonVariant, T> Decode) => (Encode, Decode) = (this.Encode, this.Decode);
#pragma warning restore CS3003
    }

    internal static class JsonCoders
    {
        /// <summary>
        /// A value equal to defValue under object.Equals encodes to Undefined, so the property can
        /// be omitted. For Collection&lt;T&gt; types this is reference equality. Decoding Undefined
        /// returns defValue, and any other variant goes to the wrapped coder.
        /// </summary>
        public static JsonCoder<T> Default<T>(this JsonCoder<T> coder, T defValue) => new(x =>
                Equals(x, defValue) ? JsonVariant.Undefined : coder.Encode.Invoke(x),
            variant => variant is JsonVariantUndefined
                ? defValue
                : coder.Decode.Invoke(variant));

        /// <summary>
        /// Behaves like Default but is called as a plain static method; it builds the *Def* coders
        /// below.
        /// </summary>
        public static JsonCoder<T> Optional<T>(JsonCoder<T> coder, T defValue) => new(x =>
            Equals(x, defValue) ? JsonVariant.Undefined : coder.Encode.Invoke(x),
        variant => variant is JsonVariantUndefined
            ? defValue
            : coder.Decode.Invoke(variant));

        /// <summary>
        /// Decoding accepts only a JsonVariantString; any other variant, Undefined included, throws
        /// FormatException naming its runtime type.
        /// </summary>
        public static readonly JsonCoder<string> String = new(x => JsonVariant.String(x),
            x => x is JsonVariantString str
                ? str.Value
                : throw new FormatException($"String value expected, but was {x.GetType().Name}"));

        public static readonly JsonCoder<string> StringDefNull = Optional(String, null);
        public static readonly JsonCoder<string> StringDefEmpty = Optional(String, string.Empty);

        /// <summary>
        /// The number is held as a float, and Convert.ToInt32 rounds halves to even, so 2.5 decodes
        /// as 2 and 3.5 as 4.
        /// </summary>
        public static readonly JsonCoder<int> Int = new(i => new JsonVariantNumber(i),
            variant => variant is JsonVariantNumber jsonNumber
                ? Convert.ToInt32(jsonNumber.Value)
                : throw new FormatException("Integer value expected."));

        /// <summary>
        /// 0 encodes to Undefined, and a missing value decodes to 0.
        /// </summary>
        public static readonly JsonCoder<int> IntDefZero = Optional(Int, 0);

        /// <summary>
        /// Items are encoded in order into a JsonVariantArray. Decoding requires an array, and an
        /// item decode failure propagates out.
        /// </summary>
        public static JsonCoder<TCollection> Collection<T, TCollection>(JsonCoder<T> itemCoder) where TCollection : Collection<T>, new() =>
            new(
                collection => new JsonVariantArray(((IEnumerable<T>)collection).Select(itemCoder.Encode).ToArray()),
                variant => variant is JsonVariantArray array
                    ? CreateCollection<TCollection, T>(array.Items
                        .Select(itemCoder.Decode!))
                    : throw new FormatException("Array expected"));

        /// <summary>
        /// default is null for a reference-type TCollection. A null collection therefore encodes to
        /// Undefined, while an empty one still encodes as an empty array.
        /// </summary>
        public static JsonCoder<TCollection> CollectionDefNull<T, TCollection>(JsonCoder<T> itemCoder) where TCollection : Collection<T>, new() =>
            Optional(Collection<T, TCollection>(itemCoder), default);

        private static TCollection CreateCollection<TCollection, T>(IEnumerable<T> items) where TCollection : Collection<T>, new()
        {
            var coll = new TCollection();
            coll.AddRange(items);
            return coll;
        }

        /// <summary>
        /// If the encoded result is an object with no non-Undefined properties, it collapses to
        /// Undefined so an all-default nested object is omitted. Non-object results pass through
        /// unchanged. On decode, Undefined is replaced by default(JsonVariantObject) before the
        /// inner coder runs.
        /// </summary>
        public static JsonCoder<T> Optional<T>(this JsonCoder<T> coder) => 
            new(arg =>
                {
                    var encoded = coder.Encode.Invoke(arg);
                    return encoded is JsonVariantObject obj && obj.Properties.Count(x => x.Value is not JsonVariantUndefined) == 0
                        ? JsonVariant.Undefined
                        : encoded;
                },
                variant => coder.Decode.Invoke(variant is JsonVariantUndefined ? default(JsonVariantObject) : variant));
    }

    /// <summary>
    /// Descriptors are kept in registration order. End's lambdas read _properties when they run, so
    /// Prop calls made after End still affect the returned coder.
    /// </summary>
    internal class JsonObjectCoderBuilder<TObject> where TObject : new()
    {
#pragma warning disable CS3001
        private record PropertyDescriptor<TItem>(string Name, Func<TItem, IJsonVariant> Get, Action<TItem, IJsonVariant> Set) where TItem : new();
#pragma warning restore CS3001

        private readonly List<PropertyDescriptor<TObject>> _properties = new();

        public JsonObjectCoderBuilder<TObject> Prop<TProperty>(string name, Expression<Func<TObject, TProperty>> getter, JsonCoder<TProperty> coder)
        {
            var getterFn = getter.Compile();
            var setterFn = getter.ConvertToSetter();

            return Prop(name, coder, getterFn, setterFn);
        }

        /// <summary>
        /// The JSON name is taken from the getter expression rather than passed in.
        /// </summary>
        public JsonObjectCoderBuilder<TObject> Prop<TProperty>(Expression<Func<TObject, TProperty>> getter, JsonCoder<TProperty> coder)
        {
            var name = getter.GetPropertyName();
            var getterFn = getter.Compile();
            var setterFn = getter.ConvertToSetter();

            return Prop(name, coder, getterFn, setterFn);
        }

        public JsonObjectCoderBuilder<TObject> Prop<TProperty>(string name,
            JsonCoder<TProperty> coder,
            Func<TObject, TProperty> getterFn,
            Action<TObject, TProperty> setterFn) 
        {
            
            // Each descriptor closes over its typed coder, so one list holds properties of
            // different types. Duplicate names are not checked.
            _properties.Add(new(name,
                o => coder.Encode(getterFn(o)),
                (o, prop) => setterFn(o, coder.Decode(prop))));

            return this;
        }

        /// <summary>
        /// Every registered property is written, including ones whose coder produced Undefined.
        /// Non-object input throws ArgumentException rather than FormatException.
        /// </summary>
        public JsonCoder<TObject> End() => new (
            o => new JsonVariantObject(_properties.Select(x => new JsonProperty(x.Name, x.Get(o))).ToList().AsReadOnly()),
            variant => variant is JsonVariantObject jObj
                ? Convert(jObj)
                : throw new ArgumentException("Object was expected."));
        

        /// <summary>
        /// Each registered property takes the first JSON property whose name matches
        /// case-sensitively; unregistered JSON properties are ignored. An absent property passes
        /// Undefined to the setter, so Default/Optional coders supply defaults while String throws.
        /// </summary>
        private TObject Convert(JsonVariantObject jObj)
        {
            var obj = new TObject();

            foreach (var prop in _properties)
            {
                IJsonVariant jsonVariant = JsonVariant.Undefined;
                // A null Properties list leaves every property Undefined.
                if (jObj.Properties != null)
                {
                    foreach (var jsonProperty in jObj.Properties)
                    {
                        if (jsonProperty.Name == prop.Name)
                        {
                            jsonVariant = jsonProperty.Value;
                            break;
                        }
                    }
                }

                prop.Set(obj, jsonVariant);
            }

            return obj;
        }
    }
}
