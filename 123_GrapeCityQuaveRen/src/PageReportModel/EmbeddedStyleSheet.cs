using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// EmbeddedStyleSheet definition.
	/// </summary>
	[Serializable]
	public sealed class EmbeddedStyleSheet : IValidateable
	{
		/// <summary>
		/// Both fields start empty and the setters turn null into empty, so an instance from the
		/// default constructor fails both checks in Validate until they are set.
		/// </summary>
		string _data = "";
		string _name = "";

		/// <summary>
		/// Construct an EmbeddedStyleSheet.
		/// </summary>
		/// <param name="name">Name of the style sheet being embedded.</param>
		/// <param name="styleSheet">The Style Sheet being embedded</param>
		public EmbeddedStyleSheet(string name, StyleSheet styleSheet)
		{
			_name = name;
			// The style sheet is saved to memory and the bytes are decoded as UTF-16
			// (Encoding.Unicode). Data therefore holds the saved text only if Save wrote it in
			// that encoding.
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				styleSheet.Save(ms);
				_data = System.Text.Encoding.Unicode.GetString(ms.ToArray());
			}
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public EmbeddedStyleSheet()
		{
		}

		/// <summary>
		/// Gives the raw text of the style sheet to be included.
		/// </summary>
		public string Data
		{
			get
			{
				return _data;
			}
			set
			{
				if (value == null)
					value = "";
				_data = value;
			}
		}
		/// <summary>
		/// Gives the name of the embedded style sheet.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value == null)
					value = "";
				_name = value;
			}
		}
		#region Overrides of IValidateable
		/// <summary>
		/// Verifies that this instance conforms to constraints in <paramref name="context"/>.
		/// </summary>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the validation errors.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> retVal = new List<ValidationEntry>();

			// Both checks always run, so a style sheet with no name and no data reports two
			// errors.
			if (Name.Length == 0)
			{
				var vre = ValidationReportException.MissingRequiredElement("EmbeddedStyleSheet", "Name");
				retVal.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}

			if (Data.Length == 0)
			{
				var vre = ValidationReportException.MissingRequiredElement("EmbeddedStyleSheet", "Data");
				retVal.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}
			return retVal.ToArray();
		}
		#endregion
	}

}
