using System;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Validates report controls, data and grouping names
	/// </summary>
	public sealed class NameValidator
	{
		/// <summary>
		/// Control names and data or grouping names live in separate sets, so a control and a data
		/// set may share one name.
		/// </summary>
		private StringCollection _controlNames = new StringCollection();
		private StringCollection _dataNames = new StringCollection();

		internal NameValidator()
		{
		}

		/// <summary>
		/// Validates the name and type of a control, table, detail table
		/// </summary>
		/// <param name="name">Name of the item</param>
		/// <param name="nameType">Type of the item</param>
		public bool ValidateName(string name, NameType nameType)
		{
			if (!string.IsNullOrEmpty(name))
			{	
				// Always true after the IsNullOrEmpty check.
				if (name.Length > 0)
				{
					switch (nameType)
					{
						case NameType.Control:
							return ValidateControlNames(name);
						case NameType.DataSet:
						case NameType.DataRegion:
						case NameType.Grouping:
							return ValidateDataAndGroupingNames(name);
						// Any other name type is rejected without being recorded.
						default:
							return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Validates the name of the controls in ReportTemplate
		/// </summary>
		private bool ValidateControlNames(string name)
		{
			// Find duplicates
			if (_controlNames.Contains(name)) return false; // This name has already been used once. 

			_controlNames.Add(name); // This is the first time this name has been used.
			return true;
		}

		/// <summary>
		/// Validates the name of the data table, matrix, grouping, and tablix rows in ReportTemplate
		/// </summary>
		private bool ValidateDataAndGroupingNames(string name)
		{
			// Find duplicates
			if (_dataNames.Contains(name))
				return false; // This name has already been used once. 

			_dataNames.Add(name); // This is the first time this name has been used.
			return true;
		}
	}
}
