namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;

	/// <summary>
	/// Parameters used to pass user name and password to DSN during login.
	/// </summary>
	public sealed class DataSourcePrompt
	{
	    #region Fields
		private String _prompt;
		private String _user;
		private String _password;
		private String _name;
		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the data source to connect to.
		/// </summary>
		/// <value>The name.</value>
		public String Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the prompt string specified in the report definition.
		/// </summary>
		/// <value>The prompt.</value>
		public String Prompt
		{
			get { return _prompt; }
		}

		/// <summary>
		/// Gets or sets the user.
		/// </summary>
		/// <value>The user.</value>
		public String User
		{
			get { return _user; }
			set { _user = value; }
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public String Password
		{
			get { return _password; }
			set { _password = value; }
		}
		#endregion

		/// <summary>
		/// Only this assembly creates prompts; Name and Prompt are fixed after that, while User and
		/// Password can be filled in later.
		/// </summary>
		internal DataSourcePrompt(String prompt, String user, String password, String name)
		{
			_name = name;
			_prompt = prompt;
			_user = user;
			_password = password;
		}
	}
}
