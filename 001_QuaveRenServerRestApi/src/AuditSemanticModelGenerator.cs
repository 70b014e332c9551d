/*
 * Builds a semantic model for an audit data source from a fixed in-code description of three
 * entities, their attributes and two roles. Generate runs a set order: it builds a relational view
 * holding only the described tables, adds an entity for each table it finds, then adds attributes
 * to those entities: plain columns, Count aggregates, and a computed days-since column whose SQL
 * depends on the provider. It then creates the roles and rebinds eight Audit Records attributes to
 * read through a role from Operation Infos. Last, it runs naming and identifying tools and
 * swallows their exceptions. The static Entities and Roles lists feed every step and are looked up
 * by Guid or name, so ids and names must stay consistent across them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.Server.Servicing;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi
{
    partial class AuditSemanticModelGenerator
    {
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Tools run in array order on the finished model: entity names, then attribute names, then
        /// identifying attributes.
        /// </summary>
        private readonly IList<ISemanticModelGeneratorTool> _tools;
        /// <summary>
        /// Every model returned by Generate gets this id, so repeated calls on one instance produce
        /// models with the same id.
        /// </summary>
        private readonly Guid _auditModelId;

        public AuditSemanticModelGenerator(IServiceProvider serviceProvider, Guid auditModelId)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            _serviceProvider = serviceProvider;
            _auditModelId = auditModelId;
            // Only serviceProvider is null-checked; the tool list is fixed here and not
            // configurable from outside.
            _tools = new ISemanticModelGeneratorTool[] { new EntityNameProvider(), new AttributeNameProvider(), new IdentifyingAttributeBuilder() };
        }

        /// <summary>
        /// The order matters. CreateAttributes finds each table through the entity binding made by
        /// CreateEntities. CreateAttributeReferences looks up the Operation Infos role by name, so
        /// it must follow CreateRoles. It also expects both the Audit Records and the Operation
        /// Infos entities to exist.
        /// </summary>
        public SemanticModel Generate(DataSource dataSource)
        {
            var dataSourceView = GenerateDataSourceView(dataSource);
            var model = new SemanticModel(_auditModelId, dataSourceView);
            CreateEntities(dataSourceView.Tables, model);
            CreateAttributes(model);
            CreateRoles(model);
            CreateAttributeReferences(model);
            // Each tool is wrapped in an empty catch, so a failing tool is skipped and the next
            // one still runs on the model as it stands.
            _tools.ForEach(t => { try { t.Run(model); } catch { } });
            return model;
        }

        /// <summary>
        /// The provider-specific generator is asked for one table unit per EntityInfo.TableName,
        /// qualified by the data source name, so the view holds only these tables. The DataSet is
        /// named after the data source.
        /// </summary>
        private static RelationalDataSourceView GenerateDataSourceView(DataSource dataSource)
        {
            var provider = new RelationalDataSourceViewProvider();
            var generator = provider.CreateDataSourceViewGenerator(dataSource.Provider);
            var view = new RelationalDataSourceView(new DataSet(dataSource.Name));
            view.DataSources.Add(dataSource);
            return (RelationalDataSourceView)generator.GenerateUnits(view, Entities.Select(x => new TableDescription(dataSource.Name, x.TableName)));
        }

        /// <summary>
        /// Tables are matched by name, ignoring case with the invariant culture. An entity whose
        /// table is missing from the view is skipped silently, so the model can end up with fewer
        /// than three entities.
        /// </summary>
        private static void CreateEntities(TableCollection tables, SemanticModel semanticModel)
        {
            foreach (var entity in Entities)
            {
                var table = tables.FirstOrDefault(t => string.Equals(t.DbTableName, entity.TableName, StringComparison.InvariantCultureIgnoreCase));
                if (table == null)
                    continue;
                semanticModel.Entities.Add(CreateEntity(entity, table));
            }
        }

        private static void CreateAttributes(SemanticModel semanticModel)
        {
            foreach (var entity in semanticModel.Entities)
            {
                // First cannot miss here, because every entity in the model was created from an
                // EntityInfo with the same Id.
                foreach (var attributeInfo in Entities.First(aim => aim.Id == entity.Id).Attributes)
                {
                    var model = (RelationalDataSourceView)semanticModel.DataSourceView;
                    var table = model.Tables.Find(entity.Binding.Name);
                    // The DaysSince name is checked before IsAggregate, so the computed column
                    // takes precedence. Other entries with IsAggregate become Count attributes,
                    // and the rest are bound to their column by name.
                    var attribute = attributeInfo.Name == DaysSinceAttributeName
                                        ? CreateDaysSinceAttribute(attributeInfo, model, table)
                                        : attributeInfo.IsAggregate
                                            ? CreateCountAttribute(attributeInfo, entity, table)
                                            : CreateAttribute(attributeInfo, table);
                    entity.Fields.Add(attribute);
                    // Count attributes become the entity's default aggregates. Only attributes
                    // flagged IsDefaultDetailAttribute are added to the default detail list.
                    if (attributeInfo.IsAggregate)
                        entity.DefaultAggregateAttributes.Add(new AttributeReference(attribute));
                    if (attributeInfo.IsDefaultDetailAttribute)
                        entity.DefaultDetailAttributes.Add(new AttributeReference(attribute));
                    // Only the two Date entries carry Variations, and each lists exactly the five
                    // ids that CreateVariations consumes by position.
                    if (attributeInfo.Variations != null)
                        CreateVariations(attribute, attributeInfo.Variations);
                }
            }
        }

        /// <summary>
        /// Fixed description of the three entities: Audit Records over RequestInfo, Semantic
        /// Attributes over SemanticAttribute, and the hidden Operation Infos over OperationInfo.
        /// The Guids become the model's entity and attribute ids, so changing one changes the id in
        /// every generated model. The Roles list refers to the entity Guids directly.
        /// </summary>
        static readonly IEnumerable<EntityInfo> Entities = new List<EntityInfo> {
            new EntityInfo {
                // Roles uses this Guid as the source entity of both of its roles.
                Id = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"),
                Name = AuditRecordEntityName,
                TableName = "RequestInfo",
                Attributes = new List<AttributeInfo> {
                     new AttributeInfo { Id = new Guid("{0DBEC9A2-D9E0-4058-9B42-C1EC0392958D}"), IsDefaultDetailAttribute = false, Name = "RequestID", Binding = "RequestID", Hidden = true, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{5DA0A02C-3F57-4913-B342-2B6111DBBE59}"), IsDefaultDetailAttribute = true, Name = "ActionType", Binding = "ActionType", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{31E49565-F93C-4DF2-8D4A-65C37ED0B443}"), IsDefaultDetailAttribute = true, Name = "ResourceType", Binding = "ResourceType", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{A1B256F3-02D8-4E6C-964E-7A49EDA89DF3}"), IsDefaultDetailAttribute = true, Name = "RequestSource", Binding = "RequestSource", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{C2EA0101-7BDB-4FE5-B1D2-72D5DD218A56}"), IsDefaultDetailAttribute = true, Name = "Link", Binding = "Link", Hidden = false, DataType = DataType.String, Format = "" },  
                     new AttributeInfo { Id = new Guid("{43502EE3-94D0-4925-AAD6-378A7BBA66CB}"), IsDefaultDetailAttribute = true, Name = "ClientIP", Binding = "ClientIP", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{1420BB0A-3203-46ED-B322-A432FB465A19}"), IsDefaultDetailAttribute = true, Name = "ServerIP", Binding = "ServerIP", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{4D9E5F2F-DD26-4A75-A041-7FA8A511CAF0}"), IsDefaultDetailAttribute = true, Name = "User", Binding = "User", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{53CF8AF0-15CA-49C1-ACA0-FE5267EABCDC}"), IsDefaultDetailAttribute = true, Name = "Email", Binding = "Email", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{4F47DCC8-9CC1-448F-9634-1182E2E98291}"), IsDefaultDetailAttribute = true, Name = "ResourceName", Binding = "ResourceName", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{1B16BFA9-D8F7-45F0-A37C-C31890183EAA}"), IsDefaultDetailAttribute = false, Name = "ResourceID", Binding = "ResourceID", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{EC3FB170-F53B-4416-BF71-C41FE0314B9D}"), IsDefaultDetailAttribute = false, Name = "ModelID", Binding = "ModelID", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{B7E6A0E4-5E79-4F81-B530-9D018FBE01BC}"), IsDefaultDetailAttribute = true, Name = "ModelName", Binding = "ModelName", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{C441C2CE-68AF-4F29-B770-78EA45B5DFA1}"), IsDefaultDetailAttribute = true, Name = "ModelVersion", Binding = "ModelVersion", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{ABF6A3AE-FC2D-43CC-9998-D4AA4CF1220F}"), IsDefaultDetailAttribute = true, Name = "Parameters", Binding = "Parameters", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{D686D9B6-C8FF-469F-ABDE-DC79A7E2B685}"), IsDefaultDetailAttribute = true, Name = "RenderingFormat", Binding = "RenderingFormat", Hidden = false, DataType = DataType.String, Format = "" },
                     new AttributeInfo { Id = new Guid("{19685F2B-9AAA-45D8-8A67-DA9AA4B656C0}"), IsDefaultDetailAttribute = true, Name = "UserContext", Binding = "UserContext", Hidden = false, DataType = DataType.String, Format = "" },
                     new AttributeInfo { Id = new Guid("{289A16A3-28BB-4BE0-8055-68C21F417BAD}"), IsDefaultDetailAttribute = true, Name = "Details", Binding = "Details", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{3C27B47F-88AE-48F5-A756-CA4F1E8B422D}"), IsDefaultDetailAttribute = true, Name = "Date", Binding = "Date", Hidden = false, DataType = DataType.DateTime, Format = "d", Variations = new List<Guid> { new Guid("{CCE48E78-CAA7-47CE-A8D8-EE2A7C5E5710}"), new Guid("{73A5ED0D-73A1-40B2-9A20-875729A78C87}"), new Guid("{055C8B51-0741-4DBA-8DA3-8521AC7AF520}"), new Guid("{6101887A-37F5-47D5-9353-EB0A67D356EF}"), new Guid("{0A2FB220-C4D6-4D5A-8E51-F8A1079D2688}") } },
                     new AttributeInfo { Id = new Guid("{9058086B-B4E4-4C4E-A263-4358021F89B3}"), IsDefaultDetailAttribute = false, Name = "#Audit Records", IsAggregate = true },
                     new AttributeInfo { Id = new Guid("{B14937E8-2332-4FA4-8878-9DEBC4EAAD1C}"), IsDefaultDetailAttribute = true, Name = DaysSinceAttributeName, Binding = DaysSinceAttributeName, Hidden = false, DataType = DataType.Decimal },
                 }
            }, new EntityInfo {
                Id = new Guid("{FD8B0316-C9F5-4392-A3C0-BD76443C347A}"),
                Name = SemanticAttributeEntityName,
                TableName = "SemanticAttribute",
                Attributes = new List<AttributeInfo> {
                    new AttributeInfo { Id = new Guid("{853F1CC6-ABC5-4C10-A20E-14964B37C65F}"), IsDefaultDetailAttribute = false, Name = "RequestID", Binding = "RequestID", Hidden = true, DataType = DataType.String, Format = "" },
                    new AttributeInfo { Id = new Guid("{994EFBD0-4E35-4EB2-B1CD-36D8AE54F0B5}"), IsDefaultDetailAttribute = true, Name = "Name", Binding = "Name", Hidden = false, DataType = DataType.String, Format = "" },
                    new AttributeInfo { Id = new Guid("{8ECBC100-886F-47EA-AA4B-977C019C8841}"), IsDefaultDetailAttribute = true, Name = "EntityName", Binding = "EntityName", Hidden = false, DataType = DataType.String, Format = "" },
                    new AttributeInfo { Id = new Guid("{5EB80FFD-AA69-4DE6-90B3-5A5FDFCE5B97}"), IsDefaultDetailAttribute = false, Name = "#Semantic Attributes", IsAggregate = true }
                }
            }, new EntityInfo {
                Id = new Guid("{595476CC-14AD-4DDE-98C0-F2198B4F74E7}"),
                Name = OperationInfoEntityName,
                IsHidden = true,
                TableName = "OperationInfo",
                Attributes = new List<AttributeInfo> {
                     new AttributeInfo { Id = new Guid("{1F007EC0-B4F0-4A98-85A2-8E6F0078C549}"), IsDefaultDetailAttribute = true, Name = "ActionType", Binding = "ActionType", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{9AC95353-6D40-48A9-BFDC-B8BC478F81DB}"), IsDefaultDetailAttribute = true, Name = "Date", Binding = "Date", Hidden = false, DataType = DataType.DateTime, Format = "d", Variations = new List<Guid> { new Guid("{613EC304-0BA4-4D9D-82B9-8D09B0326991}"), new Guid("{2B0F359C-049F-4B22-8E73-223BD55DC6C2}"), new Guid("{1BE6C2DE-1FBD-4B5D-AC8F-AF1BDFC6B557}"), new Guid("{90FE89B2-2B80-4F3F-8069-8742934B0884}"), new Guid("{0A5AEC27-B6ED-4252-B5DC-A734727FD97D}") } },
                     new AttributeInfo { Id = new Guid("{D9C74456-94B2-411E-8E4D-152D51589842}"), IsDefaultDetailAttribute = true, Name = "ResourceType", Binding = "ResourceType", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{557C553B-5286-4758-B253-4751649F69B9}"), IsDefaultDetailAttribute = true, Name = "ResourceName", Binding = "ResourceName", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{D3F13303-AACB-407A-B7B4-A0AB517C35C1}"), IsDefaultDetailAttribute = false, Name = "ResourceID", Binding = "ResourceID", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{11A18474-B83F-43BE-98E2-B1163C2209F4}"), IsDefaultDetailAttribute = false, Name = "ModelID", Binding = "ModelID", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{F8500CE0-8F99-4376-B8D6-57EAC03F4F31}"), IsDefaultDetailAttribute = true, Name = "ModelName", Binding = "ModelName", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{23ED856E-2006-41F4-B792-D67D0C51A0CF}"), IsDefaultDetailAttribute = true, Name = "ModelVersion", Binding = "ModelVersion", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{BAB7675F-4912-4BD3-9D55-7A434398794D}"), IsDefaultDetailAttribute = true, Name = "Parameters", Binding = "Parameters", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{01F8E96B-AA65-4E46-A98A-8556D06911A7}"), IsDefaultDetailAttribute = true, Name = "RenderingFormat", Binding = "RenderingFormat", Hidden = false, DataType = DataType.String, Format = "" },
                     new AttributeInfo { Id = new Guid("{90B7C0DC-F0CB-483F-B973-5B23414F47AA}"), IsDefaultDetailAttribute = true, Name = "Details", Binding = "Details", Hidden = false, DataType = DataType.String, Format = "" }, 
                     new AttributeInfo { Id = new Guid("{CA696BB2-DA63-474B-8EF1-D8C01D44A8B4}"), IsDefaultDetailAttribute = false, Name = "#Operation Infos", IsAggregate = true }
                 }
            }
        };

        /// <summary>
        /// CreateAttributeReferences uses the Audit Records and Operation Infos names to find the
        /// matching EntityInfo.
        /// </summary>
        const string AuditRecordEntityName = "Audit Records";
        const string SemanticAttributeEntityName = "Semantic Attributes";
        const string OperationInfoEntityName = "Operation Infos";

        /// <summary>
        /// Adds a logical column named DaysSince to the table, computed by provider-specific SQL,
        /// and then builds the attribute exactly like a plain one. Because CreateAttribute then
        /// finds that column by the binding DaysSince, the attribute takes its data type and
        /// nullability from the generated column. The provider comes from the view's first data
        /// source, which GenerateDataSourceView set up as its only one.
        /// </summary>
        static Attribute CreateDaysSinceAttribute(AttributeInfo attributeInfo, RelationalDataSourceView dataSourceView, Table table)
        {
            var provider = ((DataSource)dataSourceView.DataSources.First()).Provider;
            var viewProvider = new RelationalDataSourceViewProvider();
            var generator = viewProvider.CreateDataSourceViewGenerator(provider);
            generator.GenerateUnits(dataSourceView, new List<IDataSourceViewUnitDescription>
                                                        {
                                                            new LogicalColumnDescription(
                                                                dataSourceView.DataSources[0].Name,
                                                                table,
                                                                DaysSinceAttributeName,
                                                                GetDaysSinceAttributeExpression(provider),
                                                                string.Empty)
                                                        });
            return CreateAttribute(attributeInfo, table);
        }

        /// <summary>
        /// Returns SQL that counts the days between the Date column and the current time, written
        /// in each dialect's own quoting: double quotes, backticks or brackets. The provider string
        /// must match a case exactly. Any other provider throws NotSupportedException, which
        /// Generate does not catch.
        /// </summary>
        static string GetDaysSinceAttributeExpression(string provider)
        {
            switch (provider)
            {
                case "CTREE":
                    return @"TIMESTAMPDIFF(SQL_TSI_DAY, ""Date"", now())";
                case "MYSQL":
                    return @"TIMESTAMPDIFF(day, `Date`, NOW())";
                case "ORACLE":
                    return @"EXTRACT (DAY FROM (SYSDATE - ""Date""))";
                case "POSTGRESQL":
                    // PostgreSQL gets elapsed seconds and divides by 24*60*60 = 86400 to turn them
                    // into days.
                    return @"CAST(EXTRACT(EPOCH FROM now() - ""Date"") / (24 * 60 * 60) AS INT)";
                case "SQLCLIENT":
                    return @"DATEDIFF(day, [Date], GETDATE())";
                default:
                    throw new NotSupportedException("provider");
            }
        }

        /// <summary>
        /// Builds Count(entity) as the expression and rebuilds the info with Decimal type and no
        /// binding, so CreateAttribute falls back to the info's type. The Format of the original
        /// entry is not copied, but CreateAttributes still reads the aggregate and detail flags
        /// from the original entry.
        /// </summary>
        static Attribute CreateCountAttribute(AttributeInfo attributeInfo, Entity entity, Table table)
        {
            var countFunctionNode = new FunctionNode("Count");
            countFunctionNode.Arguments.Add(new Expression { Node = new EntityReferenceNode(entity) });
            var expression = new Expression { Node = countFunctionNode };
            return CreateAttribute(
                new AttributeInfo
                    {
                        Name = attributeInfo.Name,
                        Id = attributeInfo.Id,
                        Binding = null,
                        Hidden = false,
                        DataType = DataType.Decimal,
                        Expression = expression,
                        IsAggregate = true
                    }, table);
        }

        /// <summary>
        /// Derives five expressions from the date attribute. The first is the date alone. The next
        /// is the first of the month: for day 17, it adds 1-17 = -16 days. Then comes a date fixed
        /// to year 1970 and day 1, so only the month varies. Then the quarter number, and finally
        /// January 1, found by adding 1-DayOfYear days; for day 76 that is -75.
        /// </summary>
        static void CreateVariations(QuaveRen.DataModel.SemanticModeling.Definition.Attribute attribute, IEnumerable<Guid> identifiers)
        {
            var date = attribute.Reference().DateOnly();
            var first = attribute.Reference().DateAdd(DatePart.Day, attribute.Reference().Day().Negate().Add(1)).DateOnly();
            var month = ExpressionExtensions.Date(ExpressionExtensions.Literal(1970), attribute.Reference().Month(), 1);
            var quarter = attribute.Reference().Quarter();
            var year =
                attribute.Reference().DateAdd(DatePart.Day, attribute.Reference().DayOfYear().Negate().Add(1)).
                    DateOnly();

            // Attributes from CreateAttribute have ValueSelection.None, so this yields Entire for
            // the Month and Year variations, while Day keeps None.
            var valueSelection = attribute.ValueSelection == ValueSelection.ValueOnly
                ? ValueSelection.ValueOnly
                : ValueSelection.Entire;
            // The ids are used by position 0 to 4, so a list shorter than five throws
            // IndexOutOfRangeException.
            var ids = identifiers as Guid[] ?? identifiers.ToArray();
            var variations = new List<QuaveRen.DataModel.SemanticModeling.Definition.Attribute>
                                 {
                                     Variate(ids[0], attribute, "Day", date, DataType.DateTime, "D",
                                             DateTimeVariationType.Day, attribute.ValueSelection),
                                     Variate(ids[1], attribute, "Month", first, DataType.DateTime, "Y",
                                             DateTimeVariationType.Week, valueSelection),
                                     Variate(ids[2], attribute, "MonthName", month, DataType.DateTime, "MMMM",
                                             DateTimeVariationType.Month, ValueSelection.ValueOnly),
                                     Variate(ids[3], attribute, "QuarterNumber", quarter, DataType.Decimal, "#",
                                             DateTimeVariationType.Quarter, ValueSelection.ValueOnly),
                                     Variate(ids[4], attribute, "Year", year, DataType.DateTime, "yyyy",
                                             DateTimeVariationType.Year, valueSelection)
                                 };
            attribute.Variations.AddRange(variations);
        }

        /// <summary>
        /// Wraps a reference to the attribute in an expression, resolves the role path from
        /// baseEntity, and then requires that the entity reached owns the attribute, or the
        /// attribute it is a variation of. Otherwise it throws. The resolved path is attached so
        /// the reference is evaluated through those roles.
        /// </summary>
        public static Expression CreateAttributeReferenceExpression(Entity baseEntity, Attribute attribute, IEnumerable<string> roleIds)
        {
            if (baseEntity == null)
                throw new ArgumentNullException("baseEntity");
            if (attribute == null)
                throw new ArgumentNullException("attribute");
            if (roleIds == null)
                throw new ArgumentNullException("roleIds");

            var expression = new Expression(attribute.Name, new AttributeReferenceNode(attribute));
            Entity entity;
            var path = ResolveRolePath(baseEntity, roleIds, out entity);
            if (!entity.Fields.Contains(attribute) && !entity.Fields.Contains(attribute.VariationOf))
                throw new Exception("The path is incomplete or incorrect.");
            expression.Path.AddRange(path);
            return expression;
        }

        /// <summary>
        /// Parses each role id as a Guid, which throws FormatException if it is malformed. It looks
        /// the role up among the current entity's fields and steps to the related entity. Only
        /// to-one roles (ZeroOrOne or One) are accepted, so the path always leads to at most one
        /// related record. An empty roleIds returns an empty path with targetEntity left as
        /// baseEntity.
        /// </summary>
        public static IEnumerable<RolePathItem> ResolveRolePath(Entity baseEntity, IEnumerable<string> roleIds, out Entity targetEntity)
        {
            if (baseEntity == null)
                throw new ArgumentNullException("baseEntity");
            if (roleIds == null)
                throw new ArgumentNullException("roleIds");

            targetEntity = baseEntity;
            Func<Role, bool> isVisible = role => role.Cardinality == Cardinality.ZeroOrOne || role.Cardinality == Cardinality.One;
            var path = new List<RolePathItem>();
            foreach (var roleId in roleIds)
            {
                var relationshipId = new Guid(roleId);
                var role = targetEntity.Fields.Find(relationshipId) as Role;
                if (role == null || !isVisible(role))
                    throw new Exception("The role path contains incorrect role.");
                path.Add(new RolePathItem(role));
                targetEntity = role.RelatedEntity;
            }
            return path;
        }

        /// <summary>
        /// Roles are created in the order of the Roles list; both must exist before
        /// CreateAttributeReferences runs.
        /// </summary>
        void CreateRoles(SemanticModel model)
        {
            foreach (var roleInfo in Roles)
            {
                CreateRole(model, roleInfo);
            }
        }

        /// <summary>
        /// CreateAttributeReferences finds the Audit Records role to Operation Infos by this name.
        /// </summary>
        const string OperationInfoRoleName = "Operation Infos";
        /// <summary>
        /// One name serves as the attribute name, its binding and the logical column name, which
        /// keeps the computed column and the attribute aligned.
        /// </summary>
        const string DaysSinceAttributeName = "DaysSince";
        /// <summary>
        /// Both roles start at Audit Records and join its RequestID to RequestID in Semantic
        /// Attributes and in Operation Infos. The entity Guids must match the Ids in Entities.
        /// </summary>
        static readonly IEnumerable<RoleInfo> Roles = new List<RoleInfo> {
            new RoleInfo { Id = new Guid("{DDBE4B11-8E36-4306-B70D-3B97298B3A81}"), RelatedRoleId = new Guid("{8153B6EF-3D07-49C8-90B4-F9908B657446}"), SourceEntityId = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"), SourceColumns = new[] { "RequestID" }, DestinationEntityId = new Guid("{FD8B0316-C9F5-4392-A3C0-BD76443C347A}"), DestinationColumns = new[] { "RequestID" } },
            new RoleInfo { Id = new Guid("{F062CC63-7EF3-41F8-9862-74CD99A8DEA6}"), RelatedRoleId = new Guid("{F7C47D30-F21B-4CF4-BE7F-79BC8F3BE39B}"), SourceEntityId = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"), SourceColumns = new[] { "RequestID" }, DestinationEntityId = new Guid("{595476CC-14AD-4DDE-98C0-F2198B4F74E7}"), DestinationColumns = new[] { "RequestID" } }
        };

        /// <summary>
        /// Rewires eight Audit Records attributes so that each reads the same-named attribute of
        /// Operation Infos through the Operation Infos role. Nullability is then recomputed from
        /// the source attribute and the path. Every name listed exists in both entity descriptions.
        /// First throws if an attribute or the role is absent, and ResolveRolePath throws if that
        /// role is not to-one.
        /// </summary>
        static void CreateAttributeReferences(SemanticModel model)
        {
            var en = model.FindItem<Entity>(Entities.First(x => x.Name == AuditRecordEntityName).Id);
            var os = model.FindItem<Entity>(Entities.First(x => x.Name == OperationInfoEntityName).Id);
            var columns = new[] { "ResourceType", "ResourceName", "ResourceID", "ModelID", "ModelName", "ModelVersion", "Parameters", "RenderingFormat" };
            var role = en.Roles.First(x => x.Name == OperationInfoRoleName);
            foreach (var attributeName in columns)
            {
                var refAttribute = en.Attributes.First(x => x.Name == attributeName);
                var sourceAttribute = os.Attributes.First(x => x.Name == attributeName);
                refAttribute.Expression = CreateAttributeReferenceExpression(en, sourceAttribute, new[] { role.Id.ToString() });
                refAttribute.Nullable = IsNullable(sourceAttribute.Nullable, refAttribute.Expression.Path);
            }
        }

        /// <summary>
        /// Returns true when the source is already nullable, or when any step of a non-null path is
        /// ZeroOrOne. A non-nullable source reached through a ZeroOrOne role therefore gives true,
        /// and through a One role gives false.
        /// </summary>
        static bool IsNullable(bool nullable, IEnumerable<RolePathItem> path)
        {
            if (path != null && !nullable)
            {
                if (path.Any(pathItem => pathItem.Role.Cardinality == Cardinality.ZeroOrOne))
                    return true;
            }
            return nullable;
        }

        /// <summary>
        /// Design-time description of one entity, read by GenerateDataSourceView, CreateEntities
        /// and CreateAttributes.
        /// </summary>
        class EntityInfo
        {
            public Guid Id { get; set; }

            public string Name { get; set; }

            public string TableName { get; set; }

            public bool IsHidden { get; set; }

            public IEnumerable<AttributeInfo> Attributes { get; set; }
        }

        /// <summary>
        /// Design-time description of one attribute. Binding names the table column that
        /// CreateAttribute looks up.
        /// </summary>
        class AttributeInfo
        {
            public Guid Id { get; set; }

            public bool Hidden { get; set; }

            public string Name { get; set; }

            public string Binding { get; set; }

            public DataType DataType { get; set; }

            public string Format { get; set; }

            /// <summary>
            /// Set only by CreateCountAttribute; the entries in Entities leave it null.
            /// </summary>
            public Expression Expression { get; set; }

            public bool IsAggregate { get; set; }

            /// <summary>
            /// When set, CreateVariations expects at least five ids, in the order day, month, month
            /// name, quarter and year.
            /// </summary>
            public IList<Guid> Variations { get; set; }

            public bool IsDefaultDetailAttribute { get; set; }
        }

        /// <summary>
        /// Design-time description of a role pair linking a source and a destination entity by
        /// matching columns.
        /// </summary>
        class RoleInfo
        {
            public Guid Id { get; set; }

            public Guid RelatedRoleId { get; set; }

            public Guid SourceEntityId { get; set; }

            public Guid DestinationEntityId { get; set; }

            public IEnumerable<string> SourceColumns { get; set; }

            public IEnumerable<string> DestinationColumns { get; set; }
        }

        /// <summary>
        /// Binds the entity to the view table and takes its collection name and description from
        /// the table. Only the Hidden flag comes from the description.
        /// </summary>
        private static Entity CreateEntity(EntityInfo entityInfo, Table table)
        {
            var provider = new RelationalDataSourceViewProvider();
            var entity = new Entity(entityInfo.Id, entityInfo.Name)
                {
                    Binding = provider.CreateBinding(table),
                    Hidden = entityInfo.IsHidden,
                    CollectionName = table.FriendlyName,
                    InstanceSelection = InstanceSelectionType.RecordOnly,
                    IsLookup = false,
                    Inheritance = null,
                    DisjointInheritance = false,
                    DefaultSecurityFilter = null,
                    Description = table.Description
                };
            return entity;
        }

        /// <summary>
        /// When the column named by Binding is found, the attribute takes its binding, nullability
        /// and description from the column, and its data type comes from the column's CLR type
        /// through GetDataType. Without a column, it keeps the info's data type, has no binding and
        /// is not nullable. It is hidden when the info says so or when the info's type is Image.
        /// </summary>
        private static Attribute CreateAttribute(AttributeInfo attributeInfo, Table table)
        {
            var provider = new RelationalDataSourceViewProvider();
            var column = table.Columns.Find(attributeInfo.Binding);
            var attribute = new Attribute(attributeInfo.Id, attributeInfo.Name)
            {
                Binding = column != null ? provider.CreateBinding(column) : null,
                Hidden = attributeInfo.Hidden || attributeInfo.DataType == DataType.Image,
                DataType = column != null ? GetDataType(column.Type) : attributeInfo.DataType,
                Nullable = column != null && column.IsNullable,
                Expression = attributeInfo.Expression,
                IsAggregate = attributeInfo.IsAggregate,
                IsFilter = false,
                OmitSecurityFilters = false,
                SortDirection = SortDirection.None,
                Alignment = Alignment.Automatic,
                Format = attributeInfo.Format,
                DiscourageGrouping = false,
                EnableDrillthrough = false,
                ContextualName = AttributeContextualName.None,
                DefaultAggregateAttribute = null,
                DataCulture = null,
                Description = column != null ? column.Description : null,
                ValueSelection = ValueSelection.None
            };
            return attribute;
        }

        /// <summary>
        /// Builds one derived attribute. It is always nullable and named by ProvideVariationName.
        /// The variation kind is stored as a string custom property named DateTimeVariationType.
        /// </summary>
        private static Attribute Variate(Guid id, Attribute attribute, string name, Expression expression,
                                         DataType dataType, string format, DateTimeVariationType type, ValueSelection valueSelection)
        {
            var day = new Attribute(id, ProvideVariationName(attribute.Name, name))
                {
                    Nullable = true,
                    Expression = expression,
                    DataType = dataType,
                    Format = format,
                    ValueSelection = valueSelection
                };
            day.CustomProperties.Add(new CustomProperty("DateTimeVariationType", type.ToString()));
            return day;
        }

        private static string ProvideVariationName(string baseName, string functionName)
        {
            // The function name comes first, so ("Date", "Day") gives "Day of Date".
            return string.Format("{1} of {0}", baseName, functionName);
        }

        /// <summary>
        /// Maps a column's CLR type to a model type. All integer types map to Decimal, float and
        /// double to Double, decimal to Currency, and char to String. Among types without their own
        /// type code, only Guid, byte[] and TimeSpan are mapped; any other throws
        /// InvalidOperationException. A null type has code Empty and maps to None.
        /// </summary>
        static DataType GetDataType(Type type)
        {
            var code = Type.GetTypeCode(type);
            switch (code)
            {
                case TypeCode.Empty:
                    return DataType.None;
                case TypeCode.Boolean:
                    return DataType.Bool;
                case TypeCode.Char:
                    return DataType.String;
                case TypeCode.SByte:
                    return DataType.Decimal;
                case TypeCode.Byte:
                    return DataType.Decimal;
                case TypeCode.Int16:
                    return DataType.Decimal;
                case TypeCode.UInt16:
                    return DataType.Decimal;
                case TypeCode.Int32:
                    return DataType.Decimal;
                case TypeCode.UInt32:
                    return DataType.Decimal;
                case TypeCode.Int64:
                    return DataType.Decimal;
                case TypeCode.UInt64:
                    return DataType.Decimal;
                case TypeCode.Single:
                    return DataType.Double;
                case TypeCode.Double:
                    return DataType.Double;
                case TypeCode.Decimal:
                    return DataType.Currency;
                case TypeCode.DateTime:
                    return DataType.DateTime;
                case TypeCode.String:
                    return DataType.String;
                default:
                    if (type == typeof(Guid))
                        return DataType.String;
                    if (type == typeof(byte[]))
                        return DataType.Image;
                    if (type == typeof(TimeSpan))
                        return DataType.DateTime;
                    throw new InvalidOperationException("Underlaying native type is not supported.");
            }
        }
    }
}
