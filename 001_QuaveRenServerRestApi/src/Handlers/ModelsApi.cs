/*
 * Serves the REST endpoints for model documents: deleting one or many, cloning a stored model
 * under a new semantic id, reverting to an earlier revision, and keeping the ModelVersion recorded
 * on dependent reports in step with the model. Each operation opens its own document session
 * through the OWIN context, loads the model envelope, and throws DocumentNotFoundException when it
 * is absent. Model content is read as a stream that may be gzipped and is parsed with
 * SemanticModelDefinition. Reports are looked up by the semantic model's own Id, not by the
 * document id. PatchDocument and UpdateDocument let the base class save first, then bump report
 * versions in a second session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Validation.ValidateImpl;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Models API.
    /// </summary>
    [RoutePrefix("api/models")]
    internal class ModelsApi : BaseCollectionApi<Model>
    {
        /// <summary>
        /// Holds draft copies of models; DeleteModels clears them by the semantic model Id stored
        /// in each model document, after the documents themselves are removed.
        /// </summary>
        private readonly IModelDraftStorage _modelDraftStorage;

        /// <summary>
        /// Creates the API instance.
        /// </summary>
        /// <param name="owinContext">Owin context for the request.</param>
        /// <param name="modelDraftStorage">Model storage component.</param>
        public ModelsApi(IOwinContext owinContext, IModelDraftStorage modelDraftStorage)
            : base(owinContext, true)
        {
            if (modelDraftStorage == null)
            {
                throw new ArgumentNullException(nameof(modelDraftStorage));
            }

            _modelDraftStorage = modelDraftStorage;
        }

        /// <summary>
        /// Settings for Json serialization.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        /// <summary>
        /// Delete model by id
        /// </summary>
        /// <param name="ids">Id document to delete.</param>
        [Route("/{ids}")]
        public void DeleteModels(string[] ids)
        {
            // Ids come from the route segment; an empty result is rejected before any session is
            // opened, so nothing is touched.
            var docIds = ids.GetDocumentIds();
            if (docIds.Length == 0)
            {
                throw new InvalidRequestException("Id must be specified");
            }

            OwinContext.OpenDocumentSession(session =>
            {
                DeleteModels(session, docIds);
            });

            // NoContent is set only when every id was found and removed without an exception
            // escaping the session.
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Delete models in range.
        /// </summary>
        [Route("/")]
        public void DeleteModels()
        {
            // Same flow as the route-based overload, but the ids are read from the request context
            // instead of a route parameter.
            var docIds = OwinContext.GetDocumentIds();
            if (docIds.Length == 0)
            {
                throw new InvalidRequestException("Id must be specified");
            }

            OwinContext.OpenDocumentSession(session =>
            {
                DeleteModels(session, docIds);
            });

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Clones report model.
        /// </summary>
        /// <param name="id">Model identifier.</param>
        /// <param name="comment">Commentary.</param>
        /// <param name="name">Name for clone.</param>
        /// <param name="description">Description for clone.</param>
        /// <returns>Identifier of new report model.</returns>
        [RouteAttribute("/{id}/clone")]
        [HttpPost]
        public object Clone(string id, string comment, string name, string description)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // The id may carry a version, so it is split into document id and version and that
                // exact revision is loaded.
                var documentVersion = Tools.ParseVersion(id, false);
                var model = ArsDocumentCollections.Models(session).Get(documentVersion.DocumentId, documentVersion.Version);

                if (model == null)
                {
                    // The error reports the raw id string as passed in, including any version
                    // part.
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), (DocumentId)id);
                }

                // The clone is built from the parsed content of the loaded revision, so it carries
                // a new semantic Id distinct from the source model.
                var semanticModelClone = CreateClone(session, model);
                var data = semanticModelClone.Serialize();

                // The new document's Id is the clone's semantic Id, and the name is made unique
                // within the models collection, falling back to the source name when none is
                // given.
                var model2 = new Model
                {
                    Id = semanticModelClone.Id.ToString(),
                    Name = UploadExt.GetUniqueName(session, Conventions.GetCollectionName<Model>(), name ?? model.Value.Name),
                    Description = description ?? model.Value.Description
                };

                // The serialized clone bytes become the content of the new document, which is
                // added with status Ready and with the comment as its revision comment.
                var cloneDocumentId = ArsDocumentCollections.Models(session).Add(model2, s => s.Write(data, 0, data.Length), comment, DocumentStatus.Ready);
                // The returned id is parsed again only to extract the plain document id that the
                // audit entry needs.
                var documentVersion1 = Tools.ParseVersion((string)cloneDocumentId, false);
                AuditImpl.OnCloneModel(OwinContext, session, documentVersion1.DocumentId);

                return new { Id = cloneDocumentId };
            });
        }

        /// <summary>
        /// Revert current revision to another revision.
        /// </summary>
        /// <param name="id">Model identifier.</param>
        /// <param name="versionId">Revision identifier.</param>
        /// <param name="comment">Revision comment.</param>
        /// <param name="reportComment">Updated report comment</param>
        /// <returns>New document version.</returns>
        [RouteAttribute("/{id}/versions/{versionId}/revert")]
        [HttpPost]
        public object RevertToRevision(string id, int versionId, [FromUri]string comment, [FromUri]string reportComment)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var modelCollection = session.GetCollection<Model>();
                var model = modelCollection.Get((DocumentId)id);
                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), (DocumentId)id);
                }

                // Reverting to the version that is already current is refused rather than
                // producing a duplicate revision.
                if (model.Version == versionId)
                {
                    throw new InvalidOperationException(SR.ModelRevertToCurrentVersion);
                }

                // This loads the requested older revision; a version number that does not exist
                // yields null and a request error.
                var envelope = modelCollection.Get((DocumentId)id, versionId);

                if (envelope == null)
                {
                    throw new InvalidRequestException(SR.ModelVersionNotExists);
                }

                // ApplyChanges runs inside the using block so the old content stream is still open
                // whenever the CopyTo callback passed to Update reads from it.
                using (var stream = session.GetContent(envelope))
                {
                    // Without a usable comment, one is generated from the target version and the
                    // current user's name.
                    comment = !string.IsNullOrWhiteSpace(comment) ? comment : string.Format(SR.RevertedToRevisionComment, versionId, OwinContext.GetCurrentUser().Name);
                    // Both the old revision's metadata (envelope.Value) and its content are
                    // written back as a new update of the same document.
                    modelCollection.Update((DocumentId)id, envelope.Value, stream.CopyTo, comment, true);
                    session.ApplyChanges();
                }

                // The document is re-read after applying so the response carries the version that
                // is now current.
                return new { Version = modelCollection.Get((DocumentId)id).Version };
            });
        }

        /// <summary>
        /// Update reports which use this model, by calculating new model version.
        /// </summary>
        /// <param name="id">Model identifier.</param>
        /// <param name="comment">Comment.</param>
        /// <returns>Ids and names of all broken reports.</returns>
        [Route("/{id}/reports/update"), HttpPost]
        public ReportInfoContract[] UpdateReportsModelVersion(string id, [FromUri] string comment)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var modelsCollection = session.GetCollection<Model>();
                var model = modelsCollection.Get((DocumentId)id);
                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), (DocumentId)id);
                }

                using (var modelStream = session.GetContent(model))
                using (var dataStream = modelStream.UnGzipIfGzipped())
                {
                    // The semantic model's Id, not the document id, is what reports reference, so
                    // it is used for the report lookup below.
                    var semanticModel = new SemanticModelDefinition(dataStream).Model;
                    var id2 = semanticModel.Id.ToString();
                    var brokenReports = new List<ReportInfoContract>();
                    var reportsEnvelopes = session.GetReportsByModelId(id2);
                    // No dependent reports means an empty array, and no validator is created.
                    if (reportsEnvelopes == null || reportsEnvelopes.Length == 0)
                    {
                        return brokenReports.ToArray();
                    }

                    comment = !string.IsNullOrWhiteSpace(comment) ? comment : string.Format(SR.ReportModelVersionUpdated, model.Version);
                    // One validator, built against the current semantic model, is reused for every
                    // report.
                    var validator = ValidatorFactory.CreateValidator(ResourceType.Report, new ResourceProvider(semanticModel), null);
                    foreach (var environment in reportsEnvelopes)
                    {
                        var content = session.GetContent(environment);
                        // Reports without content are skipped: they are neither validated,
                        // reported as broken nor updated.
                        if (content == null)
                        {
                            continue;
                        }

                        var validationResult = validator.Validate(content);
                        content.Dispose();
                        // Reports with fatal validation errors keep their old ModelVersion and are
                        // returned to the caller as broken.
                        if (validationResult.HasFatalErrors)
                        {
                            brokenReports.Add(new ReportInfoContract
                            {
                                Id = environment.Id,
                                Name = environment.Value.Name
                            });

                            continue;
                        }

                        // Each report that passes validation is updated and its changes applied on
                        // its own, so reports processed earlier stay updated even if a later one
                        // throws.
                        environment.Value.ModelVersion = model.Version;
                        session.Update(environment.Id, environment.Value, comment, true);
                        session.ApplyChanges();
                    }

                    return brokenReports.ToArray();
                }
            });
        }

        /// <summary>
        /// Update the model permissions.
        /// </summary>
        [Route("/permissions")]
        [HttpPatch]
        public override void PatchPermission()
        {
            base.PatchPermission();
        }

        /// <summary>
        /// Updates the Model definition.
        /// </summary>
        /// <param name="id">The Model's id.</param>
        /// <param name="comment">Comment to update.</param>
        /// <param name="patchStream">Patch to update.</param>
        [Route("/{id}")]
        [HttpPatch]
        public override void PatchDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            base.PatchDocument(id, comment, patchStream);
            // Runs only after the base save returns, in a separate session, so it sees the model's
            // new version.
            IncrementReportsModelVersion(id);
        }

        /// <summary>
        /// Updates the Semantic Model itself.
        /// </summary>
        /// <param name="id">The Semantic Model's Id.</param>
        /// <param name="comment">Comment to update.</param>
        /// <param name="patchStream">The stream containing the patch.</param>
        [Route("/{id}")]
        [HttpPut]
        public override void UpdateDocument([FromRoute] string id, [FromUri] string comment, Stream patchStream)
        {
            base.UpdateDocument(id, comment, patchStream);
            IncrementReportsModelVersion(id);
        }

        /// <summary>
        /// Increases the version of the Model on reports.
        /// </summary>
        /// <param name="modelId">Id of the Model to work with.</param>
        private void IncrementReportsModelVersion(string modelId)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var modelsCollection = session.GetCollection<Model>();
                var model = modelsCollection.Get((DocumentId)modelId);

                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), (DocumentId)modelId);
                }

                var comment = string.Format(SR.ReportModelVersionUpdated, model.Version);
                foreach (var report in session.GetReportsByModelId(model.Value.Id))
                {
                    // Only reports exactly one version behind are bumped: after a patch makes the
                    // model version 7, a report at 6 becomes 7, while a report at 4 stays at 4.
                    if (!(report.Value.ModelVersion + 1 == model.Version))
                    {
                        continue;
                    }

                    report.Value.ModelVersion = model.Version;
                    session.Update(report.Id, report.Value, comment, true);
                    session.ApplyChanges();
                }
            });
        }

        /// <summary>
        /// Reads the model's content, ungzipping it when needed, parses it, and returns a clone of
        /// the semantic model; both streams are disposed before returning.
        /// </summary>
        private static SemanticModel CreateClone(IDocumentSession session, IDocumentEnvelope<Model> model)
        {
            SemanticModel modelClone;

            using (Stream baseStream = session.GetContent(model), dataStream = baseStream.UnGzipIfGzipped())
            {
                modelClone = new SemanticModelDefinition(dataStream).Model.Clone();
            }

            return modelClone;
        }

        /// <summary>
        /// Removes each model after auditing it, and collects the semantic model Ids so drafts can
        /// be cleared afterwards.
        /// </summary>
        private void DeleteModels(IDocumentSession session, IEnumerable<DocumentId> ids)
        {
            var collection = session.GetCollection<Model>();
            var modelIds = new List<string>();

            foreach (var id in ids)
            {
                var model = collection.Get(id);
                if (model == null)
                {
                    // A missing id throws here, so later ids are not processed and no drafts are
                    // removed.
                    throw new DocumentNotFoundException(collection.Name, id);
                }

                // The audit entry is written before removal while the document still exists.
                AuditImpl.OnDelete<Model>(OwinContext, session, id);
                collection.Remove(id);
                modelIds.Add(model.Value.Id);
            }

            // Drafts are cleared only after every id in the list has been found and removed.
            foreach(var id in modelIds)
            {
                _modelDraftStorage.RemoveModelDrafts(id);
            }
        }
    }
}
