/*
 * Adds and removes roles in a semantic model; adding a role between two entities needs a generator
 * factory and returns a Guid.
 */
using System;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi.Data
{
	internal interface ISemanticModelDataSource
	{
		Guid InsertRole(IGeneratorFactory generatorFactory, SemanticModel model,
			Entity entity1, Entity entity2, string relationName, string name, string description);

		void RemoveRole(Role role);
	}
}
