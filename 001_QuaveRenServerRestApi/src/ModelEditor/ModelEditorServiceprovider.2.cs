/*
 * Bundles the generator factory, relations data source, semantic model data source and evaluation
 * service behind IModelEditorServiceProvider. The constructor rejects any null argument with
 * ArgumentNullException. The properties have private setters assigned only there, so each instance
 * exposes all four services, non-null, for its whole lifetime.
 */
namespace QuaveRen.Server.RestApi.ModelEditor
{
  using System;
  using QuaveRen.Server.RestApi.Data;
  using QuaveRen.Server.RestApi.Servicing;
  using QuaveRen.Server.Servicing;

  internal class ModelEditorServiceprovider : IModelEditorServiceProvider
  {
    public ModelEditorServiceprovider(IGeneratorFactory generatorFactory, IRelationsDataSource relationsDataSource, 
      ISemanticModelDataSource semanticModelDataSource, IEvaluationService evaluationService)
    {
      if (generatorFactory == null)
      {
        throw new ArgumentNullException("generatorFactory");
      }

      if (relationsDataSource == null)
      {
        throw new ArgumentNullException("relationsDataSource");
      }

      if (semanticModelDataSource == null)
      {
        throw new ArgumentNullException("semanticModelDataSource");
      }

      if (evaluationService == null)
      {
        throw new ArgumentNullException("evaluationService");
      }

      GeneratorFactory = generatorFactory;
      EvaluationService = evaluationService;
      RelationsDataSource = relationsDataSource;
      SemanticModelDataSource = semanticModelDataSource;
    }

    /// <summary>
    /// Set once in the constructor; none of these four properties is reassigned elsewhere in this
    /// class.
    /// </summary>
    public IGeneratorFactory GeneratorFactory { get; private set; }

    public IEvaluationService EvaluationService { get; private set; }

    public IRelationsDataSource RelationsDataSource { get; private set; }

    public ISemanticModelDataSource SemanticModelDataSource { get; private set; }
  }
}
