/*
 * Edits a semantic model in memory: it lists an entity's attributes, inserts an attribute that
 * points at another attribute through a chain of roles, and deletes attributes, variations, roles
 * and entities. Deletions also prune the relational data source view (relations, tables, columns),
 * but only when no other role, entity or attribute in the model still uses that item.
 * InsertAttribute validates its ids, resolves them by GUID, builds the reference expression with
 * ResolveRolePath, and then regenerates variations. It keeps only those variations that
 * FindSourceVariation can match to the source's. UpdateEntityParameters syncs an entity's
 * parameters by name with a requested set, using the nested equality comparers for values and
 * valid values. The comparers at the end also include SimularExpressionComparer, which matches
 * expressions by structure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaveRen.DataModel.RelationalProvider.Definition;
using QuaveRen.DataModel.SemanticModeling;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.DataModel.SemanticModeling.Extensibility.Generation;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;
using QuaveRen.Server.RestApi.Servicing;
using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

namespace QuaveRen.Server.RestApi.Data
{
    /// <summary>
    /// Complex accessor methods for semantic model.
    /// </summary>
    internal partial class SemanticModelDataSource : ISemanticModelDataSource
    {
        /// <summary>
        /// Selects all attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="aggregatesOnly">if set to <c>true</c> [aggregates only].</param>
        /// <returns>The attributes ordered by name.</returns>
        public static ICollection<Attribute> SelectAttributes(Entity entity, bool aggregatesOnly)
        {
            // A null entity yields an empty array instead of an exception, so callers can always
            // enumerate the result.
            if (entity == null)
            {
                return new Attribute[0];
            }

            // With aggregatesOnly, an attribute is kept if it is an aggregate itself or if any of
            // its variations is one. For example, a plain numeric attribute with an aggregate
            // variation is still listed.
            IEnumerable<Attribute> attributes = aggregatesOnly
                ? entity.Attributes.Where(x => x.IsAggregate || x.Variations.Any(y => y.IsAggregate))
                : entity.Attributes;

            // Sorted by Name and copied into a new array, so the result is a snapshot that later
            // changes to entity.Attributes do not alter.
            return attributes.OrderBy(x => x.Name).ToArray();
        }

        /// <summary>
        /// Removes the role and its relation from a semantic model.
        /// </summary>
        /// <param name="role">The role.</param>
        public void RemoveRole(Role role)
        {
            // The relation is pruned first, while the role is still a field of its entity, so the
            // count of roles sharing that relation still includes this role.
            RemoveRelation(role);
            // Both ends of the relationship go: the paired role on the other entity, then this
            // role on its own entity.
            role.RelatedRole.Entity.Fields.Remove(role.RelatedRole);
            role.Entity.Fields.Remove(role);
        }

        private static void RemoveRelation(Role role)
        {
            // A role that resolves to no relation leaves the data source view untouched.
            var relation = role.GetRelation();
            if (relation == null)
            {
                return;
            }

            // Counts the roles on this entity whose binding names this relation. More than one
            // means another role still depends on it.
            if (role.Entity.Roles.Count(x => x.Binding.Name == relation.Name) > 1)
            {
                // Relation is used by multiple roles - do not delete it from a DSV.
                return;
            }

            // Only a role bound directly through a RelationBinding can cause its relation to be
            // removed from the view.
            if (!(role.Binding is RelationBinding))
            {
                // Role contains custom expression - do not delete it from a DSV.
                return;
            }

            ((RelationalDataSourceView)role.SemanticModel.DataSourceView).Relations.Remove(relation);
        }

        /// <summary>
        /// Inserts an attribute to the entity.
        /// </summary>
        /// <param name="generatorFactory">Generator factory.</param>
        /// <param name="model">The model.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="roleIds">The role path of the new attribute. Can be empty.</param>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="insertedAttributeId">The identifier of the new attribute.</param>
        /// <returns>The semantic model that contains new attribute.</returns>
        public static SemanticModel InsertAttribute(IGeneratorFactory generatorFactory, SemanticModel model, string entityId, IEnumerable<string> roleIds, string attributeId, string name, string description, Guid insertedAttributeId)
        {
            // Argument checks come before any lookup, so invalid input never changes the model.
            // The description may be null. An empty roleIds means the attribute is read from the
            // entity itself.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (string.IsNullOrEmpty(entityId))
            {
                throw new ArgumentException("The entity ID should be specified.", "entityId");
            }

            if (roleIds == null)
            {
                throw new ArgumentNullException("roleIds", "The path is not specified.");
            }

            if (string.IsNullOrEmpty(attributeId))
            {
                throw new ArgumentException("The attribute ID should be specified.", "attributeId");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The attribute name should be specified.", "name");
            }

            // Both ids must be GUID strings; otherwise ResolveItem throws an ArgumentException.
            Entity entity = ResolveItem<Entity>(model, entityId);
            Attribute attribute = ResolveItem<Attribute>(model, attributeId);

            // Throws if the role path does not lead to an entity that holds the source attribute
            // or the attribute it is a variation of.
            var equation = CreateAttributeReferenceExpression(entity, attribute, roleIds);

            // The new attribute copies the source's type and display settings but takes its own
            // id, name and description. Its expression references the source through the role
            // path, and Nullable can only widen, via IsNullable.
            var attributeClone = new Attribute(insertedAttributeId, name)
                {
                    DataType = attribute.DataType,
                    Nullable = IsNullable(attribute.Nullable, equation.Path),
                    IsAggregate = attribute.IsAggregate,
                    Alignment = attribute.Alignment,
                    DataCulture = attribute.DataCulture,
                    Description = description,
                    Expression = equation,
                    Format = attribute.Format,
                    ValueSelection = attribute.ValueSelection
                };
            // The clone is added to the entity before variations are generated, because
            // GenerateVariations restricts the generator to the clone's entity.
            entity.Fields.Add(attributeClone);

            // Variations are generated only when the source is not itself a variation. A clone of
            // a variation gets no generated variations here.
            if (attribute.VariationOf == null)
            {
                // The model returned by the generator replaces the local one, and that returned
                // model is what the method hands back.
                model = GenerateVariations(generatorFactory, model, attributeClone);

                // The loop iterates a copy of Variations so it can remove items from the real
                // collection as it goes.
                foreach (Attribute variation in attributeClone.Variations.ToArray())
                {
                    // A generated variation survives only if the source has a structurally similar
                    // variation; it then takes that variation's Format. The clone thus ends with
                    // the subset of generated variations that mirror the source's.
                    Attribute sourceVariation = FindSourceVariation(attribute, variation);
                    if (sourceVariation != null)
                    {
                        variation.Format = sourceVariation.Format;
                    }
                    else
                    {
                        attributeClone.Variations.Remove(variation);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Resolves the item in the semantic model from Guid.
        /// </summary>
        /// <typeparam name="T">The type of items.</typeparam>
        /// <param name="model">The semantic model.</param>
        /// <param name="fieldId">Guid of the item.</param>
        /// <returns>The matching bindable item.</returns>
        private static T ResolveItem<T>(SemanticModel model, string fieldId) where T : BindableItem
        {
            Guid id;
            // Any string that the Guid constructor rejects, including null, is reported as an
            // ArgumentException named fieldId, whichever caller argument it came from.
            if (!TryParse(fieldId, out id))
            {
                throw new ArgumentException("The field ID is not a GUID.", "fieldId");
            }

            return model.FindItem<T>(id);
        }

        /// <summary>Generates parametrized expression for network path.</summary>
        /// <exception cref="Exception">The path is incomplete or incorrect.</exception>
        /// <param name="baseEntity">Base entity ("root" table for dimension).</param>
        /// <param name="attribute">Attribute.</param>
        /// <param name="roleIds">Array of roles IDs.</param>
        /// <returns>Expression with filled path.</returns>
        public static Expression CreateAttributeReferenceExpression(Entity baseEntity, Attribute attribute, IEnumerable<string> roleIds)
        {
            if (baseEntity == null)
            {
                throw new ArgumentNullException("baseEntity");
            }

            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            if (roleIds == null)
            {
                throw new ArgumentNullException("roleIds");
            }

            // The expression takes the attribute's name and holds a single attribute-reference
            // node. Its path is filled only after the role path has been checked.
            Expression expression = new Expression(attribute.Name, new AttributeReferenceNode(attribute));
            Entity targetEntity;
            // targetEntity ends as the entity reached after following every role. With no role ids
            // it is baseEntity itself.
            IEnumerable<RolePathItem> rolePath = ResolveRolePath(baseEntity, roleIds, out targetEntity);

            // The attribute must be a field of the reached entity, or be a variation of one of its
            // fields. Any other result means the path stops at the wrong entity.
            if (!targetEntity.Fields.Contains(attribute) && !targetEntity.Fields.Contains(attribute.VariationOf))
            {
                throw new Exception("The path is incomplete or incorrect.");
            }

            // Roles are appended in the order they were given, from the base entity outward.
            expression.Path.AddRange(rolePath);

            return expression;
        }

        /// <summary>
        /// Resolves the role path to the roles collection.
        /// </summary>
        /// <param name="baseEntity">The entity from which the relationship is built.</param>
        /// <param name="roleIds">Collection of the IDs.</param>
        /// <param name="targetEntity">The entity reachable by following relationships from the base entity.</param>
        /// <returns>The role path from collection of the IDs.</returns>
        public static IEnumerable<RolePathItem> ResolveRolePath(Entity baseEntity, IEnumerable<string> roleIds, out Entity targetEntity)
        {
            if (baseEntity == null)
            {
                throw new ArgumentNullException("baseEntity");
            }

            if (roleIds == null)
            {
                throw new ArgumentNullException("roleIds");
            }

            // Starting at the base entity, an empty roleIds returns an empty path and leaves
            // targetEntity as baseEntity.
            targetEntity = baseEntity;

            // Only roles with OneToOne or ManyToOne cardinality are accepted as path steps. A role
            // with any other cardinality makes the whole path invalid.
            Func<Role, bool> roleValidator = role => role.Cardinality == Cardinality.OneToOne
                                                     || role.Cardinality == Cardinality.ManyToOne;

            var path = new List<RolePathItem>();
            foreach (string roleId in roleIds)
            {
                Guid id;
                if (!TryParse(roleId, out id))
                {
                    throw new Exception("The role path contains incorrect role ID.");
                }

                // Each role is looked up among the fields of the entity reached so far. For ids
                // [A, B], A must be a role of the base entity and B must be a role of A's related
                // entity.
                var role = targetEntity.Fields.Find(id) as Role;
                if (role == null || !roleValidator(role))
                {
                    throw new Exception("The role path contains incorrect role.");
                }

                path.Add(new RolePathItem(role));
                // Moves on to the entity at the far end of the role, so the next id is resolved
                // there.
                targetEntity = role.RelatedEntity;
            }

            return path;
        }

        /// <summary>
        /// Determines whether path is nullable.
        /// </summary>
        /// <param name="nullable">if set to <c>true</c> [nullable].</param>
        /// <param name="path">The path.</param>
        /// <returns>
        ///   <c>true</c> if path is nullable; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNullable(bool nullable, IEnumerable<RolePathItem> path)
        {
            // An attribute that is already nullable stays nullable. A non-nullable one becomes
            // nullable when any role in the path is OneToOne. For example, path [ManyToOne,
            // OneToOne] gives true, while [ManyToOne] or an empty path keeps false.
            if (path != null && !nullable)
            {
                // If path includes roles with one-to-one cardinality attribute is nullable.
                if (path.Any(pathItem => pathItem.Role.Cardinality == Cardinality.OneToOne))
                {
                    return true;
                }
            }

            return nullable;
        }

        /// <summary>
        /// Finds the source variation.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="variation">The variation.</param>
        /// <returns>The source <see cref="Attribute"/> variation.</returns>
        private static Attribute FindSourceVariation(Attribute attribute, Attribute variation)
        {
            // Returns the first source variation whose expression SimularExpressionComparer deems
            // similar, or null when none matches.
            return attribute.Variations.FirstOrDefault(
                x => SimularExpressionComparer.IsEqual(x.Expression, variation.Expression));
        }

        /// <summary>
        /// Deletes the attribute from the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attr">The attribute.</param>
        public static void DeleteAttribute(Entity entity, Attribute attr)
        {
            // A variation is only detached from its parent's Variations list; the data source view
            // is left as is.
            if (attr.VariationOf != null)
            {
                DeleteVariation(entity, attr.VariationOf.Id, attr.Id);
                return;
            }

            // The backing column is dropped by the attribute's binding name only when
            // IsAttributeShouldBeRemovedFromDsv finds nothing else that needs it.
            if (IsAttributeShouldBeRemovedFromDsv(entity, attr))
            {
                ColumnsDataSource.DeleteColumn(
                    entity.SemanticModel,
                    entity.Id,
                    attr.Binding.Name);
            }

            // The attribute itself leaves the entity in every non-variation case, whether or not
            // its column was deleted.
            entity.Fields.Remove(attr);
        }

        /// <summary>
        /// Determines whether attribute should be removed from DSV.
        /// </summary>
        /// <param name="entity">Parent entity.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns><c>true</c> if attribute should be removed from DSV; otherwise, <c>false</c>.</returns>
        private static bool IsAttributeShouldBeRemovedFromDsv(Entity entity, Attribute attribute)
        {
            // Aggregates and attributes without a named binding never cause a column to be
            // deleted.
            if (attribute.IsAggregate || attribute.Binding == null || string.IsNullOrEmpty(attribute.Binding.Name))
            {
                return false;
            }

            // Do not remove column if it is parent entity physical table.
            var table = ((RelationalDataSourceView)entity.SemanticModel.DataSourceView).Tables.Find(entity.Binding.Name);
            // Columns of physical tables and views are kept. Only tables of other types can lose a
            // column here.
            if (table.Type == TableType.Physical || table.Type == TableType.View)
            {
                return false;
            }

            // True only when no other attribute, in any entity bound to the same table, including
            // this one, is bound to a column of the same name. For example, if a second entity on
            // that table has an attribute bound to the same column, the column is kept.
            return !entity.SemanticModel.Entities.Where(x => x.Binding.Name == entity.Binding.Name)
                .Any(x => x.Attributes.Any(y => y != attribute && y.Binding != null && y.Binding.Name == attribute.Binding.Name));
        }

        /// <summary>
        /// Generates attribute variations for specified custom attribute.
        /// </summary>
        /// <param name="generatorFactory">Generator Factory.</param>
        /// <param name="model">The semantic model.</param>
        /// <param name="attribute">Custom attribute for which need build variations.</param>
        /// <returns>Updated semantic model.</returns>
        public static SemanticModel GenerateVariations(IGeneratorFactory generatorFactory, SemanticModel model, Attribute attribute)
        {
            // Existing variations are cleared so the generator rebuilds them from scratch rather
            // than adding to them.
            attribute.Variations.Clear();
            // The regenerator is built for the model's data source view and restricted to this
            // attribute and its entity, so only this attribute's variations are produced. The
            // empty unit list adds no extra units. Callers must use the returned model.
            var generator = generatorFactory.CreateSemanticModelRegenerator(model.DataSourceView);
            generator.RestrictEntities(x => attribute.Entity == x);
            generator.RestrictAttributes(x => attribute == x);
            return generator.GenerateUnits(model, new ISemanticModelUnitDescription[0]);
        }

        /// <summary>
        /// Deletes the variation from the attribute.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributeId">The attribute ID to delete variation from.</param>
        /// <param name="variationId">The variation ID.</param>
        public static void DeleteVariation(Entity entity, Guid attributeId, Guid variationId)
        {
            // Both items are looked up by id in the entity's model; the entity only supplies the
            // model.
            var attr = entity.SemanticModel.FindItem<Attribute>(attributeId);
            var variation = entity.SemanticModel.FindItem<Attribute>(variationId);
            attr.Variations.Remove(variation);
        }

        /// <summary>
        /// Removes the entity from model.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public static void RemoveEntity(Entity entity)
        {
            // The entity's table is found in the relational view by the entity's binding name.
            var dataSourceView = (RelationalDataSourceView)entity.SemanticModel.DataSourceView;
            var table = dataSourceView.Tables.Find(entity.Binding.Name);

            // Remove the table and related relations only if this table is not used in any other entities.
            if (!entity.SemanticModel.Entities.Any(x => x != entity && x.Binding.Name == entity.Binding.Name))
            {
                // Runs only when no other entity is bound to the same table. Relations that have
                // the table at either end are dropped before the table itself.
                dataSourceView.Relations
                    .Where(x => x.DestinationTable == table || x.SourceTable == table)
                    .ToArray() // In order to do a copy
                    .ForEach(r => dataSourceView.Relations.Remove(r));
                // The table goes only after every relation that referenced it is gone.
                dataSourceView.Tables.Remove(table);
            }

            // Need to remove the roles from the related entities.
            entity.Roles.Select(x => x.RelatedRole).ToList().ForEach(x => x.Entity.Fields.Remove(x));

            // The entity is removed last, after the roles that pointed back to it from related
            // entities have been taken off those entities.
            entity.SemanticModel.Entities.Remove(entity);
        }

        /// <summary>
        /// Tries the parse.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>Value that indicates whether parse operation was successful.</returns>
        private static bool TryParse(string id, out Guid guid)
        {
            // Any exception from the Guid constructor (bad format or null) makes the result false
            // with guid left as Guid.Empty.
            guid = Guid.Empty;
            bool result = false;
            try
            {
                guid = new Guid(id);
                result = true;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Updates entity parameters according to the given parameters.
        /// Note: request should have the parameters with the same names. Valid values are also should be the same.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns><c>true</c> if parameters changed.</returns>
        public static bool UpdateEntityParameters(SemanticModel model, Entity entity, IEnumerable<EntityParameter> parameters)
        {
            // Parameters are matched by name. The method returns true only if at least one
            // property, addition or removal actually changed.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Both sides are keyed by Name, so duplicate names within either collection make
            // ToDictionary throw.
            var entityParameters = entity.Parameters.ToDictionary(x => x.Name);
            var parametersDictionary = parameters.ToDictionary(x => x.Name);
            bool changed = false;

            // raiseChange applies a setter only when its condition holds and records that a change
            // happened, so unchanged properties do not set the flag.
            Action<Action, bool> raiseChange = (action, condition) =>
            {
                if (condition)
                {
                    action();
                    changed = true;
                }
            };

            // The union of names covers three cases. For entity {A, B} and request {B, C}: B is
            // updated property by property, C is added and A is removed.
            foreach (string parameterName in entityParameters.Keys.Union(parametersDictionary.Keys))
            {
                EntityParameter entityParameter, parameter;
                // entityParameter stays null when the entity lacks the name; parameterPresent
                // records whether the request has it.
                entityParameters.TryGetValue(parameterName, out entityParameter);
                bool parameterPresent = parametersDictionary.TryGetValue(parameterName, out parameter);

                if (entityParameter != null && parameterPresent)
                {
                    // Two expressions are equal when they are the same reference (including both
                    // null) or when both are non-null and Format() gives equal text, so distinct
                    // objects with identical text match.
                    Func<Expression, Expression, bool> expressionEqual = (expr1, expr2) => expr1 == expr2 || (expr1 != null && expr2 != null
                            && Equals(expr1.Format(), expr2.Format()));

                    // Each property is compared and copied on its own, so only the differing ones
                    // are assigned.
                    raiseChange(() => entityParameter.Value = parameter.Value, !expressionEqual(entityParameter.Value, parameter.Value));
                    raiseChange(() => entityParameter.DefaultValue = parameter.DefaultValue, !expressionEqual(entityParameter.DefaultValue, parameter.DefaultValue));
                    raiseChange(() => entityParameter.AllowNull = parameter.AllowNull, entityParameter.AllowNull != parameter.AllowNull);
                    raiseChange(() => entityParameter.Prompt = parameter.Prompt, entityParameter.Prompt != parameter.Prompt);
                    // Valid values are compared with the same text-based expression equality
                    // applied to their labels, values and lookups.
                    raiseChange(() => entityParameter.ValidValues = parameter.ValidValues, 
                        !new ValidValuesEqualityComparer(expressionEqual).Equals(entityParameter.ValidValues, parameter.ValidValues));
                }
                else if (entityParameter == null && parameterPresent)
                {
                    // The requested parameter object itself is added to the entity, not a copy of
                    // it.
                    entity.Parameters.Add(parameter);
                    changed = true;
                }
                else if (entityParameter != null)
                {
                    // A parameter missing from the request is removed from the entity.
                    entity.Parameters.Remove(entityParameter);
                    changed = true;
                }
            }

            return changed;
        }

        #region Equality comparers

        /// <summary>
        /// Comparer that uses custom expression.
        /// </summary>
        private sealed class ValidValuesEqualityComparer : IEqualityComparer<ValidValues>
        {
            /// <summary>
            /// Decides expression equality for parameter values. UpdateEntityParameters passes its
            /// text-based comparison.
            /// </summary>
            private readonly Func<Expression, Expression, bool> _expressionComparer;

            public ValidValuesEqualityComparer(Func<Expression, Expression, bool> expressionComparer)
            {
                if (expressionComparer == null)
                {
                    throw new ArgumentNullException("expressionComparer");
                }

                _expressionComparer = expressionComparer;
            }

            public bool Equals(ValidValues x, ValidValues y)
            {
                // The same reference, including both null, counts as equal.
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                // Exactly one side being null makes them unequal.
                if (x == null && y != null
                    || x != null && y == null)
                {
                    return false;
                }

                // When both have lookup references, the lookups alone decide the result and the
                // Values lists are ignored.
                if (x.LookupReference != null && y.LookupReference != null)
                {
                    return new LookupReferenceComparer().Equals(x.LookupReference, y.LookupReference);
                }
                
                // When both have value lists, they must have the same length and match pairwise in
                // order, so a reordered list counts as different.
                if (x.Values != null && y.Values != null)
                {
                    if (x.Values.Count != y.Values.Count)
                    {
                        return false;
                    }

                    var comparer = new ParameterValueEqualityComparer(_expressionComparer);
                    for (int index = 0; index < x.Values.Count; index++)
                    {
                        var valueX = x.Values[index];
                        var valueY = y.Values[index];

                        if (!comparer.Equals(valueX, valueY))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                // In any remaining mix, such as a lookup on one side and only values on the other,
                // they are equal only if neither side has either.
                return x.LookupReference == null && y.LookupReference == null
                    && x.Values == null && y.Values == null;
            }

            public int GetHashCode(ValidValues obj)
            {
                // The hash includes the lookup reference when there is one, otherwise the values
                // collection, which mirrors the priority Equals uses.
                int hashCode = 74483;
                if (obj.LookupReference != null)
                {
                    hashCode += obj.LookupReference.GetHashCode();
                }
                else if (obj.Values != null)
                {
                    hashCode += obj.Values.GetHashCode();
                }

                return hashCode;
            }
        }

        /// <summary>
        /// Comparer that uses lookup reference entity and reference.
        /// </summary>
        private sealed class LookupReferenceComparer : IEqualityComparer<LookupReference>
        {
            public bool Equals(LookupReference x, LookupReference y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null && y != null
                    || x != null && y == null)
                {
                    return false;
                }

                // Lookups match when their base entity ids are equal and their attribute
                // references are equal under AttributeReferenceComparer.
                return x.BaseEntityId == y.BaseEntityId
                    && new AttributeReferenceComparer().Equals(x.Reference, y.Reference);
            }

            public int GetHashCode(LookupReference obj)
            {
                int hashCode = 21311;
                hashCode += obj.BaseEntityId.GetHashCode();
                if (obj.Reference != null)
                {
                    hashCode += obj.Reference.GetHashCode();
                }

                return hashCode;
            }
        }

        /// <summary>
        /// Comparer that uses attribute reference fields.
        /// </summary>
        private sealed class AttributeReferenceComparer : IEqualityComparer<AttributeReference>
        {
            public bool Equals(AttributeReference x, AttributeReference y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null && y != null
                    || x != null && y == null)
                {
                    return false;
                }

                // References are equal if they hold the same attribute instance or attributes with
                // the same Id. Entity and Path are not compared here.
                if (ReferenceEquals(x.Attribute, y.Attribute))
                {
                    return true;
                }

                return x.Attribute.Id == y.Attribute.Id;
            }

            public int GetHashCode(AttributeReference obj)
            {
                // The hash adds in the attribute, entity and path, each only when present.
                int hashCode = 25019;

                if (obj.Attribute != null)
                {
                    hashCode += obj.Attribute.GetHashCode();
                }

                if (obj.Entity != null)
                {
                    hashCode += obj.Entity.GetHashCode();
                }

                if (obj.Path != null)
                {
                    hashCode += obj.Path.GetHashCode();
                }

                return hashCode;
            }
        }

        /// <summary>
        /// Comparer that uses custom expression.
        /// </summary>
        private sealed class ParameterValueEqualityComparer : IEqualityComparer<ParameterValue>
        {
            private readonly Func<Expression, Expression, bool> _expressionComparer;

            public ParameterValueEqualityComparer(Func<Expression, Expression, bool> expressionComparer)
            {
                if (expressionComparer == null)
                {
                    throw new ArgumentNullException("expressionComparer");
                }

                _expressionComparer = expressionComparer;
            }

            public bool Equals(ParameterValue x, ParameterValue y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null && y != null
                    || x != null && y == null)
                {
                    return false;
                }

                // Both the label and the value must satisfy the injected expression comparison.
                return _expressionComparer(x.Label, y.Label)
                    && _expressionComparer(x.Value, y.Value);
            }

            public int GetHashCode(ParameterValue obj)
            {
                int hashCode = 599107;
                if (obj.Value != null)
                {
                    hashCode += obj.Value.GetHashCode();
                }
                if (obj.Label != null)
                {
                    hashCode += obj.Label.GetHashCode();
                }

                return hashCode;
            }
        }

        /// <summary>
        /// The expression simular comparer.
        /// </summary>
        private static class SimularExpressionComparer
        {
            /// <summary>
            /// Determines whether the specified <see cref="Expression"/>s are simular.
            /// </summary>
            public static bool IsEqual(Expression source, Expression target)
            {
                // The same reference, including both null, is similar; exactly one null is not.
                if (ReferenceEquals(source, target))
                {
                    return true;
                }

                if (source == null || target == null)
                {
                    return false;
                }

                // Only the root nodes are compared; the expressions' names and role paths play no
                // part.
                return IsNodeSimular(source.Node, target.Node);
            }

            private static bool IsNodeSimular(LiteralNode source, LiteralNode target)
            {
                // Literals match on data type, array flag and value.
                return source.DataType == target.DataType
                       && source.IsArray == target.IsArray
                       && Compare(source.Value, target.Value);
            }

            private static bool Compare(object x, object y)
            {
                // Values match when they are the same reference or when x.Equals(y) is true for a
                // non-null x.
                return x == y || (x != null && x.Equals(y));
            }

            private static bool IsNodeSimular(FunctionNode source, FunctionNode target)
            {
                // Functions must share a name and argument count. Each argument pair is then
                // compared recursively through IsEqual.
                if (source.FunctionName != target.FunctionName ||
                    source.Arguments.Count != target.Arguments.Count)
                {
                    return false;
                }

                for (var i = 0; i < source.Arguments.Count; i++)
                {
                    Expression sourceExpression = source.Arguments[i];
                    Expression targetExpression = target.Arguments[i];
                    if (!IsEqual(sourceExpression, targetExpression))
                    {
                        return false;
                    }
                }

                return true;
            }

            private static bool IsNodeSimular(ExpressionNode source, ExpressionNode target)
            {
                // A pair of literals and a pair of functions are checked by content.
                if (source is LiteralNode && target is LiteralNode)
                {
                    return IsNodeSimular(source as LiteralNode, target as LiteralNode);
                }

                if (source is FunctionNode && target is FunctionNode)
                {
                    return IsNodeSimular(source as FunctionNode, target as FunctionNode);
                }

                // Any other pair is similar whenever the runtime types match, whatever the nodes
                // contain. A literal paired with a function fails this check.
                return source.GetType() == target.GetType();
            }
        }

        /// <summary>
        /// BindableItems' id comparer.
        /// Checks only Id.
        /// </summary>
        private class BindableItemIdEqualityComparer : IEqualityComparer<BindableItem>
        {
            public bool Equals(BindableItem x, BindableItem y)
            {
                // Two nulls are equal, one null is not, and otherwise only Id counts.
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return x.Id == y.Id;
            }

            public int GetHashCode(BindableItem obj)
            {
                // A null item hashes to 0, consistent with two nulls being equal.
                return obj == null ? 0 : obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Role's id comparer.
        /// Checks only Id.
        /// </summary>
        private sealed class RoleIdEqualityComparer : BindableItemIdEqualityComparer, IEqualityComparer<Role>
        {
            /// <summary>
            /// The explicit interface members forward to the BindableItem overloads, so roles
            /// compare and hash by Id alone.
            /// </summary>
            bool IEqualityComparer<Role>.Equals(Role x, Role y)
            {
                return Equals(x, y);
            }

            int IEqualityComparer<Role>.GetHashCode(Role obj)
            {
                return GetHashCode(obj);
            }
        }

        /// <summary>
        /// Attribute's id comparer.
        /// Checks only Id.
        /// </summary>
        private sealed class AttributeIdEqualityComparer : BindableItemIdEqualityComparer, IEqualityComparer<Attribute>
        {
            /// <summary>
            /// The explicit interface members forward to the BindableItem overloads, so attributes
            /// compare and hash by Id alone.
            /// </summary>
            bool IEqualityComparer<Attribute>.Equals(Attribute x, Attribute y)
            {
                return Equals(x, y);
            }

            int IEqualityComparer<Attribute>.GetHashCode(Attribute obj)
            {
                return GetHashCode(obj);
            }
        }

        /// <summary>
        /// Entities's id comparer.
        /// Checks only Id.
        /// </summary>
        private sealed class EntityIdEqualityComparer : BindableItemIdEqualityComparer, IEqualityComparer<Entity>
        {
            /// <summary>
            /// The explicit interface members forward to the BindableItem overloads, so entities
            /// compare and hash by Id alone.
            /// </summary>
            bool IEqualityComparer<Entity>.Equals(Entity x, Entity y)
            {
                return Equals(x, y);
            }

            int IEqualityComparer<Entity>.GetHashCode(Entity obj)
            {
                return GetHashCode(obj);
            }
        }

        #endregion
    }
}
