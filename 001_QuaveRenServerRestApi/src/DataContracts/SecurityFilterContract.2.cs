/*
 * Turns an entity's default security filter into a flat contract of one of two forms. When the
 * filter attribute belongs to a different entity, the contract points at it by path. Otherwise the
 * attribute's function expression is split into an operation name, the first referenced attribute
 * and a user context key.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;
    using System.Linq;

    using QuaveRen.DataModel.SemanticModeling.Definition;
    using QuaveRen.Server.RestApi.Model;

    using JetBrains.Annotations;

    using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

    internal sealed class SecurityFilterContract
    {
        #region Public Properties

        [CanBeNull]
        public Guid Id { get; set; }

        [CanBeNull]
        public string FilterName { get; set; }

        [CanBeNull]
        public string ExistingFilterPath { get; set; }

        [CanBeNull]
        public string AttributePath { get; set; }

        [CanBeNull]
        public string Expression { get; set; }

        [CanBeNull]
        public string Operation { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns null when the entity has no default filter or the filter has no attribute; a
        /// missing attribute name becomes an empty string.
        /// </summary>
        [CanBeNull]
        public static SecurityFilterContract CreateFromEntity([NotNull] Entity entity)
        {
            if (entity.DefaultSecurityFilter == null)
            {
                return null;
            }

            Attribute attribute = entity.DefaultSecurityFilter.Attribute;
            if (attribute == null)
            {
                return null;
            }
            // This is a reference comparison, so the attribute counts as foreign unless its Entity
            // is the very instance passed in.
            bool isAttributeFromAnotherEntity = attribute.Entity != entity;
            string securityFilterName = attribute.Name ?? "";
            if (isAttributeFromAnotherEntity)
            {
                string sourcePath = AttributeExtension.CreatePath(entity.DefaultSecurityFilter);
                return new SecurityFilterContract
                    {
                        Id = attribute.Id,
                        FilterName = securityFilterName,
                        ExistingFilterPath = sourcePath
                    };
            }

            // The local case needs a function at the expression root; a null expression or a
            // non-function root throws the same exception.
            if (attribute.Expression == null || !(attribute.Expression.Node is FunctionNode))
            {
                throw new Exception("Filter expression is null");
            }
            var securityFilterExpression = (FunctionNode)attribute.Expression.Node;
            string securityFilterOperation = securityFilterExpression.FunctionName;
            Expression formulaAttribute = FindAttributeReference(securityFilterExpression);
            // Example: a root function named In with an attribute reference among its arguments
            // gives Operation In and AttributePath from that argument's Name. Expression is
            // "UserContext." followed by the key that GetUserContextKey returns.
            return new SecurityFilterContract
                {
                    Id = attribute.Id,
                    FilterName = securityFilterName,
                    AttributePath = formulaAttribute == null ? null : formulaAttribute.Name,
                    Expression = "UserContext." +
                                 SemanticExpressionHelper.GetUserContextKey(securityFilterExpression),
                    Operation = securityFilterOperation
                };
        }

        /// <summary>
        /// Scans the arguments in order and returns the first whose node is an attribute reference
        /// with a resolved Attribute, or null when none qualifies.
        /// </summary>
        [CanBeNull]
        private static Expression FindAttributeReference([NotNull] FunctionNode function)
        {
            return function.Arguments
                           .Where(x =>
                                      {
                                          var y = x.Node as AttributeReferenceNode;
                                          return y != null && y.Attribute != null;
                                      }).FirstOrDefault();
        }

        #endregion
    }
}
