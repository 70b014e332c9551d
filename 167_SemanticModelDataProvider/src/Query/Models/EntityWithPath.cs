/*
 * Pairs a required entity with its list of roles and a flag that marks it as a role.
 */
using SemanticModelDataProvider.Query.Models;
using System;
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace SemanticModelDataProvider.Query.Models
{
    internal sealed class EntityWithPath
    {
        internal Entity Entity { get; private set; }

        internal List<Role> Roles { get; private set; }

        internal bool IsRole { get; set; }

        internal EntityWithPath(Entity entity, IEnumerable<Role> roles, bool isRole)
        {
            Entity = entity ?? throw new ArgumentNullException(nameof(entity));
            // The roles are copied into a new list, so later changes to the caller's sequence do
            // not reach it, and null becomes an empty list.
            Roles = roles != null ? new List<Role>(roles) : new List<Role>();
            IsRole = isRole;
        }
    }
}
