/*
 * Serves REST endpoints under a model's draft route that read and edit a semantic model draft. It
 * validates, saves, discards and publishes the draft, and lists, creates, updates and deletes its
 * entities, attributes, relations and connection properties. Most handlers open a document session
 * from the OWIN context, load the draft's semantic model through the injected draft storage, check
 * the request contract, and then change the model through static data-source helpers or the editor
 * service provider. Request problems mostly surface as InvalidRequestException,
 * DocumentNotFoundException or DuplicateDocumentException, and writes that return nothing set
 * status 204. Save and publish serialize the model, validate the bytes and write them into a
 * ModelDrafts or Models document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using QuaveRen.DataModel.RelationalProvider;
using QuaveRen.DataModel.RelationalProvider.Data;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools;
using QuaveRen.DataModel.SemanticModeling.Data;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.Data;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.ModelEditor;
using QuaveRen.Server.RestApi.ModelEditor.DsvCompatibilityChecking;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;
using Column = QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using ValidationResult = QuaveRen.Server.RestApi.DataContracts.ValidationResult;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/models/{id}/draft")]
    internal partial class ModelEditorApi : BaseApi
    {
        /// <summary>
        /// Matches any string, including an empty one, that contains none of the characters &lt;,
        /// &gt;, [ or ]. An empty name is rejected separately in ValidateModelItem. For example
        /// "Sales [2]" fails, while "Sales 2" passes.
        /// </summary>
        private const string NameValidationPattern = @"^[^<>\[\]]*$";
        /// <summary>
        /// Works like the name pattern but allows square brackets, so a description may only not
        /// contain &lt; or &gt;.
        /// </summary>
        private const string DescriptionValidationPattern = @"^[^<>]*$";

        /// <summary>
        /// Shared settings for serializing responses. No type names are written, null members are
        /// left out, and enums are written as their names rather than as numbers. They are exposed
        /// through JsonSettings.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = new List<JsonConverter> { new StringEnumConverter() }
        };

        /// <summary>
        /// Injected dependencies. The constructor checks each one for null, so the handlers below
        /// use them without further null checks.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly ISecurityProvider _securityProvider;
        private readonly IModelDraftStorage _modelDraftStorage;
        private readonly IModelEditorServiceProvider _modelEditorServiceProvider;

        /// <summary>
        /// Every dependency is required. A null one throws ArgumentNullException naming that
        /// parameter before any field is assigned.
        /// </summary>
        public ModelEditorApi(IOwinContext owinContext, ISecurityProvider securityProvider, IServiceProvider serviceProvider, IModelDraftStorage modelDraftStorage, IModelEditorServiceProvider modelEditorServiceProvider)
            : base(owinContext)
        {
            if (securityProvider == null)
            {
                throw new ArgumentNullException("securityProvider");
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            if (modelDraftStorage == null)
            {
                throw new ArgumentNullException("modelDraftStorage");
            }

            if (modelEditorServiceProvider == null)
            {
                throw new ArgumentNullException("modelEditorServiceProvider");
            }

            _securityProvider = securityProvider;
            _serviceProvider = serviceProvider;
            _modelDraftStorage = modelDraftStorage;
            _modelEditorServiceProvider = modelEditorServiceProvider;
        }

        /// <summary>
        /// Carries the ResponseSerializerSettings attribute and returns the one static settings
        /// instance, so the same object is handed out on each access.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get
            {
                return JsonSerializerSettings;
            }
        }

        /// <summary>
        /// Validates the current draft without storing anything and maps the outcome to a single
        /// status. Errors win over warnings, and only a result with neither gives Success. For
        /// example, 0 errors and 2 warnings give Warning, and 1 error with 5 warnings gives Error.
        /// </summary>
        [HttpPost]
        [Route("/validate")]
        public ValidationResult ValidateDraft(string id)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                    // The model is validated from its serialized bytes, which is the same form
                    // that save and publish go on to write.
                    var data = semanticModel.Serialize();
                    var result = ValidateImpl.ValidateModel(data, GetUserContext());

                    var status = ValidationStatus.Success;
                    if (result.Errors.Count > 0)
                    {
                        status = ValidationStatus.Error;
                    }
                    else if (result.Warnings.Count > 0)
                    {
                        status = ValidationStatus.Warning;
                    }

                    // Errors and warnings are returned together in one message array, as produced
                    // by ToMessages, next to the summarised status.
                    var validationResult = new ValidationResult
                    {
                        Messages = result.ToMessages().ToArray(),
                        Status = status
                    };
                    return validationResult;
                });
        }

        /// <summary>
        /// Persists the edited draft as a ModelDrafts document. The first save creates the document
        /// and later saves update it. Returns 204.
        /// </summary>
        [HttpPost]
        [Route("/save")]
        public void SaveDraft(string id)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
                var data = semanticModel.Serialize();

                // Only a result with HasFatalErrors stops the save here. The error and warning
                // counts that ValidateDraft turns into a status are not checked.
                ValidateModel(data, GetUserContext());

                // The parent model is read so that its name can become the draft's name when no
                // draft document exists yet.
                var modelEnvelope = _modelDraftStorage.GetModel(id, session);
                var modelDraftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
                if (modelDraftEnvelope == null)
                {
                    // On the first save, a new ModelDraft document takes the model id, the model's
                    // name and the current session user's name, and the serialized bytes are
                    // streamed in as its content.
                    var modelDraft = new ModelDraft
                    {
                        Id = id,
                        Name = modelEnvelope.Value.Name,
                        User = session.GetCurrentUser().Name
                    };
                    session.ModelDrafts().Add(modelDraft, stream => stream.Write(data, 0, data.Length));
                    return;
                }

                // Later saves keep the existing document's id and value and replace only its
                // content. They pass an empty comment and false as the last argument, whereas
                // publishing passes the caller's comment and true.
                session.ModelDrafts().Update(modelDraftEnvelope.Id, modelDraftEnvelope.Value, stream => stream.Write(data, 0, data.Length), string.Empty, false);
            });
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Drops the draft of a model, both in draft storage and as any stored ModelDrafts
        /// document. The published model is not written. Returns 204.
        /// </summary>
        [HttpPost]
        [Route("/discard")]
        public void DiscardDraft(string id)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                // throw an exception if model doesn't exists
                _modelDraftStorage.GetModel(id, session);

                // The draft is removed from draft storage first. The stored draft document is
                // looked up afterwards and deleted only if one exists, so a model that was never
                // saved as a draft skips the second removal.
                _modelDraftStorage.RemoveModelDraft(id, session);

                var modelDraftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
                if (modelDraftEnvelope != null)
                {
                    session.ModelDrafts().Remove(modelDraftEnvelope.Id);
                }
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Turns the current draft into the new content of the model. The serialized draft is
        /// patched for the next version number, validated, and written over the model document with
        /// the caller's comment. The draft is then cleared from the ModelDrafts documents and from
        /// draft storage.
        /// </summary>
        [HttpPost]
        [Route("/publish")]
        public void PublishDraft(string id, [FromUri]string comment)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var modelEnvelope = _modelDraftStorage.GetModel(id, session);
                var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
                var data = semanticModel.Serialize();

                // Patching targets the model's current version plus one. For example, a model at
                // version 4 is patched for version 5 before it is validated and stored.
                data = ModelPatcher.Patch(new MemoryStream(data), modelEnvelope.Version + 1).ToArray();
                // Validation runs on the patched bytes, and it runs before the update. A fatal
                // error therefore aborts publishing before the model document is written.
                ValidateModel(data, GetUserContext());

                // The model document keeps its id and value, and only its content stream is
                // replaced with the patched bytes.
                session.Models().Update(modelEnvelope.Id, modelEnvelope.Value, stream => stream.Write(data, 0, data.Length), comment, true);
                var modelDraftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
                if (modelDraftEnvelope != null)
                {
                    session.ModelDrafts().Remove(modelDraftEnvelope.Id);
                }

                // Draft storage is cleared last, so an exception in any earlier step skips this
                // removal.
                _modelDraftStorage.RemoveModelDraft(id, session);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        #region Entities
        /// <summary>
        /// Returns every entity of the draft in the model's order. Each one is mapped with the
        /// draft's data source view cast to the relational kind. An entity-less model gives an
        /// empty array.
        /// </summary>
        [Route("/entities")]
        public EntityContract[] GetEntities(string id)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var model = _modelDraftStorage.GetSemanticModel(id, session);
                    return model.Entities.Select(x => GetEntity(x, (RelationalDataSourceView)model.DataSourceView)).ToArray();
                });
        }

        /// <summary>
        /// Creates an entity from a request contract and returns the new entity's id as text.
        /// </summary>
        [HttpPost]
        [Route("/entities")]
        public CreateResponse AddEntity(string id, [MapJsonAttribute] NewEntityContract newEntity)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // The request shape is checked before the draft is loaded, so malformed input
                // fails before any model lookup.
                ValidateNewEntity(newEntity);

                var model = _modelDraftStorage.GetSemanticModel(id, session);
                // Entity names must be unique in the model. A repeated name is reported as a
                // duplicate instead of replacing the existing entity.
                if (model.Entities.Find(newEntity.Name) != null)
                {
                    throw new DuplicateDocumentException($"The entity with name '{newEntity.Name}' already exists.");
                }

                // Only stored procedure bindings need parameter metadata, which is read from the
                // procedure's schema. For tables, views and queries it stays null, and the later
                // steps skip parameter handling.
                var parameterInfos = newEntity.BindingType == TableType.StoredProcedure
                    ? GetProcedureParameterInfo(newEntity.Binding, model.DataSourceView)
                    : null;

                // The binding is executed for its schema before anything is inserted. An
                // unreadable result, a result without columns or more than one result set is
                // therefore rejected while the model is still unchanged.
                ValidateEntitySchema(model, newEntity, parameterInfos);

                var entity = CreateEntity(model, newEntity, parameterInfos);

                return new CreateResponse { Id = entity.Id.ToString() };
            });
        }

        /// <summary>
        /// Finds the entity by id anywhere in the draft through FindItem and maps it to a contract.
        /// An unknown id gives DocumentNotFoundException.
        /// </summary>
        [Route("/entities/{entityId}")]
        public EntityContract GetEntity(string id, Guid entityId)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = semanticModel.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    return GetEntity(entity, (RelationalDataSourceView)semanticModel.DataSourceView);
                });
        }

        /// <summary>
        /// Replaces the editable settings of one entity. The contract is validated first, then the
        /// name clash is checked, and only then is the entity changed.
        /// </summary>
        [HttpPut]
        [Route("/entities/{entityId}")]
        public void UpdateEntity(string id, Guid entityId, [MapJsonAttribute] UpdateEntityContract newEntity)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                var entity = semanticModel.FindItem<Entity>(entityId);
                if (entity == null)
                {
                    throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                }

                var dataSourceView = (RelationalDataSourceView)semanticModel.DataSourceView;

                ValidateUpdateEntity(dataSourceView, entity, newEntity);

                // A rename is checked against the names of other entities. Keeping the same name
                // skips the lookup, so an entity never clashes with itself.
                if (newEntity.Name != entity.Name && semanticModel.Entities.Find(newEntity.Name) != null)
                {
                    throw new DuplicateDocumentException($"The entity with name '{newEntity.Name}' already exists.");
                }

                // Calls the private overload, which rebuilds the entity's attribute lists and
                // security filter and, for entities bound to a stored procedure, its parameters.
                UpdateEntity(semanticModel, entity, newEntity);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Removes an entity found by id. Only the entity is passed to the static removal helper,
        /// not the model. Returns 204.
        /// </summary>
        [HttpDelete]
        [Route("/entities/{entityId}")]
        public void DeleteEntity(string id, Guid entityId)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                var entity = semanticModel.FindItem<Entity>(entityId);
                if (entity == null)
                {
                    throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                }

                SemanticModelDataSource.RemoveEntity(entity);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }
        #endregion
        #region Attributes
        /// <summary>
        /// Returns only the entity's top-level attributes. Variations under an attribute are not
        /// listed here, but GetAttribute can fetch them by id.
        /// </summary>
        [Route("/entities/{entityId}/attributes")]
        public AttributeContract[] GetAttributes(string id, Guid entityId)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = semanticModel.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    return entity.Attributes.Select(AttributeContract.CreateFromAttribute).ToArray();
                });
        }

        /// <summary>
        /// The id is resolved against the entity's attributes and their variations, so a variation
        /// id is accepted here as well.
        /// </summary>
        [Route("/entities/{entityId}/attributes/{attributeId}")]
        public AttributeContract GetAttribute(string id, Guid entityId, Guid attributeId)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                var entity = semanticModel.FindItem<Entity>(entityId);
                if (entity == null)
                {
                    throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                }

                return AttributeContract.CreateFromAttribute(GetAttribute(entity, attributeId));
            });
        }

        /// <summary>
        /// Adds an attribute of one of three kinds and returns its id. The kind decides how the
        /// attribute is built.
        /// </summary>
        [HttpPost]
        [Route("/entities/{entityId}/attributes")]
        public CreateResponse AddAttribute(string id, Guid entityId, [MapJsonAttribute] NewAttributeContract newAttribute)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    ValidateModelItem(newAttribute);

                    // AttributeType is nullable in the contract, so a missing value is rejected
                    // before the model is loaded.
                    if (!newAttribute.AttributeType.HasValue)
                    {
                        throw new ArgumentNullException("AttributeType");
                    }

                    var model = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = model.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    // Only names in the entity's own Attributes collection are compared. A name
                    // used on another entity does not count as a clash.
                    if (entity.Attributes.Find(newAttribute.Name) != null)
                    {
                        throw new DuplicateDocumentException($"The attribute with name '{newAttribute.Name}' already exists.");
                    }

                    string attrId;
                    // DatabaseColumn and Expression both add a column and then an attribute, and
                    // differ only in the isBinding flag. RelatedEntity instead parses the
                    // expression as a selector path. Any other enum value throws
                    // ArgumentOutOfRangeException.
                    switch (newAttribute.AttributeType.Value)
                    {
                        case AttributeType.DatabaseColumn:
                            attrId = CreateAttribute(model, entity, newAttribute, true);
                            break;
                        case AttributeType.RelatedEntity:
                            attrId = CreateAttributeBySelector(model, entity, newAttribute);
                            break;
                        case AttributeType.Expression:
                            attrId = CreateAttribute(model, entity, newAttribute, false);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    return new CreateResponse { Id = attrId };
                });
        }

        /// <summary>
        /// Overwrites an attribute or a variation with the request's values. ValueSelection must be
        /// present here, and the helper rejects the other missing flags.
        /// </summary>
        [HttpPut]
        [Route("/entities/{entityId}/attributes/{attributeId}")]
        public void UpdateAttribute(string id, Guid entityId, Guid attributeId, [MapJsonAttribute] UpdateAttributeContract newAttribute)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                ValidateModelItem(newAttribute);

                if (!newAttribute.ValueSelection.HasValue)
                {
                    throw new ArgumentNullException("ValueSelection");
                }

                var model = _modelDraftStorage.GetSemanticModel(id, session);

                var entity = model.FindItem<Entity>(entityId);
                if (entity == null)
                {
                    throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                }

                var attribute = GetAttribute(entity, attributeId);
                // As with entities, the duplicate check runs only when the name actually changes.
                if (attribute.Name != newAttribute.Name && entity.Attributes.Find(newAttribute.Name) != null)
                {
                    throw new DuplicateDocumentException($"The attribute with name '{newAttribute.Name}' already exists.");
                }

                UpdateAttribute(newAttribute, attribute);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// A variation id is accepted as well, because the lookup goes through GetAttribute.
        /// Removal is delegated with both the owning entity and the attribute.
        /// </summary>
        [Route("/entities/{entityId}/attributes/{attributeId}")]
        [HttpDelete]
        public void DeleteAttribute(string id, Guid entityId, Guid attributeId)
        {
            OwinContext.OpenDocumentSession(
                session =>
                {
                    var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = semanticModel.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    var attribute = GetAttribute(entity, attributeId);
                    SemanticModelDataSource.DeleteAttribute(entity, attribute);
                });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Rebuilds the variations of one attribute with the editor's generator factory. Returns
        /// the resulting variations, not the attribute itself.
        /// </summary>
        [Route("/entities/{entityId}/attributes/{attributeId}/regenerate")]
        [HttpPost]
        public AttributeContract[] RegenerateVariations(string id, Guid entityId, Guid attributeId)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var model = _modelDraftStorage.GetSemanticModel(id, session);

                    var table = model.FindItem<Entity>(entityId);
                    if (table == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    var attribute = GetAttribute(table, attributeId);

                    SemanticModelDataSource.GenerateVariations(_modelEditorServiceProvider.GeneratorFactory, model, attribute);

                    // The variations are read after generation, so the response reflects the
                    // regenerated set.
                    return attribute.Variations.Select(AttributeContract.CreateFromAttribute).ToArray();
                });
        }
        #endregion
        #region Relations
        /// <summary>
        /// Maps each role of the entity to a relation contract. A role without an underlying
        /// relation becomes a null entry in the array rather than being skipped.
        /// </summary>
        [Route("/entities/{entityId}/relations")]
        public RelationContract[] GetRelations(string id, Guid entityId)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var model = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = model.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    return entity.Roles.Select(role => GetRelation(model, role)).ToArray();
                });
        }

        /// <summary>
        /// Roles are matched by id only among this entity's own roles, so the id of a relation on
        /// another entity is reported as not found.
        /// </summary>
        [Route("/entities/{entityId}/relations/{relationId}")]
        public RelationContract GetRelation(string id, Guid entityId, Guid relationId)
        {
            return OwinContext.OpenDocumentSession(
                session =>
                {
                    var model = _modelDraftStorage.GetSemanticModel(id, session);

                    var entity = model.FindItem<Entity>(entityId);
                    if (entity == null)
                    {
                        throw new DocumentNotFoundException($"Entity with id {entityId} not found");
                    }

                    var role = entity.Roles.FirstOrDefault(x => x.Id == relationId);
                    if (role == null)
                    {
                        throw new DocumentNotFoundException($"Relation for entity '{entityId}' with id '{relationId}' not found");
                    }

                    return GetRelation(model, role);
                });
        }

        /// <summary>
        /// Creates a role from a source entity to a target entity and returns its id. Both entities
        /// must exist in the draft, and TargetEntityId must be set before the contract itself is
        /// validated against the source entity.
        /// </summary>
        [HttpPost]
        [Route("/entities/{entityId}/relations")]
        public CreateResponse CreateRelation(string id, Guid entityId, [MapJsonAttribute] NewRelationContract newRelation)
        {
            var model = GetSemanticModel(id);
            var sourceEntity = model.FindItem<Entity>(entityId);
            if (sourceEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
            }

            if (!newRelation.TargetEntityId.HasValue)
            {
                throw new InvalidRequestException("'TargetEntityId' must be set.");
            }

            var targetEntity = model.FindItem<Entity>(newRelation.TargetEntityId.Value);
            if (targetEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with id '{newRelation.TargetEntityId.Value}' not found");
            }

            RelationEditorHelper.ValidateNewRelation(newRelation, sourceEntity);

            // With no binding given, an existing view relation over the same entities and columns
            // is reused by its name. Otherwise a logical relation is inserted, and the name it
            // returns becomes the binding. An ArgumentException from the insert is reported as an
            // invalid request.
            if (newRelation.Binding.IsNullOrEmpty())
            {
                var relation = ((RelationalDataSourceView)model.DataSourceView).FindRelation(sourceEntity, newRelation.SourceColumns, targetEntity, newRelation.TargetColumns);
                try
                {
                    newRelation.Binding = relation != null ? relation.Name : _modelEditorServiceProvider.RelationsDataSource.InsertLogicalRelation(model, sourceEntity, newRelation.SourceColumns, targetEntity, newRelation.TargetColumns, newRelation.Description);
                }
                catch (ArgumentException e)
                {
                    throw new InvalidRequestException(e.Message);
                }
            }

            // At this point Binding holds either the caller's value or the name chosen above.
            var relationRoleId = CreateRelationRole(model, sourceEntity, targetEntity, newRelation.Binding, newRelation.Name, newRelation.Description);

            return new CreateResponse { Id = relationRoleId.ToString() };
        }

        /// <summary>
        /// Makes sure a data source view relation named by the binding exists, then inserts the
        /// role and returns its id. If no such relation exists, one is inserted on the source
        /// entity's table. An ArgumentException from either insert, or an InvalidOperationException
        /// from the role insert, becomes an InvalidRequestException carrying the same message.
        /// </summary>
        private Guid CreateRelationRole(SemanticModel model, Entity sourceEntity, Entity targetEntity, string binding, string name, string description)
        {
            var dsv = (RelationalDataSourceView)model.DataSourceView;
            if (dsv.Relations.Find(binding) == null)
            {
                // The table is looked up by the source entity's binding name, so a newly inserted
                // relation is attached to the table that entity is bound to.
                var table = dsv.Tables.Find(sourceEntity.Binding.Name);
                try
                {
                    _modelEditorServiceProvider.RelationsDataSource.InsertRelation(model, table, binding, description);
                }
                catch (ArgumentException e)
                {
                    throw new InvalidRequestException(e.Message);
                }
            }

            try
            {
                return _modelEditorServiceProvider.SemanticModelDataSource.InsertRole(_modelEditorServiceProvider.GeneratorFactory, model, sourceEntity, targetEntity, binding, name, description);
            }
            catch (ArgumentException e)
            {
                throw new InvalidRequestException(e.Message);
            }
            catch (InvalidOperationException e)
            {
                throw new InvalidRequestException(e.Message);
            }
        }

        /// <summary>
        /// Applies a full update to a role. Nullable flags that the request leaves out fall back to
        /// fixed defaults rather than keeping the role's old values.
        /// </summary>
        [HttpPut]
        [Route("/entities/{entityId}/relations/{relationId}")]
        public void UpdateRelation(string id, Guid entityId, Guid relationId, [MapJsonAttribute] UpdateRelationContract relation)
        {
            var model = GetSemanticModel(id);
            var sourceEntity = model.FindItem<Entity>(entityId);
            if (sourceEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
            }

            var role = sourceEntity.Roles.FirstOrDefault(x => x.Id == relationId);
            if (role == null)
            {
                throw new DocumentNotFoundException($"Relation for entity '{entityId}' with id '{relationId}' not found");
            }

            RelationEditorHelper.ValidateUpdateRelation(relation, sourceEntity, role);

            // The sets of hidden fields to add and to remove are both computed before any role
            // property changes. Each is derived from the role's current hidden fields and the
            // requested list.
            var fieldsToAdd = RelationEditorHelper.GetHiddenFieldsToAdd(role, relation.HiddenFields);
            var fieldsToRemove = RelationEditorHelper.GetHiddenFieldsToRemove(role, relation.HiddenFields);

            role.Name = relation.Name;
            role.Description = relation.Description;
            // Missing request values default as follows: Hidden false, Cardinality ZeroOrMore,
            // Recursive false and IncludeSelf false. For example, a body with only a name and a
            // description makes the role visible, ZeroOrMore and non-recursive.
            role.Hidden = relation.Hidden.GetValueOrDefault(false);
            role.Cardinality = relation.Cardinality.GetValueOrDefault(Cardinality.ZeroOrMore);
            RelationEditorHelper.UpdateRecursion(role, relation.Recursive.GetValueOrDefault(false), relation.IncludeSelf.GetValueOrDefault(false));

            // Removals are applied before additions, each from its precomputed set.
            fieldsToRemove.ForEach(f => role.HiddenFields.Remove(f));
            fieldsToAdd.ForEach(f => role.HiddenFields.Add(f));

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Only the role is handed to RemoveRole. This handler does not itself touch the relation
        /// in the data source view.
        /// </summary>
        [Route("/entities/{entityId}/relations/{relationId}")]
        [HttpDelete]
        public void RemoveRelation(string id, Guid entityId, Guid relationId)
        {
            var model = GetSemanticModel(id);
            var sourceEntity = model.FindItem<Entity>(entityId);
            if (sourceEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
            }

            var role = sourceEntity.Roles.FirstOrDefault(x => x.Id == relationId);
            if (role == null)
            {
                throw new DocumentNotFoundException($"Relation for entity '{entityId}' with id '{relationId}' not found");
            }

            _modelEditorServiceProvider.SemanticModelDataSource.RemoveRole(role);

            SetStatusCode(HttpStatusCode.NoContent);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Request and response body for the properties endpoints. CommandTimeout is nullable, so
        /// it can be absent.
        /// </summary>
        internal class ModelProperties
        {
            public string ConnectionString { get; set; }
            public int? CommandTimeout { get; set; }
        }

        /// <summary>
        /// Reads the command timeout and connection string from the draft model and returns them in
        /// a ModelProperties typed as object.
        /// </summary>
        [Route("/properties")]
        public object GetProperties(string id)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var model = _modelDraftStorage.GetSemanticModel(id, session);
                return new ModelProperties
                {
                    CommandTimeout = model.GetCommandTimeout(),
                    ConnectionString = model.GetConnectionString(),
                };
            });
        }

        /// <summary>
        /// Updates the connection string and the command timeout. The connection string is
        /// processed only when it is non-empty and differs from the current one; an empty or
        /// unchanged value leaves it as it is. The timeout is always passed on, so omitting it
        /// passes null to SetCommandTimeout.
        /// </summary>
        [HttpPut]
        [Route("/properties")]
        public void UpdateProperties(string id, [MapJsonAttribute] ModelProperties properties)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var model = _modelDraftStorage.GetSemanticModel(id, session);

                if (!string.IsNullOrEmpty(properties.ConnectionString) && properties.ConnectionString != model.GetConnectionString())
                {
                    UpdateConnectionString(model, properties);
                }
                model.SetCommandTimeout(properties.CommandTimeout);
                SetStatusCode(HttpStatusCode.NoContent);
            });
        }

        /// <summary>
        /// Validates a new connection string and stores it on the first data source of the draft's
        /// view. A data source whose provider is SQLITE, in any letter case, refuses any change
        /// with an ArsException. Tokens are replaced through the user context provider only for the
        /// compatibility check; the raw string, tokens included, is what gets stored.
        /// </summary>
        private void UpdateConnectionString(SemanticModel semanticModel, ModelProperties properties)
        {
            var currentDsv = (RelationalDataSourceView)semanticModel.DataSourceView;
            // Indexing DataSources[0] requires the view to have at least one data source, and only
            // that first one is read or changed.
            var currentDataSource = currentDsv.DataSources[0];

            if (string.Equals(currentDataSource.Provider, "SQLITE", StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(properties.ConnectionString))
            {
                throw new ArsException("ModelConnectionStringCannotBeChanged",
                    SR.ModelEditor_SqliteConnectionStringCannotBeChanged);
            }

            var processedConnectionString = ConnectionStringFacility.ReplaceTokens(properties.ConnectionString, _serviceProvider.Get<IUserContextProvider>());
            ValidateDsvCompatibility(semanticModel, currentDsv, processedConnectionString, properties.CommandTimeout, _serviceProvider);
            // The string is assigned only after ValidateDsvCompatibility returns, so a failed
            // check throws before the old connection string is overwritten.
            currentDataSource.ConnectionString = properties.ConnectionString;
        }

        /// <summary>
        /// Generates a fresh data source view from a clone of the current data source that points
        /// at the new connection string. It then compares the current view with the new one through
        /// DsvCompatibilityChecker, passing the same timeout to generation and to the check.
        /// </summary>
        internal void ValidateDsvCompatibility(SemanticModel model, RelationalDataSourceView currentDsv, string newDsvConnectionString, int? timeout, IServiceProvider serviceProvider)
        {
            var currentDataSource = (RelationalDataSource)currentDsv.DataSources[0];
            var newDataSource = currentDataSource.Clone();
            newDataSource.ConnectionString = newDsvConnectionString;

            RelationalDataSourceView newDsv;
            try
            {
                newDsv = (RelationalDataSourceView)DataSourceViewManager.GenerateDataSourceView(newDataSource, timeout);
            }
            catch (GenerationException e)
            {
                // The base message is always used. Details are appended only when the
                // GenerationException has an inner exception, as base text plus detail text plus
                // ". " plus the inner message.
                var message = SR.ModelEditor_DatabaseProcessingFailed;
                if (e.InnerException != null)
                {
                    message += SR.ModelEditor_DatabaseProcessingFailDetails + ". " + e.InnerException.Message;
                }

                throw new ArsException("ModelConnectionStringValidation", message);
            }

            // Procedure parameters are provided from the current model, while procedure columns
            // are provided from the newly generated view.
            var procedureParametersProvider = new ProcedureParametersProvider(model, serviceProvider);
            var procedureColumnsProvider = new ProcedureColumnsProvider(newDsv);
            var checker = new DsvCompatibilityChecker(procedureParametersProvider, procedureColumnsProvider, serviceProvider);

            checker.Check(currentDsv, newDsv, timeout);
        }

        #endregion Properties

        #region Helpers
        /// <summary>
        /// Loads the draft's semantic model in its own document session and returns it. The
        /// relation handlers use it.
        /// </summary>
        private SemanticModel GetSemanticModel(string modelId)
        {
            return OwinContext.OpenDocumentSession(session => _modelDraftStorage.GetSemanticModel(modelId, session));
        }

        /// <summary>
        /// Copies the request onto an attribute. Name, description, format and value selection are
        /// assigned before the flags are checked, so a request that is missing a flag throws after
        /// those four values have already been set on the loaded attribute.
        /// </summary>
        private void UpdateAttribute(UpdateAttributeContract newAttribute, Attribute attribute)
        {
            attribute.Name = newAttribute.Name;
            attribute.Description = newAttribute.Description;
            attribute.Format = newAttribute.Format;
            attribute.ValueSelection = newAttribute.ValueSelection.Value;

            // All five flags are required, and any one of them being null rejects the request.
            if (newAttribute.DiscourageGrouping == null || newAttribute.Hidden == null || newAttribute.IsAggregate == null || newAttribute.Nullable == null || newAttribute.SupportsNull == null)
            {
                throw new InvalidRequestException("Missing required properties");
            }

            attribute.DiscourageGrouping = newAttribute.DiscourageGrouping.Value;
            attribute.Hidden = newAttribute.Hidden.Value;
            attribute.IsAggregate = newAttribute.IsAggregate.Value;
            attribute.Nullable = newAttribute.Nullable.Value;
            attribute.SupportsNull = newAttribute.SupportsNull.Value;
            // SupportsBlank is required only for attributes whose data type is String. For every
            // other data type it is not read.
            if (attribute.DataType == DataType.String)
            {
                if (newAttribute.SupportsBlank != null)
                {
                    attribute.SupportsBlank = newAttribute.SupportsBlank.Value;
                }
                else
                {
                    throw new InvalidRequestException("Missing SupportsBlank property.");
                }
            }
        }

        /// <summary>
        /// Walks the top-level attributes in order. For each one, it checks the attribute's own id
        /// and then its direct variations before moving to the next, returning the first match.
        /// Variations of variations are not searched, and no match throws
        /// DocumentNotFoundException.
        /// </summary>
        private Attribute GetAttribute(Entity entity, Guid attributeId)
        {
            foreach (var attribute in entity.Attributes)
            {
                if (attribute.Id == attributeId)
                {
                    return attribute;
                }

                var var = attribute.Variations.FirstOrDefault(x => x.Id == attributeId);
                if (var != null)
                {
                    return var;
                }
            }

            throw new DocumentNotFoundException($"Attribute for entity {entity.Id} with id {attributeId} not found");
        }

        /// <summary>
        /// Reads the expression as a selector of the form path;attributeId, where path is a
        /// comma-separated list of relation ids that may be empty. For example, "r1,r2;a9" gives
        /// relations [r1, r2] and attribute a9, while ";a9" gives no relations. The greedy path
        /// group makes everything before the last semicolon the path. An expression without a
        /// semicolon throws InvalidOperationException.
        /// </summary>
        private string CreateAttributeBySelector(SemanticModel model, Entity entity, NewAttributeContract newAttribute)
        {
            var regex = new Regex(@"^(?<path>.*);(?<attributeId>.*)$", RegexOptions.Compiled);
            var match = regex.Match(newAttribute.Expression);
            if (!match.Success)
            {
                throw new InvalidOperationException("Incorrect attribute selector");
            }

            var path = match.Groups["path"].Value;
            var attributeId = match.Groups["attributeId"].Value;

            var relationIds = path.Split(',');
            // Splitting an empty string yields one empty element, so that case is turned into an
            // empty relation list.
            if (relationIds.Length == 1 && string.IsNullOrEmpty(relationIds[0]))
            {
                relationIds = new string[] { };
            }

            // The id is generated here and handed to InsertAttribute, so the id to return is known
            // without looking the attribute up afterwards.
            var id = Guid.NewGuid();
            SemanticModelDataSource.InsertAttribute(_modelEditorServiceProvider.GeneratorFactory, model, entity.Id.ToString(), relationIds, attributeId, newAttribute.Name, newAttribute.Description, id);
            return id.ToString();
        }

        /// <summary>
        /// Inserts a column from the expression into the entity's table, then an attribute over the
        /// returned field name. The new attribute's id is found by looking up the entity name and
        /// then the attribute name in the model that InsertAttribute returns. isBinding is true for
        /// DatabaseColumn attributes and false for Expression attributes.
        /// </summary>
        private string CreateAttribute(SemanticModel model, Entity entity, NewAttributeContract newAttribute, bool isBinding)
        {
            var userContextProvider = _serviceProvider.Get<IUserContextProvider>();

            var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;
            var fieldName = ColumnsDataSource.InsertColumn(generatorFactory, userContextProvider, model, entity.Id.ToString(), newAttribute.Name, newAttribute.Expression, isBinding, newAttribute.Description);
            var model2 = SemanticModelDataSource.InsertAttribute(generatorFactory, model, entity.Id.ToString(), fieldName, newAttribute.Name, newAttribute.Description);
            var attribute = model2.Entities.Find(entity.Name).Attributes.Find(newAttribute.Name);

            return attribute.Id.ToString();
        }

        /// <summary>
        /// Inserts the physical object for the binding type into the data source view, then an
        /// entity over the returned physical name, and attaches entity parameters when there are
        /// any. Entity parameters are built before anything is inserted, so a parameter name that
        /// is missing from the procedure schema fails early.
        /// </summary>
        private Entity CreateEntity(SemanticModel model, NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
        {
            // The parameter infos are materialized once, so the same array serves both the entity
            // parameters and the procedure parameter descriptions.
            var parameterInfosArray = parameterInfos == null ? null : parameterInfos.ToArray();
            var entityParameters = parameterInfosArray == null || newEntity.Parameters == null
                ? null
                : CreateEntityParameters(model, parameterInfosArray, newEntity.Parameters).ToArray();

            var userContextProvider = _serviceProvider.Get<IUserContextProvider>();

            var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;

            string physicalName;
            // Tables and views share one insert. SQL queries pass the query text. Stored
            // procedures pass converted parameter descriptions, or an empty list when there are no
            // parameters or no schema info. Any other binding type is rejected as an invalid
            // request.
            switch (newEntity.BindingType)
            {
                case TableType.Table:
                case TableType.View:
                    physicalName = TablesDataSource.InsertTable(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding, newEntity.BindingType);
                    break;

                case TableType.SqlQuery:
                    physicalName = TablesDataSource.InsertQuery(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding, newEntity.Query);
                    break;

                case TableType.StoredProcedure:
                    var procedureParameterDescriptions = newEntity.Parameters != null && parameterInfosArray != null
                        ? CreateProcedureParameterDescriptions(newEntity, parameterInfosArray)
                        : new ProcedureParameterDescription[] { };
                    physicalName = ProcedureDataSource.InsertProcedure(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding,
                        procedureParameterDescriptions);
                    break;

                default:
                    throw new InvalidRequestException($"Unknow or unsupported binding type {newEntity.BindingType}");
            }

            var model2 = SemanticModelDataSource.InsertEntity(generatorFactory, model, physicalName, newEntity.Name, newEntity.Description);

            // The entity is found again by name in the model that InsertEntity returns. If that
            // lookup gives null, null is returned and no parameters are attached.
            var entity = model2.Entities.Find(newEntity.Name);
            if (entity != null && entityParameters != null && entityParameters.Any())
            {
                entity.Parameters.AddRange(entityParameters);
            }

            return entity;
        }

        /// <summary>
        /// Applies an update contract to an entity. The three attribute reference lists and the
        /// security filter are all resolved before any entity property is assigned, so a bad path
        /// throws before the name or the lists change.
        /// </summary>
        private void UpdateEntity(SemanticModel model, Entity entity, UpdateEntityContract newEntity)
        {
            // Each list has its own rule. Default aggregate accepts only aggregate attributes,
            // identifying accepts only non-aggregate ones, and default detail accepts both.
            var defaultAggregateAttributes = CreateAttributeRefrences(model, entity, newEntity.DefaultAggregateAttributes, allowNonAggregate: false, allowAggregate: true);
            var defaultDetailAttributes = CreateAttributeRefrences(model, entity, newEntity.DefaultDetailAttributes, allowNonAggregate: true, allowAggregate: true);
            var identifyingAttributes = CreateAttributeRefrences(model, entity, newEntity.IdentifyingAttributes, allowNonAggregate: true, allowAggregate: false);

            var securityFilter = newEntity.SecurityFilter != null ? CreateSecurityFilter(model, entity, newEntity.SecurityFilter) : null;

            var dataSourceView = (RelationalDataSourceView)model.DataSourceView;
            var table = dataSourceView.Tables.Find(entity.Binding.Name);

            // Only entities bound to a stored procedure get their parameters rebuilt. The
            // procedure schema is read again, the request parameters become entity parameters, and
            // each parameter's value, or its default value when the value is null, is evaluated
            // for the procedure update.
            var procedureTable = table as StoredProcedureTable;
            if (procedureTable != null)
            {
                var userContextProvider = _serviceProvider.Get<IUserContextProvider>();

                var procedureParameterInfos = GetProcedureParameterInfo(entity.Binding.Name, dataSourceView);
                var entityParameters = CreateEntityParameters(model, procedureParameterInfos, newEntity.Parameters).ToArray();
                var procedureParameterDescription = entityParameters
                    .Select(p => new ProcedureParameterDescription(p.Name, _modelEditorServiceProvider.EvaluationService.Evaluate(p.Value ?? p.DefaultValue)));

                ProcedureDataSource.UpdateProcedure(_modelEditorServiceProvider.GeneratorFactory, userContextProvider, model, procedureTable, procedureParameterDescription);
                SemanticModelDataSource.UpdateEntityParameters(model, entity, entityParameters);
            }

            entity.Name = newEntity.Name;
            entity.Description = newEntity.Description;
            entity.CollectionName = newEntity.CollectionName;
            entity.Hidden = newEntity.Hidden;
            entity.SetCollapseInRelations(newEntity.CollapseInRelations);

            // A request without a filter removes the existing one. Otherwise the filter attribute
            // is added to the entity's fields unless the model already contains it, and it then
            // becomes the default security filter.
            if (securityFilter == null)
            {
                RemoveSecurityFilter(model, entity);
            }
            else
            {
                if (model.FindItem<Attribute>(securityFilter.Attribute.Id) == null)
                {
                    entity.Fields.Add(securityFilter.Attribute);
                }

                entity.DefaultSecurityFilter = securityFilter;
            }

            // The three lists are replaced wholesale: each is cleared and refilled with the
            // resolved references, not merged.
            entity.DefaultAggregateAttributes.Clear();
            entity.DefaultDetailAttributes.Clear();
            entity.IdentifyingAttributes.Clear();

            entity.DefaultAggregateAttributes.AddRange(defaultAggregateAttributes);
            entity.DefaultDetailAttributes.AddRange(defaultDetailAttributes);
            entity.IdentifyingAttributes.AddRange(identifyingAttributes);
        }

        /// <summary>
        /// Builds a relation contract from a role, or returns null when the role has no underlying
        /// relation. Source and target entities are found by creating bindings for the relation's
        /// tables and matching their names against each entity's binding name. The first match
        /// wins, and no match throws DocumentNotFoundException. Column lists come from the
        /// relation's database column names.
        /// </summary>
        private RelationContract GetRelation(SemanticModel semanticModel, Role role)
        {
            var relation = role.GetRelation();
            if (relation == null)
            {
                return null;
            }
            var dsv = (RelationalDataSourceView)semanticModel.DataSourceView;
            var bindingFactory = _modelEditorServiceProvider.GeneratorFactory.CreateBindingFactory(dsv);

            var sourceBindingName = bindingFactory.CreateBinding(relation.SourceTable).Name;
            var sourceEntity = semanticModel.Entities.FirstOrDefault(x => x.Binding.Name == sourceBindingName);
            if (sourceEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with binding {sourceBindingName} not found");
            }

            var destinationBindingName = bindingFactory.CreateBinding(relation.DestinationTable).Name;
            var targetEntity = semanticModel.Entities.FirstOrDefault(x => x.Binding.Name == destinationBindingName);
            if (targetEntity == null)
            {
                throw new DocumentNotFoundException($"Entity with binding {destinationBindingName} not found");
            }

            return new RelationContract
            {
                Id = role.Id,
                Name = role.Name,
                Description = role.Description,
                Binding = role.Binding?.Name,
                Cardinality = role.Cardinality,
                IsLogical = relation is LogicalRelation,
                Hidden = role.Hidden,
                Recursive = role.Recursion != null && role.Recursion.Recursive,
                IncludeSelf = role.Recursion != null && role.Recursion.IncludeSelf,
                HiddenFields = role.HiddenFields.Select(x => x.FieldId).ToArray(),
                DorraViotityId = sourceEntity.Id,
                SourceColumns = relation.SourceColumns.Select(x => x.DbColumnName).ToArray(),
                TargetEntityId = targetEntity.Id,
                TargetColumns = relation.DestinationColumns.Select(x => x.DbColumnName).ToArray()
            };
        }

        /// <summary>
        /// Checks that the binding can be read and yields exactly one non-empty result set.
        /// Parameter descriptions are built only when both request parameters and schema info
        /// exist; otherwise an empty list is used. The reader is disposed by the using block on
        /// every path.
        /// </summary>
        private void ValidateEntitySchema(SemanticModel model, NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
        {
            var procedureParameterDescriptions = newEntity.Parameters != null && parameterInfos != null
                ? CreateProcedureParameterDescriptions(newEntity, parameterInfos)
                : new ProcedureParameterDescription[] { };

            using (var dataReader = GetSchemaDataReader(model, newEntity.BindingType, newEntity.Binding, newEntity.Query, procedureParameterDescriptions, GetDataBehavior.BatchResult))
            {
                try
                {
                    // One row is read so that errors from running the binding surface as
                    // InvalidRequestException, carrying the original exception's message.
                    dataReader.Read();
                }
                catch (Exception e)
                {
                    throw new InvalidRequestException("Query data could not be read. Exception: " + e.Message);
                }

                // Only Column entries of the schema count toward the non-empty requirement.
                var schema = dataReader.GetSchema().OfType<Column>().ToArray();
                if (!schema.Any())
                {
                    throw new InvalidRequestException("Selected query is not valid because it has empty result set.");
                }

                if (dataReader.NextResult())
                {
                    throw new InvalidRequestException("Selected query is not valid because it has multiple result sets.");
                }
            }
        }

        /// <summary>
        /// Chooses the data source by binding type. Tables and views go to GetTableData, queries go
        /// to GetQueryData, and procedures go to ProcedureDataSource.GetData with the parameter
        /// descriptions. Any other type throws NotSupportedException.
        /// </summary>
        private IDataReader GetSchemaDataReader(SemanticModel model, TableType tableType, string binding, string query, IEnumerable<ProcedureParameterDescription> parameters, GetDataBehavior behavior)
        {
            var userContextProvider = _serviceProvider.Get<IUserContextProvider>();

            var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;

            switch (tableType)
            {
                case TableType.Table:
                case TableType.View:
                    return TablesDataSource.GetTableData(generatorFactory, userContextProvider, model, binding, behavior);
                case TableType.SqlQuery:
                    // When the binding is non-empty and the query text equals the binding's
                    // formatted form, the query is cleared to an empty string before GetQueryData
                    // is called.
                    if (!string.IsNullOrEmpty(binding) && query == binding.FormatBinding())
                    {
                        query = string.Empty;
                    }
                    return TablesDataSource.GetQueryData(generatorFactory, userContextProvider, model, binding, query, behavior);
                case TableType.StoredProcedure:
                    return ProcedureDataSource.GetData(userContextProvider, model, binding, parameters, behavior);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reads the procedure's description through the editor's generator factory and returns its
        /// parameters as an array. A null description is turned into an invalid request explaining
        /// that the schema could not be resolved.
        /// </summary>
        private ProcedureParameterInfo[] GetProcedureParameterInfo(string binding, DataSourceView dataSourceView)
        {
            var userContextProvider = _serviceProvider.Get<IUserContextProvider>();

            var procedureInfo = ProcedureDataSource.SelectProcedure(_modelEditorServiceProvider.GeneratorFactory, userContextProvider, dataSourceView, binding);
            if (procedureInfo == null)
            {
                throw new InvalidRequestException("The procedure schema cannot be resolved. It could happen if the procedure doesn't exist in the database or the type of a parameter or a column is not supported.");
            }
            return procedureInfo.Parameters.ToArray();
        }

        /// <summary>
        /// Pairs each request parameter with its schema entry by exact name and converts its value
        /// for the schema data type. A prompt's default value is used when a prompt is present;
        /// otherwise the direct value is used. The result is lazy, so a name mismatch throws when
        /// the sequence is enumerated, not when this method returns.
        /// </summary>
        private IEnumerable<ProcedureParameterDescription> CreateProcedureParameterDescriptions(NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
        {
            return newEntity.Parameters.Select(parameter =>
            {
                var parameterInfo = parameterInfos.FirstOrDefault(c => c.Name == parameter.Name);
                if (parameterInfo == null)
                {
                    throw new InvalidRequestException("Cannot create ParameterDescription for provided schema");
                }

                var value = parameter.PromptDescription != null
                    ? parameter.PromptDescription.DefaultValue.Value
                    : parameter.Value;

                return new ProcedureParameterDescription(parameter.Name, SemanticExpressionHelper.GetOrdinalValueFromParameterValue(value, parameterInfo.DataType, parameter.Name, _serviceProvider));
            });
        }

        /// <summary>
        /// Splits the filter path into relation ids and an attribute id, resolves the attribute
        /// across the whole model, and builds the filter either from an existing filter or from an
        /// expression. When ExistingFilterPath is set, it takes precedence over AttributePath.
        /// </summary>
        private static AttributeReference CreateSecurityFilter(SemanticModel model, Entity entity, UpdateSecurityFilterContract securityFilter)
        {
            if (securityFilter == null)
            {
                throw new ArgumentNullException(nameof(securityFilter));
            }

            string[] relationIds;
            string attributeId;

            var path = securityFilter.ExistingFilterPath ?? securityFilter.AttributePath;

            ParsePath(path, out relationIds, out attributeId);

            // new Guid throws FormatException when the last path segment is not in GUID format.
            // Only a well-formed but unknown id reaches the InvalidRequestException below.
            var attribute = model.FindItem<Attribute>(new Guid(attributeId));
            if (attribute == null)
            {
                throw new InvalidRequestException($"Invalid security filter path. Attribute with id {attributeId} not found");
            }

            if (securityFilter.ExistingFilterPath == null)
            {
                return CreateSecurityFilterByExpression(entity, attribute, relationIds, securityFilter);
            }
            else
            {
                return CreateSecurityFilterByExisting(model, entity, attribute, relationIds);
            }
        }

        /// <summary>
        /// Reuses an attribute that already serves as a security filter for at least one entity. If
        /// it is already this entity's default filter, the existing reference is returned
        /// unchanged, path included. Otherwise a new reference is built with a role path resolved
        /// from the relation ids.
        /// </summary>
        private static AttributeReference CreateSecurityFilterByExisting(SemanticModel model, Entity entity, Attribute attribute, IEnumerable<string> relationIds)
        {
            var attributeUsageCount = model.GetEntitiesBySecurityFilter(attribute).Count();
            if (attributeUsageCount == 0)
            {
                throw new InvalidRequestException($"Existing filter with attribute id {attribute.Id} not found");
            }

            if (entity.DefaultSecurityFilter != null && entity.DefaultSecurityFilter.Attribute == attribute)
            {
                return entity.DefaultSecurityFilter;
            }

            Entity securityFilterEntity;
            var path = SemanticModelDataSource.ResolveRolePath(entity, relationIds, out securityFilterEntity);
            var result = new AttributeReference(attribute);
            result.Path.AddRange(path);

            return result;
        }

        /// <summary>
        /// Builds a boolean filter attribute whose expression applies the requested operation to
        /// the referenced attribute and to a user value. The expression must start with
        /// "UserContext.", and the rest of it is the user value key. For example,
        /// "UserContext.Region" becomes GetUserValue("Region") cast to the attribute's data type,
        /// and the result is Operation(attributeReference, thatValue).
        /// </summary>
        private static AttributeReference CreateSecurityFilterByExpression(
            Entity entity, Attribute attribute, IEnumerable<string> relationIds, UpdateSecurityFilterContract securityFilter)
        {
            var expression = securityFilter.Expression;

            if (!expression.StartsWith($"{nameof(UserContext)}.", StringComparison.InvariantCulture))
            {
                throw new InvalidRequestException($"Invalid security filter expression: \"{expression}\". It should start from {nameof(UserContext)}.");
            }

            var left = SemanticExpressionHelper.NewFunction("GetUserValue",
                SemanticExpressionHelper.NewLiteral(expression.Substring(($"{nameof(UserContext)}.").Length)));

            try
            {
                // If the user value cannot be cast to the attribute's data type, the
                // InvalidCastException is reported as an invalid request naming the attribute and
                // its type.
                left = SemanticExpressionHelper.CastStringToSemanticType(left, attribute.DataType);
            }
            catch (InvalidCastException)
            {
                throw new InvalidRequestException($"Can not use attribute {attribute.Name} with '{attribute.DataType}' data type in security filter.");
            }

            var right = SemanticModelDataSource.CreateAttributeReferenceExpression(entity, attribute, relationIds);
            var resultExpression = SemanticExpressionHelper.NewFunction(securityFilter.Operation, right, left);

            // An existing default filter attribute is reused only when it belongs to this entity.
            // Otherwise a new hidden, nullable boolean filter attribute is created. In either case
            // its name and expression are overwritten, and a reused attribute is changed in place.
            var filterAttribute = entity.DefaultSecurityFilter != null ? entity.DefaultSecurityFilter.Attribute : null;

            var updateFilterAttribute = filterAttribute == null || filterAttribute.Entity != entity;
            var attributeToUpdate = updateFilterAttribute
                ? new Attribute
                {
                    IsFilter = true,
                    DataType = DataType.Boolean,
                    Hidden = true,
                    Nullable = true,
                }
                : filterAttribute;

            attributeToUpdate.Name = securityFilter.FilterName;
            attributeToUpdate.Expression = resultExpression;

            return new AttributeReference(attributeToUpdate);
        }

        /// <summary>
        /// Clears the entity's default filter. A reference without an attribute is cleared
        /// directly. Otherwise the attribute must be used as a security filter by exactly one
        /// entity; for any other count, including zero, removal is refused and the message lists
        /// the entities found.
        /// </summary>
        private static void RemoveSecurityFilter(SemanticModel model, Entity entity)
        {
            if (entity.DefaultSecurityFilter == null)
            {
                return;
            }

            var attribute = entity.DefaultSecurityFilter.Attribute;
            if (attribute == null)
            {
                entity.DefaultSecurityFilter = null;
                return;
            }

            var entitiesBySecurityFilter = model.GetEntitiesBySecurityFilter(attribute).ToArray();
            var entitiesInfo = string.Join(", ", entitiesBySecurityFilter);

            if (entitiesBySecurityFilter.Length != 1)
            {
                throw new InvalidRequestException($"Can not remove security filter. He used in entities {entitiesInfo}");
            }

            entity.DefaultSecurityFilter = null;
        }

        /// <summary>
        /// The user context delegate is passed on to validation rather than invoked here. A result
        /// with fatal errors is thrown whole inside a ValidationException, and anything less passes
        /// silently.
        /// </summary>
        private static void ValidateModel(byte[] data, Func<UserContext> getUserContext)
        {
            if (getUserContext == null)
            {
                throw new ArgumentNullException(nameof(getUserContext));
            }

            var result = ValidateImpl.ValidateModel(data, getUserContext);
            if (result.HasFatalErrors)
            {
                throw new ValidationException(result);
            }
        }

        /// <summary>
        /// Requires a non-empty name that matches NameValidationPattern. A null description is
        /// allowed, and a non-null one must match DescriptionValidationPattern, so an empty
        /// description passes.
        /// </summary>
        private static void ValidateModelItem(ModelItemContract modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem");
            }

            if (string.IsNullOrEmpty(modelItem.Name) || !Regex.IsMatch(modelItem.Name, NameValidationPattern))
            {
                throw new InvalidRequestException("The name of the item is required and should not contain special characters.");
            }

            if (modelItem.Description != null && !Regex.IsMatch(modelItem.Description, DescriptionValidationPattern))
            {
                throw new InvalidRequestException("The item description should not contain special characters.");
            }
        }

        /// <summary>
        /// Query entities need query text, and every other binding type needs a binding. Stored
        /// procedure entities also need a parameter list, which may be empty but not null.
        /// </summary>
        private static void ValidateNewEntity(NewEntityContract newEntity)
        {
            if (newEntity == null)
            {
                throw new ArgumentNullException("newEntity");
            }

            ValidateModelItem(newEntity);

            if (newEntity.BindingType != TableType.SqlQuery && string.IsNullOrEmpty(newEntity.Binding))
            {
                throw new InvalidRequestException("The entity binding must be specified.");
            }

            if (newEntity.BindingType == TableType.SqlQuery && string.IsNullOrEmpty(newEntity.Query))
            {
                throw new InvalidRequestException("The entity query must be specified.");
            }

            if (newEntity.BindingType == TableType.StoredProcedure)
            {
                ValidateProcedureParameters(newEntity.Parameters);
            }
        }

        /// <summary>
        /// Identifying attributes need at least one entry, while the default aggregate and default
        /// detail lists may be empty but not null. Procedure parameters are checked only when the
        /// entity's current binding resolves to a stored procedure table.
        /// </summary>
        private static void ValidateUpdateEntity(RelationalDataSourceView dataSourceView, Entity targetEntity, UpdateEntityContract newEntity)
        {
            ValidateModelItem(newEntity);
            ValidateUpdateSecurityFilter(newEntity.SecurityFilter);

            if (newEntity.DefaultAggregateAttributes == null)
            {
                throw new InvalidRequestException("The default aggregate attributes must be specified.");
            }

            if (newEntity.DefaultDetailAttributes == null)
            {
                throw new InvalidRequestException("The default detail attributes must be specified.");
            }

            if (newEntity.IdentifyingAttributes == null || newEntity.IdentifyingAttributes.Length == 0)
            {
                throw new InvalidRequestException("The identifying attributes must be specified.");
            }

            var table = dataSourceView.Tables.Find(targetEntity.Binding.Name);
            var procedureTable = table as StoredProcedureTable;
            if (procedureTable != null)
            {
                ValidateProcedureParameters(newEntity.Parameters);
            }
        }

        /// <summary>
        /// A null filter is accepted, and UpdateEntity treats it as a removal. A filter name is
        /// always required. When ExistingFilterPath is set nothing else is checked; otherwise both
        /// the attribute path and the expression are required.
        /// </summary>
        private static void ValidateUpdateSecurityFilter(UpdateSecurityFilterContract securityFilter)
        {
            if (securityFilter == null)
            {
                return;
            }

            if (securityFilter.FilterName == null)
            {
                throw new InvalidRequestException("The security filter name must be specified.");
            }

            if (securityFilter.ExistingFilterPath != null)
            {
                return;
            }

            if (securityFilter.AttributePath == null)
            {
                throw new InvalidRequestException("The security filter attribute must be specified.");
            }

            if (securityFilter.Expression == null)
            {
                throw new InvalidRequestException("The esecurity filter xpression must be specified.");
            }
        }

        /// <summary>
        /// Each parameter needs a name and exactly one of a value or a prompt. A prompt may carry
        /// an attribute reference or valid values, but not both. For example, a value with no
        /// prompt passes, while both missing fails and both set fails.
        /// </summary>
        private static void ValidateProcedureParameters(IEnumerable<ParameterContract> parameters)
        {
            if (parameters == null)
            {
                throw new InvalidRequestException("Parameters must be specified for stored procedure entity.");
            }

            foreach (var parameter in parameters)
            {
                if (string.IsNullOrEmpty(parameter.Name))
                {
                    throw new InvalidRequestException("The parameter name must be specified.");
                }

                if (parameter.PromptDescription == null && parameter.Value == null)
                {
                    throw new InvalidRequestException($"Value or prompt must be specified for the parameter '{parameter.Name}'.");
                }

                if (parameter.PromptDescription != null && parameter.Value != null)
                {
                    throw new InvalidRequestException($"Either value or prompt must be specified for the parameter '{parameter.Name}'.");
                }

                if (parameter.PromptDescription != null && parameter.PromptDescription.AttributeReference != null && parameter.PromptDescription.ValidValues != null)
                {
                    throw new InvalidRequestException($"Either valid values or attribute reference must be specified for the parameter '{parameter.Name}'.");
                }
            }
        }

        /// <summary>
        /// Turns each path into a reference to the attribute named by its last segment, with a role
        /// path resolved from the earlier segments, keeping input order. For example, "r1/r2/a"
        /// refers to attribute a through roles r1 then r2. An empty input gives an empty list, and
        /// the two flags decide which aggregate kinds are accepted.
        /// </summary>
        private static IEnumerable<AttributeReference> CreateAttributeRefrences(SemanticModel model, Entity entity, IEnumerable<String> attributesPath, bool allowNonAggregate, bool allowAggregate)
        {
            var result = new List<AttributeReference>();
            foreach (var path in attributesPath)
            {
                string[] relationIds;
                string attributeId;

                ParsePath(path, out relationIds, out attributeId);

                var attribute = model.FindItem<Attribute>(new Guid(attributeId));

                if (attribute == null)
                {
                    throw new InvalidRequestException($"Invalid path. Attribute with id {attributeId} not found");
                }

                if (!allowNonAggregate && !attribute.IsAggregate)
                {
                    throw new InvalidRequestException("This collection doesn't allow non aggregate attributes.");
                }

                if (!allowAggregate && attribute.IsAggregate)
                {
                    throw new InvalidRequestException("This collection doesn't allow aggregate attributes.");
                }

                Entity securityFilterEntity;
                var identifyingAttributePath = SemanticModelDataSource.ResolveRolePath(entity, relationIds, out securityFilterEntity);

                var attrRef = new AttributeReference(attribute);
                attrRef.Path.AddRange(identifyingAttributePath);

                result.Add(attrRef);
            }

            return result;
        }

        /// <summary>
        /// Maps an entity to its contract. Query text is filled only when the entity's binding
        /// resolves to a LogicalTable in the view and is null otherwise. Attribute reference lists
        /// are rendered through each reference's ToString.
        /// </summary>
        private static EntityContract GetEntity(Entity entity, RelationalDataSourceView dataSourceView)
        {
            var logicalTable = dataSourceView.Tables.Find(entity.Binding.Name) as LogicalTable;

            return new EntityContract
            {
                Id = entity.Id,
                Name = entity.Name,
                Description = entity.Description,
                Binding = entity.Binding?.Format(),
                CollectionName = entity.CollectionName,
                Query = logicalTable?.QueryText,
                Hidden = entity.Hidden,
                CollapseInRelations = GetCollapseInRelations(entity),
                SecurityFilter = SecurityFilterContract.CreateFromEntity(entity),
                DefaultAggregateAttributes = entity.DefaultAggregateAttributes.Select(x => x.ToString()).ToArray(),
                DefaultDetailAttributes = entity.DefaultDetailAttributes.Select(x => x.ToString()).ToArray(),
                IdentifyingAttributes = entity.IdentifyingAttributes.Select(x => x.ToString()).ToArray()
            };
        }

        /// <summary>
        /// The custom property key from which the collapse flag is read. It differs from the
        /// contract field name CollapseInRelations.
        /// </summary>
        private const string CollapseInRolesPropertyName = "CollapseInRoles";
        /// <summary>
        /// Returns false when the property is missing or its value is not a bool, so only a stored
        /// true gives true.
        /// </summary>
        private static bool GetCollapseInRelations(Entity entity)
        {
            var prop = entity.CustomProperties.Find(CollapseInRolesPropertyName);
            if (prop == null || !(prop.Value is bool))
            {
                return false;
            }

            return (bool)prop.Value;
        }

        /// <summary>
        /// Lazily matches each request parameter to the schema by exact name and builds an entity
        /// parameter from it. A name absent from the schema throws ArgumentException at
        /// enumeration, which callers trigger with ToArray.
        /// </summary>
        private IEnumerable<EntityParameter> CreateEntityParameters(SemanticModel model, IEnumerable<ProcedureParameterInfo> parametrInfos, IEnumerable<ParameterContract> parameters)
        {
            return parameters.Select(parameter =>
            {
                var parameterInfo = parametrInfos.FirstOrDefault(p => p.Name == parameter.Name);
                if (parameterInfo == null)
                {
                    throw new ArgumentException("Could not find parameter in schema");
                }

                return CreateEntityParameter(model, parameterInfo, parameter);
            });
        }

        /// <summary>
        /// Builds an entity parameter typed from the schema's data type. With a prompt, it sets the
        /// prompt text, AllowNull and the converted default value, plus either lookup valid values
        /// from an attribute reference or a fixed list of converted valid values. Without a prompt,
        /// only the converted fixed value is set.
        /// </summary>
        private EntityParameter CreateEntityParameter(SemanticModel model, ProcedureParameterInfo parameterInfo, ParameterContract parameter)
        {
            var result = new EntityParameter
            {
                Name = parameter.Name,
                Type = parameterInfo.DataType.ToSemanticType()
            };

            if (parameter.PromptDescription != null)
            {
                result.Prompt = parameter.PromptDescription.Prompt;
                result.AllowNull = parameter.PromptDescription.AllowNull;
                result.DefaultValue = SemanticExpressionHelper.ConvertValueToExpression(
                    parameter.PromptDescription.DefaultValue.Value, result.Type, parameterInfo.DataType, result.Name, _serviceProvider);

                if (parameter.PromptDescription.AttributeReference != null)
                {
                    // The reference path is slash-separated: the first segment is the base entity
                    // id, the last is the attribute id, and the segments between are role ids in
                    // order. For example, "e/r1/r2/a" gives base entity e, roles r1 then r2, and
                    // attribute a, while "e/a" gives no roles.
                    var path = parameter.PromptDescription.AttributeReference.Path.Split('/');

                    var attribute = model.FindItem<Attribute>(new Guid(path.Last()));
                    if (attribute == null)
                    {
                        throw new InvalidOperationException($"Cannot resolve attribute for '{result.Name}' parameter prompt.");
                    }

                    var attrRef = new AttributeReference(attribute);
                    for (var i = 1; i < path.Length - 1; i++)
                    {
                        var role = model.FindItem<Role>(new Guid(path[i]));
                        if (role == null)
                        {
                            throw new InvalidOperationException($"Cannot resolve attribute for '{result.Name}' parameter prompt.");
                        }

                        attrRef.Path.Add(new RolePathItem(role));
                    }

                    result.ValidValues = new ValidValues { LookupReference = new LookupReference { BaseEntityId = new Guid(path.First()), Reference = attrRef } };
                }
                else if (parameter.PromptDescription.ValidValues != null)
                {
                    result.ValidValues = new ValidValues { Values = new ParameterValueCollection() };
                    foreach (var value in parameter.PromptDescription.ValidValues)
                    {
                        result.ValidValues.Values.Add(new ParameterValue
                        {
                            Label = SemanticExpressionHelper.NewLiteral(value.Label),
                            Value = SemanticExpressionHelper.ConvertValueToExpression(value.Value, result.Type, parameterInfo.DataType, result.Name, _serviceProvider)
                        });
                    }
                }
            }
            else
            {
                result.Value = SemanticExpressionHelper.ConvertValueToExpression(parameter.Value, result.Type, parameterInfo.DataType, result.Name, _serviceProvider);
            }

            return result;
        }

        /// <summary>
        /// Splits a slash-separated path. The last segment is the attribute id and all earlier
        /// segments are relation ids. For example, "r1/r2/a" gives relations [r1, r2] and attribute
        /// a. A path without a slash gives no relations, and an empty string gives an empty
        /// attribute id.
        /// </summary>
        private static void ParsePath(string path, out string[] relationIds, out string attributeId)
        {
            var nodes = path.Split('/');
            attributeId = nodes[nodes.Length - 1];
            relationIds = nodes.Length > 1 ? nodes.Take(nodes.Length - 1).ToArray() : new string[0];
        }
        #endregion Helpers
    }
}
