/*
 * Carries an entity's default security filter between the model and REST clients. CreateFromEntity
 * reads the filter's attribute and either points by path to a filter attribute owned by another
 * entity, or splits the attribute's function expression into operation, referenced attribute and
 * user context key. UpdateSecurityFilterContract is the incoming form, with the same fields but no
 * Id.
 */
using System;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Data.Definition;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class SecurityFilterContract
    {
        public Guid Id { get; set; }
        public string FilterName { get; set; }
        public string ExistingFilterPath { get; set; }
        public string AttributePath { get; set; }
        public string Expression { get; set; }
        public string Operation { get; set; }

        public static SecurityFilterContract CreateFromEntity(Entity entity)
        {
            // A missing filter or a missing attribute yields null rather than an empty contract.
            if (entity.DefaultSecurityFilter == null) {
                return null;
            }

            var attr = entity.DefaultSecurityFilter.Attribute;

            if (attr == null) {
                return null;
            }

            // An attribute owned by another entity means the filter reuses an existing one, so
            // only its path is sent.
            bool existingFilter = attr.Entity != entity;

            // A null attribute name becomes an empty string.
            var filterName = attr.Name ?? "";

            if (existingFilter) {
                string attributePath = AttributeExtension.CreatePath(entity.DefaultSecurityFilter);
                return new SecurityFilterContract {
                    Id = attr.Id,
                    FilterName = filterName,
                    ExistingFilterPath = attributePath
                };
            }

            // The entity's own filter must be a function call; anything else throws.
            if (attr.Expression == null || !(attr.Expression.Node is FunctionNode)) {
                throw new Exception("Filter expression is null");
            }

            var attributeFunction = (FunctionNode)attr.Expression.Node;
            string operation = attributeFunction.FunctionName;
            var attributeReference = FindAttributeReference(attributeFunction);
            // Expression comes from the function's user context key, so key Region gives
            // UserContext.Region; AttributePath is the Name of the first argument expression that
            // references a non-null attribute, or null.
            return new SecurityFilterContract {
                Id = attr.Id,
                FilterName = filterName,
                AttributePath = attributeReference == null ? null : attributeReference.Name,
                Expression = "UserContext." + attributeFunction.GetUserContextKey(),
                Operation = operation,
            };
        }

        /// <summary>
        /// Returns the first argument whose node is an attribute reference with its attribute set,
        /// or null when there is none.
        /// </summary>
        private static Expression FindAttributeReference(FunctionNode function)
        {
            return function
                .Arguments
                .Where(x => {
                    var nodeOfType = x.Node as AttributeReferenceNode;
                    return nodeOfType != null && nodeOfType.Attribute != null;
                })
                .FirstOrDefault();
        }
    }

    sealed class UpdateSecurityFilterContract
    {
        public string FilterName { get; set; }
        public string ExistingFilterPath { get; set; }
        public string AttributePath { get; set; }
        public string Expression { get; set; }
        public string Operation { get; set; }
    }
}
