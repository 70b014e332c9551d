/*
 * Builds the XML serializers for parts-library references, report parts and report-part
 * properties, and supplies the value coders they use. Each surrogate method names an element, maps
 * members through a fluent builder and calls Invoke with the shared SerializationContext to get an
 * RdlSerializer. A coder is a pair of encode and decode functions in which Nothing, a null string,
 * stands for a value left out of the output. Nested objects go through ObjectCoder instances that
 * look up a surrogate registered by name. Collections use CollectionWriter, which wraps the items
 * in one element and writes each one through its surrogate.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class LibrarySurrogates
    {
        /// <summary>
        /// The element name is given here as Library; the one-argument Class overload would use the
        /// type name PartsLibraryReference instead.
        /// </summary>
        public static RdlSerializer Create(SerializationContext manager) =>
            ElementFactories.Class<PageReportModel.PartsLibraryReference>("Library", manager.GetArNamespace())
            .Attr("Name", x => x.Name)
            .Prop("Path", x => x.Path)
            .End().Invoke(manager);

        /// <summary>
        /// The Libraries wrapper is written only when the collection has at least one item.
        /// </summary>
        public static RdlSerializer Collection(SerializationContext manager) =>
            ElementFactories.Collection<PageReportModel.LibrariesCollection, PageReportModel.PartsLibraryReference>(manager, "Libraries", manager.GetArNamespace());
    }

    internal static class ReportPartSurrogates
    {
        public static RdlSerializer Collection(SerializationContext manager) =>
            ElementFactories.Collection<PageReportModel.ReportPartsCollection, PageReportModel.ReportPart>(manager, "ReportParts", manager.GetArNamespace());

        /// <summary>
        /// The element name comes from the type name, ReportPart. The Properties collection is
        /// handled by whatever surrogate is registered under ReportPartProperties: if none exists,
        /// writing skips it and reading throws.
        /// </summary>
        public static RdlSerializer Create(SerializationContext manager) =>
            ElementFactories.Class<PageReportModel.ReportPart>(manager.GetArNamespace())
            .Attr("Name", x => x.Name)
            .Prop("DisplayName", x => x.DisplayName, Coders.OptionalString)
            .Prop("Description", x => x.Description, Coders.OptionalString)
            .Prop("ReportItemName", x => x.ReportItemName)
            .Prop("SizeMode", x => x.SizeMode, PageReportModel.ReportPartSizeMode.Resizable)
            .Prop("ReportPartProperties", x => x.Properties, Coders.Surrogate<PageReportModel.ReportPartPropertiesCollection>(manager, "ReportPartProperties"))
            .End().Invoke(manager);

        public static RdlSerializer ReportPartPropertySurrogate(SerializationContext manager) =>
            ElementFactories.Class<PageReportModel.ReportPartProperty>(manager.GetArNamespace())
            .Attr("Name", x => x.Name)
            .Prop("Category", x => x.Category, Coders.OptionalString)
            .Prop("Description", x => x.Description, Coders.OptionalString)
            .Prop("DisplayName", x => x.DisplayName, Coders.OptionalString)
            .Prop("DefaultValue", x => x.DefaultValue, Coders.Expression.Default(null))
            .Prop("PropertyType", x => x.PropertyType, PageReportModel.ReportPartPropertyType.String)
            .End().Invoke(manager);
            
        public static RdlSerializer ReportPartPropertiesSurrogate(SerializationContext manager) => 
            ElementFactories.Collection<PageReportModel.ReportPartPropertiesCollection, PageReportModel.ReportPartProperty>(manager, "ReportPartProperties", manager.GetArNamespace());
    }

    internal static class Coders
    {
        /// <summary>
        /// This is null, the default for string. Encoders return it to mean the value is omitted,
        /// and decoders get it when no value is present.
        /// </summary>
        public static readonly string Nothing = default;

        public record Coder<T>(System.Func<T, string> Encode, System.Func<string, T> Decode);
        public record ObjectCoder<T>(System.Action<IWriteContext, T> Write, System.Func<NamespaceMappingXmlReader, T> Read);

        /// <summary>
        /// For String("Auto"), encoding "Auto" gives Nothing and decoding Nothing gives "Auto"
        /// back, so the default never appears in the output.
        /// </summary>
        public static Coder<string> String(string def) => new Coder<string>(x => x == def ? Nothing : x, x => x == Nothing ? def : x);
        public static Coder<string> OptionalString = new Coder<string>(x => x ?? Nothing, x => x == Nothing ? null : x);
        /// <summary>
        /// Maps the empty string to Nothing on write and back to the empty string on read.
        /// </summary>
        public static Coder<string> StringDefEmpty = new Coder<string>(x => x == string.Empty ? Nothing : x, x => x == Nothing ? string.Empty : x);
        /// <summary>
        /// The text is lowercased before parsing, so "True" reads as true. Writing always gives
        /// "true" or "false".
        /// </summary>
        public static Coder<bool> Bool() => new Coder<bool>(x => System.Xml.XmlConvert.ToString(x), x => System.Xml.XmlConvert.ToBoolean(x.ToLower()));
        public static Coder<bool> Bool(bool defaultValue) => Bool().Default(defaultValue);
        public static Coder<int> Int = new Coder<int>(x => x.ToString(), int.Parse);
        public static Coder<int> IntDefZero => Int.Default(0);
        public static Coder<T> Enum<T>() where T : System.Enum => new Coder<T>(x => x.ToString(), x => (T)System.Enum.Parse(typeof(T), x));
        /// <summary>
        /// Wraps a coder so the default is omitted. With Int.Default(0), 0 encodes to Nothing and 5
        /// encodes to "5"; Nothing decodes to 0, and any other text goes to the inner Decode.
        /// </summary>
        public static Coder<T> Default<T>(this Coder<T> coder, T defaultValue) => new Coder<T>(x => Equals(x, defaultValue) ? Nothing : coder.Encode(x), x => x == Nothing ? defaultValue : coder.Decode(x));
        /// <summary>
        /// Never writes a value, but still decodes what it reads through the inner coder.
        /// </summary>
        public static Coder<T> SkipOnWrite<T>(this Coder<T> coder) => new Coder<T>(_ => Nothing, x => coder.Decode(x));
        /// <summary>
        /// An unknown name falls back to defValue. The parameterless Enum uses Enum.Parse instead,
        /// which throws.
        /// </summary>
        public static Coder<T> Enum<T>(T defValue) where T : struct, System.Enum =>
            new Coder<T>(x => Equals(x, defValue) ? Nothing : x.ToString(), x => x == Nothing ? defValue : System.Enum.TryParse<T>(x, out var result) ? result : defValue);
        public static readonly Coder<PageReportModel.Length> Length = new Coder<PageReportModel.Length>(x => (string)x, x => (PageReportModel.Length)x);
        /// <summary>
        /// Zero, undefined and invalid lengths all write nothing. Text that fails TryParse reads
        /// back as Zero instead of throwing.
        /// </summary>
        public static readonly Coder<PageReportModel.Length> LengthDefZero = new Coder<PageReportModel.Length>(x => x.IsZero || x.IsUndefined || !x.IsValid ? Nothing : x.ToString(), x => x == Nothing ? PageReportModel.Length.Zero : PageReportModel.Length.TryParse(x, out var result) ? result : PageReportModel.Length.Zero);
        public static Coder<PageReportModel.Length> OptionalLength(PageReportModel.Length defaultValue) => Length.Default(defaultValue);
        /// <summary>
        /// Unlike LengthDefZero, this one doesn't check IsUndefined, and it decodes through the
        /// Length cast rather than TryParse.
        /// </summary>
        public static Coder<PageReportModel.Length> LengthEmptyOrZero => new Coder<PageReportModel.Length>(x => x.IsZero || !x.IsValid ? Nothing : Length.Encode(x), x => x == Nothing ? PageReportModel.Length.Zero : Length.Decode(x));
        public static Coder<Enterprise.Data.Expressions.ExpressionInfo> Expression = new Coder<Enterprise.Data.Expressions.ExpressionInfo>(x => (string)x, x => (Enterprise.Data.Expressions.ExpressionInfo)x);

        public static ObjectCoder<T> Surrogate<T>(SerializationContext manager) => Surrogate<T>(manager, typeof(T).Name);
        /// <summary>
        /// Writing resolves the surrogate through the manager of the write context, while reading
        /// uses the manager captured here. A null element or a missing surrogate makes the write do
        /// nothing, but a missing surrogate on read throws.
        /// </summary>
        public static ObjectCoder<T> Surrogate<T>(SerializationContext manager, string name) => new ObjectCoder<T>(
            (context, element) =>
            {
                if (Equals(element, Nothing))
                    return;

                var surrogate = context.Manager.Surrogates.GetSurrogate(name, context.Manager.NamespaceUri);
                if (surrogate == null)
                    return;
                surrogate.Write(element, context.Writer);
            }, context =>
            {
                var surrogate = manager.Surrogates.GetSurrogate(name, manager.NamespaceUri);
                if (surrogate == null)
                    throw new System.Exception($"{name} Surrogate was not found");
                return (T)surrogate.Read(context);
            });

        public interface IWriteContext
        {
            System.Xml.XmlWriter Writer { get; }
            SerializationContext Manager { get; }
        }
    }

    internal static class ElementFactories
    {
        /// <summary>
        /// The element name is the type name, so renaming the type changes the XML it produces.
        /// </summary>
        public static ElementMapBuilder<T> Class<T>(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier) where T : new() => new ElementMapBuilder<T>(typeof(T).Name, namespaceUriIdentifier);
        public static ElementMapBuilder<T> Class<T>(string itemName, GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier) where T : new() => new ElementMapBuilder<T>(itemName, namespaceUriIdentifier);

        /// <summary>
        /// The returned writer wraps every item of the IList in a single element named elementName.
        /// </summary>
        public static RdlSerializer Collection<T, TI>(SerializationContext manager, string elementName, GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier) where T : class, System.Collections.Generic.IList<TI>, new() where TI : class =>
            new CollectionWriter<T, TI>(manager, elementName, namespaceUriIdentifier);


        class CollectionWriter<T0, T1> : CollectionSerializer<T0, T1> where T0 : class, System.Collections.Generic.IList<T1>, new() where T1 : class
        {
            private readonly string namespaceUri;
            private readonly string elementName;
            public CollectionWriter(SerializationContext manager, string elementName, GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier namespaceUriIdentifier) : base(manager)
            {
                this.elementName = elementName;
                // The identifier is resolved to its URI once, when the writer is created, and not
                // again on each write.
                this.namespaceUri = manager.GetNamespaceUri(namespaceUriIdentifier);
            }

            public override string ElementName => elementName;

            protected override void WriteCore(object value, System.Xml.XmlWriter writer)
            {
                T0 collection = (T0)value;
                // An empty collection produces no element at all, so in the output it looks the
                // same as an absent one.
                if (collection.Count == 0)
                    return;
                // If the writer has no prefix bound to this namespace, the fixed prefix "dd" is
                // used.
                writer.WriteStartElement(writer.LookupPrefix(namespaceUri) ?? "dd", ElementName, namespaceUri);
                foreach (var item in collection)
                {
                    object element = item;
                    // Each item is handed to the base class's WriteSurrogate, which picks the
                    // serializer for that item.
                    WriteSurrogate(element, writer);
                }
                writer.WriteEndElement();
            }
        }
    }
}
