/*
 * Serves the api/models endpoints that delete, clone and revert model documents and keep each
 * report's recorded model version in step with its model. Each endpoint opens a document session
 * through the OWIN context and does all of its reads and writes inside that callback. The patch
 * and put overrides call the base class first and then open a second session to move reports from
 * the previous model version onto the new one. Deletion removes the requested models before it
 * clears drafts through the injected draft storage, and it keeps the models' own ids, not their
 * document ids, for that step.
 */
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Context;
using QuaveRen.Server.DataSources;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Enums;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Exceptions;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Models;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Settings;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using QuaveRen.Server.Validation.Helpers;
using QuaveRen.Server.Validation.ValidateImpl;
using Microsoft.Owin;
using Owin.Routing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using TeslaDb;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDb.Utils;
using static TeslaDb.Server.Tools;
using HttpStatusCode = System.Net.HttpStatusCode;
using Newtonsoft.Json;
using System.Net;
using QuaveRen.Server.Storage.Operations.DocumentParts;

#pragma warning disable 1591

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/models")]
    class ModelsApi : BaseCollectionApi<Model>
    {
        /// <summary>
        /// The draft storage is required because the delete path uses it, so a null argument fails
        /// here instead of during a later delete.
        /// </summary>
        public ModelsApi(IOwinContext owinContext, IModelDraftStorage modelDraftStorage) : base(owinContext, isModelResource:true)
        {
            if (modelDraftStorage == null)
            {
                throw new ArgumentNullException(nameof(modelDraftStorage));
            }
            _modelDraftStorage = modelDraftStorage;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        private readonly IModelDraftStorage _modelDraftStorage;

        [Route("/{ids}")]
        public void DeleteModels(string[] ids)
        {
            // Route ids are turned into document ids first, and an empty result is rejected before
            // any session is opened.
            var docIds = ids.GetDocumentIds();

            if (docIds.Length == 0)
            {
                throw new InvalidRequestException("Id must be specified");
            }

            OwinContext.OpenDocumentSession(session => DeleteModels(session, docIds));
            // The status becomes 204 only when the session callback returns without throwing.
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/")]
        public void DeleteModels()
        {
            // This overload takes the ids from the OWIN context rather than from the route, and
            // otherwise follows the route overload step for step.
            var docIds = OwinContext.GetDocumentIds();

            if (docIds.Length == 0)
            {
                throw new InvalidRequestException("Id must be specified");
            }

            OwinContext.OpenDocumentSession(session => DeleteModels(session, docIds));
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}/clone")]
        [HttpPost]
        public object Clone(string id, string comment, string name, string description)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                // ParseVersion splits the id into a document id and a version, so the clone is
                // taken from that exact stored version.
                var docVersion = ParseVersion(id);
                var model = session.Models().Get(docVersion.DocumentId, docVersion.Version);

                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), id);
                }

                // The clone comes from the stored content, unzipped when needed, and is then
                // serialized, so the new document takes the clone's Id and not the source's Id.
                var cloneModel = CreateClone(session, model);
                var cloneModelData = cloneModel.Serialize();

                // A missing name or description falls back to the source model, and the name
                // always goes through GetUniqueName for the Model collection.
                var newModel = new Model
                {
                    Id = cloneModel.Id.ToString(),
                    Name = session.GetUniqueName(Conventions.GetCollectionName<Model>(), name ?? (model.Value.Name)),
                    Description = description ?? model.Value.Description
                };

                var docId = session.Models().Add(newModel,
                    (s) => s.Write(cloneModelData, 0, cloneModelData.Length),
                    comment);

                // The id returned by Add is parsed again so that OnCloneModel receives the bare
                // document id.
                var version = ParseVersion((string)docId);
                OwinContext.OnCloneModel(session, version.DocumentId);

                return new
                {
                    id = docId
                };
            });
        }

        [Route("/{id}/versions/{versionId}/revert")]
        [HttpPost]
        public object RevertToRevision(string id, int versionId, [FromUri] string comment, [FromUri] string reportComment)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var documentCollection = session.GetCollection<Model>();
                var latestModel = documentCollection.Get(id);

                if (latestModel == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), id);
                }

                var latestVersion = latestModel.Version;
                // Reverting to the version that is already the latest is refused.
                if (latestVersion == versionId)
                {
                    throw new InvalidOperationException(SR.ModelRevertToCurrentVersion);
                }

                // The requested older version is fetched by id and version number, and a missing
                // version is reported as an invalid request rather than as a missing document.
                var oldModel = documentCollection.Get(id, versionId);
                if (oldModel == null)
                {
                    throw new InvalidRequestException(SR.ModelVersionNotExists);
                }

                using (var content = session.GetContent(oldModel))
                {
                    // A blank comment is replaced by a formatted message holding the target
                    // version and the current user's name.
                    comment = !string.IsNullOrWhiteSpace(comment) ? comment : string.Format(SR.RevertedToRevisionComment, versionId, OwinContext.GetCurrentUser().Name);
                    // The old value and its content are written back through Update instead of
                    // removing newer versions, so the revert adds to the history on top of the
                    // latest version.
                    documentCollection.Update(id, oldModel.Value, content.CopyTo, comment);

                    // ApplyChanges runs inside the using block so the content stream that
                    // content.CopyTo reads from is still open.
                    session.ApplyChanges();
                }

                // The latest version is read again after the update, so the response carries
                // whatever version the collection now reports.
                var newVersion = documentCollection.Get(id).Version;
                return new { version = newVersion };
            });
        }

        [HttpPost]
        [Route("/{id}/reports/update")]
        public ReportInfoContract[] UpdateReportsModelVersion(string id, [FromUri] string comment)
        {
            return OwinContext.OpenDocumentSession(session =>
            {
                var documentCollection = session.GetCollection<Model>();
                var model = documentCollection.Get(id);
                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), id);
                }

                using (var content = session.GetContent(model))
                using (var stream = content.UnGzipIfGzipped())
                {
                    // The semantic model is parsed from the stored content, and its own Id, not
                    // the document id, is used to find the reports.
                    var semanticModel = new SemanticModelDefinition(stream).Model;
                    var responseData = new List<ReportInfoContract>();
                    var reports = session.GetReportsByModelId(semanticModel.Id.ToString());
                    // When there are no reports, an empty array is returned before any comment or
                    // validator is built.
                    if (reports == null || reports.Length == 0)
                    {
                        return responseData.ToArray();
                    }
                    comment = !string.IsNullOrWhiteSpace(comment) ? comment : string.Format(SR.ReportModelVersionUpdated, model.Version);
                    // One validator is built around the parsed model and reused for every report.
                    var validator = ValidatorFactory.CreateValidator(ResourceType.Report,
                        new ResourceProvider(new Object[] { semanticModel }));
                    foreach (var report in reports)
                    {
                        using (var reportStream = session.GetContent(report))
                        {
                            // Reports with no content are skipped and are not listed in the
                            // response.
                            if (reportStream == null)
                                continue;

                            var result = validator.Validate(reportStream);
                            // A report with fatal validation errors is left unchanged and returned
                            // to the caller, and every other report is moved to the current model
                            // version.
                            if (result.HasFatalErrors)
                            {
                                responseData.Add(new ReportInfoContract() { Id = report.Id, Name = report.Value.Name });
                            }
                            else
                            {
                                report.Value.ModelVersion = model.Version;
                                session.Update(report.Id, report.Value, comment);
                                session.ApplyChanges();
                            }
                        }
                    }
                    return responseData.ToArray();
                }
            });
        }


        [Route("/permissions")]
        [HttpPatch]
        public override void PatchPermission()
        {
            base.PatchPermission();
        }

        [Route("/{id}")]
        [HttpPatch]
        public override void PatchDocument([FromRoute]string id, [FromUri]string comment, Stream patchStream)
        {
            // The report versions are updated in their own session, and only after the base update
            // has finished without throwing.
            base.PatchDocument(id, comment, patchStream);
            IncrementReportsModelVersion(id);
        }

        [HttpPut]
        [Route("/{id}")]
        public override void UpdateDocument([FromRoute]string id, [FromUri]string comment, Stream patchStream)
        {
            base.UpdateDocument(id, comment, patchStream);
            IncrementReportsModelVersion(id);
        }

        /// <summary>
        /// Only reports whose ModelVersion is exactly one below the model's current version are
        /// moved forward; for example, with the model at 7, reports on 6 become 7 and reports on 5
        /// stay as they are.
        /// </summary>
        private void IncrementReportsModelVersion(string modelId)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var documentCollection = session.GetCollection<Model>();
                var model = documentCollection.Get(modelId);
                if (model == null)
                {
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), modelId);
                }

                // Reports are looked up by the model value's Id.
                var reports = session.GetReportsByModelId(model.Value.Id);
                var comment = string.Format(SR.ReportModelVersionUpdated, model.Version);
                foreach (var report in reports)
                {
                    if (report.Value.ModelVersion == model.Version - 1)
                    {
                        report.Value.ModelVersion = model.Version;
                        session.Update(report.Id, report.Value, comment);
                        session.ApplyChanges();
                    }
                }
                return;
            });
        }

        /// <summary>
        /// Reads the stored content, unzips it when it is gzipped, parses it and returns a clone,
        /// and both streams are disposed before the method returns.
        /// </summary>
        private static SemanticModel CreateClone(IDocumentSession session, IDocumentEnvelope<Model> model)
        {
            using (var stream = session.GetContent(model))
            using (var unzippedStream = stream.UnGzipIfGzipped())
            {
               return new SemanticModelDefinition(unzippedStream).Model.Clone();
            }
        }

        private void DeleteModels(IDocumentSession session, IEnumerable<DocumentId> ids)
        {
            var collection = session.GetCollection<Model>();
            var deletedIds = new List<string>();
            foreach (var docId in ids)
            {
                // Each id must exist, otherwise DocumentNotFoundException stops the loop, and the
                // OnDelete hook runs before the document is removed.
                var document = collection.Get(docId);
                if (document == null)
                {
                    throw new DocumentNotFoundException(collection.Name, docId);
                }

                OwinContext.OnDelete<Model>(session, docId);
                collection.Remove(docId);
                deletedIds.Add(document.Value.Id);
            }

            // Drafts are cleared only after the whole removal loop has finished, so a missing id
            // stops the method before any drafts are touched.
            foreach (var deletedId in deletedIds)
            {
                _modelDraftStorage.RemoveModelDrafts(deletedId);
            }
        }
    }
}
