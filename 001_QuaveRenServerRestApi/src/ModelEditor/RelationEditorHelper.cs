/*
 * Validates relation create and update requests against a source entity, and applies hidden-field
 * and recursion changes to a role. Each check throws InvalidRequestException at the first failure,
 * so a bad request gets a single message. The hidden-field helpers compare a role's current hidden
 * fields with the requested field ids and return the items to add and the items to remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.ModelEditor
{
	internal static class RelationEditorHelper
    {
		/// <summary>
		/// Matches any string with no '&lt;' or '&gt;' characters, including an empty one, so
		/// emptiness is checked separately where it matters.
		/// </summary>
		private const string StringValidationExpression = "^[^<>]*$";

		public static void ValidateNewRelation(NewRelationContract newRelation, Entity sourceEntity)
		{
			CheckName(newRelation.Name);
			CheckDescription(newRelation.Description);
			CheckRoleNameUniqueness(sourceEntity, newRelation.Name);
			// A binding and explicit columns are mutually exclusive: with no binding both column
			// lists are required, and with a binding neither may be given.
			if (newRelation.Binding.IsNullOrEmpty())
			{
				if (newRelation.SourceColumns.IsNullOrEmpty() || newRelation.TargetColumns.IsNullOrEmpty())
				{
					throw new InvalidRequestException("Binding or columns must be set.");
				}
			}

			if (!newRelation.Binding.IsNullOrEmpty())
			{
				if (!newRelation.SourceColumns.IsNullOrEmpty() || !newRelation.TargetColumns.IsNullOrEmpty())
				{
					throw new InvalidRequestException("Either binding or columns must be set.");
				}
			}

			// Reached without a binding only after both column lists were required above, so the
			// lists must pair one to one; for example, two source columns need exactly two target
			// columns.
			if (newRelation.Binding.IsNullOrEmpty() && newRelation.SourceColumns.Length != newRelation.TargetColumns.Length)
			{
				throw new InvalidRequestException("The same count of columns must be set for source and target.");
			}
		}

		public static void ValidateUpdateRelation(UpdateRelationContract relation, Entity sourceEntity, Role role)
		{
			// An update replaces the whole state, so every flag and the hidden-field list must be
			// supplied, not just the ones that change.
			if (!relation.Cardinality.HasValue)
			{
				throw new InvalidRequestException("'Cardinality' must be set.");
			}

			if (!relation.Hidden.HasValue)
			{
				throw new InvalidRequestException("'Hidden' must be set.");
			}

			if (!relation.Recursive.HasValue)
			{
				throw new InvalidRequestException("'Recursive' must be set.");
			}

			if (!relation.IncludeSelf.HasValue)
			{
				throw new InvalidRequestException("'IncludeSelf' must be set.");
			}

			if (relation.HiddenFields == null)
			{
				throw new InvalidRequestException("'HiddenFields' must be set.");
			}

			CheckName(relation.Name);
			// Keeping the role's current name skips the uniqueness check.
			if (role.Name != relation.Name)
			{
				CheckRoleNameUniqueness(sourceEntity, relation.Name);
			}

			CheckDescription(relation.Description);
			CheckCardinality(role, relation.Cardinality.Value);
		}

		private static void CheckName(string name)
		{
			if (string.IsNullOrEmpty(name) || !Regex.IsMatch(name, StringValidationExpression))
			{
				throw new InvalidRequestException("The name of the relation is required and should not contain special characters.");
			}
		}

		private static void CheckDescription(string description)
		{
			if (description != null && !Regex.IsMatch(description, StringValidationExpression))
			{
				throw new InvalidRequestException("The relation description should not contain special characters.");
			}
		}

		private static void CheckRoleNameUniqueness(Entity baseEntity, string name)
		{
			var existedField = baseEntity.Fields.Find(name);
			if (existedField != null)
			{
				throw new InvalidRequestException(existedField is Role
					? string.Format("Entity '{0}' already has relation with name '{1}'", baseEntity.Id, existedField.Name)
					: string.Format("Entity '{0}' already has attribute with name '{1}'", baseEntity.Id, existedField.Name));
			}
		}

		private static void CheckCardinality(Role role, Cardinality cardinality)
		{
			// Only a role bound to the To end of a relation is restricted, to OneToOne or
			// OneToMany; roles with any other binding accept every cardinality.
			var isInvalidRelation = role.Binding is RelationBinding && ((RelationBinding)role.Binding).RelationEnd == RelationEnd.To;
			var acceptedCardinalities = new[] { Cardinality.OneToOne, Cardinality.OneToMany };
			if (isInvalidRelation && !acceptedCardinalities.Contains(cardinality))
			{
				throw new InvalidRequestException(string.Format("Cardinality '{0}' is not allowed for direct relation.", cardinality));
			}
		}

		public static IEnumerable<FieldFolderItem> GetHiddenFieldsToAdd(Role role, Guid[] newHiddenFields)
		{
			// Ids that are already hidden are skipped, but duplicates within newHiddenFields are
			// not, so a repeated new id yields two items.
			var hiddenFieldsToAdd = newHiddenFields.Where(fid => role.HiddenFields.All(hf => hf.FieldId != fid));
			var hiddenFieldsCollection = new Collection<FieldFolderItem>();
			foreach (var neFieldId in hiddenFieldsToAdd)
			{
				// Each id is looked up first among the related entity's attributes, then among its
				// roles.
				Field relatedItem = (Field)role.RelatedEntity.Attributes.FirstOrDefault(a => a.Id == neFieldId) ??
				                    role.RelatedEntity.Roles.FirstOrDefault(r => r.Id == neFieldId);

				// An id that names neither an attribute nor a role of the related entity rejects
				// the request, and no items are returned.
				if (relatedItem == null)
				{
					throw new InvalidRequestException(
						string.Format("Relation '{0}' has no related item '{1}' to set hidden field.", role.Name,
							neFieldId));
				}

				hiddenFieldsCollection.Add(new FieldFolderItem() { Field = relatedItem });
			}
			return hiddenFieldsCollection;
		}

		public static IEnumerable<FieldFolderItem> GetHiddenFieldsToRemove(Role role, Guid[] newHiddenFields)
		{
			// For example, hidden {A,B} and new {B,C} gives {A} here and {C} from
			// GetHiddenFieldsToAdd; ToArray takes the snapshot now rather than when the caller
			// enumerates it.
			var hiddenFieldsToRemove = role.HiddenFields.Where(hf => !newHiddenFields.Contains(hf.FieldId));
			return hiddenFieldsToRemove.ToArray();
		}

		public static void UpdateRecursion(Role role, bool recursive, bool includeSelf)
		{
			// When both flags are false, recursion is cleared entirely; otherwise an existing
			// Recursion object is updated in place instead of being replaced.
			if (!recursive && !includeSelf)
			{
				role.Recursion = null;
				return;
			}

			if (role.Recursion == null)
			{
				role.Recursion = new Recursion(recursive, includeSelf);
				return;
			}

			role.Recursion.Recursive = recursive;
			role.Recursion.IncludeSelf = includeSelf;
		}
    }
}
