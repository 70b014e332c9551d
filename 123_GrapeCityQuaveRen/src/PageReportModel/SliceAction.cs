using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	///   Specifies that user interaction with the instance of a report item should filter 
	///   one or more datasets used in the report according to matching criteria. Unlike parameters 
	///   that are evaluated in the same way for every member of the dataset, slicers are added 
	///   to the WHERE clause of the query until hit counts are reached. Multiple datasets can 
	///   be impacted with slicing actions.
	/// </summary>
	public sealed class SliceAction : IValidateable
	{
		/// <summary>
		///   Specifies slicers definitions (filter datasets).
		///   </summary>
		public SlicersCollection Slicers { get; } = new SlicersCollection();

		/// <summary>
		/// Every problem found becomes an Error entry. Validation does not stop at the first one.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var result = new List<ValidationEntry>();

			// An action needs at least one slicer. An empty collection yields exactly one error.
			if (Slicers.Count == 0)
			{
				var exception = ValidationReportException.MissingRequiredElement("Slicer", "Slicers");
				result.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
			}

			foreach (var slicer in Slicers)
			{
				// Each slicer with a null or empty dataset name adds its own entry, so two unnamed
				// slicers give two errors. Each entry points at this action rather than at the
				// slicer.
				if (string.IsNullOrEmpty(slicer.Name))
				{
					var exception = ValidationReportException.MissingRequiredElement("Slicer", "Name");
					result.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
				}
			}

			return result.ToArray();
		}
	}

	public sealed class SlicersCollection : System.Collections.ObjectModel.Collection<Slicer>
	{
	}

	public sealed class Slicer
	{
		/// <summary>
		///   Gets or sets the name of the dataset to be filtered.
		///   </summary>
		public string Name { get; set; }
		/// <summary>
		///   The type of filter to apply when slicing the dataset
		///   </summary>
		public SliceType Type { get; set; }

		/// <summary>
		///   Gets or sets a value defining the filter for a dataset.
		///   </summary>
		public ExpressionInfo Value { get; set; }
	}
}
