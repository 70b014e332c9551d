/*
 * Bundles the services model editing draws on through read-only properties: a generator factory,
 * an evaluation service, and the relation and semantic-model data sources.
 */
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.Server.RestApi.Data;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;

namespace QuaveRen.Server.RestApi.ModelEditor
{
	internal interface IModelEditorServiceProvider
	{
		IGeneratorFactory GeneratorFactory { get; }
		IEvaluationService EvaluationService { get; }
		IRelationsDataSource RelationsDataSource { get; }
		ISemanticModelDataSource SemanticModelDataSource { get; }
	}
}
