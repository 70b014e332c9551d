using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;

namespace TeslaDb.Linq
{
	/// <summary>
	/// Queries over a collection with a predicate on the document's value, and several documents
	/// by key.
	/// </summary>
	public static class QueryMethods
	{
		public static IEnumerable<IDocumentEnvelope<T>> Find<T>(this IDocumentCollection<T> collection, Expression<Func<T, bool>> predicate)
		{
			var test = predicate.Compile();
			return collection.Scan().Where(doc => test(doc.Value));
		}

		/// <summary>
		/// The documents of the keys that exist, in the keys' order.
		/// </summary>
		public static IEnumerable<IDocumentEnvelope<T>> All<T>(this IDocumentCollection<T> collection, IEnumerable<DocumentId> ids)
		{
			return ids.Select(id => collection.Get(id)).Where(doc => doc != null).ToArray();
		}
	}

	/// <summary>
	/// Turns a predicate of equalities joined by &amp;&amp; into a selector of the same properties.
	/// </summary>
	public static class JsonQuery
	{
		public static JObject From<T>(Expression<Func<T, bool>> predicate)
		{
			var selector = new JObject();
			Add(selector, predicate.Body);
			return selector;
		}

		static void Add(JObject selector, Expression expression)
		{
			var binary = expression as BinaryExpression;
			if (binary != null && binary.NodeType == ExpressionType.AndAlso)
			{
				Add(selector, binary.Left);
				Add(selector, binary.Right);
				return;
			}
			var member = binary?.Left as MemberExpression;
			if (binary == null || binary.NodeType != ExpressionType.Equal || member == null || !(member.Expression is ParameterExpression))
				throw new NotSupportedException("Only equalities of a property and a value, joined by &&, make a selector: " + expression);
			var value = Expression.Lambda(binary.Right).Compile().DynamicInvoke();
			selector[member.Member.Name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}
	}
}
