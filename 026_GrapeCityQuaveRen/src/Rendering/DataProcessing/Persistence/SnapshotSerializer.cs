using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
  public static class SnapshotSerializer
  {
    public enum Format { Json, Bson }

    /// <summary>
    /// All three serializers are built once and shared by every call. JsonSerializer instances are
    /// not documented as safe to modify, so their settings must never be changed after creation.
    /// </summary>
    private static readonly JsonSerializer DefaultSerializer;
    private static readonly JsonSerializer PrettyPrintSerializer;
    private static readonly JsonSerializer DefaultDeserializer;

    static SnapshotSerializer()
    {
      DefaultSerializer = CreateSerializerImpl(false);
      PrettyPrintSerializer = CreateSerializerImpl(true);
      // This is the only instance with type-name handling and the type binder. Every Load overload
      // and Parse read through it.
      DefaultDeserializer = CreateSerializerImpl(false, true);
    }

    /// <summary>
    /// Parse a Data Set (or a Page) from a string representation.
    /// </summary>
    /// <typeparam name="T">Data Set instance type.</typeparam>
    /// <param name="s">String representation.</param>
    /// <returns></returns>
    public static T Parse<T>(string s)
    {
      // An empty string is rejected together with null, since it cannot hold a snapshot.
      if (string.IsNullOrEmpty(s))
        throw new ArgumentNullException(nameof(s));
      return Load<T>(new StringReader(s));
    }

    /// <summary>
    /// Saves a Data Set (or a Page) into a stream.
    /// </summary>
    /// <typeparam name="T">Type of the root serializable object: a Data Set or a Page.</typeparam>
    /// <param name="output">Output stream.</param>
    /// <param name="data">Instance for serialization.</param>
    /// <param name="format">Format of the output. JSON by default.</param>
    /// <param name="formatted">If true - output JSON will be prettified. Not used in the BSON format.</param>
    public static void Save<T>(Stream output, T data, Format format = Format.Json, bool formatted = false)
    {
      var serializer = CreateSerializer(formatted);
      if (format == Format.Bson)
      {
        // The writers dispose the stream passed in. The caller's output stream is closed when Save
        // returns.
        using (var binaryWriter = new BinaryWriter(output))
        using (var sw = new BsonWriter(binaryWriter))
          serializer.Serialize(sw, data);
      }
      else
      {
        // StreamWriter writes UTF-8, and Load reads it back with StreamReader's default encoding.
        using (var textWriter = new StreamWriter(output))
        using (var sw = new JsonTextWriter(textWriter))
          serializer.Serialize(sw, data);
      }
    }

    /// <summary>
    /// Saves a Data Set (or a Page) into a text stream.
    /// </summary>
    /// <typeparam name="T">Type of the root serializable object: a Data Set or a Page.</typeparam>
    /// <param name="textWriter">Output text stream.</param>
    /// <param name="data">Instance for serialization.</param>
    /// <param name="formatted">If true - output will be prettified.</param>
    public static void Save<T>(TextWriter textWriter, T data, bool formatted = false)
    {
      var serializer = CreateSerializer(formatted);
      // The JsonTextWriter closes the caller's TextWriter when it is disposed.
      using (var sw = new JsonTextWriter(textWriter))
        serializer.Serialize(sw, data);
    }

    /// <summary>
    /// Saves a Data Set (or a Page) into a file.
    /// </summary>
    /// <typeparam name="T">Type of the root serializable object: a Data Set or a Page.</typeparam>
    /// <param name="file">Output file.</param>
    /// <param name="data">Instance for serialization.</param>
    /// <param name="format">Format of the output. JSON by default.</param>
    /// <param name="formatted">If true - output JSON will be prettified. Not used in the BSON format.</param>
    public static void Save<T>(FileInfo file, T data, Format format = Format.Json, bool formatted = false)
    {
      // File.Create overwrites an existing file. The stream is disposed twice, once by the inner
      // writer and once here, which is harmless.
      using (var output = File.Create(file.FullName))
        Save(output, data, format, formatted);
    }

    /// <summary>
    /// Loads a Data Set (or a Page) from a stream.
    /// </summary>
    /// <typeparam name="T">Type of the root deserialized object: a Data Set or a Page.</typeparam>
    /// <param name="input">Input stream.</param>
    /// <param name="format">Format of the input stream. JSON by default.</param>
    public static T Load<T>(Stream input, Format format = Format.Json)
    {
      var serializer = DefaultDeserializer;
      if (format == Format.Bson)
      {
        // Disposing the readers also closes the input stream.
        using (var binaryReader = new BinaryReader(input))
        using (var sr = new BsonReader(binaryReader))
          return serializer.Deserialize<T>(sr);
      }

      using (var textReader = new StreamReader(input))
      using (var sr = new JsonTextReader(textReader))
        return serializer.Deserialize<T>(sr);
    }

    /// <summary>
    /// Loads a Data Set (or a Page) from a text stream.
    /// </summary>
    /// <typeparam name="T">Type of the root deserialized object: a Data Set or a Page.</typeparam>
    /// <param name="textReader">Input text stream.</param>
    public static T Load<T>(TextReader textReader)
    {
      var serializer = DefaultDeserializer;
      using (var sr = new JsonTextReader(textReader))
        return serializer.Deserialize<T>(sr);
    }

    /// <summary>
    /// Gets a Json Serializer.
    /// </summary>
    /// <param name="formatted">Indicates whether the output should be prettified.</param>
    /// <returns>A configured JsonSerializer instance.</returns>
    public static JsonSerializer CreateSerializer(bool formatted = false)
    {
      return formatted ? PrettyPrintSerializer : DefaultSerializer;
    }

    private static JsonSerializer CreateSerializerImpl(bool formatted, bool typeNames = false)
    {
      var settings = new JsonSerializerSettings
      {
        Formatting = formatted ? Formatting.Indented : Formatting.None,
        TypeNameHandling = typeNames ? TypeNameHandling.Objects : TypeNameHandling.None,
        NullValueHandling = NullValueHandling.Ignore,
        DefaultValueHandling = DefaultValueHandling.Ignore,
        Converters =
        {
          new StringEnumConverter(),
          new VariantJsonConverter(),
          new AggregateJsonConverter(),
          new TypeResolvingJsonConverter<Region>(TypeMap.GetTypeFromName),
          new DataTreeSnapshotConverter<Aggregate>(),
          new DataTreeSnapshotConverter<object>(),
          new DataTreeSnapshotConverter<Variant>(),
          new ExpressionInfoJsonConverter(),
          new ByteArrayJsonConverter(),
          new TypeNameJsonConverter(),
          new ReportSnapshotJsonConverter(),
          new ReportDataSnapshotJsonConverter()
        },
        ContractResolver = new ContractResolver
        {
          JsonCtors = new[]
          {
            typeof(QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoPoint).GetConstructors().First(x => x.GetParameters().Length == 4),
            typeof(GeoLine).GetConstructors().First(),
            typeof(GeoLinearRing).GetConstructors().First(),
            typeof(GeoPolygon).GetConstructors().First(x => x.GetParameters().Length == 1),
            typeof(GeoTriangle).GetConstructors().First(),
            typeof(GeoMultiPoint).GetConstructors().First(),
            typeof(GeoGeometryCollection).GetConstructors().First(),
            typeof(GeoLineString).GetConstructors().First(),
            typeof(GeoMultiLineString).GetConstructors().First(),
            typeof(GeoMultiPolygon).GetConstructors().First(),
            typeof(GeoPolyhedralSurface).GetConstructors().First(),
            typeof(GeoTin).GetConstructors().First(),
            typeof(DataTree<>.List).GetConstructors().First(x => x.GetParameters().Length == 3 && x.GetParameters()[1].ParameterType.IsArray),
            typeof(DataTree<>.TablixMember).GetConstructors().First(x => x.GetParameters().Length == 4 && x.GetParameters()[1].ParameterType.IsArray),
            typeof(DataTree<>.TablixRow).GetConstructors().First(),
            typeof(DataTree<>.Tablix).GetConstructors().First(x => x.GetParameters().Length == 5 && x.GetParameters()[3].ParameterType.IsArray),
            typeof(DataTree<>.Scope).GetConstructors().First(x => x.GetParameters().Length == 3 && x.GetParameters()[1].ParameterType.IsArray),
            typeof(Filter).GetConstructors().First(),
            typeof(Sort).GetConstructors().First(),
            typeof(Group).GetConstructors().First(),
            typeof(SimpleRegion).GetConstructors().First(),
            typeof(DataSet).GetConstructors().First(),
            typeof(Content).GetConstructors().First(),
            typeof(TablixMember).GetConstructors().First(),
            typeof(TablixRow).GetConstructors().First(),
            typeof(Tablix).GetConstructors().First(),
            typeof(Parameter).GetConstructors().First(),
            typeof(List).GetConstructors().First(x => x.GetParameters().Length == 7),
            typeof(Report).GetConstructors().First(x => x.GetParameters().Length == 2),
            typeof(Subreport).GetConstructors().First(x => x.GetParameters().Length == 4 && x.GetParameters()[3].ParameterType == typeof(Content)),
            typeof(DataVisualizerInfo).GetConstructors().First(),
            typeof(DefaultResourceLocator).GetConstructors().First(x => x.GetParameters().Length == 1)
          }
        }
      };
      if (typeNames)
      {
        // Only the deserializer gets a binder, because only it reads type names. The binder
        // accepts the types whose constructors are listed in JsonCtors, and the generic DataTree
        // members only when their arguments are Aggregate, object or Variant. Adding a type to
        // JsonCtors therefore also permits it in incoming snapshots.
        settings.SerializationBinder = new SnapshotTypeBinder(
          ((ContractResolver)settings.ContractResolver).JsonCtors.Select(x => x.ReflectedType),
          new[] { typeof(Aggregate), typeof(object), typeof(Variant) });
      }
      return JsonSerializer.Create(settings);
    }

    private sealed class SnapshotTypeBinder : DefaultSerializationBinder
    {
      private readonly HashSet<Type> _types;
      private readonly HashSet<Type> _arguments;

      public SnapshotTypeBinder(IEnumerable<Type> types, IEnumerable<Type> arguments)
      {
        _types = new HashSet<Type>(types);
        _arguments = new HashSet<Type>(arguments);
      }

      public override Type BindToType(string assemblyName, string typeName)
      {
        var type = base.BindToType(assemblyName, typeName);
        // A type name that resolves to nothing, or to a type outside the allowed set, fails the
        // whole load instead of returning null. Newtonsoft would otherwise try to construct
        // whatever type the "$type" value names.
        if (type == null || !IsKnown(type))
          throw new JsonSerializationException($"Type '{typeName}' is not expected in a snapshot.");
        return type;
      }

      private bool IsKnown(Type type)
      {
        if (!type.IsGenericType)
          return _types.Contains(type);
        // For a closed generic such as DataTree<Variant>.List, the open definition must be
        // registered, and every type argument must be either a listed argument type or itself
        // known by the same rule, checked recursively.
        return _types.Contains(type.GetGenericTypeDefinition())
          && type.GetGenericArguments().All(a => _arguments.Contains(a) || IsKnown(a));
      }
    }

    private static class TypeMap
    {
      private static readonly IDictionary<string, Type> NameToType = new Dictionary<string, Type>
      {
        {"list", typeof(List)},
        {"tablix", typeof(Tablix)},
        {"simple", typeof(SimpleRegion)},
        {"dataset", typeof(DataSet)},
        {"report", typeof(Report)},
        {"subreport", typeof(Subreport)},
      };

      private static readonly IDictionary<Type, string> TypeToName =
        NameToType.ToDictionary(t => t.Value, t => t.Key);

      public static Type GetTypeFromName(string name)
      {
        // An unknown name returns null, so the resolving converter receives no type for it.
        return NameToType.TryGetValue(name, out var found) ? found : null;
      }

      public static string GetTypeName(Type type)
      {
        return TypeToName[type];
      }
    }

    private sealed class ContractResolver : DefaultContractResolver
    {
      public ConstructorInfo[] JsonCtors { get; set; }

      protected override JsonObjectContract CreateObjectContract(Type objectType)
      {
        var contract = base.CreateObjectContract(objectType);
        if (JsonCtors != null)
        {
          var ctor = JsonCtors.FirstOrDefault(x => x.ReflectedType == objectType);
          if (ctor != null)
          {
            // The object is built only through the listed constructor. CreatorParameters is
            // rebuilt from that constructor's parameter names and types, so JSON keys bind to
            // arguments by parameter name. Settable properties play no part in creating the
            // object.
            contract.OverrideCreator = a => ctor.Invoke(a);
            contract.CreatorParameters.Clear();
            foreach (var jp in ctor.GetParameters().Select(x => new JsonProperty {PropertyName = x.Name, PropertyType = x.ParameterType}))
            {
              contract.CreatorParameters.AddProperty(jp);
            }
          }
        }

        return contract;
      }

      protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
      {
        var properties = base.CreateProperties(type, memberSerialization).Select(Patch).ToList();
        // Regions get a "type" discriminator from TypeMap instead of "$type". A Region subclass
        // missing from TypeMap throws KeyNotFoundException when it is written.
        if (typeof(Region).IsAssignableFrom(type)) properties.Insert(0, new JsonProperty
        {
          PropertyName = "type",
          PropertyType = typeof(string),
          DeclaringType = type,
          Readable = true,
          Ignored = false,
          ValueProvider = new ValueProvider(b => TypeMap.GetTypeName(type))
        });
        else
        {
          // Abstract types match the first listed constructor whose type derives from them.
          // Concrete types need an exact match. Only the first match is used, so the order of
          // JsonCtors decides which one applies.
          var ctor = !type.IsAbstract ? JsonCtors.FirstOrDefault(x => x.ReflectedType == type) : JsonCtors.FirstOrDefault(x => type.IsAssignableFrom(x.ReflectedType));
          if (ctor != null)
          {
            // For custom types being deserialized from JSON
            var typeName = TypeNameExtensions.GetNameWithAssembly(type);
            var ctorParams = ctor.GetParameters().Select(x => x.Name).ToArray();
            // Properties are cut down to those matching a constructor parameter name, ignoring
            // case. Anything the constructor does not take is neither written nor read. Renaming a
            // parameter silently drops that value from snapshots.
            properties = properties.Where(x => ctorParams.Contains(x.PropertyName, StringComparer.OrdinalIgnoreCase)).ToList();
            // "$type" is written as an ordinary leading property, even by serializers created
            // without TypeNameHandling. The deserializer, which uses TypeNameHandling.Objects,
            // expects it first in order to pick the concrete type before calling the constructor.
            properties.Insert(0, new JsonProperty
            {
              PropertyName = "$type",
              PropertyType = typeof(string),
              DeclaringType = type,
              Readable = true,
              Ignored = false,
              ValueProvider = new ValueProvider(b => typeName)
            });
          }
        }

        return properties;
      }

      private static JsonProperty Patch(JsonProperty property)
      {
        var propType = property.PropertyType;
        if (propType != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(propType))
        {
          // skipping empty enumerables, so the JSON for a snapshot becomes shorter
          property.ShouldSerialize = target =>
          {
            var source = (System.Collections.IEnumerable)property.ValueProvider.GetValue(target);
            return source?.Cast<object>().Any() == true;
          };
        }

        return property;
      }
    }

    private class ValueProvider : IValueProvider
    {
      private readonly Func<object, object> _getter;

      public ValueProvider(Func<object, object> getter)
      {
        _getter = getter;
      }

      public object GetValue(object target) => _getter.Invoke(target);

      /// <summary>
      /// These providers only supply written values, such as "type" and "$type". They are never
      /// used to set members.
      /// </summary>
      public void SetValue(object target, object value) => throw new NotSupportedException();
    }
  }
}
