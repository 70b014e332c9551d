/*
 * Holds an entity together with the roles that lead to it and a flag marking it as a role. The
 * constructor rejects a null entity and copies the given roles into a new list, using an empty
 * list when none are passed, so Roles is never null.
 */
using System;
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace SemanticModelDataProvider.Query.Models
{
    /// <summary>
    /// Represents an entity with it's full path through roles and relations.
    /// </summary>
    internal sealed class EntityWithPath
    {
        internal Entity Entity { get; private set; }

        internal List<Role> Roles { get; private set; }

        internal bool IsRole { get; set; }

        internal EntityWithPath(Entity entity, IEnumerable<Role> roles, bool isRole)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            Entity = entity;
            Roles = roles != null ? new List<Role>(roles) : new List<Role>();
            IsRole = isRole;
        }
    }
}
