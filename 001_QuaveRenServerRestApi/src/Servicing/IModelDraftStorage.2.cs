/*
 * Reads and removes models and model drafts by model id within a document session; only
 * RemoveModelDrafts takes no session, and the storage is disposable.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using System;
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
