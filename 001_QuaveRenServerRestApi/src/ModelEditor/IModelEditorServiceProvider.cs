/*
 * Gathers in one place the services the model editor uses: the generator factory, the evaluation
 * service, and the relations and semantic model data sources.
 */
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
