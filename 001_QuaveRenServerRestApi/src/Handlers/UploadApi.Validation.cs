using System.IO;
using QuaveRen.DataModel.SemanticModeling.Serialization;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Validation;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class UploadApi
    {
        /// <summary>
        /// Checks an uploaded or updated file against its document's kind, a report bound to a
        /// model against that model; a file with fatal errors is refused with them.
        /// </summary>
        private static void Validate(Document doc, byte[] content, IDocumentSession session, ISecurityProvider securityProvider)
        {
            var type = doc is Report ? ResourceType.Report
                : doc is Theme ? ResourceType.Theme
                : doc is Model || doc is ModelDraft ? ResourceType.Model
                : ResourceType.Other;
            if (type == ResourceType.Model || type == ResourceType.Other)
                return;

            ResourceProvider provider = null;
            var modelId = (doc as Report)?.ModelId;
            var model = string.IsNullOrEmpty(modelId) ? null : session.FindModel(modelId);
            if (model != null)
                using (var stream = session.GetContent(model))
                    provider = new ResourceProvider(new SemanticModelSerializationManager().Read(stream));

            var result = ValidatorFactory.CreateValidator(type, provider, null).Validate(new MemoryStream(content));
            if (result.HasFatalErrors)
                throw new ValidationException(result);
        }
    }
}
