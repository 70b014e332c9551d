/*
 * Records names used during a validation run and rejects repeats. Control names are kept apart
 * from data set, data region and grouping names, which share one pool.
 */
using System;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class NameValidator
	{
		StringCollection _controlNames = new StringCollection();
		StringCollection _dataNames = new StringCollection();

		internal NameValidator()
		{ }

		/// <summary>
		/// True and recorded on first sight in its pool; false on repeat, null, empty or another
		/// NameType. Example: DataSet "Sales" then Grouping "Sales" gives true then false, while
		/// Control "Sales" gives true. Matching is case-sensitive.
		/// </summary>
		public bool ValidateName(string name, NameType nameType)
		{
			if (name == null || name.Length == 0) return false;
			switch (nameType)
			{
				case NameType.Control:
					return ValidateControlNames(name);
				case NameType.DataSet:
				case NameType.DataRegion:
				case NameType.Grouping:
					return ValidateDataAndGroupingNames(name);
			}
			return false;
		}

		private bool ValidateControlNames(string name)
		{
			if (_controlNames.Contains(name))
				return false;
			_controlNames.Add(name);
			return true;
		}

		private bool ValidateDataAndGroupingNames(string name)
		{
			if (_dataNames.Contains(name))
				return false;
			_dataNames.Add(name);
			return true;
		}
	}
}
