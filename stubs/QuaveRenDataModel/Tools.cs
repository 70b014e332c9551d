// Stand-in for the semantic-model library's generator tools (QuaveRen.DataModel.RelationalProvider
// .Generation.SemanticModelTools and .DataSourceViewTools): the steps that build a model's entities'
// attributes, roles, names and default attributes from its data source view. The stand-in keeps no
// statistics of the data, so the tools that refine a model or view by statistics (uniqueness,
// widths, scales, lookups, aggregates, formats) leave it as it is.
using System;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools
{
    /// <summary>The part of a date a variation takes.</summary>
    public enum DateTimeVariationType { Day, Week, Month, Quarter, Year }

    static class ModelTables
    {
        public static Table TableOf(Entity entity) =>
            entity.Binding == null ? null : (entity.SemanticModel?.DataSourceView as RelationalDataSourceView)?.Tables.Find(entity.Binding.Name);

        public static Column ColumnOf(Attribute attribute) => attribute.Binding == null ? null : TableOf(attribute.Entity)?.Columns.Find(attribute.Binding.Name);

        public static bool IsKey(Column column) =>
            column.Table.UniqueConstraints.Any(c => c.IsPrimaryKey && c.Columns.Contains(column)) || column.Table.ForeignKeyConstraints.Any(c => c.Columns.Contains(column));

        public static DataType ToDataType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return DataType.Boolean;
                case TypeCode.Byte: case TypeCode.Int16: case TypeCode.Int32: case TypeCode.Int64: return DataType.Int64;
                case TypeCode.Single: case TypeCode.Double: return DataType.Double;
                case TypeCode.Decimal: return DataType.Decimal;
                case TypeCode.DateTime: return DataType.DateTime;
                case TypeCode.String: return DataType.String;
                default: return DataType.Binary;
            }
        }
    }

    /// <summary>Adds an attribute for each column of the entity's table that no attribute is bound to.</summary>
    public class AttributeGenerator : AttributeTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var entity in model.Entities)
            {
                var table = ModelTables.TableOf(entity);
                if (table == null)
                    continue;
                foreach (var column in table.Columns.Where(c => entity.Attributes.All(a => a.Binding?.Name != c.Name)).ToArray())
                {
                    var attribute = new Attribute { Binding = new ColumnBinding(column.Name), DataType = ModelTables.ToDataType(column.DataType), Nullable = true };
                    entity.Fields.Add(attribute);
                    if (!Allows(attribute))
                        entity.Fields.Remove(attribute);
                }
            }
        }
    }

    /// <summary>Hides the attributes bound to key columns (primary and foreign keys).</summary>
    public class HiddenAttributeGenerator : AttributeTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var attribute in model.Entities.SelectMany(e => e.Attributes).Where(Allows))
            {
                var column = ModelTables.ColumnOf(attribute);
                if (column != null && ModelTables.IsKey(column))
                    attribute.Hidden = true;
            }
        }
    }

    /// <summary>Gives each date attribute its year, quarter, month and day variations.</summary>
    public class VariationGenerator : AttributeTool
    {
        static readonly string[] Parts = { "Year", "Quarter", "Month", "Day" };

        public override void Run(SemanticModel model)
        {
            foreach (var attribute in model.Entities.SelectMany(e => e.Attributes).Where(a => a.DataType == DataType.DateTime && a.VariationOf == null && a.Variations.Count == 0 && Allows(a)).ToArray())
                foreach (var part in Parts)
                {
                    var function = new FunctionNode(part);
                    function.Arguments.Add(new Expression(attribute.Name, new AttributeReferenceNode(attribute)));
                    attribute.Variations.Add(new Attribute
                    {
                        Name = attribute.Name + " " + part,
                        DataType = DataType.Int64,
                        VariationOf = attribute,
                        Expression = new Expression { Node = function }
                    });
                }
        }
    }

    /// <summary>Names each unnamed attribute after its column (its friendly name if it has one).</summary>
    public class AttributeNameProvider : AttributeTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var attribute in model.Entities.SelectMany(e => e.Attributes).Where(a => string.IsNullOrEmpty(a.Name) && Allows(a)))
            {
                var column = ModelTables.ColumnOf(attribute);
                attribute.Name = column?.FriendlyName ?? column?.Name ?? attribute.Binding?.Name;
            }
        }
    }

    /// <summary>Joins the entities by a pair of roles for each relation between their tables that no role is bound to.</summary>
    public class RoleGenerator : RoleTool
    {
        public override void Run(SemanticModel model)
        {
            var view = model.DataSourceView as RelationalDataSourceView;
            if (view == null)
                return;
            foreach (var relation in view.Relations.Where(r => model.Entities.SelectMany(e => e.Roles).All(role => role.Binding?.Name != r.Name)).ToArray())
            {
                var from = model.Entities.FirstOrDefault(e => ModelTables.TableOf(e) == relation.SourceTable);
                var to = model.Entities.FirstOrDefault(e => ModelTables.TableOf(e) == relation.DestinationTable);
                if (from == null || to == null)
                    continue;
                var role = new Role { Cardinality = Cardinality.ManyToOne, Binding = new RelationBinding(relation.Name, RelationEnd.From) };
                var related = new Role { Cardinality = Cardinality.OneToMany, Binding = new RelationBinding(relation.Name, RelationEnd.To), RelatedRole = role };
                role.RelatedRole = related;
                from.Fields.Add(role);
                to.Fields.Add(related);
                if (!Allows(role))
                {
                    from.Fields.Remove(role);
                    to.Fields.Remove(related);
                }
            }
        }
    }

    /// <summary>Names each unnamed role after the entity it leads to.</summary>
    public class RoleNameProvider : RoleTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var role in model.Entities.SelectMany(e => e.Roles).Where(r => string.IsNullOrEmpty(r.Name) && Allows(r)))
                role.Name = role.RelatedEntity?.Name;
        }
    }

    /// <summary>Names each unnamed entity after its table (its friendly name if it has one).</summary>
    public class EntityNameProvider : EntityTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var entity in model.Entities.Where(e => string.IsNullOrEmpty(e.Name) && Allows(e)))
            {
                var table = ModelTables.TableOf(entity);
                entity.Name = table?.FriendlyName ?? table?.DbTableName ?? entity.Binding?.Name;
            }
        }
    }

    /// <summary>Makes the attributes of the primary key (else the first text attribute) what identifies an entity's rows.</summary>
    public class IdentifyingAttributeBuilder : EntityTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var entity in model.Entities.Where(e => e.IdentifyingAttributes.Count == 0 && Allows(e)))
            {
                var keys = entity.Attributes.Where(a => ModelTables.ColumnOf(a) is Column c && c.Table.UniqueConstraints.Any(u => u.IsPrimaryKey && u.Columns.Contains(c))).ToArray();
                var identifying = keys.Length > 0 ? keys : entity.Attributes.Where(a => a.DataType == DataType.String).Take(1).ToArray();
                entity.IdentifyingAttributes.AddRange(identifying.Select(a => new AttributeReference(a) { Entity = entity }));
            }
        }
    }

    /// <summary>Makes an entity's visible attributes those shown by default.</summary>
    public class DefaultDetailAttributeBuilder : EntityTool
    {
        public override void Run(SemanticModel model)
        {
            foreach (var entity in model.Entities.Where(e => e.DefaultDetailAttributes.Count == 0 && Allows(e)))
                entity.DefaultDetailAttributes.AddRange(entity.Attributes.Where(a => !a.Hidden && !a.IsAggregate).Select(a => new AttributeReference(a) { Entity = entity }));
        }
    }

    /// <summary>Would weigh entities by their row counts; the stand-in keeps no statistics.</summary>
    public class EntityStatisticsAnalyzer : EntityTool { public override void Run(SemanticModel model) { } }

    /// <summary>Would mark attributes unique by their data; the stand-in keeps no statistics.</summary>
    public class AttributeUniquenessAnalyzer : AttributeTool { public override void Run(SemanticModel model) { } }

    /// <summary>Would choose display formats by the data; the stand-in keeps no statistics.</summary>
    public class ExtendedFormatProvider : AttributeTool { public override void Run(SemanticModel model) { } }

    /// <summary>Would add count and sum attributes chosen by the data; the stand-in keeps no statistics.</summary>
    public class EntityAggregateGenerator : EntityTool { public override void Run(SemanticModel model) { } }

    /// <summary>Would find lookup entities by their data; the stand-in keeps no statistics.</summary>
    public class LookupFinder : EntityTool { public override void Run(SemanticModel model) { } }
}

namespace QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools
{
    /// <summary>Would add the relations of the database's foreign keys; the stand-in reads no foreign keys.</summary>
    public class RelationFinder : IDataSourceViewGeneratorTool
    {
        public RelationFinder(bool findLogicalRelations)
        {
            FindLogicalRelations = findLogicalRelations;
        }

        public bool FindLogicalRelations { get; }

        public void Run(RelationalDataSourceView view) { }
    }

    /// <summary>Would gather statistics of the view's data; the stand-in keeps none.</summary>
    public abstract class StatisticsProvider : IDataSourceViewGeneratorTool
    {
        /// <summary>The tables to gather statistics of (all when empty).</summary>
        public System.Collections.Generic.HashSet<DbTableName> Tables { get; } = new System.Collections.Generic.HashSet<DbTableName>();

        public void Run(RelationalDataSourceView view) { }
    }

    public class TableStatisticsProvider : StatisticsProvider { }
    public class ColumnUniquenessStatisticsProvider : StatisticsProvider { }
    public class ColumnWidthStatisticsProvider : StatisticsProvider { }
    public class ColumnScaleStatisticsProvider : StatisticsProvider { }
}
