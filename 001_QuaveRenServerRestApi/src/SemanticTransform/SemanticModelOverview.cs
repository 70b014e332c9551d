/*
 * Turns a semantic model into a reduced, JSON-serializable view of its entities. Create walks
 * every entity and copies its visible roles as relations, its visible attributes with their
 * visible variations, all of its parameters, and the ids of its default detail, identifying and
 * default aggregate attributes. Parameter values and valid values become invariant-culture strings
 * of literal expressions. CreateStream serializes this view with Json.NET, leaves out null
 * properties, and returns a fresh readable stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    /// <summary>
    /// Inside this class the nested Entity and Attribute types hide the model types of the same
    /// name, so model types are written with their full namespace.
    /// </summary>
    internal class SemanticModelOverview
    {
        private SemanticModelOverview()
        {
            Entities = new Collection<Entity>();
        }

        /// <summary>
        /// Entities keep the model's order, and hidden entities are not filtered out. Only roles,
        /// attributes and variations are filtered by Hidden further down.
        /// </summary>
        public static SemanticModelOverview Create(SemanticModel model)
        {
            var modelOverview = new SemanticModelOverview();
            modelOverview.Entities.AddRange(model.Entities.Select(CreateEntityView));
            return modelOverview;
        }

        public static Stream CreateStream(SemanticModel model)
        {
            var modelOverview = Create(model);
            // NullValueHandling.Ignore leaves out null properties, such as Variations on an
            // attribute without visible variations or a null Prompt or Format. Empty strings are
            // still written.
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                NullValueHandling = NullValueHandling.Ignore
            });
            // Disposing the StreamWriter flushes it and also closes the MemoryStream. The bytes
            // are therefore copied out with ToArray, which still works on a closed MemoryStream,
            // into a new stream positioned at zero.
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new StreamWriter(memoryStream))
                {
                    serializer.Serialize(writer, modelOverview);
                }

                return new MemoryStream(memoryStream.ToArray());
            }
        }

        public ICollection<Entity> Entities { get; private set; }

        #region Entity generation
        private static Entity CreateEntityView(QuaveRen.DataModel.SemanticModeling.Definition.Entity entity)
        {
            var cube = new Entity(entity.Id, entity.Name);
            // Hidden roles and hidden attributes are skipped, but every parameter is kept. The
            // three id lists are not filtered by Hidden, so they can hold ids that are missing
            // from Attributes.
            cube.Relations.AddRange(entity.Roles.Where(e => !e.Hidden).Select(CreateRelationView));
            cube.Attributes.AddRange(entity.Attributes.Where(e => !e.Hidden).Select(CreateAttributeView));
            cube.Parameters.AddRange(entity.Parameters.Select(CreateParameterView));
            cube.DefaultDetailAttributesIds.AddRange(entity.DefaultDetailAttributes.Select(a => a.Attribute.Id));
            cube.IdentifyingAttributesIds.AddRange(entity.IdentifyingAttributes.Select(a => a.Attribute.Id));
            cube.DefaultAggregateAttributesIds.AddRange(entity.DefaultAggregateAttributes.Select(a => a.Attribute.Id));
            return cube;
        }

        private static Relation CreateRelationView(QuaveRen.DataModel.SemanticModeling.Definition.Role role)
        {
            // The related entity is linked by its id, not nested, so the output stays flat even
            // when entities refer to each other.
            return new Relation(role.Id, role.Name, role.RelatedEntity.Id, role.Cardinality);
        }

        private static Attribute CreateAttributeView(QuaveRen.DataModel.SemanticModeling.Definition.Attribute attribute)
        {
            // Recurses into visible variations. Variations stays null when none are visible, so
            // the property is dropped from the JSON instead of being written as an empty list.
            var attr = new Attribute(attribute.Id, attribute.Name, attribute.IsAggregate, attribute.DataType, attribute.Format);
            var variations = attribute.Variations.Where(v => !v.Hidden).ToArray();
            if (variations.Any())
            {
                attr.Variations = new Collection<Attribute>();
                attr.Variations.AddRange(variations.Select(CreateAttributeView));
            }

            return attr;
        }

        private static Parameter CreateParameterView(QuaveRen.DataModel.SemanticModeling.Definition.EntityParameter parameter)
        {
            var parameterView = new Parameter(parameter.Id, parameter.Name)
                {
                    AllowNull = parameter.AllowNull,
                    DataType = parameter.Type,
                    DefaultValue = GetExpressionValue(parameter.DefaultValue),
                    Prompt = parameter.Prompt,
                    ValidValues = PrepareValidValues(parameter.ValidValues),
                    Value = GetExpressionValue(parameter.Value)
                };
            return parameterView;
        }

        /// <summary>
        /// Returns an empty string for a missing expression, a null or NullNode node, any node that
        /// is not a LiteralNode, or an array literal. For example, a literal Integer 5 gives "5".
        /// </summary>
        private static string GetExpressionValue(Expression value)
        {
            if (value == null || value.Node == null || value.Node is NullNode)
            {
                return string.Empty;
            }

            var literalValue = value.Node as LiteralNode;
            if (literalValue == null || literalValue.IsArray)
            {
                return string.Empty;
            }

            return FormatLiteralValue(literalValue.DataType, literalValue.Value);
        }

        /// <summary>
        /// A null or DBNull value and the Unknown type all give an empty string. A caller cannot
        /// tell that result apart from an empty string literal.
        /// </summary>
        private static string FormatLiteralValue(QuaveRen.DataModel.SemanticModeling.Definition.DataType dataType, object value)
        {
            if (value == null || value is DBNull || dataType == QuaveRen.DataModel.SemanticModeling.Definition.DataType.Unknown)
            {
                return string.Empty;
            }

            // Only these types are written with the invariant culture, e.g. the double 1.5 gives
            // "1.5" whatever the server locale. Any other type comes out empty.
            switch (dataType)
            {
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.String:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.Boolean:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.Integer:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.Long:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.Float:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.Double:
                case QuaveRen.DataModel.SemanticModeling.Definition.DataType.DateTime:
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Missing valid values give an empty array rather than null, so ValidValues is always
        /// written. Each entry's value and label go through GetExpressionValue, so a label that is
        /// not a literal becomes an empty string.
        /// </summary>
        private static ParameterValue[] PrepareValidValues(ValidValues validValues)
        {
            if (validValues == null || validValues.Values == null)
            {
                return new ParameterValue[0];
            }

            return
                validValues.Values.Select(
                    validValue => new ParameterValue { Value = GetExpressionValue(validValue.Value), Label = GetExpressionValue(validValue.Label) }).ToArray();
        }
        #endregion

        #region Sub-classes
        /// <summary>
        /// Flattened view of one model entity. Each name is kept raw in Name and, after
        /// ExpressionConverter.FormatName, in FormattedName.
        /// </summary>
        internal class Entity
        {
            public Entity(Guid id, string name)
            {
                Name = name;
                FormattedName = ExpressionConverter.FormatName(name);
                Id = id;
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

            public ICollection<Relation> Relations { get; private set; }

            public ICollection<Attribute> Attributes { get; private set; }

            public ICollection<Parameter> Parameters { get; private set; }

            public ICollection<Guid> DefaultDetailAttributesIds { get; private set; }

            public ICollection<Guid> IdentifyingAttributesIds { get; private set; }

            public ICollection<Guid> DefaultAggregateAttributesIds { get; private set; }
        }

        internal class Relation
        {
            public Relation(Guid id, string name, Guid relatedEntityId, Cardinality cardinality)
            {
                Id = id;
                RelatedEntityId = relatedEntityId;
                Name = name;
                FormattedName = ExpressionConverter.FormatName(name);
                Cardinality = cardinality;
            }

            public Guid Id { get; private set; }

            public Guid RelatedEntityId { get; private set; }

            public string Name { get; private set; }

            public string FormattedName { get; private set; }

            /// <summary>
            /// StringEnumConverter writes the enum by its name rather than as a number.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public Cardinality Cardinality { get; private set; }
        }

        internal class Attribute
        {
            public Attribute(Guid id, string name, bool isAggregate, DataType dataType, string format)
            {
                Id = id;
                Name = name;
                FormattedName = ExpressionConverter.FormatName(name);
                IsAggregate = isAggregate;
                DataType = dataType;
                Format = format;
            }

            public Guid Id { get; private set; }

            public string Name { get; private set; }

            public string FormattedName { get; private set; }

            public bool IsAggregate { get; private set; }

            public string Format { get; private set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public DataType DataType { get; private set; }

            /// <summary>
            /// Settable so that CreateAttributeView can leave it null when an attribute has no
            /// visible variations.
            /// </summary>
            public ICollection<Attribute> Variations { get; set; }
        }

        internal class Parameter
        {
            public Parameter(Guid id, string name)
            {
                Id = id;
                Name = name;
            }

            public Guid Id { get; private set; }

            public string Name { get; private set; }

            /// <summary>
            /// When null, the serializer settings in CreateStream leave it out of the JSON.
            /// </summary>
            public bool? AllowNull { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public DataType DataType { get; set; }

            public string Prompt { get; set; }

            /// <summary>
            /// Value and DefaultValue hold invariant-culture text from GetExpressionValue. They are
            /// empty when the expression is not a plain scalar literal.
            /// </summary>
            public string Value { get; set; }

            public string DefaultValue { get; set; }

            public ParameterValue[] ValidValues { get; set; }
        }

        /// <summary>
        /// One allowed choice for a parameter. Label and Value are both rendered to strings the
        /// same way as a parameter's own value.
        /// </summary>
        public class ParameterValue
        {
            public string Label { get; set; }

            public string Value { get; set; }
        }
        #endregion
    }
}
