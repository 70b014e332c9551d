using System;
using System.Collections.Generic;
using System.Linq;

namespace TeslaDb.Common
{
	[Flags]
	public enum Operations
	{
		None = 0,
		Read = 1,
		Write = 2,
		Create = 4,
		Delete = 8,
		/// <summary>Using an object that is no document, such as assigning system tags.</summary>
		Use = 16,
		All = Read | Write | Create | Delete | Use
	}

	public interface IUser
	{
		string Key { get; }
		string Name { get; }
		string Email { get; }
		IEnumerable<string> Roles { get; }
	}

	/// <summary>
	/// The operations a role is granted on an object: a collection name, or "$root" for all.
	/// </summary>
	public sealed class Permission
	{
		public Permission()
		{
		}

		public Permission(string securityObject, Operations ops)
		{
			Object = securityObject;
			Ops = ops;
		}

		public string Object { get; set; }
		public Operations Ops { get; set; }
	}

	public sealed class Role
	{
		/// <summary>
		/// Prefix of the role that each user has alone, followed by the user's key.
		/// </summary>
		public const string UserRolePrefix = "$user:";

		public const string RootObject = "$root";

		public Role()
		{
		}

		public Role(string name, Permission[] permissions)
		{
			Name = name;
			Permissions = permissions;
		}

		/// <summary>
		/// The number by which other documents refer to the role.
		/// </summary>
		public int Id { get; set; }

		public string Name { get; set; }

		public Permission[] Permissions { get; set; }

		/// <summary>
		/// Master roles are the roles that each user has alone; they are not listed as roles.
		/// </summary>
		public RoleType Type { get; set; }

		/// <summary>
		/// A root role holds a permission on "$root", which covers every object.
		/// </summary>
		public bool IsRoot()
		{
			return (Permissions ?? new Permission[0]).Any(p => string.Equals(p.Object, RootObject, StringComparison.Ordinal));
		}
	}

	public enum RoleType
	{
		Custom,
		Master,
		Group
	}

	public static class RoleExtensions
	{
		/// <summary>
		/// Whether one of the roles holds all of the operations on the object, or a permission on "$root".
		/// </summary>
		public static bool Can(this IEnumerable<Role> roles, string securityObject, Operations ops)
		{
			return roles.Any(role => (role.Permissions ?? new Permission[0]).Any(p =>
				string.Equals(p.Object, Role.RootObject, StringComparison.Ordinal)
				|| (string.Equals(p.Object, securityObject, StringComparison.Ordinal) && (p.Ops & ops) == ops)));
		}

		public static bool CanCreate(this IEnumerable<Role> roles, string collection)
		{
			return roles.Can(collection, Operations.Create);
		}

		public static IDocumentEnvelope<Role> GetRoleByName(this IDocumentSession session, string name)
		{
			return session.GetCollection<Role>().Scan().FirstOrDefault(r => string.Equals(r.Value.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>
	/// The users the store itself knows.
	/// </summary>
	public static class Users
	{
		public static readonly IUser LocalAdmin = new SystemUser("$local_admin", "Administrator");

		public static readonly IUser Anonymous = new SystemUser("$anonymous", "Anonymous");

		private sealed class SystemUser : IUser
		{
			public SystemUser(string key, string role)
			{
				Key = key;
				Name = key;
				Roles = new[] { role };
			}

			public string Key { get; private set; }
			public string Name { get; private set; }
			public string Email { get { return null; } }
			public IEnumerable<string> Roles { get; private set; }
		}
	}
}
