/*
 * Declares role storage: InsertRole takes a generator factory, a semantic model, two entities and
 * naming text and returns a Guid; RemoveRole takes a Role.
 */
using System;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi.Data
{
    internal interface ISemanticModelDataSource
    {
        Guid InsertRole(IGeneratorFactory generatorFactory, SemanticModel model, Entity entity1, Entity entity2,
                        string relationName, string name, string description);

        void RemoveRole(Role role);
    }
}
