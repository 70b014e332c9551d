using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    /// <summary>
    /// Report definition types extension methods
    /// </summary>
    public static class DefExtensions
    {

        /// <summary>
        /// Determines whether a data member is a leaf in a series
        /// </summary>
        /// <param name="member">Data member</param>
        public static bool IsLeaf(this Def.TablixMember member)
        {
            // A member with a non-null but empty Members array also counts as a leaf.
            if (member.Members != null)
                return member.Members.Length == 0;

            return true;
        }

        /// <summary>
        /// Determines whether a group is a detail group (not having any grouping expressions)
        /// </summary>
        /// <param name="grp">Group</param>
        public static bool IsDetail(this Def.Group grp)
        {
            // A null group yields null, which is not equal to zero, so null is never a detail
            // group.
            return grp?.GroupExpressions.Length == 0;
        }


        /// <summary>
        /// Returns index of field expression in content block
        /// </summary>
        /// <param name="content"><see cref="Def.Content"/> block</param>
        /// <param name="field">Field <see cref="ExpressionInfo"/></param>
        /// <returns>Zero based field index in content block. Returns -1 if field is absent</returns>
        public static int IndexOfField(this Def.Content content, ExpressionInfo field)
        {
            if (content == null)
                return -1;

            // Returns the first match only, so a duplicated field reports its earliest position.
            return Array.FindIndex(content.Fields, f => Equals(f, field));
        }

        /// <summary>
        /// Returns index of field expression in content block or list meta fields
        /// </summary>
        /// <param name="content"><see cref="Def.Content"/> block</param>
        /// <param name="field">Field <see cref="ExpressionInfo"/></param>
        /// <returns>Zero based field index in content block. Returns -1 if field is absent</returns>
        public static int IndexOfListField(this Def.Content content, ExpressionInfo field)
        {
            if (content == null)
                return -1;

            return Array.FindIndex(content.Fields, f =>
            {
                // For a function field with arguments, the first argument's expression is
                // compared, so a field wrapped as Level(fld) matches a search for fld.
                var agg = f as FunctionExpressionInfo;

                // According to Item15208 field search in content block should work for meta fields like Level(fld)
                return agg != null && agg.Arguments.Any() ? agg.Arguments[0].Expression.Equals(field.Expression) : Equals(f, field);
            });
        }
    }
}
