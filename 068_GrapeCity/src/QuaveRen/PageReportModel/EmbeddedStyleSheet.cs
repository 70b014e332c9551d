namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <summary>
	/// Embedded Stylesheet.
	/// </summary>
	[Serializable]
	public sealed class EmbeddedStyleSheet : IValidateable
	{
		#region Fields
		private String _data = "";
		private String _name = "";
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedStyleSheet"/> class.
		/// </summary>
		/// <param name="name">Stylesheet name.</param>
		/// <param name="styleSheet"><see cref="StyleSheet"/> object.</param>
		public EmbeddedStyleSheet(String name, StyleSheet styleSheet)
		{
			// The name is stored as given, so a null name here bypasses the setter's null-to-""
			// rule and breaks Name.Length in Validate.
			_name = name;
			using (MemoryStream ms = new MemoryStream())
			{
				// A null styleSheet throws here.
				styleSheet.Save(ms);
				// The saved bytes are decoded as UTF-16 (Encoding.Unicode), so whoever reads Data
				// back into a stream must encode it the same way.
				_data = Encoding.Unicode.GetString(ms.ToArray());
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedStyleSheet"/> class.
		/// </summary>
		public EmbeddedStyleSheet()
		{ }
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the serialized <see cref="StyleSheet"/> data.
		/// </summary>
		public String Data
		{
			get { return _data; }
			set { _data = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets the name of the <see cref="StyleSheet"/> object.
		/// </summary>
		public String Name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		#endregion

		#region IValidateable Members

		#region Validate
		/// <summary>
		/// Validates according to the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> structures.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> result = new List<ValidationEntry>();

			if (Name.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "EmbeddedStyleSheet", "Name");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// An empty string fails, but Data is not parsed, so malformed content passes.
			if (Data.Length == 0)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "EmbeddedStyleSheet", "Data");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			return result.ToArray();
		}
		#endregion

		#endregion
	}
}
