/*
 * Serves HTTP endpoints for reading and editing a model's draft. The draft covers its entities,
 * attributes, relations (roles) and connection properties, and the endpoints can also validate,
 * save, discard and publish it. Most endpoints open a document session on the OWIN context, load
 * the draft's semantic model through the draft storage, then change or project that model and
 * return contracts or a 204 status. Private helpers check incoming contracts and turn
 * slash-separated id paths into attribute references. They build entities, attributes, parameters
 * and security filters through the data-source helpers and the generator factory of the editor
 * service provider. Publishing serializes the draft, patches it with the next model version,
 * validates it, writes it over the model document and then removes the draft.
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
using QuaveRen.DataModel.SemanticModeling;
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
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using Role = QuaveRen.DataModel.SemanticModeling.Definition.Role;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using ValidationResult = QuaveRen.Server.RestApi.DataContracts.ValidationResult;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/models/{id}/draft")]
	internal partial class ModelEditorApi : BaseApi
	{
		/// <summary>
		/// Dependencies shared by all handlers; the constructor rejects null for each of the four,
		/// so no handler checks them again.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;
		private readonly ISecurityProvider _securityProvider;
		private readonly IModelDraftStorage _modelDraftStorage;
		private readonly IModelEditorServiceProvider _modelEditorServiceProvider;

		/// <summary>
		/// Names may not contain angle brackets or square brackets. An empty string still matches
		/// this pattern, so ValidateModelItem rejects empty names separately before it applies the
		/// pattern.
		/// </summary>
		private const string NameValidationPattern = @"^[^<>\[\]]*$";
		/// <summary>
		/// Descriptions may contain square brackets but not angle brackets. For example "Sales
		/// [EU]" passes here but would fail the name pattern, and "a&lt;b" fails both.
		/// </summary>
		private const string DescriptionValidationPattern = @"^[^<>]*$";

		/// <summary>
		/// Every argument is required, and the base class receives the OWIN context that the
		/// handlers use to open document sessions.
		/// </summary>
		public ModelEditorApi(IOwinContext owinContext, ISecurityProvider securityProvider, IServiceProvider serviceProvider, IModelDraftStorage modelDraftStorage, IModelEditorServiceProvider modelEditorServiceProvider) : base(owinContext)
		{
			if(securityProvider == null)
			{
				throw new ArgumentNullException(nameof(securityProvider));
			}
			if(serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}
			if(modelDraftStorage == null)
			{
				throw new ArgumentNullException(nameof(modelDraftStorage));
			}
			if(modelEditorServiceProvider == null)
			{
				throw new ArgumentNullException(nameof(modelEditorServiceProvider));
			}
			_securityProvider = securityProvider;
			_serviceProvider = serviceProvider;
			_modelDraftStorage = modelDraftStorage;
			_modelEditorServiceProvider = modelEditorServiceProvider;
		}
		/// <summary>
		/// Shared by every instance: enums are written as their names rather than numbers, null
		/// properties are left out of the output, and no type-name metadata is emitted.
		/// </summary>
		private static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.None,
			NullValueHandling = NullValueHandling.Ignore,
			Converters = new List<JsonConverter>
			{
				new StringEnumConverter()
			}
		};

		/// <summary>
		/// Static accessor that hands the shared settings to whatever reads the
		/// ResponseSerializerSettings attribute.
		/// </summary>
		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => JsonSerializerSettings;

		/// <summary>
		/// Reports validation without throwing. Status is Error when any error exists, otherwise
		/// Warning when any warning exists, and Success otherwise. The messages are returned in all
		/// three cases, so a Success result can still carry an empty message list.
		/// </summary>
		[Route("/validate")]
		[HttpPost]
		public ValidationResult ValidateDraft(string id)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				// The draft is serialized to bytes first because validation runs on the serialized
				// form, the same form that SaveDraft and PublishDraft validate before writing.
				var validationResult = _modelDraftStorage.GetSemanticModel(id, session).Serialize().ValidateModel(GetUserContext());
				ValidationStatus status = ValidationStatus.Success;
				if(validationResult.Errors.Count > 0)
				{
					status = ValidationStatus.Error;
				}
				else if(validationResult.Warnings.Count > 0)
				{
					status = ValidationStatus.Warning;
				}
				return new ValidationResult
				{
					Messages = validationResult.ToMessages().ToArray(),
					Status = status
				};
			});
		}

		/// <summary>
		/// Stores the draft's current semantic model in the model-draft document collection.
		/// ValidateModel throws on fatal errors, so nothing is written in that case.
		/// </summary>
		[Route("/save")]
		[HttpPost]
		public void SaveDraft(string id)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var data = semanticModel.Serialize();
				ValidateModel(data, GetUserContext());

				// The model envelope supplies the name given to a draft document that is created
				// for the first time.
				var modelEnvelope = _modelDraftStorage.GetModel(id, session);
				var draftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
				// With no stored draft document yet, one is created with the model's name and the
				// current user's name. Otherwise the existing document keeps its value and its
				// content is overwritten with the new bytes.
				if(draftEnvelope == null)
				{
					// create a new draft
					var newDraft = new ModelDraft
					{
						Id = id,
						Name = modelEnvelope.Value.Name,
						User = session.GetCurrentUser().Name
					};
					// The content callback copies the whole serialized byte array into the
					// document stream.
					session.ModelDrafts().Add(newDraft, stream => stream.Write(data, 0, data.Length), string.Empty, default(DocumentStatus));
				}
				else
				{
					// update existing draft
					session.ModelDrafts().Update(draftEnvelope.Id, draftEnvelope.Value, stream => stream.Write(data, 0, data.Length), string.Empty, false);
				}
			});
			// Reached only when the session callback completes without throwing, so a failed
			// validation never produces a 204.
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Removes the storage-side draft state and, when a persisted draft document exists,
		/// deletes that document as well.
		/// </summary>
		[Route("/discard")]
		[HttpPost]
		public void DiscardDraft(string id)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var modelEnvelope = _modelDraftStorage.GetModel(id, session);
				_modelDraftStorage.RemoveModelDraft(id, session);
				var draftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
				// Discarding a model that never had a saved draft document is not an error; only
				// the storage-side removal takes place.
				if(draftEnvelope != null)
				{
					session.ModelDrafts().Remove(draftEnvelope.Id);
				}
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Publishes the draft as the next version of the model. The serialized draft is patched
		/// for version plus one, validated, written over the model document with the caller's
		/// comment, and then the draft document and storage draft are removed.
		/// </summary>
		[Route("/publish")]
		[HttpPost]
		public void PublishDraft(string id, [FromUri] string comment)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var modelEnvelope = _modelDraftStorage.GetModel(id, session);
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var data = semanticModel.Serialize();
				// Example: with the stored model envelope at version 4, the bytes are patched for
				// version 5. Validation then runs on exactly the bytes that are written.
				data = ModelPatcher.Patch(new MemoryStream(data), modelEnvelope.Version + 1, null).ToArray();
				// Validation comes after patching and before any write, so fatal errors leave the
				// model document and the draft as they were.
				ValidateModel(data, GetUserContext());
				session.Models().Update(modelEnvelope.Id, modelEnvelope.Value, stream => stream.Write(data, 0, data.Length), comment, true);
				// Draft cleanup follows the model update, so an exception from the update leaves
				// the draft in place for another attempt.
				var draftEnvelope = _modelDraftStorage.GetModelDraft(id, session);
				if(draftEnvelope != null)
				{
					session.ModelDrafts().Remove(draftEnvelope.Id);
				}
				_modelDraftStorage.RemoveModelDraft(id, session);
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Projects every entity of the draft. The data source view is cast to
		/// RelationalDataSourceView, and the cast throws InvalidCastException for any other kind of
		/// view.
		/// </summary>
		[Route("/entities")]
		public EntityContract[] GetEntities(string id)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				return model.Entities.Select(x => GetEntity(x, (RelationalDataSourceView)model.DataSourceView)).ToArray();
			});
		}

		/// <summary>
		/// Adds an entity from a contract. The contract is checked first and the name must not
		/// already exist. A stored-procedure binding has its parameter schema read from the
		/// database, the schema is probed for one non-empty result set, and only then are the
		/// table, query or procedure and the entity inserted.
		/// </summary>
		[Route("/entities")]
		[HttpPost]
		public CreateResponse AddEntity(string id, [MapJson] NewEntityContract newEntity)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				ValidateNewEntity(newEntity);
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				if(model.Entities.Find(newEntity.Name) != null)
				{
					throw new DuplicateDocumentException($"The entity with name '{newEntity.Name}' already exists.");
				}
				// Parameter info is fetched only for stored procedures. For other binding types
				// null flows into schema validation and creation, and both then treat the entity
				// as having no parameters.
				var parameterInfos = newEntity.BindingType == TableType.StoredProcedure ? GetProcedureParameterInfo(newEntity.Binding, model.DataSourceView) : null;
				// The schema probe runs before CreateEntity, so a binding that yields no columns
				// or several result sets never adds anything to the model.
				ValidateEntitySchema(model, newEntity, parameterInfos);
				var entity = CreateEntity(model, newEntity, parameterInfos);
				return new CreateResponse
				{
					Id = entity.Id.ToString()
				};
			});
		}

		[Route("/entities/{entityId}")]
		public EntityContract GetEntity(string id, Guid entityId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session) as SemanticModel;
				// FindItem searches the whole model by id; a miss becomes a
				// DocumentNotFoundException carrying the requested id.
				var entity = model.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				var relationalDataSourceView = (RelationalDataSourceView)model.DataSourceView;
				return GetEntity(entity, relationalDataSourceView);
			});
		}

		/// <summary>
		/// Replaces an entity's editable settings. The contract is validated before the
		/// duplicate-name check, and that check is skipped when the name is unchanged, so an entity
		/// can be saved under its own name.
		/// </summary>
		[Route("/entities/{entityId}")]
		[HttpPut]
		public void UpdateEntity(string id, Guid entityId, [MapJson] UpdateEntityContract newEntity)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = model.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				ValidateUpdateEntity((RelationalDataSourceView)model.DataSourceView, entity, newEntity);
				if (newEntity.Name != entity.Name && model.Entities.Find(newEntity.Name) != null)
				{
					throw new DuplicateDocumentException($"The entity with name '{newEntity.Name}' already exists.");
				}
				// Delegates to the private overload, which rebuilds attribute collections,
				// procedure parameters and the security filter.
				UpdateEntity(model, entity, newEntity);
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Deletes an entity by id; a missing entity gives DocumentNotFoundException, and success
		/// gives 204.
		/// </summary>
		[Route("/entities/{entityId}")]
		[HttpDelete]
		public void DeleteEntity(string id, Guid entityId)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = model.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				SemanticModelDataSource.RemoveEntity(entity);
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Lists only the entity's top-level attributes. Lookups by id through GetAttribute also
		/// search each attribute's variations.
		/// </summary>
		[Route("/entities/{entityId}/attributes")]
		public AttributeContract[] GetAttributes(string id, Guid entityId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if (entity == null)
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				return entity.Attributes.Select(AttributeContract.CreateFromAttribute).ToArray();
			});
		}

		[Route("/entities/{entityId}/attributes/{attributeId}")]
		public AttributeContract GetAttribute(string id, Guid entityId, Guid attributeId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if (entity == null)
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				return AttributeContract.CreateFromAttribute(GetAttribute(entity, attributeId));
			});
		}

		/// <summary>
		/// The attribute type decides how the attribute is built. DatabaseColumn and Expression
		/// both insert a column first, differing only in the isBinding flag. RelatedEntity parses a
		/// selector from Expression and inserts an attribute reached through relations.
		/// </summary>
		[Route("/entities/{entityId}/attributes")]
		[HttpPost]
		public CreateResponse AddAttribute(string id, Guid entityId, [MapJson] NewAttributeContract newAttribute)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				ValidateModelItem(newAttribute);
				// AttributeType is nullable in the contract, so when it is absent the error names
				// that property through an ArgumentNullException.
				if(!newAttribute.AttributeType.HasValue)
				{
					throw new ArgumentNullException(nameof(NewAttributeContract.AttributeType));
				}

				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if(entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				// Attribute names are unique per entity. The check uses a name lookup among
				// top-level attributes, not ids.
				if (entity.Attributes.Find(newAttribute.Name) != null)
				{
					throw new DuplicateDocumentException($"The attribute with name '{newAttribute.Name}' already exists.");
				}
				string attributeId;
				switch (newAttribute.AttributeType.Value)
				{
					case AttributeType.DatabaseColumn:
						attributeId = CreateAttribute(semanticModel, entity, newAttribute, true);
						break;
					case AttributeType.RelatedEntity:
						attributeId = CreateAttributeBySelector(semanticModel, entity, newAttribute);
						break;
					case AttributeType.Expression:
						attributeId = CreateAttribute(semanticModel, entity, newAttribute, false);
						break;
					default:
						// Reached only for AttributeType values outside the three handled members.
						throw new ArgumentOutOfRangeException();
				}
				return new CreateResponse { Id = attributeId };
			});
		}

		/// <summary>
		/// ValueSelection is required up front; the remaining required flags are checked inside the
		/// private UpdateAttribute.
		/// </summary>
		[Route("/entities/{entityId}/attributes/{attributeId}")]
		[HttpPut]
		public void UpdateAttribute(string id, Guid entityId, Guid attributeId, [MapJson] UpdateAttributeContract newAttribute)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				ValidateModelItem(newAttribute);
				if(!newAttribute.ValueSelection.HasValue)
				{
					throw new ArgumentNullException(nameof(UpdateAttributeContract.ValueSelection));
				}
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				// The target may be a variation as well as a top-level attribute, but the
				// name-clash check looks only at the entity's top-level attributes.
				var attribute = GetAttribute(entity, attributeId);
				if (attribute.Name != newAttribute.Name && entity.Attributes.Find(newAttribute.Name) != null)
				{
					throw new DuplicateDocumentException($"The attribute with name '{newAttribute.Name}' already exists.");
				}
				UpdateAttribute(newAttribute, attribute);
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("/entities/{entityId}/attributes/{attributeId}")]
		[HttpDelete]
		public void DeleteAttribute(string id, Guid entityId, Guid attributeId)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				// Because GetAttribute also searches variations, this endpoint can delete a
				// variation as well as a top-level attribute.
				var attribute = GetAttribute(entity, attributeId);
				SemanticModelDataSource.DeleteAttribute(entity, attribute);
			});
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Regenerates an attribute's variations with the generator factory. The response is the
		/// attribute's Variations collection as it stands after generation.
		/// </summary>
		[Route("/entities/{entityId}/attributes/{attributeId}/regenerate")]
		[HttpPost]
		public AttributeContract[] RegenerateVariations(string id, Guid entityId, Guid attributeId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = semanticModel.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				var attribute = GetAttribute(entity, attributeId);
				SemanticModelDataSource.GenerateVariations(_modelEditorServiceProvider.GeneratorFactory, semanticModel, attribute);
				return attribute.Variations.Select(AttributeContract.CreateFromAttribute).ToArray();
			});
		}

		[Route("/entities/{entityId}/relations")]
		public RelationContract[] GetRelations(string id, Guid entityId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = model.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				// Each role becomes a contract. GetRelation returns null for a role without an
				// underlying relation, so the array can contain null elements.
				return entity.Roles.Select(role => GetRelation(model, role)).ToArray();
			});
		}

		[Route("/entities/{entityId}/relations/{relationId}")]
		public RelationContract GetRelation(string id, Guid entityId, Guid relationId)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var model = _modelDraftStorage.GetSemanticModel(id, session);
				var entity = model.FindItem<Entity>(entityId);
				if (entity == null)
				{
					throw new DocumentNotFoundException($"Entity with id {entityId} not found");
				}
				// Roles are matched by id only among this entity's own roles, not across the
				// model.
				var role = entity.Roles.FirstOrDefault(x => x.Id == relationId);
				if (role == null)
				{
					throw new DocumentNotFoundException(
						$"Relation for entity '{entityId}' with id '{relationId}' not found");
				}
				return GetRelation(model, role);
			});
		}

		/// <summary>
		/// Creates a role from a source entity to a target entity. Without an explicit Binding, an
		/// existing relation with matching columns is reused by name; otherwise a logical relation
		/// is inserted and its name becomes the binding.
		/// </summary>
		[Route("/entities/{entityId}/relations")]
		[HttpPost]
		public CreateResponse CreateRelation(string id, Guid entityId, [MapJson] NewRelationContract newRelation)
		{
			// GetSemanticModel opens its own session just to load the model, and the changes below
			// are made on the returned object.
			var model = GetSemanticModel(id);
			var sourceEntity = model.FindItem<Entity>(entityId);
			if (sourceEntity == null)
			{
				throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
			}
			// TargetEntityId is nullable in the contract, so a missing target is rejected before
			// any lookup.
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
			if(newRelation.Binding.IsNullOrEmpty())
			{
				var relation = ((RelationalDataSourceView)model.DataSourceView).FindRelation(sourceEntity, newRelation.SourceColumns, targetEntity, newRelation.TargetColumns);
				try
				{
					// ArgumentException from the logical-relation insert is turned into
					// InvalidRequestException, keeping the original message.
					newRelation.Binding = relation == null ? _modelEditorServiceProvider.RelationsDataSource.InsertLogicalRelation(model, sourceEntity, newRelation.SourceColumns, targetEntity, newRelation.TargetColumns, newRelation.Description) : relation.Name;
				}
				catch(ArgumentException ex)
				{
					throw new InvalidRequestException(ex.Message);
				}
			}

			// By this point Binding is either the caller's value, an existing relation's name, or
			// the name of the newly inserted logical relation.
			var roleId = CreateRelationRole(model, sourceEntity, targetEntity, newRelation.Binding, newRelation.Name, newRelation.Description);

			return new CreateResponse
			{
				Id = roleId.ToString()
			};
		}

		/// <summary>
		/// When the binding names no relation in the view, a relation with that name is inserted
		/// against the source entity's table. The role is inserted after that. ArgumentException
		/// and InvalidOperationException from either insert become InvalidRequestException with the
		/// same message.
		/// </summary>
		private Guid CreateRelationRole(SemanticModel model, Entity sourceEntity, Entity targetEntity, string binding, string name, string description)
		{
			var relationalModel = (RelationalDataSourceView)model.DataSourceView;
			var relation = relationalModel.Relations.Find(binding);
			if (relation == null)
			{
				var table = relationalModel.Tables.Find(sourceEntity.Binding.Name);
				try
				{
					_modelEditorServiceProvider.RelationsDataSource.InsertRelation(model, table, binding, description);
				}
				catch(ArgumentException ex)
				{
					throw new InvalidRequestException(ex.Message);
				}
			}
			try
			{
				return _modelEditorServiceProvider.SemanticModelDataSource.InsertRole(_modelEditorServiceProvider.GeneratorFactory, model, sourceEntity, targetEntity, binding, name, description);
			}
			catch(ArgumentException ex)
			{
				throw new InvalidRequestException(ex.Message);
			}
			catch(InvalidOperationException ex)
			{
				throw new InvalidRequestException(ex.Message);
			}
		}

		/// <summary>
		/// Replaces the role's editable fields. Nullable flags missing from the contract fall back
		/// to their defaults, so leaving out Hidden, Recursive or IncludeSelf sets them to false,
		/// and leaving out Cardinality sets its default value.
		/// </summary>
		[Route("/entities/{entityId}/relations/{relationId}")]
		[HttpPut]
		public void UpdateRelation(string id, Guid entityId, Guid relationId, [MapJson] UpdateRelationContract relation)
		{
			var model = GetSemanticModel(id);
			var entity = model.FindItem<Entity>(entityId);
			if (entity == null)
			{
				throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
			}
			var role = entity.Roles.FirstOrDefault(x => x.Id == relationId);
			if (role == null)
			{
				throw new DocumentNotFoundException(
					$"Relation for entity '{entityId}' with id '{relationId}' not found");
			}
			RelationEditorHelper.ValidateUpdateRelation(relation, entity, role);
			// Both hidden-field differences are computed against the role's current list before
			// anything changes. They are then applied as removals first and additions second.
			var fieldsToAdd = RelationEditorHelper.GetHiddenFieldsToAdd(role, relation.HiddenFields);
			var fieldsToRemove = RelationEditorHelper.GetHiddenFieldsToRemove(role, relation.HiddenFields);
			role.Name = relation.Name;
			role.Description = relation.Description;
			// Example: a request with Hidden null leaves the role visible even if it was hidden
			// before.
			role.Hidden = relation.Hidden.GetValueOrDefault();
			role.Cardinality = relation.Cardinality.GetValueOrDefault();
			RelationEditorHelper.UpdateRecursion(role, relation.Recursive.GetValueOrDefault(), relation.IncludeSelf.GetValueOrDefault());
			fieldsToRemove.ForEach(f => role.HiddenFields.Remove(f));
			fieldsToAdd.ForEach(f => role.HiddenFields.Add(f));
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Removes a role by id through the semantic model data source; both the entity and the
		/// role must exist.
		/// </summary>
		[Route("/entities/{entityId}/relations/{relationId}")]
		[HttpDelete]
		public void RemoveRelation(string id, Guid entityId, Guid relationId)
		{
			var model = GetSemanticModel(id);
			var entity = model.FindItem<Entity>(entityId);
			if (entity == null)
			{
				throw new DocumentNotFoundException($"Entity with id '{entityId}' not found");
			}
			var role = entity.Roles.FirstOrDefault(x => x.Id == relationId);
			if(role == null)
			{
				throw new DocumentNotFoundException($"Relation for entity '{entityId}' with id '{relationId}' not found");
			}
			_modelEditorServiceProvider.SemanticModelDataSource.RemoveRole(role);
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Returns the connection string and command timeout currently stored in the draft.
		/// </summary>
		[Route("/properties")]
		public object GetProperties(string id)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				return new ModelProperties
				{
					CommandTimeout = semanticModel.GetCommandTimeout(),
					ConnectionString = semanticModel.GetConnectionString()
				};
			});
		}

		/// <summary>
		/// An empty or missing connection string keeps the current one, and an equal one is
		/// skipped. A different one goes through UpdateConnectionString, which checks compatibility
		/// before storing it. The command timeout is set from the contract even when it is null.
		/// </summary>
		[Route("/properties")]
		[HttpPut]
		public void UpdateProperties(string id, [MapJson] ModelProperties properties)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var semanticModel = _modelDraftStorage.GetSemanticModel(id, session);
				if(!string.IsNullOrEmpty(properties.ConnectionString))
				{
					if(properties.ConnectionString != semanticModel.GetConnectionString())
					{
						UpdateConnectionString(semanticModel, properties);
					}
				}
				semanticModel.SetCommandTimeout(properties.CommandTimeout);
				SetStatusCode(HttpStatusCode.NoContent);
			});
		}
		
		/// <summary>
		/// Only the first data source of the view is used. SQLite sources refuse any change. The
		/// token-replaced string is used to test the database, while the raw string, tokens
		/// included, is what gets stored.
		/// </summary>
		private void UpdateConnectionString(SemanticModel semanticModel, ModelProperties properties)
		{
			var currentDsv = (RelationalDataSourceView)semanticModel.DataSourceView;
			var ds = currentDsv.DataSources[0];
			if(string.Equals(ds.Provider, "SQLITE", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(properties.ConnectionString))
			{
				throw new ArsException("ModelConnectionStringCannotBeChanged", Resources.SR.ModelEditor_SqliteConnectionStringCannotBeChanged);
			}
			// Tokens in the connection string are resolved through the user context provider so
			// the probe can reach a real database.
			var newDsvConnectionString = ConnectionStringFacility.ReplaceTokens(properties.ConnectionString, _serviceProvider.Get<IUserContextProvider>());
			ValidateDsvCompatibility(semanticModel, currentDsv, newDsvConnectionString, properties.CommandTimeout, _serviceProvider);
			// Assigned only after ValidateDsvCompatibility returns, so any failure in generation
			// or in the check leaves the stored string unchanged.
			ds.ConnectionString = properties.ConnectionString;
		}

		/// <summary>
		/// Body of the properties endpoints. CommandTimeout is nullable so a request can leave it
		/// unset.
		/// </summary>
		internal class ModelProperties
		{
			public string ConnectionString { get; set; }
			public int? CommandTimeout { get; set; }
		}

		/// <summary>
		/// Generates a fresh data source view from a clone of the first data source that has the
		/// new connection string. It then compares the current view with the new one through
		/// DsvCompatibilityChecker, which gets a parameter provider built from the model and a
		/// column provider built from the new view.
		/// </summary>
		internal void ValidateDsvCompatibility(SemanticModel model, RelationalDataSourceView currentDsv, string newDsvConnectionString, int? timeout, IServiceProvider serviceProvider)
		{
			var newDs = (RelationalDataSource)currentDsv.DataSources[0].Clone();
			newDs.ConnectionString = newDsvConnectionString;
			RelationalDataSourceView newDsv;
			try
			{
				// Generation failures become an ArsException. When an inner exception exists, its
				// message is appended after the details text and a period, so the caller sees the
				// database error.
				newDsv = (RelationalDataSourceView)DataSourceViewManager.GenerateDataSourceView(newDs, timeout, false, false, null);
			}
			catch(GenerationException ex)
			{
				var message = Resources.SR.ModelEditor_DatabaseProcessingFailed;
				if(ex.InnerException != null)
				{
					message += Resources.SR.ModelEditor_DatabaseProcessingFailDetails + ". " + ex.InnerException.Message;
				}
				throw new ArsException("ModelConnectionStringValidation", message);
			}
			var dsvCompatibilityChecker = new DsvCompatibilityChecker(new ProcedureParametersProvider(model, serviceProvider), new ProcedureColumnsProvider(newDsv), serviceProvider);
			dsvCompatibilityChecker.Check(currentDsv, newDsv, timeout);
		}

		/// <summary>
		/// Loads the draft semantic model in a session that is opened just for the lookup and
		/// closed when it returns.
		/// </summary>
		private SemanticModel GetSemanticModel(string modelId)
		{
			return OwinContext.OpenDocumentSession(session => _modelDraftStorage.GetSemanticModel(modelId, session));
		}

		/// <summary>
		/// Copies the contract onto the attribute. The five boolean flags are required and their
		/// absence gives InvalidRequestException. SupportsBlank is required only when the
		/// attribute's data type is String.
		/// </summary>
		private void UpdateAttribute(UpdateAttributeContract newAttribute, Attribute attribute)
		{
			attribute.Name = newAttribute.Name;
			attribute.Description = newAttribute.Description;
			attribute.Format = newAttribute.Format;
			attribute.ValueSelection = newAttribute.ValueSelection.Value;
			if(!newAttribute.DiscourageGrouping.HasValue || !newAttribute.Hidden.HasValue || !newAttribute.IsAggregate.HasValue
				|| !newAttribute.Nullable.HasValue || !newAttribute.SupportsNull.HasValue)
			{
				throw new InvalidRequestException("Missing required properties");
			}
			attribute.DiscourageGrouping = newAttribute.DiscourageGrouping.Value;
			attribute.Hidden = newAttribute.Hidden.Value;
			attribute.IsAggregate = newAttribute.IsAggregate.Value;
			attribute.Nullable = newAttribute.Nullable.Value;
			attribute.SupportsNull = newAttribute.SupportsNull.Value;
			// For non-string data types any SupportsBlank value in the request is ignored.
			if(attribute.DataType == DataType.String)
			{
				if(newAttribute.SupportsBlank.HasValue)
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
		/// Walks the top-level attributes in order and checks each one and then its variations. The
		/// first id match wins, and DocumentNotFoundException follows when nothing matches.
		/// </summary>
		private Attribute GetAttribute(Entity entity, Guid attributeId)
		{
			foreach (var attribute in entity.Attributes)
			{
				if (attribute.Id == attributeId)
					return attribute;
				var variation = attribute.Variations.FirstOrDefault(x => x.Id == attributeId);
				if (variation != null)
					return variation;
			}
			throw new DocumentNotFoundException($"Attribute for entity {entity.Id} with id {attributeId} not found");
		}

		/// <summary>
		/// Expression must look like relation ids joined by commas, then a semicolon, then the
		/// attribute id. Example: "a,b;c" gives path parts a and b and attribute c. Because the
		/// path group is greedy, "x;y;z" gives path "x;y" and attribute "z".
		/// </summary>
		private string CreateAttributeBySelector(SemanticModel model, Entity entity, NewAttributeContract newAttribute)
		{
			var regex = new Regex("^(?<path>.*);(?<attributeId>.*)$", RegexOptions.Compiled);
			var match = regex.Match(newAttribute.Expression);
			if(!match.Success)
			{
				throw new InvalidOperationException("Incorrect attribute selector");
			}
			var path = match.Groups["path"].Value;
			var attributeId = match.Groups["attributeId"].Value;
			var parts = path.Split(',');
			// Splitting an empty path gives one empty element, so ";c" is changed to an empty path
			// meaning the attribute is on the entity itself.
			if(parts.Length == 1 && string.IsNullOrEmpty(parts[0]))
			{
				parts = new string[0];
			}
			var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;
			// The new attribute's id is generated here and passed to the insert, so the returned
			// id is known without a lookup.
			var attributeGuid = Guid.NewGuid();
			SemanticModelDataSource.InsertAttribute(generatorFactory, model, entity.Id.ToString(), parts, attributeId, newAttribute.Name, newAttribute.Description, attributeGuid);
			return attributeGuid.ToString();
		}

		/// <summary>
		/// Inserts a column into the entity's table first. The column is bound to a database column
		/// when isBinding is true and computed from the expression otherwise. An attribute is then
		/// built over that column.
		/// </summary>
		private string CreateAttribute(SemanticModel model, Entity entity, NewAttributeContract newAttribute, bool isBinding)
		{
			var userContextProvider = _serviceProvider.Get<IUserContextProvider>();
			var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;
			var columnName = ColumnsDataSource.InsertColumn(generatorFactory, userContextProvider, model, entity.Id.ToString(), newAttribute.Name, newAttribute.Expression, isBinding, newAttribute.Description);
			// The new attribute's id is found by entity name and attribute name in the returned
			// model, which relies on the uniqueness that AddAttribute checked.
			var attributeId = SemanticModelDataSource
				.InsertAttribute(generatorFactory, model, entity.Id.ToString(), columnName, newAttribute.Name, newAttribute.Description).Entities
				.Find(entity.Name).Attributes.Find(newAttribute.Name).Id;
			return attributeId.ToString();
		}

		/// <summary>
		/// Entity parameters are built only when both procedure info and request parameters exist.
		/// The table, query or procedure is inserted first, and the table name it returns is used
		/// to insert the entity.
		/// </summary>
		private Entity CreateEntity(SemanticModel model, NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
		{
			var parameterInfosArray = parameterInfos?.ToArray();
			// Materialized with ToArray so an unmatched parameter name throws here, before
			// anything is inserted into the model.
			var entityParameters = parameterInfosArray != null && newEntity.Parameters != null ? CreateEntityParameters(model, parameterInfosArray, newEntity.Parameters).ToArray() : null;
			var userContextProvider = _serviceProvider.Get<IUserContextProvider>();
			var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;
			string tableName;
			switch (newEntity.BindingType)
			{
				// Folders and tables share the same insert path and pass the binding type along.
				case TableType.Folder:
				case TableType.Table:
					tableName = TablesDataSource.InsertTable(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding, newEntity.BindingType);
					break;
				case TableType.Query:
					tableName = TablesDataSource.InsertQuery(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding, newEntity.Query);
					break;
				case TableType.StoredProcedure:
					// Procedure parameters become name and value descriptions used to insert the
					// procedure; with no parameters an empty array is passed.
					var parameterDescriptions = newEntity.Parameters == null || parameterInfosArray == null
						? new ProcedureParameterDescription[0]
						: CreateProcedureParameterDescriptions(newEntity, parameterInfosArray);
					tableName = ProcedureDataSource.InsertProcedure(generatorFactory, userContextProvider, model, newEntity.Name, newEntity.Description, newEntity.Binding, parameterDescriptions);
					break;
				default:
					throw new InvalidRequestException($"Unknow or unsupported binding type {newEntity.BindingType}");
			}
			// The entity is found by name in the model returned from InsertEntity. Parameters are
			// added only when the entity was found and at least one parameter exists.
			var entity = SemanticModelDataSource.InsertEntity(generatorFactory, model, tableName, newEntity.Name, newEntity.Description).Entities.Find(newEntity.Name);
			if (entity != null && entityParameters != null && entityParameters.Any())
			{
				entity.Parameters.AddRange(entityParameters);
			}
			return entity;
		}

		/// <summary>
		/// All attribute references and the security filter are built before the entity's own
		/// fields change, so an invalid path throws before the name or flags are touched.
		/// </summary>
		private void UpdateEntity(SemanticModel model, Entity entity, UpdateEntityContract newEntity)
		{
			// Flag pairs: aggregate defaults accept only aggregate attributes, detail defaults
			// accept both kinds, and identifying attributes accept only non-aggregate ones.
			var defaultAggregateAttributes = CreateAttributeRefrences(model, entity, newEntity.DefaultAggregateAttributes, false, true);
			var defaultDetailAttributes = CreateAttributeRefrences(model, entity, newEntity.DefaultDetailAttributes, true, true);
			var identifyingAttributes = CreateAttributeRefrences(model, entity, newEntity.IdentifyingAttributes, true, false);
			var securityFilter = newEntity.SecurityFilter == null ? null : CreateSecurityFilter(model, entity, newEntity.SecurityFilter);
			var logicalModel = (RelationalDataSourceView)model.DataSourceView;
			var table = logicalModel.Tables.Find(entity.Binding.Name) as StoredProcedureTable;
			// Only for stored-procedure entities. The parameter schema is read again and the
			// parameters are rebuilt. Each parameter's value, or its default value when it has
			// none, is evaluated into a procedure argument, and then the procedure and the entity
			// parameters are updated.
			if (table != null)
            {
                var userContextProvider = _serviceProvider.Get<IUserContextProvider>();
				var procedureParameterInfos = GetProcedureParameterInfo(entity.Binding.Name, logicalModel);
				var entityParameters = CreateEntityParameters(model, procedureParameterInfos, newEntity.Parameters).ToArray();
                var descriptions = entityParameters.Select(p => new ProcedureParameterDescription(p.Name, _modelEditorServiceProvider.EvaluationService.Evaluate(p.Value ?? p.DefaultValue)));
				ProcedureDataSource.UpdateProcedure(_modelEditorServiceProvider.GeneratorFactory, userContextProvider, model, table, descriptions);
				SemanticModelDataSource.UpdateEntityParameters(model, entity, entityParameters);
			}			
			entity.Name = newEntity.Name;
			entity.Description = newEntity.Description;
			entity.CollectionName = newEntity.CollectionName;
			entity.Hidden = newEntity.Hidden;
			entity.SetCollapseInRelations(newEntity.CollapseInRelations);
			// A null filter in the request removes any existing filter, and RemoveSecurityFilter
			// refuses this when the filter attribute is used by more than one entity.
			if(securityFilter == null)
			{
				RemoveSecurityFilter(model, entity);
			}
			else
			{
			    // A filter attribute newly built from an expression is not yet in the model, so it
			    // is added to this entity's fields; a reused attribute is already present.
			    if (model.FindItem<Attribute>(securityFilter.Attribute.Id) == null)
			    {
                    entity.Fields.Add(securityFilter.Attribute);
                }
				entity.DefaultSecurityFilter = securityFilter;
			}
			// The three collections are cleared and refilled in the order the request gave.
			entity.DefaultAggregateAttributes.Clear();
			entity.DefaultDetailAttributes.Clear();
			entity.IdentifyingAttributes.Clear();
			entity.DefaultAggregateAttributes.AddRange(defaultAggregateAttributes);
			entity.DefaultDetailAttributes.AddRange(defaultDetailAttributes);
			entity.IdentifyingAttributes.AddRange(identifyingAttributes);
		}

		/// <summary>
		/// Maps a role to a contract by resolving the relation's source and destination tables to
		/// bindings and finding the entities bound to them. A role with no relation yields null,
		/// and a table with no entity yields DocumentNotFoundException.
		/// </summary>
		private RelationContract GetRelation(SemanticModel semanticModel, Role role)
		{
			var relation = role.GetRelation();
			if (relation == null)
				return null;
			var relationalModel = (RelationalDataSourceView)semanticModel.DataSourceView;
			var bindingFactory = _modelEditorServiceProvider.GeneratorFactory.CreateBindingFactory(relationalModel);
			var sourceBindingName = bindingFactory.CreateBinding(relation.SourceTable).Name;
			var sourceEntity = semanticModel.Entities.FirstOrDefault(x => x.Binding.Name == sourceBindingName);
			if (sourceEntity == null)
				throw new DocumentNotFoundException($"Entity with binding {sourceBindingName} not found");

			var destinationBindingName = bindingFactory.CreateBinding(relation.DestinationTable).Name;
			var destinationEntity = semanticModel.Entities.FirstOrDefault(x => x.Binding.Name == destinationBindingName);
			if (destinationEntity == null)
				throw new DocumentNotFoundException($"Entity with binding {destinationBindingName} not found");
			// IsLogical tells logical relations apart from other relations, and both recursion
			// flags read false when the role has no recursion settings.
			return new RelationContract
			{
				Id = role.Id,
				Name = role.Name,
				Description = role.Description,
				Binding = role.Binding == null ? null : role.Binding.Name,
				Cardinality = role.Cardinality,
				IsLogical = relation is LogicalRelation,
				Hidden = role.Hidden,
				Recursive = role.Recursion != null && role.Recursion.Recursive,
				IncludeSelf = role.Recursion != null && role.Recursion.IncludeSelf,
				HiddenFields = role.HiddenFields.Select(x => x.FieldId).ToArray(),
				DorraViotityId = sourceEntity.Id,
				SourceColumns = relation.SourceColumns.Select(x => x.DbColumnName).ToArray(),
				TargetEntityId = destinationEntity.Id,
				TargetColumns = relation.DestinationColumns.Select(x => x.DbColumnName).ToArray()
			};
		}

		/// <summary>
		/// Checks whether given query creates empty result set.
		/// </summary>
		private void ValidateEntitySchema(SemanticModel model, NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
		{
			// Parameter descriptions are built lazily, so a name mismatch is raised only when the
			// data source enumerates them.
			var parameters = newEntity.Parameters == null || parameterInfos == null
				? new ProcedureParameterDescription[0]
				: CreateProcedureParameterDescriptions(newEntity, parameterInfos);

			// Opened with SchemaOnly behavior, and the using block disposes the reader on every
			// exit, including the validation throws below.
			using(var reader = GetSchemaDataReader(model, newEntity.BindingType, newEntity.Binding, newEntity.Query, parameters, GetDataBehavior.SchemaOnly))
			{
				try
				{
					// Any failure while reading is reported as an invalid request carrying the
					// underlying message.
					reader.Read();
				}
				catch(Exception ex)
				{
					throw new InvalidRequestException($"Query data could not be read. Exception: {ex.Message}");
				}

				// At least one column must appear in the schema.
				if(!reader.GetSchema().OfType<QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition.Column>().ToArray().Any()) throw new InvalidRequestException("Selected query is not valid because it has empty result set.");
				// If NextResult returns true a second result set exists, and the entity is
				// rejected.
				if(reader.NextResult()) throw new InvalidRequestException("Selected query is not valid because it has multiple result sets.");
			}
		}

		/// <summary>
		/// Chooses the data source by table type. Folders and tables read by binding, queries read
		/// binding plus text, and procedures read with parameter descriptions. Any other type gives
		/// NotSupportedException.
		/// </summary>
		private IDataReader GetSchemaDataReader(SemanticModel model, TableType tableType, String binding, String query,
			IEnumerable<ProcedureParameterDescription> parameters, GetDataBehavior behavior)
		{
			var userContextProvider = _serviceProvider.Get<IUserContextProvider>();
			var generatorFactory = _modelEditorServiceProvider.GeneratorFactory;
			switch (tableType)
			{
				case TableType.Folder:
				case TableType.Table:
					return TablesDataSource.GetTableData(generatorFactory, userContextProvider, model, binding, behavior);
				case TableType.Query:
					// Query text equal to the formatted binding is replaced with an empty string
					// before reading.
					if (!string.IsNullOrEmpty(binding) && query == binding.FormatBinding()) query = string.Empty;
					return TablesDataSource.GetQueryData(generatorFactory, userContextProvider, model, binding, query, behavior);
				case TableType.StoredProcedure:
					return ProcedureDataSource.GetData(userContextProvider, model, binding, parameters, behavior);
				default:
					throw new NotSupportedException();
			}
		}

        /// <summary>
        /// Resolves the procedure by binding through the procedure data source. A null result
        /// becomes an InvalidRequestException that explains the likely causes.
        /// </summary>
        private ProcedureParameterInfo[] GetProcedureParameterInfo(string binding, DataSourceView dataSourceView)
        {
            var userContextProvider = _serviceProvider.Get<IUserContextProvider>();
            var procedure = ProcedureDataSource.SelectProcedure(_modelEditorServiceProvider.GeneratorFactory, userContextProvider, dataSourceView, binding);
            if (procedure == null)
            {
                throw new InvalidRequestException(
                    "The procedure schema cannot be resolved. It could happen if the procedure doesn't exist in the database or the type of a parameter or a column is not supported.");
            }
            return procedure.Parameters.ToArray();
        }

		/// <summary>
		/// Evaluated lazily. Each request parameter must match a procedure parameter by exact name.
		/// Its value comes from the prompt's default value when a prompt exists, otherwise from the
		/// plain value, and is converted to an ordinal value of the procedure parameter's data
		/// type.
		/// </summary>
		private IEnumerable<ProcedureParameterDescription> CreateProcedureParameterDescriptions(NewEntityContract newEntity, IEnumerable<ProcedureParameterInfo> parameterInfos)
		{
			return newEntity.Parameters.Select(parameter =>
			{
				var parameterInfo = parameterInfos.FirstOrDefault(c => c.Name == parameter.Name);
				if(parameterInfo == null)
				{
					throw new InvalidRequestException("Cannot create ParameterDescription for provided schema");
				}
				var value = parameter.PromptDescription != null ? parameter.PromptDescription.DefaultValue.Value : parameter.Value;
				return new ProcedureParameterDescription(parameter.Name, value.GetOrdinalValueFromParameterValue(parameterInfo.DataType, parameter.Name, _serviceProvider));
			});
		}

		/// <summary>
		/// The path comes from ExistingFilterPath when it is set and from AttributePath otherwise.
		/// Its last segment is the attribute id and earlier segments are relation ids. An existing
		/// path reuses a filter already in the model; otherwise a new filter is built from the
		/// expression.
		/// </summary>
		private static AttributeReference CreateSecurityFilter(SemanticModel model, Entity entity, UpdateSecurityFilterContract securityFilter)
		{
			if (securityFilter == null) throw new ArgumentNullException(nameof(securityFilter));
			string[] relationIds;
			string attributeId;
			ParsePath(securityFilter.ExistingFilterPath ?? securityFilter.AttributePath, out relationIds, out attributeId);
			// new Guid throws FormatException when the last segment is not a GUID.
			var attribute = model.FindItem<Attribute>(new Guid(attributeId));
			if (attribute == null)
				throw new InvalidRequestException($"Invalid security filter path. Attribute with id {attributeId} not found");
			if (securityFilter.ExistingFilterPath == null)
				return CreateSecurityFilterByExpression(entity, attribute, relationIds, securityFilter);
			return CreateSecurityFilterByExisting(model, entity, attribute, relationIds);
		}

		/// <summary>
		/// The attribute must already act as a security filter for at least one entity. If it is
		/// already this entity's filter the current reference is returned as it is; otherwise a new
		/// reference is made along the role path resolved from the relation ids.
		/// </summary>
		private static AttributeReference CreateSecurityFilterByExisting(SemanticModel model, Entity entity, Attribute attribute, IEnumerable<string> relationIds)
		{
			var entityIdsByFilter = model.GetEntitiesBySecurityFilter(attribute).ToArray();
			if (entityIdsByFilter.Length == 0)
			{
				throw new InvalidRequestException($"Existing filter with attribute id {attribute.Id} not found");
			}
			if(entity.DefaultSecurityFilter != null && entity.DefaultSecurityFilter.Attribute == attribute)
			{
				return entity.DefaultSecurityFilter;
			}
			Entity targetEntity;
			var rolePath = SemanticModelDataSource.ResolveRolePath(entity, relationIds, out targetEntity);
			var filterReference = new AttributeReference(attribute);
			filterReference.Path.AddRange(rolePath);
			return filterReference;
		}

		/// <summary>
		/// Builds the condition Operation(attribute reference, GetUserValue(name) cast to the
		/// attribute's type). Example: the expression "UserContext.Region" puts the literal
		/// "Region" into the GetUserValue call.
		/// </summary>
		private static AttributeReference CreateSecurityFilterByExpression(Entity entity, Attribute attribute, IEnumerable<string> relationIds, UpdateSecurityFilterContract securityFilter)
		{
			var attributePath = securityFilter.Expression;
			if (!attributePath.StartsWith("UserContext.", StringComparison.InvariantCulture))
			{
				throw new InvalidRequestException($"Invalid security filter expression: \"{attributePath}\". It should start from {"UserContext."}");
			}
			var expression = SemanticExpressionHelper.NewFunction("GetUserValue", SemanticExpressionHelper.NewLiteral(attributePath.Substring("UserContext.".Length)));
			try
			{
				// A user value that cannot be cast to the attribute's data type makes that
				// attribute unusable as a filter target.
				expression = expression.CastStringToSemanticType(attribute.DataType);
			}
			catch(InvalidCastException)
			{
				throw new InvalidRequestException($"Can not use attribute {attribute.Name} with '{attribute.DataType}' data type in security filter.");
			}
			var attributeReferenceExpression = SemanticModelDataSource.CreateAttributeReferenceExpression(entity, attribute, relationIds);
			var condition = SemanticExpressionHelper.NewFunction(securityFilter.Operation, attributeReferenceExpression, expression);
			var filter = entity.DefaultSecurityFilter == null
				? null
				: entity.DefaultSecurityFilter.Attribute;
			// The current filter attribute is reused and rewritten only when it belongs to this
			// entity. A filter owned by another entity is left alone, and a new hidden, nullable
			// boolean filter attribute is created instead.
			if (filter == null || filter.Entity != entity)
			{
				filter = new Attribute
				{
					IsFilter = true,
					DataType = DataType.Boolean,
					Hidden = true,
					Nullable = true
				};
			}
			filter.Name = securityFilter.FilterName;
			filter.Expression = condition;
			return new AttributeReference(filter);
		}

		/// <summary>
		/// Clears the entity's filter reference. A reference without an attribute is simply
		/// dropped. Otherwise removal is allowed only when exactly one entity uses that attribute
		/// as its filter, and the error lists the ids of the entities using it.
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
			var entityIds = model.GetEntitiesBySecurityFilter(attribute).ToArray();
			var entityIdsAsString = string.Join(", ", entityIds);
			if (entityIds.Length != 1)
			{
				throw new InvalidRequestException($"Can not remove security filter. He used in entities {entityIdsAsString}");
			}
			entity.DefaultSecurityFilter = null;
		}

		/// <summary>
		/// Only fatal errors stop the caller, and they are thrown as a ValidationException carrying
		/// the full result; other findings pass.
		/// </summary>
		private static void ValidateModel(byte[] data, Func<Security.UserContext> getUserContext)
		{
			if(getUserContext == null) throw new ArgumentNullException(nameof(getUserContext));
			var validationResult = data.ValidateModel(getUserContext);
			if(validationResult.HasFatalErrors)
			{
				throw new ValidationException(validationResult);
			}
		}

		/// <summary>
		/// Example: the name "Orders" passes while "Orders&lt;1&gt;" and "[Orders]" fail; a null
		/// description passes while "a&lt;b" fails.
		/// </summary>
		private static void ValidateModelItem(ModelItemContract modelItem)
		{
			if (modelItem == null) throw new ArgumentNullException(nameof(modelItem));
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
		/// Queries need query text but no binding, and every other binding type needs a binding.
		/// Stored procedures also need a parameter list, which may be empty but not null.
		/// </summary>
		private static void ValidateNewEntity(NewEntityContract newEntity)
		{
			if (newEntity == null) throw new ArgumentNullException(nameof(newEntity));
			ValidateModelItem(newEntity);
			if (newEntity.BindingType != TableType.Query && string.IsNullOrEmpty(newEntity.Binding))
			{
				throw new InvalidRequestException("The entity binding must be specified.");
			}
			if(newEntity.BindingType == TableType.Query && string.IsNullOrEmpty(newEntity.Query))
			{
				throw new InvalidRequestException("The entity query must be specified.");
			}
			if(newEntity.BindingType == TableType.StoredProcedure)
			{
				ValidateProcedureParameters(newEntity.Parameters);
			}
		}

		/// <summary>
		/// Aggregate and detail lists may be empty but not null, and at least one identifying
		/// attribute is required. Parameters are checked only when the entity is bound to a
		/// stored-procedure table.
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
			if (table is StoredProcedureTable)
			{
				ValidateProcedureParameters(newEntity.Parameters);
			}
		}

		/// <summary>
		/// A null filter means removal, so nothing is checked. FilterName is always required.
		/// Reusing an existing filter needs nothing more; otherwise both the attribute path and the
		/// expression must be present.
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
			if(securityFilter.ExistingFilterPath != null)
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
		/// valid values or an attribute reference, but not both.
		/// </summary>
		private static void ValidateProcedureParameters(IEnumerable<ParameterContract> parameters)
		{
			if(parameters == null)
			{
				throw new InvalidRequestException("Parameters must be specified for stored procedure entity.");
			}
			foreach (var parameter in parameters)
			{
				if(string.IsNullOrEmpty(parameter.Name))
				{
					throw new InvalidRequestException("The parameter name must be specified.");
				}
				if(parameter.PromptDescription == null && parameter.Value == null)
				{
					throw new InvalidRequestException($"Value or prompt must be specified for the parameter '{parameter.Name}'.");
				}
				if(parameter.PromptDescription != null && parameter.Value != null)
				{
					throw new InvalidRequestException($"Either value or prompt must be specified for the parameter '{parameter.Name}'.");
				}
				if(parameter.PromptDescription != null && parameter.PromptDescription.AttributeReference != null && parameter.PromptDescription.ValidValues != null)
				{
					throw new InvalidRequestException($"Either valid values or attribute reference must be specified for the parameter '{parameter.Name}'.");
				}
			}
		}

		/// <summary>
		/// Each path is relation ids followed by an attribute id, separated by slashes. Example:
		/// "r1/r2/a" finds attribute a anywhere in the model, resolves roles r1 then r2 starting
		/// from the entity, and builds a reference to a along that role path. The two flags
		/// restrict which attributes are allowed.
		/// </summary>
		private static IEnumerable<AttributeReference> CreateAttributeRefrences(SemanticModel model, Entity entity, IEnumerable<string> attributesPath, bool allowNonAggregate, bool allowAggregate)
		{
			var result = new List<AttributeReference>();
			foreach (var path in attributesPath)
			{
				string[] relationIds;
				string attributeId;
				ParsePath(path, out relationIds, out attributeId);
				var attribute = model.FindItem<Attribute>(new Guid(attributeId));
				if (attribute == null) throw new InvalidRequestException($"Invalid path. Attribute with id {attributeId} not found");
				if (!allowNonAggregate && !attribute.IsAggregate)
				{
					throw new InvalidRequestException("This collection doesn't allow non aggregate attributes.");
				}
				if (!allowAggregate && attribute.IsAggregate)
				{
					throw new InvalidRequestException("This collection doesn't allow aggregate attributes.");
				}
				Entity targetEntity;
				var rolePath = SemanticModelDataSource.ResolveRolePath(entity, relationIds, out targetEntity);
				var attributeReference = new AttributeReference(attribute);
				attributeReference.Path.AddRange(rolePath);
				result.Add(attributeReference);
			}
			return result;
		}

		/// <summary>
		/// Query text is filled only when the bound table is a LogicalTable. The attribute
		/// collections are turned into strings with each reference's ToString.
		/// </summary>
		private static EntityContract GetEntity(Entity entity, RelationalDataSourceView dataSourceView)
		{
			var table = dataSourceView.Tables.Find(entity.Binding.Name) as LogicalTable;
			return new EntityContract
			{
				Id = entity.Id,
				Name = entity.Name,
				Description = entity.Description,
				Binding = entity.Binding == null ? null : entity.Binding.Format(),
				CollectionName = entity.CollectionName,
				Query = table == null ? null : table.QueryText,
				Hidden = entity.Hidden,
				CollapseInRelations = GetCollapseInRelations(entity),
				SecurityFilter = SecurityFilterContract.CreateFromEntity(entity),
				DefaultAggregateAttributes = entity.DefaultAggregateAttributes.Select(x => x.ToString()).ToArray(),
				DefaultDetailAttributes = entity.DefaultDetailAttributes.Select(x => x.ToString()).ToArray(),
				IdentifyingAttributes = entity.IdentifyingAttributes.Select(x => x.ToString()).ToArray()
			};
		}
		/// <summary>
		/// GetCollapseInRelations reads the collapse flag from the entity's custom property with
		/// this key.
		/// </summary>
		private const string CollapseInRolesPropertyName = "CollapseInRoles";
		/// <summary>
		/// A missing property or a non-bool value reads as false.
		/// </summary>
		private static bool GetCollapseInRelations(Entity entity)
		{
			var property = entity.CustomProperties.Find(CollapseInRolesPropertyName);
			if(property == null || !(property.Value is bool))
			{
				return false;
			}
			return (bool)property.Value;
		}

		/// <summary>
		/// Evaluated lazily, like CreateProcedureParameterDescriptions. An unmatched name throws
		/// ArgumentException only when the result is enumerated, which the callers do with ToArray.
		/// </summary>
		private IEnumerable<EntityParameter> CreateEntityParameters(SemanticModel model, IEnumerable<ProcedureParameterInfo> parametrInfos, IEnumerable<ParameterContract> parameters)
		{
			return parameters.Select(parameter =>
			{
				var parameterInfo = parametrInfos.FirstOrDefault(p => p.Name == parameter.Name);
				if(parameterInfo == null)
				{
					throw new ArgumentException("Could not find parameter in schema");
				}

				return CreateEntityParameter(model, parameterInfo, parameter);
			});
		}

		/// <summary>
		/// The semantic type comes from the procedure parameter's data type. A prompted parameter
		/// gets prompt text, null allowance and a default value, plus either a lookup built from an
		/// attribute path or a fixed list of valid values; a parameter without a prompt gets a
		/// fixed value expression.
		/// </summary>
		private EntityParameter CreateEntityParameter(SemanticModel model, ProcedureParameterInfo parameterInfo, ParameterContract parameter)
		{
			var result = new EntityParameter
			{
				Name = parameter.Name,
				Type = parameterInfo.DataType.ToSemanticType()
			};
			if(parameter.PromptDescription != null)
			{
				result.Prompt = parameter.PromptDescription.Prompt;
				result.AllowNull = parameter.PromptDescription.AllowNull;
				result.DefaultValue = parameter.PromptDescription.DefaultValue.Value.ConvertValueToExpression(result.Type, parameterInfo.DataType, result.Name, _serviceProvider);
				if(parameter.PromptDescription.AttributeReference != null)
				{
					// Path format is base entity id, role ids, attribute id, separated by slashes.
					// Example: "E/R1/R2/A" gives base entity E, attribute A and roles R1 then R2.
					// "E/A" has no roles because the loop runs only from index 1 up to the
					// second-to-last item.
					var items = parameter.PromptDescription.AttributeReference.Path.Split('/');
					var attribute = model.FindItem<Attribute>(new Guid(items.Last()));
					if(attribute == null)
					{
						throw new InvalidOperationException($"Cannot resolve attribute for '{result.Name}' parameter prompt.");
					}
					var attributeReference = new AttributeReference(attribute);
					for (var i = 1; i < items.Length - 1; i++)
					{
						var role = model.FindItem<Role>(new Guid(items[i]));
						if(role == null)
						{
							throw new InvalidOperationException($"Cannot resolve attribute for '{result.Name}' parameter prompt.");
						}
						attributeReference.Path.Add(new RolePathItem(role));
					}

					result.ValidValues = new ValidValues
					{
						LookupReference = new LookupReference
						{
							BaseEntityId = new Guid(items.First()),
							Reference = attributeReference
						}
					};
				}
				else if(parameter.PromptDescription.ValidValues != null)
				{
					// Each valid value gets a literal label and a value converted the same way as
					// the default value.
					result.ValidValues = new ValidValues { Values = new ParameterValueCollection() };
					foreach (var value in parameter.PromptDescription.ValidValues)
					{
						result.ValidValues.Values.Add(new ParameterValue
						{
							Label = value.Label.NewLiteral(),
							Value = value.Value.ConvertValueToExpression(result.Type, parameterInfo.DataType, result.Name, _serviceProvider)
						});
					}
				}
			}
			else
			{
				result.Value = parameter.Value.ConvertValueToExpression(result.Type, parameterInfo.DataType, result.Name, _serviceProvider);
			}
			return result;
		}

		/// <summary>
		/// Splits on slashes so that the last segment is the attribute id and the rest are relation
		/// ids. Example: "r1/a" gives relation ids r1 and attribute a, while "a" gives an empty
		/// array and a.
		/// </summary>
		private static void ParsePath(string path, out string[] relationIds, out string attributeId)
		{
			var items = path.Split('/');
			attributeId = items[items.Length - 1];
			relationIds = items.Length > 1 ? items.Take(items.Length - 1).ToArray() : new string[0];
		}
	}
}
