// Marker types for the namespaces of the semantic-model library that 001 names in using directives
// but takes no type from.
namespace QuaveRen.DataModel.Catalog { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Data { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Definition { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Definition.Api { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Extensions { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Extractor.SchemaExtractor { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation.Api { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation.Api.Contracts { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation.DataSourceViewTools { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation.Extensibility { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.Generation.SemanticModelTools { class NsMarker { } }
namespace QuaveRen.DataModel.RelationalProvider.QueryModel { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Data { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Data.Api { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Data.Definition { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Definition { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Extensibility { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Extensibility.Generation { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Extensibility.Sidewinder { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.RelationalModel { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition { class NsMarker { } }
namespace QuaveRen.DataModel.SemanticModeling.Serialization { class NsMarker { } }
