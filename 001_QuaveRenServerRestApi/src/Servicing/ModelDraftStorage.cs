using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Storage;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Servicing
{
    /// <summary>
    /// The users' drafts of the models: a user's draft of a model is the model document with the
    /// model's id and the user's name in the drafts collection. A model is read from the user's
    /// draft when there is one, else from the model's content. Read models are kept by their
    /// content until the cache is cleared, every hashClearInterval.
    /// </summary>
    internal sealed class ModelDraftStorage : IModelDraftStorage
    {
        private readonly IDocumentEngine _store;
        private readonly ConcurrentDictionary<string, SemanticModel> _models = new ConcurrentDictionary<string, SemanticModel>();
        private readonly Timer _cacheClearing;

        /// <summary>
        /// Edits are stored as they are made, so nothing waits for the auto-save interval.
        /// </summary>
        public ModelDraftStorage(IDocumentEngine store, TimeSpan autoSaveInterval, TimeSpan hashClearInterval)
        {
            _store = store;
            _cacheClearing = new Timer(_ => _models.Clear(), null, hashClearInterval, hashClearInterval);
        }

        public IDocumentEnvelope<Model> GetModel(string modelId, IDocumentSession session)
        {
            return session.GetCollection<Model>().Get(modelId);
        }

        public IDocumentEnvelope<ModelDraft> GetModelDraft(string modelId, IDocumentSession session)
        {
            var user = session.GetCurrentUser().Name;
            return session.ModelDrafts().Scan().FirstOrDefault(d => d.Value.Id == modelId && d.Value.User == user);
        }

        public SemanticModel GetSemanticModel(string modelId, IDocumentSession session)
        {
            var draft = GetModelDraft(modelId, session);
            byte[] content;
            if (draft != null)
            {
                using (var stream = session.ModelDrafts().OpenContentRead(draft))
                    content = stream.ToByteArray();
            }
            else
            {
                var model = GetModel(modelId, session);
                if (model == null)
                    throw new DocumentNotFoundException(Conventions.GetCollectionName<Model>(), modelId);
                using (var stream = session.GetCollection<Model>().OpenContentRead(model))
                    content = stream.ToByteArray();
            }
            var key = Convert.ToBase64String(System.Security.Cryptography.SHA256.Create().ComputeHash(content));
            return _models.GetOrAdd(key, _ => new SemanticModelDefinition(new MemoryStream(content)).Model).Clone();
        }

        public void RemoveModelDraft(string modelId, IDocumentSession session)
        {
            var draft = GetModelDraft(modelId, session);
            if (draft != null)
                session.ModelDrafts().Remove(draft.Id);
        }

        public void RemoveModelDrafts(string modelId)
        {
            using (var session = _store.OpenSession(Users.LocalAdmin))
            {
                var drafts = session.ModelDrafts().Scan().Where(d => d.Value.Id == modelId).Select(d => d.Id).ToArray();
                session.ModelDrafts().Remove(drafts);
                session.ApplyChanges();
            }
        }

        public void Dispose()
        {
            _cacheClearing.Dispose();
        }
    }
}
