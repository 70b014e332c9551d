using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi
{
    partial class AuditSemanticModelGenerator
    {
        /// <summary>
        /// Joins two entities of the audit model: a relation of their tables on the role's columns,
        /// and a role at each end, named after the entity it leads to (so Audit Records get the
        /// role "Operation Infos").
        /// </summary>
        void CreateRole(SemanticModel model, RoleInfo roleInfo)
        {
            var source = model.FindItem<Entity>(roleInfo.SourceEntityId);
            var destination = model.FindItem<Entity>(roleInfo.DestinationEntityId);
            var view = (RelationalDataSourceView)model.DataSourceView;
            var relation = new Relation
            {
                Name = source.Name + " - " + destination.Name,
                SourceTable = view.Tables.Find(source.Binding.Name),
                DestinationTable = view.Tables.Find(destination.Binding.Name)
            };
            relation.SourceColumns.AddRange(roleInfo.SourceColumns.Select(relation.SourceTable.Columns.Find));
            relation.DestinationColumns.AddRange(roleInfo.DestinationColumns.Select(relation.DestinationTable.Columns.Find));
            view.Relations.Add(relation);

            var role = new Role { Id = roleInfo.Id, Name = destination.Name, Cardinality = Cardinality.ZeroOrOne, Binding = new RelationBinding(relation.Name, RelationEnd.From) };
            var related = new Role { Id = roleInfo.RelatedRoleId, Name = source.Name, Cardinality = Cardinality.Many, Binding = new RelationBinding(relation.Name, RelationEnd.To), RelatedRole = role };
            role.RelatedRole = related;
            source.Fields.Add(role);
            destination.Fields.Add(related);
        }
    }
}
