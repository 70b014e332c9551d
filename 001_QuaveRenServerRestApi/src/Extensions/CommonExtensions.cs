using System;
using System.Collections.Generic;
using System.Linq;

using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;

using Newtonsoft.Json.Linq;

using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Saas;
using TeslaDb.Server;

using Microsoft.Owin;
using Microsoft.Owin.Infrastructure;

using Owin.Routing;

using static QuaveRen.Server.CommonExtensions;
using static TeslaDb.Server.OwinContextAppExtensions;
using static TeslaDb.Server.Tools;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// The class with common and bookkeeping methods
	/// </summary>
	internal static class CommonExtensions
	{
		/// <summary>
		/// A missing or empty query value gives an empty selector; any parse error is rethrown as
		/// InvalidRequestException carrying the parser's message.
		/// </summary>
		internal static JObject ReadJObjectFromQuery(this IOwinContext ctx, string name)
		{
			try
			{
				var selectorJson = ctx.Request.Query[name];

				return string.IsNullOrEmpty(selectorJson) ? new JObject() : JObject.Parse(selectorJson);
			}
			catch (Exception e)
			{
				throw new InvalidRequestException(e.Message);
			}
		}

		/// <summary>
		/// Both selectors go into one "$and" array as they are, so an empty selector is kept as an
		/// operand; callers can check IsEmptySelector first.
		/// </summary>
		internal static JObject AndSelector(this JObject firstSelector, JObject secondSelector)
		{
			return new JObject
			{
				["$and"] = new JArray(firstSelector, secondSelector)
			};
		}

		internal static bool IsEmptySelector(this JObject jObj)
		{
			return JToken.DeepEquals(jObj, new JObject());
		}

		/// <summary>
		/// Any failure while reading the body or converting it to T becomes
		/// InvalidRequestException.
		/// </summary>
		public static T ReadObject<T>(this IOwinContext ctx)
		{
			try
			{
				return ctx.ReadJObject().ToObject<T>();
			}
			catch (Exception e)
			{
				throw new InvalidRequestException(e.Message);
			}
		}

		/// <summary>
		/// Gets a query string value. Returns default value if a value not found.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="collection"></param>
		/// <param name="key"></param>
		/// <param name="defval"></param>
		/// <returns></returns>
		public static T Get<T>(this IReadableStringCollection collection, string key, T defval)
		{
			var value = collection.Get(key);
			// An empty query value counts as absent and gives defval.
			return string.IsNullOrEmpty(value) ? defval : value.ToType<T>();
		}

		/// <summary>
		/// The property name is matched ignoring case, and a missing property gives defVal. Only
		/// FormatException becomes RestArgumentException; other conversion errors propagate.
		/// </summary>
		public static T GetValueIgnoreCase<T>(this JObject obj, string name, T defVal = default(T))
		{
			try		// this is because of stupid JSON.Net behavior. Printing of some float values can lead to "1e+20" or similar string 
					// which parser can't read to a numeric value
			{
				return QuaveRen.Server.CommonExtensions.IfNotNull<JToken, T>(obj.GetValue(name, StringComparison.OrdinalIgnoreCase), val => val.ToObject<T>(), defVal);
			}
			catch (FormatException)
			{
				throw new RestArgumentException(name, $"Invalid value for property \"{name}\"");
			}
		}

		public static void RemoveIgnoreCase(this JObject obj, string name)
		{
			// Removes the whole property through its parent, not just its value, and does nothing
			// when no name matches.
			QuaveRen.Server.CommonExtensions.IfNotNull<JToken>(obj.GetValue(name, StringComparison.OrdinalIgnoreCase), val => val.Parent.Remove());
		}

		public static bool IsNullOrEmpty(this Array array)
		{
			return array == null || array.Length == 0;
		}

		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}

		public static bool IsNullOrWhiteSpace(this string str)
		{
			return string.IsNullOrWhiteSpace(str);
		}

		public static bool EqualsIgnoreCase(this string str1, string str2)
		{
			return string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
		}

		public static string Truncate(this string str, int maxLength)
		{
			// A null string stays null. For example, "abcdef" with maxLength 3 gives "abc...",
			// which is three characters longer than maxLength.
			return str?.Length > maxLength ? str.Substring(0, maxLength) + "..." : str;
		}

		internal struct UserInfo
		{
			public string UserContext;
			public string TenantCode;
		}
		
		/// <summary>
		/// Without a security provider both fields are null. UserContext is also null when the
		/// provider returns no context for the token.
		/// </summary>
		public static UserInfo GetUserInfo(this IOwinContext ctx)
		{
			var authToken = ctx.GetAuthToken();
			var securityProvider = QuaveRen.Server.RestApi.Handlers.RestServices.GetService<ISecurityProvider>(ctx);

			if (securityProvider == null)
			{
				return default(UserInfo);
			}

			var userContext = securityProvider.GetUserContext(authToken);

			return new UserInfo
			{
				UserContext = userContext?.Serialize(),
				TenantCode = securityProvider.GetCacheKeySalt(authToken)
			};
		}

		/// <summary>
		/// Checks existence a document
		/// </summary>
		/// <typeparam name="T">A document type</typeparam>
		/// <param name="ctx">An owin context</param>
		/// <param name="id">A document id</param>
		/// <exception cref="T:global::TeslaDb.Common.DocumentNotFoundException">If a document not exists</exception>
		public static void IsDocumentExists<T>(this IOwinContext ctx, string id) where T : Document
		{
			if (ctx.OpenDocumentSession(session => session.Get<T>(new DocumentId(id), default(int?)) != null) == false)
			{
				throw new DocumentNotFoundException(Conventions.GetCollectionName<T>(), id);
			}
		}

		/// <summary>
		/// Get document from storage
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="id"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static T GetDocument<T>(this IOwinContext ctx, string id) where T : Document
		{
			var idVersion = Tools.ParseVersion(id, false);
			return ctx.OpenDocumentSession(session => session.Load<T>(idVersion.DocumentId, idVersion.Version));
		}
		
		/// <summary>
		/// An admin session is used as it is. Otherwise the impersonated session is disposed as
		/// soon as getter returns, so the result must be fully materialized inside getter.
		/// </summary>
		internal static T RunAsAdmin<T>(this IDocumentSession session, Func<IDocumentSession, T> getter)
		{
			if (session.GetCurrentUser().IsAdmin())
			{
				return getter(session);
			}

			using (var superSession = session.Impersonate(Users.LocalAdmin))
			{
				return getter(superSession);
			}
		}

		internal static void RunAsAdmin(this IDocumentSession session, Action<IDocumentSession> action)
		{
			if (session.GetCurrentUser().IsAdmin())
			{
				action(session);
			}
			else
			{
				using (var superSession = session.Impersonate(Users.LocalAdmin))
				{
					action(superSession);
				}
			}
		}

		internal static int GetCurrentUserRoleId(this IDocumentSession session)
		{
			var userRole = session.GetCurrentUser().UserRole();
			// The role name is matched ignoring case. First throws InvalidOperationException when
			// no role has the user's role name.
			return RunAsAdmin(session, superSession => superSession.Roles().First(r => string.Equals(r.Name, userRole, StringComparison.OrdinalIgnoreCase)).Id);
		}

		/// <summary>
		/// Duplicates collapse and an empty input gives an empty list. For example, {1,2,3},
		/// {2,3,4} and {3,5} give {3}.
		/// </summary>
		internal static IEnumerable<T> IntersectAll<T>(this IEnumerable<IEnumerable<T>> lists)
		{
			var arr = lists as IEnumerable<T>[] ?? lists.ToArray();

			if (!arr.Any())
			{
				return new List<T>();
			}

			var result = new HashSet<T>(arr.First());
			foreach (var col in arr.Skip(1))
			{
				result.IntersectWith(col);
			}
			return result.ToList();
		}

		/// <summary>
		/// Convert tag id strings to document ids
		/// </summary>
		/// <param name="tagIds"></param>
		/// <returns></returns>
		internal static DocumentId[] ToDocumentIds(this IEnumerable<string> tagIds)
		{
			return tagIds?.Select(id => (DocumentId) id).ToArray();
		}

		internal static DocumentId[] GetDocumentTags(this IDocumentSession session, DocumentId docId, int currentUserRoleId)
		{
			// Rows with UserRoleId -1 apply to every role. Only tags the user can see are
			// returned, but a tag on several matching rows appears once per row.
			var tags = session.GetUserTags(new JObject()).Select(t => t.Id).ToList();

			return session.DocumentTags()
				.Where(dt => dt.DocumentId == docId && (dt.UserRoleId == -1 || dt.UserRoleId == currentUserRoleId))
				.SelectMany(dt => tags.Intersect(dt.Tags)).ToArray();
		}
		
		internal static DocumentId[] GetDocumentIds(this IOwinContext ctx)
		{
			// The query id takes precedence, and the body is read only when the query has none. No
			// id anywhere gives an empty array.
			var idsStr = ctx.Request.Query.Get("id", null) ?? ctx.ReadJObject().Value<string>("id") ?? string.Empty;
			return idsStr.GetDocumentIds();
		}

		/// <summary>
		/// Retrrurn an array of DocumentId by one string that contains them
		/// </summary>
		/// <param name="ids">The string with ids separated by comma</param>
		/// <returns></returns>
		internal static DocumentId[] GetDocumentIds(this string ids)
		{
			// Blank entries are dropped. For example, " a, ,b" gives [a, b].
			return ids.Split(',').Select(s => new { Source = s, Trimmed = s.Trim() }).Where(a => a.Trimmed.Length > 0).Select(a => (DocumentId) a.Trimmed).ToArray();
		}

		/// <summary>
		/// Retrrurn an array of DocumentId by array of strings
		/// </summary>
		/// <param name="ids">An array of strings with ids</param>
		/// <exception cref="global::QuaveRen.Server.RestApi.InvalidRequestException">Thrown if an array is empty</exception>
		/// <returns></returns>
		internal static DocumentId[] GetDocumentIds(this string[] ids)
		{
			// An array holding only blank strings passes this check and yields an empty result.
			if (ids == null || ids.Length == 0)
			{
                throw new InvalidRequestException("Id must be specified");
            }
			return ids.Select(id => id.Trim()).Where(id => id.Length > 0).Select(id => new DocumentId(id)).ToArray();
		}

		internal static TCollection AddRange<TCollection, TItem>(this TCollection collection, IEnumerable<TItem> items) where TCollection : ICollection<TItem>
		{
			// A null items leaves the collection unchanged. The same collection is returned so
			// calls can be chained.
			if (items == null) return collection;

			foreach (var item in items)
			{
				collection.Add(item);
			}

			return collection;
		}
	}
}
