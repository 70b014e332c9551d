/*
 * Builds a JSON-ready view of a semantic model and turns it into a readable stream. Create walks
 * each definition entity and, through CreateEntityView, copies its roles, attributes (with nested
 * variations), parameters and three attribute-id lists into the nested view classes. CreateStream
 * serializes that view with Json.NET. Parameter expressions become plain strings through
 * GetExpressionValue and FormatLiteralValue, which return an empty string for anything other than
 * a single, non-null literal of a supported data type.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Extensions;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Definition = QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    /// <summary>
    /// Contains detailed semantic model informattion required to retrieve the semantic metadata.
    /// </summary>
    internal class SemanticModelDetails
    {
        /// <summary>
        /// Private, so instances come only from Create; Entities already exists as an empty
        /// collection before Create fills it.
        /// </summary>
        private SemanticModelDetails()
        {
            Entities = new Collection<Entity>();
        }

        public ICollection<Entity> Entities { get; private set; }

        public static SemanticModelDetails Create(SemanticModel model)
        {
            var semanticDetails = new SemanticModelDetails();
            // Entities keep the enumeration order of model.Entities, each mapped by
            // CreateEntityView.
            semanticDetails.Entities.AddRange(model.Entities.Select(CreateEntityView));
            return semanticDetails;
        }

        public static Stream CreateStream(SemanticModel model)
        {
            var details = Create(model);
            // TypeNameHandling.None keeps type metadata out of the JSON; NullValueHandling.Ignore
            // drops null properties, such as an unset Variations list or Prompt.
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, NullValueHandling = NullValueHandling.Ignore });
            using (var memoryStream = new MemoryStream())
            {
                // Disposing the StreamWriter flushes its buffered text into memoryStream, so
                // ToArray must run after this block to see every byte.
                using (var streamWriter = new StreamWriter(memoryStream))
                {
                    serializer.Serialize(streamWriter, details);
                }
                // The bytes are copied into a new stream positioned at 0, so callers read from the
                // start and own its disposal.
                return new MemoryStream(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// The three id lists refer to attributes by Id only, so consumers match them against the
        /// Attributes of the same entity.
        /// </summary>
        private static Entity CreateEntityView(Definition.Entity entity)
        {
            var result = new Entity(entity.Id, entity.Name, entity.Hidden);
            result.Relations.AddRange(entity.Roles.Select(CreateRelationView));
            result.Attributes.AddRange(entity.Attributes.Select(CreateAttributeView));
            result.Parameters.AddRange(entity.Parameters.Select(CreateParameterView));
            result.DefaultDetailAttributesIds.AddRange(entity.DefaultDetailAttributes.Select(a => a.Attribute.Id));
            result.IdentifyingAttributesIds.AddRange(entity.IdentifyingAttributes.Select(a => a.Attribute.Id));
            result.DefaultAggregateAttributesIds.AddRange(entity.DefaultAggregateAttributes.Select(a => a.Attribute.Id));
            return result;
        }

        private static Relation CreateRelationView(Definition.Role role)
        {
            // Only the related entity's Id is kept, so consumers resolve the target through the
            // top-level Entities list.
            return new Relation(role.Id, role.Name, role.RelatedEntity.Id, role.Cardinality, role.Hidden);
        }

        private static Attribute CreateAttributeView(Definition.Attribute attribute)
        {
            var result = new Attribute(attribute.Id, attribute.Name, attribute.IsAggregate, attribute.DataType, attribute.Format, attribute.DiscourageGrouping, attribute.Hidden);
            // Materialized once so the variations sequence is not enumerated twice by Any and
            // Select.
            var variations = attribute.Variations.ToArray();
            if (variations.Any())
            {
                // Variations stays null when there are none, so the serializer omits the key; the
                // recursive call also maps variations of variations.
                result.Variations = new Collection<Attribute>();
                result.Variations.AddRange(variations.Select(CreateAttributeView));
            }
            return result;
        }

        private static Parameter CreateParameterView(Definition.EntityParameter parameter)
        {
            var result = new Parameter(parameter.Id, parameter.Name)
            {
                AllowNull = parameter.AllowNull,
                DataType = parameter.Type,
                DefaultValue = GetExpressionValue(parameter.DefaultValue),
                Prompt = parameter.Prompt,
                ValidValues = PrepareValidValues(parameter.ValidValues),
                Value = GetExpressionValue(parameter.Value),
            };
            return result;
        }

        /// <summary>
        /// Empty-string cases: a null expression, a null node, a NullNode, any node that is not a
        /// LiteralNode, and an array literal. Only a single scalar literal reaches formatting.
        /// </summary>
        private static string GetExpressionValue(Expression value)
        {
            if (value == null || value.Node == null || value.Node is NullNode)
            {
                return string.Empty;
            }
            var literal = value.Node as LiteralNode;
            if (literal == null || literal.IsArray)
            {
                return string.Empty;
            }
            return FormatLiteralValue(literal.DataType, literal.Value);
        }

        /// <summary>
        /// Values use the invariant culture, so the server's locale does not affect them. For
        /// example, an Int64 of 42 gives "42" and a Double of 1.5 gives "1.5", never "1,5". Any
        /// data type not listed in the switch falls through to the empty string at the end.
        /// </summary>
        private static string FormatLiteralValue(DataType dataType, object value)
        {
            if (value == null || value is DBNull || dataType == DataType.Unknown)
            {
                return string.Empty;
            }

            switch (dataType)
            {
                case DataType.String:
                case DataType.Double:
                case DataType.Int64:
                case DataType.Boolean:
                case DataType.Decimal:
                case DataType.Currency:
                    {
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
            }
            return string.Empty;
        }

        /// <summary>
        /// Never returns null. If the valid values or their Values list are missing, an empty array
        /// is returned and serializes as [] instead of being omitted. Each value and label goes
        /// through GetExpressionValue, so a value or label that is not a literal becomes "".
        /// </summary>
        private static ParameterValue[] PrepareValidValues(ValidValues validValues)
        {
            if (validValues == null || validValues.Values == null)
            {
                return new ParameterValue[0];
            }
            return validValues.Values.Select(validValue => new ParameterValue { Value = GetExpressionValue(validValue.Value), Label = GetExpressionValue(validValue.Label) }).ToArray();
        }

        public class ParameterValue 
        {
            public string Label { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// The constructor creates every collection empty so CreateEntityView can fill them after
        /// construction. FormattedName is derived from name once and then fixed.
        /// </summary>
        internal class Entity
        {
            public Entity(Guid id, string name, bool hidden)
            {
                Name = name;
                FormattedName = ExpressionConverter.FormatName(name);
                Id = id;
                Hidden = hidden;
                Relations = new Collection<Relation>();
                Attributes = new Collection<Attribute>();
                Parameters = new Collection<Parameter>();
                DefaultDetailAttributesIds = new Collection<Guid>();
                IdentifyingAttributesIds = new Collection<Guid>();
                DefaultAggregateAttributesIds = new Collection<Guid>();
            }

            public Guid Id { get; private set; }
            public string Name { get; private set; }
            public string FormattedName { get; private set; }
            public bool Hidden { get; private set; }
            public ICollection<Relation> Relations { get; private set; }
            public ICollection<Attribute> Attributes { get; private set; }
            public ICollection<Parameter> Parameters { get; private set; }
            public ICollection<Guid> DefaultDetailAttributesIds { get; private set; }
            public ICollection<Guid> IdentifyingAttributesIds { get; private set; }
            public ICollection<Guid> DefaultAggregateAttributesIds { get; private set; }
        }

        /// <summary>
        /// Ties one entity to another through RelatedEntityId, with the cardinality serialized by
        /// name.
        /// </summary>
        internal class Relation
        {
            public Relation(Guid id, string name, Guid relatedEntityId, Cardinality cardinality, bool hidden)
            {
                Id = id;
                RelatedEntityId = relatedEntityId;
                Name = name;
                FormattedName = ExpressionConverter.FormatName(name);
                Cardinality = cardinality;
                Hidden = hidden;
            }

            public Guid Id { get; private set; }
            public Guid RelatedEntityId { get; private set; }
            public string Name { get; private set; }
            public string FormattedName { get; private set; }
            /// <summary>
            /// Written as the enum member's name rather than its number.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public Cardinality Cardinality { get; private set; }
            public bool Hidden { get; private set; }
        }

        internal class Attribute
        {
            public Attribute(Guid id, string name, bool isAggregate, DataType dataType, string format, bool discourageGrouping, bool hidden)
            {
                Id = id;
                Name = name;
                DiscourageGrouping = discourageGrouping;
                FormattedName = ExpressionConverter.FormatName(name);
                IsAggregate = isAggregate;
                DataType = dataType;
                Format = format;
                Hidden = hidden;
            }

            public Guid Id { get; private set; }
            public string Name { get; private set; }
            public bool DiscourageGrouping { get; private set; }
            public string FormattedName { get; private set; }
            public bool IsAggregate { get; private set; }
            public string Format { get; private set; }
            [JsonConverter(typeof(StringEnumConverter))]
            public DataType DataType { get; private set; }
            public bool Hidden { get; private set; }
            /// <summary>
            /// Publicly settable because CreateAttributeView assigns it after construction, and
            /// only when variations exist.
            /// </summary>
            public ICollection<Attribute> Variations { get; set; }
        }

        /// <summary>
        /// Properties other than Id and Name are set through an object initializer in
        /// CreateParameterView.
        /// </summary>
        internal class Parameter
        {
            public Parameter(Guid id, string name)
            {
                Id = id;
                Name = name;
            }

            public Guid Id { get; private set; }
            public string Name { get; private set; }
            public bool? AllowNull { get; set; }
            /// <summary>
            /// Written as the enum member's name rather than its number.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public DataType DataType { get; set; }
            public string Prompt { get; set; }
            public string Value { get; set; }
            public string DefaultValue { get; set; }
            public ParameterValue[] ValidValues { get; set; }
        }
    }
}
