// Stand-in for the semantic-model library's definition (QuaveRen.DataModel.SemanticModeling.Definition),
// which no part holds: a model of entities with attributes and roles (the two ends of a relation)
// bound to the tables and relations of a data source view, with expressions over attributes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace QuaveRen.DataModel.SemanticModeling.Definition
{
    using QuaveRen.DataModel.SemanticModeling;

    public enum DataType { Null, String, Boolean, Bool = Boolean, Int, Integer = Int, Long, Int64 = Long, Float, Double, Decimal, Currency, DateTime, Binary, Image, Undefined, Unknown, None = Null }

    /// <summary>A role's cardinality; Single or Multiple: whether a query parameter takes one value or a list.</summary>
    public enum Cardinality { One, ZeroOrOne, OneToOne, OneToMany, ManyToOne, Many, Single, Multiple }

    public enum ValueSelection { None, ValueOnly, Entire }

    public enum Alignment { Automatic, Left, Center, Right }

    /// <summary>A named value kept with a model item.</summary>
    public class CustomProperty
    {
        public CustomProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class CustomPropertyCollection : List<CustomProperty>
    {
        public CustomProperty Find(string name) => this.FirstOrDefault(p => p.Name == name);
    }

    /// <summary>What a model item reads from the data source view: a table, a column, a relation.</summary>
    public abstract class Binding
    {
        protected Binding(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class TableBinding : Binding { public TableBinding(string name) : base(name) { } }
    public class ColumnBinding : Binding { public ColumnBinding(string name) : base(name) { } }

    /// <summary>Which end of the view's relation a role stands at.</summary>
    public enum RelationEnd { From, To }

    public class RelationBinding : Binding
    {
        public RelationBinding(string name, RelationEnd relationEnd) : base(name)
        {
            RelationEnd = relationEnd;
        }

        public RelationEnd RelationEnd { get; set; }
    }

    public enum SortDirection { None, Ascending, Descending }
    public enum AttributeContextualName { None }
    public enum InstanceSelectionType { RecordOnly }

    public abstract class ModelItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }
        public CustomPropertyCollection CustomProperties { get; } = new CustomPropertyCollection();
    }

    /// <summary>A model item bound to an item of the data source view.</summary>
    public abstract class BindableItem : ModelItem
    {
        public Binding Binding { get; set; }
    }

    /// <summary>An attribute or a role of an entity.</summary>
    public abstract class Field : BindableItem
    {
        [JsonIgnore] public Entity Entity { get; internal set; }
        public bool Hidden { get; set; }
        [JsonIgnore] public SemanticModel SemanticModel => Entity?.SemanticModel;
    }

    /// <summary>A field that a role hides from its related entity's fields.</summary>
    public class FieldFolderItem
    {
        public Field Field { get; set; }
        public Guid FieldId => Field.Id;
    }

    /// <summary>How a role follows its relation repeatedly (a parent-child hierarchy).</summary>
    public class Recursion
    {
        public Recursion(bool recursive, bool includeSelf)
        {
            Recursive = recursive;
            IncludeSelf = includeSelf;
        }

        public bool Recursive { get; set; }
        public bool IncludeSelf { get; set; }
    }

    /// <summary>The fields of an entity; a field added is the entity's.</summary>
    public class FieldCollection : Collection<Field>
    {
        readonly Entity _owner;

        public FieldCollection(Entity owner)
        {
            _owner = owner;
        }

        public Field Find(string name) => this.FirstOrDefault(f => f.Name == name);

        public Field Find(Guid id) => this.FirstOrDefault(f => f.Id == id);

        protected override void InsertItem(int index, Field item)
        {
            item.Entity = _owner;
            base.InsertItem(index, item);
        }
    }

    public class Attribute : Field
    {
        public Attribute() { }

        public Attribute(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>Whether the attribute is offered only as a filter.</summary>
        public bool IsFilter { get; set; }
        public bool OmitSecurityFilters { get; set; }
        public SortDirection SortDirection { get; set; }
        public bool EnableDrillthrough { get; set; }
        public AttributeContextualName ContextualName { get; set; }
        /// <summary>The attribute that aggregates this one by default.</summary>
        public Attribute DefaultAggregateAttribute { get; set; }

        public Alignment Alignment { get; set; }
        /// <summary>The culture the attribute's values are formatted in (null: the user's).</summary>
        public string DataCulture { get; set; }
        public DataType DataType { get; set; }
        public string Format { get; set; }
        public bool DiscourageGrouping { get; set; }
        public bool IsAggregate { get; set; }
        public bool Nullable { get; set; }
        public bool SupportsBlank { get; set; }
        public bool SupportsNull { get; set; }
        public ValueSelection ValueSelection { get; set; }
        /// <summary>The attribute this one is a variation of (a date's year, month, ...).</summary>
        public Attribute VariationOf { get; set; }
        public List<Attribute> Variations { get; } = new List<Attribute>();
        /// <summary>The calculation, for an attribute that no column holds.</summary>
        public Expression Expression { get; set; }
    }

    /// <summary>One end of a relation between two entities.</summary>
    public class Role : Field
    {
        public Role RelatedRole { get; set; }
        public Cardinality Cardinality { get; set; }
        [JsonIgnore] public Entity RelatedEntity => RelatedRole?.Entity;
        public List<FieldFolderItem> HiddenFields { get; } = new List<FieldFolderItem>();
        public Recursion Recursion { get; set; }
    }

    /// <summary>An attribute reached from an entity through the roles of the path.</summary>
    public class AttributeReference
    {
        public AttributeReference() { }

        public AttributeReference(Attribute attribute, params RolePathItem[] path)
        {
            Attribute = attribute;
            Path = path.ToList();
        }

        public Attribute Attribute { get; set; }
        /// <summary>The entity the path starts from.</summary>
        public Entity Entity { get; set; }
        public List<RolePathItem> Path { get; set; } = new List<RolePathItem>();
    }

    /// <summary>A step of a path: the role followed.</summary>
    public class RolePathItem
    {
        public RolePathItem() { }

        public RolePathItem(Role role)
        {
            Role = role;
        }

        public Role Role { get; set; }
        [JsonIgnore] public Guid RoleId => Role.Id;
    }

    /// <summary>A value a parameter may take, with the text shown for it.</summary>
    public class ParameterValue
    {
        public Expression Value { get; set; }
        public Expression Label { get; set; }
    }

    public class ParameterValueCollection : List<ParameterValue> { }

    /// <summary>The values of an attribute reached from an entity, as a parameter's valid values.</summary>
    public class LookupReference
    {
        public Guid BaseEntityId { get; set; }
        public AttributeReference Reference { get; set; }
    }

    /// <summary>A parameter's valid values: a fixed list, or those an attribute takes.</summary>
    public class ValidValues
    {
        public ParameterValueCollection Values { get; set; }
        public LookupReference LookupReference { get; set; }
    }

    /// <summary>A parameter of an entity bound to a procedure or query.</summary>
    public class EntityParameter : ModelItem
    {
        public DataType Type { get; set; }
        public Expression Value { get; set; }
        public Expression DefaultValue { get; set; }
        public string Prompt { get; set; }
        public bool? AllowNull { get; set; }
        public ValidValues ValidValues { get; set; }
    }

    public class Entity : BindableItem
    {
        public Entity()
        {
            Fields = new FieldCollection(this);
        }

        public Entity(Guid id, string name)
            : this()
        {
            Id = id;
            Name = name;
        }

        public InstanceSelectionType InstanceSelection { get; set; }
        /// <summary>Whether the entity only looks values up for others.</summary>
        public bool IsLookup { get; set; }
        /// <summary>The entity this one inherits from, if any.</summary>
        public Entity Inheritance { get; set; }
        public bool DisjointInheritance { get; set; }

        [JsonIgnore] public SemanticModel SemanticModel { get; internal set; }
        public FieldCollection Fields { get; }
        public FieldList<Attribute> Attributes => new FieldList<Attribute>(Fields.OfType<Attribute>());
        public FieldList<Role> Roles => new FieldList<Role>(Fields.OfType<Role>());
        public List<EntityParameter> Parameters { get; } = new List<EntityParameter>();
        public List<AttributeReference> IdentifyingAttributes { get; } = new List<AttributeReference>();
        public List<AttributeReference> DefaultDetailAttributes { get; } = new List<AttributeReference>();
        public List<AttributeReference> DefaultAggregateAttributes { get; } = new List<AttributeReference>();
        public bool Hidden { get; set; }
        public string CollectionName { get; set; }
        /// <summary>The filter that limits the rows a user sees, by an attribute of the user's values.</summary>
        public AttributeReference DefaultSecurityFilter { get; set; }
    }

    /// <summary>The attributes or the roles of an entity, as they are when asked for.</summary>
    public class FieldList<T> : List<T> where T : Field
    {
        public FieldList(IEnumerable<T> fields) : base(fields) { }

        public T Find(string name) => this.FirstOrDefault(f => f.Name == name);
    }

    /// <summary>The entities of a model; an entity added is the model's.</summary>
    public class EntityCollection : Collection<Entity>
    {
        readonly SemanticModel _owner;

        public EntityCollection(SemanticModel owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Entity item)
        {
            item.SemanticModel = _owner;
            base.InsertItem(index, item);
        }

        /// <summary>The entity of the name, or null.</summary>
        public Entity Find(string name) => this.FirstOrDefault(e => e.Name == name);
    }

    public class SemanticModel : ModelItem
    {
        public SemanticModel()
        {
            Entities = new EntityCollection(this);
        }

        public SemanticModel(Guid id, DataSourceView dataSourceView)
            : this()
        {
            Id = id;
            DataSourceView = dataSourceView;
        }

        public EntityCollection Entities { get; }
        public DataSourceView DataSourceView { get; set; }

        /// <summary>The entity, attribute (or variation) or role with the id, or null.</summary>
        public T FindItem<T>(Guid id) where T : ModelItem => Items().OfType<T>().FirstOrDefault(item => item.Id == id);

        IEnumerable<ModelItem> Items()
        {
            foreach (var entity in Entities)
            {
                yield return entity;
                foreach (var field in entity.Fields)
                {
                    yield return field;
                    if (field is Attribute attribute)
                        foreach (var variation in attribute.Variations)
                            yield return variation;
                }
            }
        }

        /// <summary>A copy with the same ids, sharing nothing with this model.</summary>
        public SemanticModel Clone()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                new SemanticModelDefinition(this).Save(stream);
                stream.Position = 0;
                return new SemanticModelDefinition(stream).Model;
            }
        }
    }

    /// <summary>A calculation: a node tree, or a name alone.</summary>
    public class Expression
    {
        public Expression() { }

        public Expression(string name, ExpressionNode node)
        {
            Name = name;
            Node = node;
        }

        public string Name { get; set; }

        /// <summary>The node gets this expression as its owner.</summary>
        public ExpressionNode Node
        {
            get => _node;
            set
            {
                _node = value;
                if (value != null)
                    value.Expression = this;
            }
        }

        ExpressionNode _node;
        /// <summary>The roles followed from the expression's entity to the one it reads.</summary>
        public List<RolePathItem> Path { get; } = new List<RolePathItem>();
    }

    public abstract class ExpressionNode
    {
        /// <summary>The expression this node is the root of (its path tells which entity it reads).</summary>
        public Expression Expression { get; internal set; }
    }

    /// <summary>Reads an entity itself (e.g. the rows counted), not one of its attributes.</summary>
    public class EntityReferenceNode : ExpressionNode
    {
        public EntityReferenceNode(Entity entity)
        {
            Entity = entity;
        }

        public Entity Entity { get; }
    }

    public class NullNode : ExpressionNode
    {
        public override string ToString() => "NULL";
    }

    public class FunctionNode : ExpressionNode
    {
        public FunctionNode() { }

        public FunctionNode(string functionName)
        {
            FunctionName = functionName;
        }

        public string FunctionName { get; set; }
        public List<Expression> Arguments { get; } = new List<Expression>();

        public override string ToString() => FunctionName + "(" + string.Join(", ", Arguments.Select(a => a.Node?.ToString() ?? a.Name)) + ")";
    }

    public class AttributeReferenceNode : ExpressionNode
    {
        public AttributeReferenceNode() { }

        public AttributeReferenceNode(Attribute attribute)
        {
            Attribute = attribute;
        }

        public Attribute Attribute { get; set; }
    }

    /// <summary>A constant; its data type follows its value unless one is set.</summary>
    public class LiteralNode : ExpressionNode
    {
        DataType? _dataType;

        public object Value { get; set; }
        public bool IsArray { get; set; }

        public DataType DataType
        {
            get => _dataType ?? TypeOf(Value);
            set => _dataType = value;
        }

        static DataType TypeOf(object value)
        {
            switch (Type.GetTypeCode(value?.GetType()))
            {
                case TypeCode.Empty: return DataType.Null;
                case TypeCode.Boolean: return DataType.Boolean;
                case TypeCode.Byte: case TypeCode.Int16: case TypeCode.Int32: case TypeCode.Int64: return DataType.Int64;
                case TypeCode.Single: case TypeCode.Double: return DataType.Double;
                case TypeCode.Decimal: return DataType.Decimal;
                case TypeCode.DateTime: return DataType.DateTime;
                default: return DataType.String;
            }
        }

        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A connection of a data source view.</summary>
    public class DataSource
    {
        public string Name { get; set; }
        /// <summary>The provider's short name (SQLCLIENT, POSTGRESQL, SQLITE, ...).</summary>
        public string Provider { get; set; }
        public string ConnectionString { get; set; }

        /// <summary>A copy of the data source's settings.</summary>
        public DataSource Clone() => (DataSource)MemberwiseClone();

        /// <summary>A connection to the data source; throws InvalidOperationException when its provider isn't registered.</summary>
        public QuaveRen.DataModel.SemanticModeling.Data.IDbConnection CreateConnection() =>
            (QuaveRen.DataModel.SemanticModeling.Data.DataProviderRegistry.GetFactory(Provider)
             ?? throw new InvalidOperationException($"Data provider '{Provider}' is not registered.")).CreateConnection(ConnectionString);
    }

    /// <summary>What a model is built on: its data sources and the items read from them.</summary>
    public abstract class DataSourceView
    {
        public List<DataSource> DataSources { get; } = new List<DataSource>();
    }

    /// <summary>The data source view with its connection strings' tokens replaced, until it is disposed.</summary>
    public interface IDataSourceViewState : IDisposable
    {
        DataSourceView DataSourceView { get; set; }
    }
}
