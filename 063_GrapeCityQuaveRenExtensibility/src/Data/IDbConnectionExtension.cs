using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents a data provider connection extension.
	/// </summary>
	public interface IDbConnectionExtension : IDbConnection, IDisposable, IExtension
	{
		/// <summary>
		/// Connection user name.
		/// </summary>
		string Impersonate { set; }

		/// <summary>
		/// Gets or sets a connection integrated security flag.
		/// </summary>
		bool IntegratedSecurity { get; set; }

		/// <summary>
		/// Connection user name.
		/// </summary>
		string UserName { set; }

		/// <summary>
		/// Connection user password.
		/// </summary>
		string Password { set; }
	}
}
