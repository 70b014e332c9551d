/*
 * Reads a semantic model, its draft or its model document by model id within a document session.
 * It removes one draft within a session or all drafts for a model id, and is disposable.
 */
using System;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal interface IModelDraftStorage : IDisposable
    {
        SemanticModel GetSemanticModel(string modelId, IDocumentSession session);

        IDocumentEnvelope<ModelDraft> GetModelDraft(string modelId, IDocumentSession session);

        IDocumentEnvelope<Model> GetModel(string modelId, IDocumentSession session);

        void RemoveModelDraft(string modelId, IDocumentSession session);

        void RemoveModelDrafts(string modelId);
    }
}
