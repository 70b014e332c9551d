/*
 * Builds the semantic model over the audit tables from a fixed catalogue of three entities with
 * their attributes and two roles. Generate first asks the data source's provider for a view that
 * holds only the catalogued tables. It then creates an entity for each table it finds and fills in
 * attributes: a provider-specific DaysSince column, Count aggregates and date breakdowns. Next it
 * adds the roles and points eight Audit Records attributes at their Operation Infos counterparts
 * through a role. The configured generator tools then run over the finished model, and the public
 * static path helpers can build role-path expressions for any entity.
 */
using QuaveRen.DataModel.RelationalProvider;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using System;
using System.Collections.Generic;
using System.Linq;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi
{
    internal partial class AuditSemanticModelGenerator
    {
        /// <summary>
        /// Static catalogue that drives every build step. Entity order here fixes the order in
        /// which tables are requested and entities are added. Attribute order fixes the order of
        /// each entity's fields and default detail list. Each Binding names a column in the
        /// entity's table.
        /// </summary>
        private static readonly IEnumerable<EntityInfo> Entities = new List<EntityInfo>
        {
            new EntityInfo
            {
                // Roles refers to this Id as SourceEntityId, so it must stay in step with the role
                // list below.
                Id = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"),
                Name = "Audit Records",
                TableName = "RequestInfo",
                Attributes = new List<AttributeInfo>
                {
                    new AttributeInfo
                    {
                        // Hidden join key. It matches the RequestID columns that both roles use as
                        // source and destination.
                        Id = new Guid("{0DBEC9A2-D9E0-4058-9B42-C1EC0392958D}"),
                        IsDefaultDetailAttribute = false,
                        Name = "RequestID",
                        Binding = "RequestID",
                        Hidden = true,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{5DA0A02C-3F57-4913-B342-2B6111DBBE59}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ActionType",
                        Binding = "ActionType",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{31E49565-F93C-4DF2-8D4A-65C37ED0B443}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ResourceType",
                        Binding = "ResourceType",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{A1B256F3-02D8-4E6C-964E-7A49EDA89DF3}"),
                        IsDefaultDetailAttribute = true,
                        Name = "RequestSource",
                        Binding = "RequestSource",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{C2EA0101-7BDB-4FE5-B1D2-72D5DD218A56}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Link",
                        Binding = "Link",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{43502EE3-94D0-4925-AAD6-378A7BBA66CB}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ClientIP",
                        Binding = "ClientIP",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{1420BB0A-3203-46ED-B322-A432FB465A19}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ServerIP",
                        Binding = "ServerIP",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{4D9E5F2F-DD26-4A75-A041-7FA8A511CAF0}"),
                        IsDefaultDetailAttribute = true,
                        Name = "User",
                        Binding = "User",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{53CF8AF0-15CA-49C1-ACA0-FE5267EABCDC}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Email",
                        Binding = "Email",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{4F47DCC8-9CC1-448F-9634-1182E2E98291}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ResourceName",
                        Binding = "ResourceName",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{1B16BFA9-D8F7-45F0-A37C-C31890183EAA}"),
                        IsDefaultDetailAttribute = false,
                        Name = "ResourceID",
                        Binding = "ResourceID",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{EC3FB170-F53B-4416-BF71-C41FE0314B9D}"),
                        IsDefaultDetailAttribute = false,
                        Name = "ModelID",
                        Binding = "ModelID",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{B7E6A0E4-5E79-4F81-B530-9D018FBE01BC}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ModelName",
                        Binding = "ModelName",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{C441C2CE-68AF-4F29-B770-78EA45B5DFA1}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ModelVersion",
                        Binding = "ModelVersion",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{ABF6A3AE-FC2D-43CC-9998-D4AA4CF1220F}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Parameters",
                        Binding = "Parameters",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{D686D9B6-C8FF-469F-ABDE-DC79A7E2B685}"),
                        IsDefaultDetailAttribute = true,
                        Name = "RenderingFormat",
                        Binding = "RenderingFormat",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{19685F2B-9AAA-45D8-8A67-DA9AA4B656C0}"),
                        IsDefaultDetailAttribute = true,
                        Name = "UserContext",
                        Binding = "UserContext",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{289A16A3-28BB-4BE0-8055-68C21F417BAD}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Details",
                        Binding = "Details",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{3C27B47F-88AE-48F5-A756-CA4F1E8B422D}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Date",
                        Binding = "Date",
                        Hidden = false,
                        DataType = DataType.DateTime,
                        Format = "d",
                        Variations = new List<Guid>
                        {
                            new Guid("{CCE48E78-CAA7-47CE-A8D8-EE2A7C5E5710}"),
                            new Guid("{73A5ED0D-73A1-40B2-9A20-875729A78C87}"),
                            new Guid("{055C8B51-0741-4DBA-8DA3-8521AC7AF520}"),
                            new Guid("{6101887A-37F5-47D5-9353-EB0A67D356EF}"),
                            new Guid("{0A2FB220-C4D6-4D5A-8E51-F8A1079D2688}")
                        }
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{9058086B-B4E4-4C4E-A263-4358021F89B3}"),
                        IsDefaultDetailAttribute = false,
                        Name = "#Audit Records",
                        IsAggregate = true
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{B14937E8-2332-4FA4-8878-9DEBC4EAAD1C}"),
                        IsDefaultDetailAttribute = true,
                        Name = "DaysSince",
                        Binding = "DaysSince",
                        Hidden = false,
                        DataType = DataType.Int32
                    }
                }
            },
            new EntityInfo
            {
                Id = new Guid("{FD8B0316-C9F5-4392-A3C0-BD76443C347A}"),
                Name = "Semantic Attributes",
                TableName = "SemanticAttribute",
                Attributes = new List<AttributeInfo>
                {
                    new AttributeInfo
                    {
                        // Destination column of the first role, so this entity's rows join back to
                        // Audit Records on RequestID.
                        Id = new Guid("{853F1CC6-ABC5-4C10-A20E-14964B37C65F}"),
                        IsDefaultDetailAttribute = false,
                        Name = "RequestID",
                        Binding = "RequestID",
                        Hidden = true,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{994EFBD0-4E35-4EB2-B1CD-36D8AE54F0B5}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Name",
                        Binding = "Name",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{8ECBC100-886F-47EA-AA4B-977C019C8841}"),
                        IsDefaultDetailAttribute = true,
                        Name = "EntityName",
                        Binding = "EntityName",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{5EB80FFD-AA69-4DE6-90B3-5A5FDFCE5B97}"),
                        IsDefaultDetailAttribute = false,
                        Name = "#Semantic Attributes",
                        IsAggregate = true
                    }
                }
            },
            new EntityInfo
            {
                Id = new Guid("{595476CC-14AD-4DDE-98C0-F2198B4F74E7}"),
                Name = "Operation Infos",
                IsHidden = true,
                TableName = "OperationInfo",
                Attributes = new List<AttributeInfo>
                {
                    new AttributeInfo
                    {
                        // The entity is hidden, but its attributes stay visible.
                        // CreateAttributeReferences reads eight of them by name as the targets of
                        // the matching Audit Records attributes.
                        Id = new Guid("{1F007EC0-B4F0-4A98-85A2-8E6F0078C549}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ActionType",
                        Binding = "ActionType",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{9AC95353-6D40-48A9-BFDC-B8BC478F81DB}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Date",
                        Binding = "Date",
                        Hidden = false,
                        DataType = DataType.DateTime,
                        Format = "d",
                        Variations = new List<Guid>
                        {
                            new Guid("{613EC304-0BA4-4D9D-82B9-8D09B0326991}"),
                            new Guid("{2B0F359C-049F-4B22-8E73-223BD55DC6C2}"),
                            new Guid("{1BE6C2DE-1FBD-4B5D-AC8F-AF1BDFC6B557}"),
                            new Guid("{90FE89B2-2B80-4F3F-8069-8742934B0884}"),
                            new Guid("{0A5AEC27-B6ED-4252-B5DC-A734727FD97D}")
                        }
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{D9C74456-94B2-411E-8E4D-152D51589842}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ResourceType",
                        Binding = "ResourceType",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{557C553B-5286-4758-B253-4751649F69B9}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ResourceName",
                        Binding = "ResourceName",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{D3F13303-AACB-407A-B7B4-A0AB517C35C1}"),
                        IsDefaultDetailAttribute = false,
                        Name = "ResourceID",
                        Binding = "ResourceID",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{11A18474-B83F-43BE-98E2-B1163C2209F4}"),
                        IsDefaultDetailAttribute = false,
                        Name = "ModelID",
                        Binding = "ModelID",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{F8500CE0-8F99-4376-B8D6-57EAC03F4F31}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ModelName",
                        Binding = "ModelName",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{23ED856E-2006-41F4-B792-D67D0C51A0CF}"),
                        IsDefaultDetailAttribute = true,
                        Name = "ModelVersion",
                        Binding = "ModelVersion",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{BAB7675F-4912-4BD3-9D55-7A434398794D}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Parameters",
                        Binding = "Parameters",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{01F8E96B-AA65-4E46-A98A-8556D06911A7}"),
                        IsDefaultDetailAttribute = true,
                        Name = "RenderingFormat",
                        Binding = "RenderingFormat",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{90B7C0DC-F0CB-483F-B973-5B23414F47AA}"),
                        IsDefaultDetailAttribute = true,
                        Name = "Details",
                        Binding = "Details",
                        Hidden = false,
                        DataType = DataType.String,
                        Format = ""
                    },
                    new AttributeInfo
                    {
                        Id = new Guid("{CA696BB2-DA63-474B-8EF1-D8C01D44A8B4}"),
                        IsDefaultDetailAttribute = false,
                        Name = "#Operation Infos",
                        IsAggregate = true
                    }
                }
            },
        };

        /// <summary>
        /// Each role joins Audit Records (source) to another catalogued entity on RequestID. The
        /// entity Ids here must match Ids in Entities for the roles to land on real entities.
        /// </summary>
        private static readonly IEnumerable<RoleInfo> Roles = new List<RoleInfo>
        {
            new RoleInfo
            {
                // Source is Audit Records and destination is Semantic Attributes. The second entry
                // has the same shape, with Operation Infos as its destination.
                Id = new Guid("{DDBE4B11-8E36-4306-B70D-3B97298B3A81}"),
                RelatedRoleId = new Guid("{8153B6EF-3D07-49C8-90B4-F9908B657446}"),
                SourceEntityId = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"),
                SourceColumns = new List<string> { "RequestID" },
                DestinationEntityId = new Guid("{FD8B0316-C9F5-4392-A3C0-BD76443C347A}"),
                DestinationColumns = new List<string> { "RequestID" }
            },
            new RoleInfo
            {
                Id = new Guid("{F062CC63-7EF3-41F8-9862-74CD99A8DEA6}"),
                RelatedRoleId = new Guid("{F7C47D30-F21B-4CF4-BE7F-79BC8F3BE39B}"),
                SourceEntityId = new Guid("{97AC468D-5C6D-4D15-A2F4-B3A6FC5CE875}"),
                SourceColumns = new List<string> { "RequestID" },
                DestinationEntityId = new Guid("{595476CC-14AD-4DDE-98C0-F2198B4F74E7}"),
                DestinationColumns = new List<string> { "RequestID" }
            }
        };

        /// <summary>
        /// These names must equal the Name strings in Entities, because CreateAttributeReferences
        /// looks entities up with First and throws InvalidOperationException on a mismatch.
        /// </summary>
        private const string AuditRecordEntityName = "Audit Records";
        private const string SemanticAttributeEntityName = "Semantic Attributes";
        private const string OperationInfoEntityName = "Operation Infos";

        /// <summary>
        /// Name looked up among the Audit Records roles when the attribute references are built.
        /// </summary>
        private const string OperationInfoRoleName = "Operation Infos";
        /// <summary>
        /// CreateAttributes compares each catalogue attribute name with this value to pick the
        /// DaysSince path, and the same string names the logical column added to the table.
        /// </summary>
        private const string DaysSinceAttributeName = "DaysSince";

        private readonly QuaveRen.Server.Servicing.IServiceProvider _serviceProvider;
        /// <summary>
        /// Run in array order at the end of Generate, after all entities, attributes and roles
        /// exist.
        /// </summary>
        private readonly IList<ISemanticModelGeneratorTool> _tools;
        /// <summary>
        /// Passed as the identifier of every SemanticModel that Generate creates.
        /// </summary>
        private readonly Guid _auditModelId;

        /// <summary>
        /// Fails fast on a null service provider. The model id is stored as given, with no check.
        /// </summary>
        public AuditSemanticModelGenerator(QuaveRen.Server.Servicing.IServiceProvider serviceProvider, Guid auditModelId)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            _serviceProvider = serviceProvider;

            _auditModelId = auditModelId;

            // A fixed set of three tools, created once per generator and reused by every Generate
            // call on this instance.
            _tools = new ISemanticModelGeneratorTool[]
            {
                new EntityNameProvider(),
                new AttributeNameProvider(),
                new IdentifyingAttributeBuilder(),
            };
        }

        /// <summary>
        /// Each call builds a new view and model from the static catalogue. Every step reads what
        /// the steps before it produced, so their order matters.
        /// </summary>
        public SemanticModel Generate(DataSource dataSource)
        {
            // The view holds only the tables named in Entities, and its Tables collection is what
            // CreateEntities matches against.
            var view = GenerateDataSourceView(dataSource);

            // The model wraps the view. Later steps cast DataSourceView back to
            // RelationalDataSourceView to reach its tables.
            var semanticModel = new SemanticModel(_auditModelId, view);

            // Entities must exist before attributes can be added to them.
            CreateEntities(view.Tables, semanticModel);
            // Runs only over entities actually added, so a table missing from the database leaves
            // that entity and its attributes out.
            CreateAttributes(semanticModel);
            // Roles must exist before CreateAttributeReferences searches the Audit Records roles
            // by name.
            CreateRoles(semanticModel);
            // Needs both the attributes and the Operation Infos role, which is why it runs last
            // among the build steps.
            CreateAttributeReferences(semanticModel);

            // Each tool gets the complete model.
            _tools.ForEach(t =>
            {
                try
                {
                    t.Run(semanticModel);
                }
                catch
                {
                    // An exception from a tool is swallowed inside the lambda, so it does not
                    // escape Generate, and the model is still returned.
                    return;
                }
            });

            return semanticModel;
        }

        /// <summary>
        /// Builds a relational view with one unit per catalogued table, using the generator that
        /// matches the data source's provider.
        /// </summary>
        private static RelationalDataSourceView GenerateDataSourceView(DataSource dataSource)
        {
            var providersProvider = new RelationalDataSourceViewProvider();

            var generator = providersProvider.CreateDataSourceViewGenerator(dataSource.Provider);
            // Starts from an empty DataSet named after the data source, so the view holds only
            // what GenerateUnits adds.
            var emptyCopy = new RelationalDataSourceView(new System.Data.DataSet(dataSource.Name));
            emptyCopy.DataSources.Add(dataSource);
            // The cast throws InvalidCastException if the generator returns some other view type.
            return (RelationalDataSourceView)generator.GenerateUnits(emptyCopy,
                Entities.Select(x => new TableDescription(dataSource.Name, x.TableName, null, null)));
        }

        /// <summary>
        /// Adds entities in catalogue order, one per catalogued table that the view contains.
        /// </summary>
        private static void CreateEntities(TableCollection tables, SemanticModel semanticModel)
        {
            foreach (var entity in Entities)
            {
                // Table names are matched case-insensitively with the invariant culture, so
                // "requestinfo" in the database still matches "RequestInfo".
                var table = tables.FirstOrDefault(t => string.Equals(t.DbTableName, entity.TableName, StringComparison.InvariantCultureIgnoreCase));
                // A missing table is skipped silently, with no error.
                if (table != null)
                    semanticModel.Entities.Add(CreateEntity(entity, table));
            }
        }

        /// <summary>
        /// For each model entity, adds every attribute listed in the catalogue, choosing one of
        /// three builders, then updates the default lists and adds date variations.
        /// </summary>
        private static void CreateAttributes(SemanticModel semanticModel)
        {
            foreach (var entity in semanticModel.Entities)
            {
                // Every entity in the model came from the catalogue at this point, so First finds
                // its metadata by Id.
                var metadata = Entities.First(x => x.Id == entity.Id);
                foreach (var metadataAttribute in metadata.Attributes)
                {
                    var view = (RelationalDataSourceView)semanticModel.DataSourceView;
                    // Resolves the physical table again from the entity's binding name.
                    // CreateAttribute later searches this table's columns.
                    Table table = view.Tables.Find(entity.Binding.Name);
                    Attribute attribute;

                    // DaysSince is chosen by name before the aggregate check. For example, "#Audit
                    // Records" has IsAggregate true, so it goes to CreateCountAttribute, while
                    // "Date" falls through to CreateAttribute.
                    if (metadataAttribute.Name == DaysSinceAttributeName)
                        attribute = CreateDaysSinceAttribute(metadataAttribute, view, table);
                    else if (metadataAttribute.IsAggregate)
                        attribute = CreateCountAttribute(metadataAttribute, entity, table);
                    else
                        attribute = CreateAttribute(metadataAttribute, table);

                    entity.Fields.Add(attribute);
                    // Aggregates, the "#..." count attributes, become default aggregate attributes
                    // of their entity.
                    if (metadataAttribute.IsAggregate)
                        entity.DefaultAggregateAttributes.Add(new AttributeReference(attribute));
                    // Attributes flagged in the catalogue are listed, in catalogue order, as the
                    // entity's default detail attributes.
                    if (metadataAttribute.IsDefaultDetailAttribute)
                        entity.DefaultDetailAttributes.Add(new AttributeReference(attribute));
                    // Only the Date attributes carry variation identifiers, and each list has
                    // exactly the five that CreateVariations indexes.
                    if (null != metadataAttribute.Variations)
                        CreateVariations(attribute, metadataAttribute.Variations);
                }
            }
        }

        /// <summary>
        /// Creates the model roles from the Roles catalogue in list order.
        /// </summary>
        private void CreateRoles(SemanticModel model)
        {
            foreach (var metadataAttribute in Roles)
            {
                CreateRole(model, metadataAttribute);
            }
        }

        /// <summary>
        /// Turns eight Audit Records attributes into references to the same-named Operation Infos
        /// attributes, reached through the Operation Infos role.
        /// </summary>
        private static void CreateAttributeReferences(SemanticModel model)
        {
            // Entity Ids come from the catalogue by name, and the entities are then located in the
            // model by those Ids.
            var auditAttributeRecords = model.FindItem<Entity>(Entities.First(x => x.Name == AuditRecordEntityName).Id);
            var operationInfosEntity = model.FindItem<Entity>(Entities.First(x => x.Name == OperationInfoEntityName).Id);
            // All eight names exist in both the Audit Records and Operation Infos catalogues. A
            // name added here must be added to both, or First throws.
            var names = new[] { "ResourceType", "ResourceName", "ResourceID", "ModelID", "ModelName", "ModelVersion", "Parameters", "RenderingFormat" };
            // First throws InvalidOperationException if no Audit Records role has this name.
            var role = auditAttributeRecords.Roles.First(x => x.Name == OperationInfoRoleName);

            foreach (var attributeName in names)
            {
                // The logical attribute keeps its own binding to the RequestInfo column. Only its
                // Expression and Nullable are replaced.
                var logicalAttribute =
                    auditAttributeRecords.Attributes.First(x => x.Name == attributeName);
                var physicalAttribute =
                    operationInfosEntity.Attributes.First(x => x.Name == attributeName);

                // The path holds a single role, so the reference goes one hop from Audit Records
                // to the role's related entity.
                logicalAttribute.Expression = CreateAttributeReferenceExpression(auditAttributeRecords,
                    physicalAttribute,
                    new[] { role.Id.ToString() });

                // Nullability is taken from the target attribute, then widened by the role path. A
                // non-nullable ModelName reached through a One role becomes nullable.
                logicalAttribute.Nullable = IsNullable(physicalAttribute.Nullable, logicalAttribute.Expression.Path);
            }
        }

        /// <summary>
        /// Adds a provider-specific computed column named DaysSince to the table, then binds an
        /// ordinary attribute to it.
        /// </summary>
        private static Attribute CreateDaysSinceAttribute(AttributeInfo attributeInfo, RelationalDataSourceView dataSourceView, Table table)
        {
            var provider = dataSourceView.DataSources.First().Provider;
            IDataSourceViewGenerator generator = new RelationalDataSourceViewProvider().CreateDataSourceViewGenerator(provider);
            // GenerateUnits changes the existing view and table in place, and its return value is
            // not used here.
            generator.GenerateUnits(dataSourceView, new List<IDataSourceViewUnitDescription>
            {
                new LogicalColumnDescription(dataSourceView.DataSources[0].Name, table, DaysSinceAttributeName,
                    GetDaysSinceAttributeExpression(provider), string.Empty)
            });

            // The column description and the catalogue Binding share the name DaysSince, so
            // CreateAttribute's column lookup can bind to the new logical column.
            var attribute = CreateAttribute(attributeInfo, table);

            return attribute;
        }

        /// <summary>
        /// Builds an Int32 attribute whose expression is Count over the whole entity, with no
        /// column binding.
        /// </summary>
        private static Attribute CreateCountAttribute(AttributeInfo attributeInfo, Entity entity, Table table)
        {
            // The Count call's single argument is a reference to the entity, so the expression
            // counts entity instances, not a column.
            var functionCall = new FunctionNode("Count");
            functionCall.Arguments.Add(new Expression() { Node = new EntityReferenceNode(entity) });
            var expression = new Expression() { Node = functionCall };

            // A fresh AttributeInfo is used so the catalogue entry stays unchanged. Name and Id
            // are kept, Binding is null, and the type is forced to Int32.
            var attribute = CreateAttribute(new AttributeInfo
            {
                Name = attributeInfo.Name,
                Id = attributeInfo.Id,
                Binding = null,
                Hidden = false,
                DataType = DataType.Int32,
                Expression = expression,
                IsAggregate = true
            }, table);

            return attribute;
        }

        /// <summary>
        /// Adds five derived date attributes to a DateTime attribute. The identifiers must hold at
        /// least five Guids, in the order Day, Month, MonthName, QuarterNumber, Year, or indexing
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static void CreateVariations(Attribute attribute, IEnumerable<Guid> identifiers)
        {
            // Truncates the value to its date, dropping the time of day.
            Expression day = attribute.Reference().DateOnly();
            // Moves back to the first of the month by adding (1 − day) days. Day-of-month 17 adds
            // −16 days and lands on day 1, then the time is dropped.
            Expression month = attribute.Reference().DateAdd(DatePart.Day, attribute.Reference().Day().Negate().Add(1)).DateOnly();
            // Builds a date in the fixed year 1970 from the value's month and day 1. All values
            // with the same month then become one value, shown by the "MMMM" format.
            Expression monthName = ExpressionExtensions.Literal(1970).Date(attribute.Reference().Month(), 1);
            // Quarter as an integer, formatted with "#".
            Expression quarterNumber = attribute.Reference().Quarter();
            // Moves back to the first day of the year by adding (1 − dayOfYear) days. Day-of-year
            // 60 adds −59 days and lands on day 1 of the year.
            Expression year = attribute.Reference().DateAdd(DatePart.Day, attribute.Reference().DayOfYear().Negate().Add(1)).DateOnly();

            // Unique is kept, and any other setting becomes Sequential for Month and Year.
            // CreateAttribute sets Auto, so for catalogue attributes Month and Year get
            // Sequential, while Day keeps Auto.
            var valueSelection = attribute.ValueSelection == ValueSelection.Unique ? ValueSelection.Unique : ValueSelection.Sequential;

            // Copies the identifiers into an array so the five entries can be taken by position.
            var variations = identifiers.ToArray();
            var list = new List<Attribute>
            {
                Variate(variations[0], attribute, "Day", day, DataType.DateTime, "D", DateTimeVariationType.Day, attribute.ValueSelection),
                Variate(variations[1], attribute, "Month", month, DataType.DateTime, "Y", DateTimeVariationType.Month, valueSelection),
                Variate(variations[2], attribute, "MonthName", monthName, DataType.DateTime, "MMMM", DateTimeVariationType.MonthName, ValueSelection.Unique),
                Variate(variations[3], attribute, "QuarterNumber", quarterNumber, DataType.Int32, "#", DateTimeVariationType.QuarterNumber, ValueSelection.Unique),
                Variate(variations[4], attribute, "Year", year, DataType.DateTime, "yyyy", DateTimeVariationType.Year, valueSelection)
            };
            // Variations are added to the base attribute, and CreateAttributeReferenceExpression
            // accepts a variation whose VariationOf is a field of the target entity.
            attribute.Variations.AddRange(list);
        }

        /// <summary>
        /// Returns the SQL for whole days between the Date column and now, in the dialect of the
        /// provider named. The switch compares the name exactly, so case matters.
        /// </summary>
        private static string GetDaysSinceAttributeExpression(string provider)
        {
            switch (provider)
            {
                // Each branch quotes the Date column in its dialect's style: double quotes,
                // backticks or square brackets.
                case "CTREE":
                    return "TIMESTAMPDIFF(SQL_TSI_DAY, \"Date\", now())";

                case "MYSQL":
                    return "TIMESTAMPDIFF(day, `Date`, NOW())";

                case "ORACLE":
                    // Takes the DAY field of the difference between SYSDATE and Date.
                    return "EXTRACT (DAY FROM (SYSDATE - \"Date\"))";

                case "POSTGRESQL":
                    // Divides the difference in seconds by 86400, the seconds in a day, then casts
                    // to INT. 129600 seconds gives 1.5, which the cast turns into 1 or 2 depending
                    // on how the database rounds.
                    return "CAST(EXTRACT(EPOCH FROM now() - \"Date\") / (24 * 60 * 60) AS INT)";

                case "SQLCLIENT":
                    // DATEDIFF with day counts the day boundaries crossed between Date and the
                    // current server time.
                    return "DATEDIFF(day, [Date], GETDATE())";

                // Any other provider stops the whole generation, because CreateDaysSinceAttribute
                // runs for each Audit Records build.
                default:
                    throw new NotSupportedException("provider");
            }
        }

        /// <summary>
        /// Builds an expression that reads an attribute of another entity by following role Ids
        /// from baseEntity. It throws if the path does not end at the entity that owns the
        /// attribute, either directly or through the attribute it is a variation of.
        /// </summary>
        public static Expression CreateAttributeReferenceExpression(Entity baseEntity, Attribute attribute, IEnumerable<string> roleIds)
        {
            if (baseEntity == null)
                throw new ArgumentNullException("baseEntity");

            if (attribute == null)
                throw new ArgumentNullException("attribute");

            if (roleIds == null)
                throw new ArgumentNullException("roleIds");

            // The expression is named after the target attribute and holds a node referring to
            // that attribute.
            var expression = new Expression(attribute.Name, new AttributeReferenceNode(attribute));

            Entity target;
            // Resolution also fails on a bad role Id or cardinality before the ownership check
            // runs.
            var path = ResolveRolePath(baseEntity, roleIds, out target);

            // Throws a plain Exception, not an argument exception, when the path stops at an
            // entity without that attribute.
            if (!target.Fields.Contains(attribute) && !target.Fields.Contains(attribute.VariationOf))
                throw new Exception("The path is incomplete or incorrect.");

            // The path is added only after the check, so an expression that fails the check is
            // never returned.
            expression.Path.AddRange(path);

            return expression;
        }

        /// <summary>
        /// Follows role Ids one hop at a time from baseEntity and returns the visited roles in
        /// order, with targetEntity set to the last related entity. An empty sequence returns an
        /// empty path, and targetEntity stays baseEntity.
        /// </summary>
        public static IEnumerable<RolePathItem> ResolveRolePath(Entity baseEntity, IEnumerable<string> roleIds, out Entity targetEntity)
        {
            if (baseEntity == null)
                throw new ArgumentNullException("baseEntity");

            if (roleIds == null)
                throw new ArgumentNullException("roleIds");

            // Set before the loop so the out value is defined even when roleIds is empty.
            targetEntity = baseEntity;
            // Only roles with Cardinality One or Many are accepted. Any other cardinality makes
            // the path invalid.
            Func<Role, bool> isCorrectRole = role => role.Cardinality == Cardinality.One || role.Cardinality == Cardinality.Many;

            var pathItems = new List<RolePathItem>();

            // Each Id is looked up among the fields of the entity reached so far, not of
            // baseEntity. An Id that belongs to a role of an earlier entity is therefore rejected.
            foreach (var id in roleIds)
            {
                // The Guid constructor throws FormatException for a string that is not a valid
                // Guid.
                var guid = new Guid(id);
                var role = targetEntity.Fields.Find(guid) as Role;

                // A field that exists but is not a Role gives null after the 'as' cast, and is
                // reported as an incorrect role.
                if (role == null || !isCorrectRole(role))
                    throw new Exception("The role path contains incorrect role.");

                pathItems.Add(new RolePathItem(role));
                // Advances the walk, so the next Id is resolved on the related entity.
                targetEntity = role.RelatedEntity;
            }

            // Returns a list; the out parameter carries the final entity.
            return pathItems;
        }

        /// <summary>
        /// Decides the nullability of a referenced attribute from the target's own nullability and
        /// the cardinality of each role on the path.
        /// </summary>
        private static bool IsNullable(bool nullable, IEnumerable<RolePathItem> path)
        {
            if (path != null && !nullable)
            {
                // if we use Cardinality.One relationship,
                // we can not predict destination side cardinality
                // (multiple source entities can referece to some specific destination entity).
                if (path.Any(pathItem => pathItem.Role.Cardinality == Cardinality.One))
                    return true;
            }
            // Reached when the target is already nullable, when there is no path, or when the path
            // has no One role. A non-nullable target reached only through Many roles stays
            // non-nullable.
            return nullable;
        }

        /// <summary>
        /// Maps a catalogue entity onto a table. Binding, collection name and description come from
        /// the table; identity, name and hidden flag come from the catalogue.
        /// </summary>
        private static Entity CreateEntity(EntityInfo entityInfo, Table table)
        {
            var providersProvider = new RelationalDataSourceViewProvider();
            // Every entity gets the same fixed settings: all instances selectable, not a lookup,
            // no inheritance and no default security filter.
            var e = new Entity(entityInfo.Id, entityInfo.Name)
            {
                Binding = providersProvider.CreateBinding(table),
                Hidden = entityInfo.IsHidden,
                CollectionName = table.FriendlyName,
                InstanceSelection = InstanceSelectionType.AllInstances,
                IsLookup = false,
                Inheritance = null,
                DisjointInheritance = false,
                DefaultSecurityFilter = null,
                Description = table.Description
            };
            return e;
        }

        /// <summary>
        /// Creates an attribute from catalogue data, preferring the table column's facts when a
        /// column named by Binding exists.
        /// </summary>
        private static Attribute CreateAttribute(AttributeInfo attributeInfo, Table table)
        {
            var providersProvider = new RelationalDataSourceViewProvider();

            // When no column matches, binding and description stay null, Nullable is false, and
            // DataType falls back to the catalogue value. Count attributes get Int32 this way.
            var column =
                table.Columns.Find(attributeInfo.Binding);
            // Hidden tests the catalogue DataType, not the one derived from the column.
            // ValueSelection is always Auto here, and CreateVariations relies on that.
            var attribute = new Attribute(attributeInfo.Id, attributeInfo.Name)
            {
                Binding = column == null ? null :
                    providersProvider.CreateBinding(column),
                Hidden = (attributeInfo.Hidden || attributeInfo.DataType == DataType.Binary),
                DataType = column == null ? attributeInfo.DataType : GetDataType(column.Type),
                Nullable = column != null && column.IsNullable,
                Expression = attributeInfo.Expression,
                IsAggregate = attributeInfo.IsAggregate,
                IsFilter = false,
                OmitSecurityFilters = false,
                SortDirection = SortDirection.Asc,
                Alignment = Alignment.Left,
                Format = attributeInfo.Format,
                DiscourageGrouping = false,
                EnableDrillthrough = false,
                ContextualName = AttributeContextualName.None,
                DefaultAggregateAttribute = null,
                DataCulture = null,
                Description = column == null ? null : column.Description,
                ValueSelection = ValueSelection.Auto
            };

            return attribute;
        }

        /// <summary>
        /// Builds one derived date attribute. It is always nullable and carries the given
        /// expression, type, format and value selection.
        /// </summary>
        private static Attribute Variate(Guid id, Attribute attribute, string name, Expression expression, DataType dataType,
            string format, DateTimeVariationType type, ValueSelection valueSelection)
        {
            var result = new Attribute(id, ProvideVariationName(attribute.Name, name))
            {
                Nullable = true,
                Expression = expression,
                DataType = dataType,
                Format = format,
                ValueSelection = valueSelection
            };

            // Stores the variation kind as its enum name, such as "MonthName", in a custom
            // property named DateTimeVariationType.
            result.CustomProperties.Add(new CustomProperty("DateTimeVariationType", type.ToString()));
            return result;
        }

        /// <summary>
        /// Puts the function name first: base "Date" with "Month" gives "Month of Date".
        /// </summary>
        private static string ProvideVariationName(string baseName, string functionName)
        {
            return string.Format("{1} of {0}", baseName, functionName);
        }

        /// <summary>
        /// Maps a column's CLR type to a semantic DataType through its TypeCode. A null type gives
        /// TypeCode.Empty and so DataType.Empty.
        /// </summary>
        private static DataType GetDataType(Type type)
        {
            var code = Type.GetTypeCode(type);
            switch (code)
            {
                // Empty is passed through unchanged rather than treated as an error.
                case TypeCode.Empty:
                    return DataType.Empty;
                case TypeCode.Boolean:
                    return DataType.Boolean;
                case TypeCode.Char:
                    return DataType.String;
                // All integer codes from SByte through UInt64 map to Int32. Int64 and UInt64
                // columns are included.
                case TypeCode.SByte:
                    return DataType.Int32;
                case TypeCode.Byte:
                    return DataType.Int32;
                case TypeCode.Int16:
                    return DataType.Int32;
                case TypeCode.UInt16:
                    return DataType.Int32;
                case TypeCode.Int32:
                    return DataType.Int32;
                case TypeCode.UInt32:
                    return DataType.Int32;
                case TypeCode.Int64:
                    return DataType.Int32;
                case TypeCode.UInt64:
                    return DataType.Int32;
                case TypeCode.Single:
                    // Single and Double both become Double.
                    return DataType.Double;
                case TypeCode.Double:
                    return DataType.Double;
                case TypeCode.Decimal:
                    // Decimal maps to Currency, not Double.
                    return DataType.Currency;
                case TypeCode.DateTime:
                    return DataType.DateTime;
                case TypeCode.String:
                    return DataType.String;
                // Object-coded types land here. Guid becomes String, byte arrays become Binary,
                // and TimeSpan becomes DateTime.
                default:
                    if (type == typeof(Guid))
                        return DataType.String;
                    if (type == typeof(byte[]))
                        return DataType.Binary;
                    if (type == typeof(TimeSpan))
                        return DataType.DateTime;
                    // Any other CLR type stops attribute creation with InvalidOperationException.
                    throw new InvalidOperationException("Underlaying native type is not supported.");
            }
        }

        /// <summary>
        /// One catalogue attribute. A null Binding or a Binding with no matching column makes
        /// CreateAttribute use DataType instead of the column type.
        /// </summary>
        private class AttributeInfo
        {
            public Guid Id { get; set; }
            public bool Hidden { get; set; }
            public string Name { get; set; }
            public string Binding { get; set; }
            public DataType DataType { get; set; }
            public string Format { get; set; }
            public Expression Expression { get; set; }
            public bool IsAggregate { get; set; }
            /// <summary>
            /// When set, it must hold at least five identifiers, used by position in
            /// CreateVariations.
            /// </summary>
            public IList<Guid> Variations { get; set; }
            public bool IsDefaultDetailAttribute { get; set; }
        }

        /// <summary>
        /// One catalogue entity. TableName is matched case-insensitively against the view's table
        /// names.
        /// </summary>
        private class EntityInfo
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string TableName { get; set; }
            /// <summary>
            /// Copied to the entity's Hidden flag. It hides the entity only; its attributes keep
            /// their own Hidden values.
            /// </summary>
            public bool IsHidden { get; set; }
            public IEnumerable<AttributeInfo> Attributes { get; set; }
        }

        /// <summary>
        /// One catalogue role. Source and destination are entity Ids from Entities, and the column
        /// lists are the join columns on each side.
        /// </summary>
        private class RoleInfo
        {
            public Guid Id { get; set; }
            public Guid RelatedRoleId { get; set; }
            public Guid SourceEntityId { get; set; }
            public Guid DestinationEntityId { get; set; }
            public IEnumerable<string> SourceColumns { get; set; }
            public IEnumerable<string> DestinationColumns { get; set; }
        }
    }
}
