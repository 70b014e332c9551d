using System;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Servicing;

namespace QuaveRen.Server.RestApi.Data
{
    internal partial class SemanticModelDataSource
    {
        /// <summary>
        /// Joins the two entities by the view's relation of that name: entity1 gets a role named
        /// name (the relation's "from" end, many to one) and entity2 its related role (the "to"
        /// end, one to many). Returns the id of entity1's role.
        /// </summary>
        public Guid InsertRole(IGeneratorFactory generatorFactory, SemanticModel model, Entity entity1, Entity entity2,
            string relationName, string name, string description)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            var relation = ((RelationalDataSourceView)model.DataSourceView).Relations.FirstOrDefault(r => r.Name == relationName);
            if (relation == null)
                throw new InvalidRequestException($"The data source view has no relation '{relationName}'.");

            var role = new Role { Name = name, Description = description, Cardinality = Cardinality.ManyToOne, Binding = new RelationBinding(relationName, RelationEnd.From) };
            var relatedRole = new Role { Name = entity1.Name, Cardinality = Cardinality.OneToMany, Binding = new RelationBinding(relationName, RelationEnd.To) };
            role.RelatedRole = relatedRole;
            relatedRole.RelatedRole = role;
            entity1.Fields.Add(role);
            entity2.Fields.Add(relatedRole);
            return role.Id;
        }
    }
}
