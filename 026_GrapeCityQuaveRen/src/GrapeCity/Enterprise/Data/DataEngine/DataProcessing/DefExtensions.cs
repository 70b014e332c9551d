/*
 * Extension helpers that tell whether a tablix member is a leaf or a group is a detail group, and
 * that find a field expression's position in a content definition's Fields array, returning -1
 * when the content is null or nothing matches.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public static class DefExtensions
	{
		public static bool IsLeaf(this Definitions.TablixMember member)
		{
			return member.Members == null || member.Members.Length == 0;
		}

		public static bool IsDetail(this Definitions.Group grp) 
		{
			// A null group is not a detail group; a group with an empty GroupExpressions array is.
			return grp != null && grp.GroupExpressions.Length == 0; 
		}

		public static int IndexOfField(this Definitions.Content content, ExpressionInfo field)
		{
			if (content == null)
			{
				return -1;
			}
			return Array.FindIndex(content.Fields, f => Object.Equals(f, field));
		}

        public static int IndexOfListField(this Definitions.Content content, ExpressionInfo field)
        {
            if (content == null)
            {
                return -1;
            }
            return Array.FindIndex(content.Fields, f =>
            {
                FunctionExpressionInfo agg = f as FunctionExpressionInfo;
                // A function field with at least one argument matches when its first argument's
                // expression equals field.Expression, so an aggregate wrapping the field is found;
                // any other field falls back to Object.Equals.
                if (agg != null && agg.Arguments.Any())                
                    return agg.Arguments[0].Expression.Equals(field.Expression);
                return Object.Equals(f, field);
            });
        }
	}
}
