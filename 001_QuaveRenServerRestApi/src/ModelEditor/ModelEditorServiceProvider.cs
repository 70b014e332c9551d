/*
 * Bundles the generator factory, evaluation service, relations data source and semantic-model data
 * source into one object that implements IModelEditorServiceProvider. Callers then get all four
 * through a single dependency. The constructor rejects any null argument before it assigns
 * anything, and the setters are private.
 */
using System;
using QuaveRen.Server.RestApi.Data;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Servicing;

namespace QuaveRen.Server.RestApi.ModelEditor
{
	internal class ModelEditorServiceProvider : IModelEditorServiceProvider
	{
		public ModelEditorServiceProvider(IGeneratorFactory generatorFactory, IRelationsDataSource relationsDataSource, ISemanticModelDataSource semanticModelDataSource, IEvaluationService evaluationService)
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
		/// Within this class only the constructor assigns these properties, after all four null
		/// checks have passed, so none of them is null on a constructed instance.
		/// </summary>
		public IGeneratorFactory GeneratorFactory { get;  private set; }
		public IEvaluationService EvaluationService { get; private set; }
		public IRelationsDataSource RelationsDataSource { get; private set; }
		public ISemanticModelDataSource SemanticModelDataSource { get; private set; }
	}
}
