/*
 * Stores uploaded document bytes and exposes user accounts over REST. UploadExt either updates an
 * existing document or adds a new one, and it settles name clashes by appending a numeric suffix.
 * UsersApi handles listing, creating, reading and updating users and changing passwords under
 * api/users, each inside a document session opened on the OWIN context. Incoming JSON is parsed
 * into a User and its roles are checked against the roles collection. Duplicate-document errors
 * become InvalidRequestException, and results go out as UserContract objects that always include
 * the "Everyone" role.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.Owin;
using Owin.Routing;

using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

using QuaveRen.Server.Storage;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Security;
using QuaveRen.Server.RestApi.DataContracts;

namespace QuaveRen.Server.RestApi.Handlers
{
	internal static class UploadExt
	{
		/// <summary>
		/// A non-null existing envelope means overwrite: the document is updated under the existing
		/// id. Otherwise a new document is added with the given status, which is used only on that
		/// path. In both cases the bytes are written through the stream callback.
		/// </summary>
		public static string Put<T>(this IDocumentCollection<T> collection, T doc, IDocumentEnvelope<T> existing,
			byte[] data, string comment = null, DocumentStatus status = DocumentStatus.Normal)
		{
			DocumentId documentId;
			if (existing != null)
			{
				// Report and Model updates pass true as Update's final argument, and every other
				// type passes false.
				var isReport = typeof(T) == typeof(Report) || typeof(T) == typeof(Model);
				collection.Update(existing.Id, doc, stream =>
				{
					stream.Write(data, 0, data.Length);
				}, comment, isReport);
				documentId = existing.Id;
			}
			else
			{
				documentId = collection.Add(doc, stream =>
				{
					stream.Write(data, 0, data.Length);
				}, comment, status);
			}
			return documentId;
		}

		/// <summary>
		/// Loads every document of type T into memory, then compares names case-insensitively, so
		/// "Sales" and "sales" collide.
		/// </summary>
		internal static string GetUniqueName<T>(this IDocumentSession store, T document)
			where T : Document
		{
			var docs = store.GetCollection<T>().Scan().Select(d => d.Value).ToArray();
			return GetUniqueName(newName => docs.All(d => !string.Equals(d.Name, newName, StringComparison.InvariantCultureIgnoreCase)),
				document.Name);
		}

		/// <summary>
		/// Returns the envelope to overwrite, or null when the caller should add a new document.
		/// LimitedEdit skips all checks and returns null. A clash without Overwrite throws, using
		/// errorMessage as a format string with the name as {0}. A clash with both Overwrite and
		/// CreateNew renames the document and returns null.
		/// </summary>
		internal static IDocumentEnvelope<T> CheckUniqueName<T>(this IDocumentSession store, T document,
			UploadApi.UploadSetting settings, string errorMessage)
			where T : Document
		{
			if (settings.Status == DocumentStatus.LimitedEdit)
			{
				return null;
			}

			var overwrite = settings.Overwrite;
			var createNew = settings.CreateNew;

			var existing = store.GetCollection<T>().Find(d => d.Name == document.Name)
				.FirstOrDefault();

			if (existing != null && !overwrite)
			{
				throw new DuplicateDocumentException(string.Format(errorMessage, document.Name));
			}
			if (existing != null && createNew)
			{
				document.Name = GetUniqueName(store, document);
				return null;
			}
			return existing;
		}

		/// <summary>
		/// Same as the typed overload, but for an untyped collection: each JObject's "Name"
		/// property is read as the name.
		/// </summary>
		internal static string GetUniqueName(this IDocumentSession store, string collectionName, string name)
		{
			var docs = store.GetCollection(collectionName)
				.Scan()
				.Select(d => d.Value)
				.ToArray();
			Func<JObject, string> getName = doc => doc.Value<string>("Name");
			return GetUniqueName(newName => docs.All(d =>
				!string.Equals(getName(d), newName,
					StringComparison.InvariantCultureIgnoreCase)), name);
		}

		/// <summary>
		/// Tries the name as given, then "name (1)", "name (2)" and so on until the predicate
		/// accepts one. For example, with "Q1" and "Q1 (1)" taken, the result is "Q1 (2)".
		/// </summary>
		internal static string GetUniqueName(Func<string, bool> isNameUnique, string name)
		{
			if (isNameUnique(name))
			{
				return name;
			}

			string newName;
			var i = 1;
			bool isUnique;
			do
			{
				newName = string.Format("{0} ({1})", name, i++);
				isUnique = isNameUnique(newName);
			} while (!isUnique);
			return newName;
		}
	}

	[RoutePrefix("api/users")]
	class UsersApi : BaseApi
	{
		public UsersApi(IOwinContext owinContext, Servicing.IServiceProvider serviceProvider)
			: base(owinContext)
		{
			if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");

			ServiceProvider = serviceProvider;
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings { get { return BaseJsonSettings; } }

		public Servicing.IServiceProvider ServiceProvider { get; private set; }

		[Route("/")]
		public object[] GetUsers(string selector)
		{
			// An empty or null selector passes a null query to Find. Otherwise the selector must
			// be valid JSON, or JObject.Parse throws.
			return OwinContext.OpenDocumentSession(session =>
			{
				var query = string.IsNullOrEmpty(selector) ? null : JObject.Parse(selector);
				return session.GetCollection<User>().Find(query);
			})
				.Select(x => WrapUser(x)).ToArray();
		}

		[Route("/")]
		public CreateResponse CreateUser(JObject json)
		{
			// Input is parsed before any session is opened, so malformed data fails without
			// touching storage. On success the response is 201 with the new id.
			var user = ParseNewUserData(json);
			var id = OwinContext.OpenDocumentSession(session =>
			{
				ValidateUserRoles(user, session);
				var collection = session.GetCollection<User>();
				try
				{
					return collection.Add(user);
				}
				catch (DuplicateDocumentException e)
				{
					throw new InvalidRequestException(e.Message);
				}
			});

			SetStatusCode(System.Net.HttpStatusCode.Created);
			return new CreateResponse { Id = id };
		}

		[Route("/{id}")]
		public object GetUser(string id)
		{
			var user = OwinContext.OpenDocumentSession(session =>
				session.GetCollection<User>().Get(id));
			// A missing user becomes DocumentNotFoundException rather than a null body.
			if (user == null)
				throw new TeslaDb.Common.DocumentNotFoundException(Conventions.GetCollectionName<User>(), id);
			return WrapUser(user);
		}

		[Route("/{id}")]
		public void UpdateUser(string id, JObject json)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var collection = session.GetCollection<User>();
				var doc = collection.Get(id);
				if (doc == null)
					throw new TeslaDb.Common.DocumentNotFoundException(collection.Name, id);
				// The loaded User is changed in place. Fields absent from the JSON keep their
				// stored values, and roles are validated only after the merge.
				var user = ParseUpdateUserData(json, doc.Value);
				ValidateUserRoles(user, session);
				try
				{
					collection.Update(id, user);
				}
				catch (DuplicateDocumentException e)
				{
					throw new InvalidRequestException(e.Message);
				}
				// The 204 status is set inside the session callback, so a throw from Update leaves
				// it unset.
				OwinContext.Response.StatusCode = 204;
			});
		}

		[Route("/{id}/password")]
		public void UpdatePassword(string id, string password)
		{
			OwinContext.OpenDocumentSession(session =>
			{
				var collection = session.GetCollection<User>();
				var doc = collection.Get(id);
				if (doc == null)
					throw new TeslaDb.Common.DocumentNotFoundException(collection.Name, id);
				// Existence is checked first, so an unknown id reports not-found even when the
				// password is empty.
				if (string.IsNullOrEmpty(password))
					throw new InvalidRequestException("Empty password field.");
				doc.Value.UpdatePassword(password);
				collection.Update(doc.Id, doc.Value);
				OwinContext.Response.StatusCode = 204;
			});
		}

		internal class UserContract
		{
			public string Id { get; set; }

			public string Name { get; set; }

			public string Email { get; set; }

			public string Description { get; set; }

			public bool Enabled { get; set; }

			public bool IsLockedOut { get; set; }

			public string[] Roles { get; set; }

			/// <summary>
			/// Serialized under the "$metadata" key.
			/// </summary>
			[JsonProperty(PropertyName = "$metadata")]
			public DocumentMetadata Metadata { get; set; }

			internal class DocumentMetadata
			{
				public DateTime Created { get; set; }
				public string CreatedBy { get; set; }
				public DateTime Modified { get; set; }
				public string ModifiedBy { get; set; }
				public string Comment { get; set; }
			}
		}

		internal static object WrapUser(IDocumentEnvelope<User> doc)
		{
			// Null roles count as empty. Union removes duplicates and keeps first-occurrence
			// order, so ["Admin"] becomes ["Admin","Everyone"] and ["Everyone"] stays as it is.
			var userRoles = doc.Value.Roles ?? new string[0];
			var roles = userRoles.Union(new string[]{"Everyone"}).ToArray();
			return new UserContract()
			{
				Id = doc.Id,
				Name = doc.Value.Name,
				Email = doc.Value.Email,
				Description = doc.Value.Comment,
				Enabled = doc.Value.IsApproved,
				IsLockedOut = doc.Value.IsLockedOut,
				Roles = roles,
				Metadata = new UserContract.DocumentMetadata
				{
					Created = doc.Created,
					CreatedBy = doc.CreatedBy,
					Modified = doc.Modified,
					ModifiedBy = doc.ModifiedBy,
					Comment = doc.Comment
				}
			};
		}

		/// <summary>
		/// Null or empty Roles pass. Otherwise each role name is looked up by exact Name, and any
		/// name with no match rejects the whole request.
		/// </summary>
		static void ValidateUserRoles(User user, IDocumentSession session)
		{
			if (user.Roles != null && user.Roles.Length > 0 &&
			    user.Roles.Select(roleName => {
					return ArsDocumentCollections.Roles(session).Find(JObject.FromObject(new {Name = roleName}));
				}).Any(role => role == null || role.Length == 0)) {
				throw new InvalidRequestException("Invalid roles collection passed.");
			}
		}

		static User ParseNewUserData(JObject json)
		{
			var name = json.GetValueIgnoreCase<string>("Name");
			var password = json.GetValueIgnoreCase<string>("Password");
			var email = json.GetValueIgnoreCase<string>("Email");
			var comment = json.GetValueIgnoreCase<string>("Description");
			// A missing "Roles" key gives an empty array, not null.
			var roles = json.GetValueIgnoreCase<JArray>("Roles").IfNotNull(array => array.Values<string>().ToArray()) ?? new string[0];

			// Name, password and email are required, and description is optional. New users start
			// approved, and the password goes through UpdatePassword rather than being stored from
			// the raw value.
			if (!json.HasValues
				    || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(email))
				throw new InvalidRequestException("Invalid user data passed.");

			var user = new User
			{
				Name = name,
				Email = email,
				Comment = comment,
				Roles = roles,
				IsApproved = true,
			};
			user.UpdatePassword(password);
			return user;
		}

		static User ParseUpdateUserData(JObject json, User user)
		{
			// Each lookup falls back to the current value when the key is absent.
			user.Comment = json.GetValueIgnoreCase("Description", user.Comment);
			user.Email = json.GetValueIgnoreCase("Email", user.Email);
			user.IsApproved = json.GetValueIgnoreCase("Enabled", user.IsApproved);
			user.IsLockedOut = json.GetValueIgnoreCase("IsLockedOut", user.IsLockedOut);
			// An absent "Roles" keeps the old roles, while an explicit empty array clears them.
			user.Roles = json.GetValueIgnoreCase<JArray>("Roles")
				             .IfNotNull(array => array.Values<string>().ToArray()) ?? user.Roles;

			// An empty JSON object is rejected, and so is any update that leaves Email empty.
			if (!json.HasValues || string.IsNullOrEmpty(user.Email))
				throw new InvalidRequestException("Invalid user data passed.");

			return user;
		}
	}
}
