// Stand-in for the semantic-model library's semantic query (QuaveRen.DataModel.SemanticModeling
// .Definition.SemanticQuery and its serialization): what to read from a model's entities (a base
// entity, the expressions to read from it and through its roles, a filter, parameters), written as
// XML that names the model's items by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using QuaveRen.DataModel.SemanticModeling.Definition;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.DataModel.SemanticModeling.Definition
{
    using QuaveRen.DataModel.SemanticModeling.Serialization;

    public class ParameterReferenceNode : ExpressionNode
    {
        public ParameterReferenceNode(Parameter parameter)
        {
            Parameter = parameter;
        }

        public Parameter Parameter { get; }
        public string ParameterName => Parameter.Name;
    }

    /// <summary>The rows a query reads: those of its base entity that pass the filter.</summary>
    public class Hierarchy
    {
        public Entity BaseEntity { get; set; }
        public Guid BaseEntityId { get; set; }
        public Expression Filter { get; set; }
        public List<Grouping> Groupings { get; } = new List<Grouping>();
    }

    /// <summary>An expression the rows are grouped by, with the details read beside it.</summary>
    public class Grouping
    {
        public Expression Expression { get; set; }
        public List<Expression> Details { get; } = new List<Expression>();
    }

    /// <summary>The expressions a query reads from its base entity's rows (grouped by the plain ones where some aggregate).</summary>
    public class MeasureGroup
    {
        public Entity BaseEntity { get; set; }
        public Guid BaseEntityId { get; set; }
        public List<Expression> Measures { get; } = new List<Expression>();
    }

    public class MeasureGroupCollection : List<MeasureGroup>
    {
        /// <summary>A new group, not yet added.</summary>
        public MeasureGroup CreateGroup() => new MeasureGroup();
    }

    public class SemanticQuery
    {
        public List<Hierarchy> Hierarchies { get; } = new List<Hierarchy>();
        public MeasureGroupCollection MeasureGroups { get; } = new MeasureGroupCollection();
        public List<Parameter> Parameters { get; } = new List<Parameter>();
        public bool EnableDrillthrough { get; set; }

        /// <summary>The XML the query was read from without a model.</summary>
        internal XElement Source { get; set; }

        /// <summary>Finds the query's entities, attributes and roles in the model (InvalidDataException for an id it lacks).</summary>
        public void SetSemanticModel(SemanticModel model)
        {
            var source = Source ?? SemanticQuerySerializationManager.Write(this);
            var query = new SemanticQuerySerializationManager().Read(source.CreateReader(), model);
            Hierarchies.Clear();
            Hierarchies.AddRange(query.Hierarchies);
            MeasureGroups.Clear();
            MeasureGroups.AddRange(query.MeasureGroups);
            Parameters.Clear();
            Parameters.AddRange(query.Parameters);
            Source = null;
        }
    }
}

namespace QuaveRen.DataModel.SemanticModeling.Serialization
{
    // In this namespace, not in Definition, where 001 reads Parameter as the relational provider's.
    /// <summary>A value a semantic query is run with (Value null: given by the command's parameter of that name).</summary>
    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public DataType DataType { get; set; }
        public bool Nullable { get; set; }
        public Cardinality Cardinality { get; set; } = Cardinality.Single;
    }

    /// <summary>Writes a semantic query as XML and reads it back, its items found in a model by id.</summary>
    public class SemanticQuerySerializationManager
    {
        public void Write(SemanticQuery query, XmlWriter writer) => Write(query).WriteTo(writer);

        internal static XElement Write(SemanticQuery query)
        {
            return new XElement("SemanticQuery", new XAttribute("EnableDrillthrough", query.EnableDrillthrough),
                query.Parameters.Select(p => new XElement("Parameter", new XAttribute("Name", p.Name), new XAttribute("DataType", p.DataType),
                    new XAttribute("Nullable", p.Nullable), new XAttribute("Cardinality", p.Cardinality), p.Value == null ? null : Text(p.Value))),
                query.Hierarchies.Select(h => new XElement("Hierarchy", new XAttribute("BaseEntityId", h.BaseEntityId),
                    h.Filter == null ? null : new XElement("Filter", Write(h.Filter)),
                    h.Groupings.Select(g => new XElement("Grouping", Write(g.Expression), new XElement("Details", g.Details.Select(Write)))))),
                query.MeasureGroups.Select(g => new XElement("MeasureGroup", new XAttribute("BaseEntityId", g.BaseEntityId), g.Measures.Select(Write))));
        }

        /// <summary>The query; with a model, its entities, attributes and roles found there (InvalidDataException for an id the model lacks).</summary>
        public SemanticQuery Read(XmlReader reader, SemanticModel model = null)
        {
            var root = XElement.Load(reader);
            if (root.Name != "SemanticQuery")
                throw new InvalidDataException("The text is no semantic query.");
            var query = new SemanticQuery { EnableDrillthrough = (bool)root.Attribute("EnableDrillthrough") };
            foreach (var p in root.Elements("Parameter"))
            {
                var dataType = (DataType)Enum.Parse(typeof(DataType), (string)p.Attribute("DataType"));
                query.Parameters.Add(new Parameter
                {
                    Name = (string)p.Attribute("Name"),
                    DataType = dataType,
                    Nullable = (bool)p.Attribute("Nullable"),
                    Cardinality = (Cardinality)Enum.Parse(typeof(Cardinality), (string)p.Attribute("Cardinality")),
                    Value = p.IsEmpty ? null : Value(p.Value, dataType)
                });
            }
            var context = new ReadContext(model, query);
            foreach (var h in root.Elements("Hierarchy"))
            {
                var id = (Guid)h.Attribute("BaseEntityId");
                var filter = h.Element("Filter")?.Element("Expression");
                var hierarchy = new Hierarchy { BaseEntityId = id, BaseEntity = context.Find<Entity>(id), Filter = filter == null ? null : context.Read(filter) };
                foreach (var g in h.Elements("Grouping"))
                {
                    var grouping = new Grouping { Expression = context.Read(g.Element("Expression")) };
                    grouping.Details.AddRange(g.Elements("Details").Elements("Expression").Select(context.Read));
                    hierarchy.Groupings.Add(grouping);
                }
                query.Hierarchies.Add(hierarchy);
            }
            foreach (var g in root.Elements("MeasureGroup"))
            {
                var id = (Guid)g.Attribute("BaseEntityId");
                var group = new MeasureGroup { BaseEntityId = id, BaseEntity = context.Find<Entity>(id) };
                group.Measures.AddRange(g.Elements("Expression").Select(context.Read));
                query.MeasureGroups.Add(group);
            }
            if (model == null)
                query.Source = root;
            return query;
        }

        static XElement Write(Expression expression) =>
            new XElement("Expression", expression.Name == null ? null : new XAttribute("Name", expression.Name),
                expression.Path.Select(item => new XElement("Role", new XAttribute("Id", item.RoleId))), Write(expression.Node));

        static XElement Write(ExpressionNode node)
        {
            switch (node)
            {
                case AttributeReferenceNode attribute:
                    return new XElement("AttributeRef", new XAttribute("Id", attribute.Attribute.Id));
                case EntityReferenceNode entity:
                    return new XElement("EntityRef", new XAttribute("Id", entity.Entity.Id));
                case FunctionNode function:
                    return new XElement("Function", new XAttribute("Name", function.FunctionName), function.Arguments.Select(Write));
                case ParameterReferenceNode parameter:
                    return new XElement("ParameterRef", new XAttribute("Name", parameter.Parameter.Name));
                case LiteralNode literal when literal.Value != null && literal.Value != DBNull.Value:
                    return new XElement("Literal", new XAttribute("DataType", literal.DataType), Text(literal.Value));
                case null:
                    return null;
                default:
                    return new XElement("Null");
            }
        }

        static string Text(object value) =>
            value is DateTime date ? XmlConvert.ToString(date, XmlDateTimeSerializationMode.RoundtripKind) : Convert.ToString(value, CultureInfo.InvariantCulture);

        static object Value(string text, DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Boolean: return XmlConvert.ToBoolean(text.ToLowerInvariant());
                case DataType.Int: case DataType.Long: return long.Parse(text, CultureInfo.InvariantCulture);
                case DataType.Float: case DataType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
                case DataType.Decimal: case DataType.Currency: return decimal.Parse(text, CultureInfo.InvariantCulture);
                case DataType.DateTime: return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
                default: return text;
            }
        }

        sealed class ReadContext
        {
            readonly SemanticModel _model;
            readonly SemanticQuery _query;

            public ReadContext(SemanticModel model, SemanticQuery query)
            {
                _model = model;
                _query = query;
            }

            public T Find<T>(Guid id) where T : ModelItem
            {
                if (_model == null)
                    return null;
                return _model.FindItem<T>(id) ?? throw new InvalidDataException($"The model has no {typeof(T).Name.ToLowerInvariant()} with the id {id}.");
            }

            public Expression Read(XElement element)
            {
                var expression = new Expression((string)element.Attribute("Name"), Node(element.Elements().FirstOrDefault(e => e.Name != "Role")));
                expression.Path.AddRange(element.Elements("Role").Select(r => new RolePathItem(Find<Role>((Guid)r.Attribute("Id")))));
                return expression;
            }

            ExpressionNode Node(XElement element)
            {
                switch (element?.Name.LocalName)
                {
                    case null:
                        return null;
                    case "AttributeRef":
                        return new AttributeReferenceNode(Find<Attribute>((Guid)element.Attribute("Id")));
                    case "EntityRef":
                        return new EntityReferenceNode(Find<Entity>((Guid)element.Attribute("Id")));
                    case "Function":
                        var function = new FunctionNode((string)element.Attribute("Name"));
                        function.Arguments.AddRange(element.Elements("Expression").Select(Read));
                        return function;
                    case "ParameterRef":
                        var name = (string)element.Attribute("Name");
                        return new ParameterReferenceNode(_query.Parameters.FirstOrDefault(p => p.Name == name) ?? new Parameter { Name = name });
                    case "Literal":
                        var dataType = (DataType)Enum.Parse(typeof(DataType), (string)element.Attribute("DataType"));
                        return new LiteralNode { Value = Value(element.Value, dataType), DataType = dataType };
                    default:
                        return new NullNode();
                }
            }
        }
    }
}
