/*
 * Handles the REST endpoints for roles: listing, creating, reading, updating and deleting roles,
 * and listing a role's users. Roles are stored in the Role collection, and each role's root tag is
 * stored separately in RoleRootTag documents, which are matched to the role by name, ignoring
 * case. The API exposes three string permissions; ParseRolePermission validates them,
 * UpdatePermissions folds them into the role's Permission entries as Operations bit flags, and
 * GetPermissions reads them back. Each endpoint does its storage work inside one
 * OpenDocumentSession callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/roles")]
    internal class RolesApi : BaseApi
    {
		public RolesApi(Microsoft.Owin.IOwinContext owinContext) : base(owinContext)
		{
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;
		private const string RolesCollectionName = "roles";

		[Route("/")]
		public object[] GetRoles(string selector)
		{
			return OwinContext.OpenDocumentSession(session =>
			{
				// Maps each role name to its root tag id, ignoring case; ToDictionary throws if
				// two RoleRootTag documents share a name that differs only in case.
				Dictionary<string, DocumentId> rootTagsMap =
					session.GetCollection<RoleRootTag>().Scan().
							ToDictionary(a => a.Value.Role, a => a.Value.RootTagId, StringComparer.OrdinalIgnoreCase);
				// A null or empty selector passes null to Find; any other value is parsed as a
				// JSON filter. Master roles are never returned.
				return session.GetCollection<Role>().Find(string.IsNullOrEmpty(selector) ? null : JObject.Parse(selector)).Where(x => x.Value.Type != RoleType.Master).Select(x =>
					new
					{
						x.Id,
						x.Value.Name,
						Permissions = GetPermissions(x.Value),
						RootTagId = rootTagsMap.Get(x.Value.Name)
					}).ToArray<object>();
			});
		}

		[Route("/")]
		public CreateResponse CreateRole(JObject json) {
			// Parsing runs before the session opens, so malformed input is rejected before any
			// storage work.
			var role = ParseRoleData(json);
			var roleId = OwinContext.OpenDocumentSession(session =>
			{
				var res = session.GetCollection<Role>();
				try
				{
					// The role is added and its root tag is written in the same session, so a
					// DuplicateDocumentException from either step is reported as DuplicateRole.
					DocumentId docId = res.Add(role);
					var rootTagId = ParseRootTagId(json);
					UpdateRootTag(session, role, rootTagId);
					return docId;
				}
				catch (DuplicateDocumentException ex)
				{
					throw new ArsException("DuplicateRole", ex.Message);
				}
			});

			SetStatusCode(HttpStatusCode.Created);
			return new CreateResponse { Id = roleId };
		}

		[Route("/{id}")]
		public object GetRole(string id) {
			var roleId = (DocumentId) id;

			return OwinContext.OpenDocumentSession(session =>
			{
				var roleDoc = session.GetCollection<Role>().Get(roleId);
				if (roleDoc == null)
				{
					throw new DocumentNotFoundException(RolesCollectionName, roleId);
				}
				return new
				{
					roleDoc.Id,
					roleDoc.Value.Name,
					Permissions = GetPermissions(roleDoc.Value),
					RootTagId = GetRootTagId(session, roleDoc.Value)
				};
			});
		}

		[Route("/{id}")]
		public void UpdateRole(string id, JObject json)
		{
			var roleId = (DocumentId)id;
			OwinContext.OpenDocumentSession(session =>
			{
				var collection = session.GetCollection<Role>();
				var roleDoc = collection.Get(roleId);
				if (roleDoc == null)
				{
					throw new DocumentNotFoundException(RolesCollectionName, roleId);
				}
                // This is an exact, case-sensitive name check, and it runs before the body is
                // parsed, so any update to this role is refused.
                if (roleDoc.Value.Name == "Administrator")
                {
                    throw new AccessDeniedException("Administrator role can not be changed.");
                }

				var permissions = ParseRolePermission(json);
				// The merge keeps every existing permission entry other than the three managed
				// objects.
				roleDoc.Value.Permissions = UpdatePermissions(roleDoc.Value.Permissions, permissions);
				try
				{
					collection.Update(roleId, roleDoc.Value);
				}
				catch (DuplicateDocumentException ex)
				{
					throw new InvalidRequestException(ex.Message);
				}

				// A missing or empty RootTagId removes the role's existing root tag link.
				var rootTagId = ParseRootTagId(json);
				UpdateRootTag(session, roleDoc.Value, rootTagId);

				SetStatusCode(HttpStatusCode.NoContent);
			});
		}

		[Route("/{ids}")]
		public void DeleteRole(string[] ids)
		{
			DocumentId[] docIds = ids.GetDocumentIds();
			if (docIds.Length == 0)
			{
				throw new InvalidRequestException("Id must be specified");
			}

			// Remove returns how many documents it deleted, so a shortfall means at least one id
			// was not found.
			int deletedCount = OwinContext.OpenDocumentSession(session => session.Roles().Remove(docIds));
			if (deletedCount != ids.Length)
			{
				throw new DocumentNotFoundException("Some of specified ids was not found");
			}
			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("/")]
		public void DeleteRole()
		{
			// This overload has no route segment and takes its ids from the request context
			// instead.
			DocumentId[] docIds = OwinContext.GetDocumentIds();
			if (docIds.Length == 0)
			{
				throw new InvalidRequestException("Id must be specified");
			}

			int deletedCount = OwinContext.OpenDocumentSession(session => session.Roles().Remove(docIds));
			if (deletedCount != docIds.Length)
			{
				throw new DocumentNotFoundException("Some of specified ids was not found");
			}
			SetStatusCode(HttpStatusCode.NoContent);
		}

		[Route("/{id}/users")]
		public object[] GetRoleUsers(string id)
		{
			var roleId = (DocumentId)id;
			var users = OwinContext.OpenDocumentSession(session =>
			{
				var roleDoc = session.GetCollection<Role>().Get(roleId);
				if (roleDoc == null)
				{
					throw new DocumentNotFoundException(RolesCollectionName, roleId);
				}
				string roleName = roleDoc.Value.Name;
				// Users are linked to roles by role name, not by document id; the found users are
				// wrapped only after the session callback returns.
				return session.GetCollection<User>().Find(user => user.Roles != null && user.Roles.Contains(roleName));
			});
			return users.Select(UsersApi.WrapUser).ToArray();
		}

		private static Role ParseRoleData(JObject json)
		{
			// The name is trimmed, so a name of only whitespace becomes empty and is rejected.
			var name = json.GetValue("Name", StringComparison.OrdinalIgnoreCase)?.ToObject<string>()?.Trim();

			if (!json.HasValues || string.IsNullOrEmpty(name))
				throw new InvalidRequestException("Invalid role data passed.");

			// Starting from an empty list means a new role holds only the managed entries whose
			// flags are set.
			Permission[] rolePermissions = UpdatePermissions(new Permission[0], ParseRolePermission(json));

			return new Role(name, rolePermissions);
		}

		private static HashSet<string> ParseRolePermission(JObject json)
		{
			// A missing Permissions field becomes an empty array, which passes validation and
			// clears all three managed flags.
			var permissions = ((json.GetValue("Permissions", StringComparison.OrdinalIgnoreCase)?.ToObject<JArray>()) ?? new JArray()).Values<string>().ToArray();

			// Names are matched ignoring case, and one unknown name rejects the whole request; for
			// example ["uploadReports","foo"] fails.
			if (permissions.Any(item =>
				             !item.Equals("assignSystemTags", StringComparison.InvariantCultureIgnoreCase)
				             && !item.Equals("uploadReports", StringComparison.InvariantCultureIgnoreCase)
				             && !item.Equals("scheduleReports", StringComparison.InvariantCultureIgnoreCase)))
			{
				throw new InvalidRequestException("Invalid role permissions");
			}

			return new HashSet<string>(permissions, StringComparer.OrdinalIgnoreCase);
		}

		private static string ParseRootTagId(JObject json)
		{
			return json.GetValue("RootTagId", StringComparison.OrdinalIgnoreCase)?.Value<string>();
		}

		/// <summary>
		/// The output order is fixed: assignSystemTags, then scheduleReports, then uploadReports.
		/// </summary>
		private static string[] GetPermissions(Role role)
		{
			var result = new Collection<string>();
			if (CanAssignSystemTags(role))
			{
				result.Add("assignSystemTags");
			}
			if (CanCreateSchedules(role))
			{
				result.Add("scheduleReports");
			}
			if (CanUploadReports(role))
			{
				result.Add("uploadReports");
			}
			return result.ToArray();
		}

		private static Permission[] UpdatePermissions(IEnumerable<Permission> rolePermissions, HashSet<string> newPermissions)
		{
			// Keys are permission object names, compared ignoring case, so an existing entry is
			// updated in place rather than duplicated.
			var perm = rolePermissions.ToDictionary(p => p.Object, p => p.Ops, StringComparer.OrdinalIgnoreCase);
			// Sets or clears one operation on one security object, depending on whether the
			// matching API permission was requested.
			Action<string, string, Operations> check = (securityObject, apiPermission, op) =>
			{
				bool isSet = newPermissions.Contains(apiPermission);
				var actualOps = perm.GetSafe(securityObject);
				perm[securityObject] = SetOperation(actualOps, op, isSet);
			};

			check("assign_system_tags", "assignSystemTags", Operations.All);
			check(ArsCollections.Reports, "uploadReports", Operations.Create);
			check(ArsCollections.ReportSchedules, "scheduleReports", Operations.Create);
			// An entry left with Operations.None is dropped, so clearing uploadReports on a role
			// whose Reports entry had only Create removes that entry entirely.
			return perm.Where(kvp => kvp.Value != Operations.None).Select(kvp => new Permission(kvp.Key, kvp.Value)).ToArray();
		}

		private static Operations SetOperation(Operations ops, Operations flag, bool isSet)
		{
			// For example, if ops has Create set and isSet is false, the result is ops with the
			// Create bit cleared; setting a bit that is already set changes nothing.
			return isSet ? (ops | flag) : (ops & ~flag);
		}

		private static bool CanCreate(Role role, string obj)
		{
			// A "$root" entry grants the permission whatever its ops are. Object names are
			// compared ordinally and with case here, unlike in UpdatePermissions.
			return role.Permissions.Any(p => p.Object.Equals("$root", StringComparison.Ordinal) || (p.Object.Equals(obj, StringComparison.Ordinal) && (p.Ops & Operations.Create) != 0));
		}

		private static bool CanUploadReports(Role role)
		{
			return CanCreate(role, ArsCollections.Reports);
		}

		private static bool CanCreateSchedules(Role role)
		{
			return CanCreate(role, ArsCollections.ReportSchedules);
		}

		private static bool CanAssignSystemTags(Role role)
		{
			// Any single bit of Operations.All on assign_system_tags is enough to count as
			// granted.
			return role.Permissions.Any(p => p.Object.Equals("$root", StringComparison.Ordinal) || (p.Object.Equals("assign_system_tags", StringComparison.Ordinal) && (p.Ops & Operations.All) != 0));
		}

		private static DocumentId GetRootTagId(IDocumentSession session, Role role)
		{
			// Uses the first RoleRootTag whose role name matches, ignoring case, and returns
			// DocumentId.Null when none matches.
			return session.GetCollection<RoleRootTag>().FirstOrDefault(x => x.Role.Equals(role.Name, StringComparison.OrdinalIgnoreCase))?.RootTagId ?? DocumentId.Null;
		}

		/// <summary>
		/// With an empty id, an existing link is removed and nothing happens if there is none; with
		/// an id, an existing link is repointed or a new one is added.
		/// </summary>
		private static void UpdateRootTag(IDocumentSession session, Role role, string rootTagId)
		{
			IDocumentCollection<RoleRootTag> roleRootTags = session.GetCollection<RoleRootTag>();
			var roleRootDoc = roleRootTags.Find(x => x.Role.Equals(role.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			if (string.IsNullOrEmpty(rootTagId) && roleRootDoc != null)
			{
				roleRootTags.Remove(roleRootDoc.Id);
				return;
			}

			if (!string.IsNullOrEmpty(rootTagId))
			{
				if (roleRootDoc != null)
				{
					roleRootDoc.Value.RootTagId = (DocumentId)rootTagId;
					roleRootTags.Update(roleRootDoc.Id, roleRootDoc.Value);
				}
				else
				{
					roleRootTags.Add(new RoleRootTag { Role = role.Name, RootTagId = (DocumentId)rootTagId });
				}
			}
		}

	}
}
