/*
 * Extension helpers over data definitions. They check whether a tablix member has no child members
 * and whether a group is a detail group, meaning it has no group expressions. They also find a
 * field's position in a content's field array, where IndexOfListField can match a function field
 * through its first argument.
 */
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	public static class DefExtensions
	{
		public static bool IsLeaf(this DataDefinitions.TablixMember member)
		{
			// A null Members array and an empty one both count as a leaf.
			return member.Members == null || member.Members.Length == 0;
		}

        public static bool IsDetail(this DataDefinitions.Group grp)
        {
            // A null group is never treated as a detail group.
            return grp == null ? false : grp.GroupExpressions.Length == 0;
        }

		/// <summary>
		/// 在内容中查找字段, 一般仅用来获取字段在一行数据中的索引.
		/// </summary>
		public static int IndexOfField(this DataDefinitions.Content content, ExpressionInfo field)
		{
			// Gives -1 for null content or when nothing matches; matching relies on the fields'
			// Equals.
			return content == null
				? -1
				: Array.FindIndex(content.Fields, f => Equals(f, field));
		}

		/// <summary>
		/// 在内容中查找去除聚合函数后的字段, 一般仅用来获取字段在一行数据中的索引.
		/// </summary>
		public static int IndexOfListField(this DataDefinitions.Content content, ExpressionInfo field)
		{
			return content == null
				? -1
				: Array.FindIndex(content.Fields, f =>
				{
					FunctionExpressionInfo funcExp = f as FunctionExpressionInfo;
					// A function field with at least one argument matches when its first
					// argument's expression equals field.Expression, so a function over X matches
					// X. Every other field falls back to Equals.
					return funcExp != null && funcExp.Arguments.Any() ? funcExp.Arguments[0].Expression.Equals(field.Expression) : Equals(f, field);
				});
		}
	}
}
