using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Defines the columns that are returned by a query.
	/// </summary>
	[Serializable]
	internal sealed class ChildDataSet : IChildDataSet
	{
		/// <summary>
		/// Same field and collation members as DataSet, but with no query, filters or parent. Child
		/// datasets nest to any depth.
		/// </summary>
		private FieldCollection _fields = new FieldCollection();
		private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;
		private string _collation = "";
		private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;
		private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;
		private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;
		private String _name = "";
		private ChildDataSetCollection _childDataSets = new ChildDataSetCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="ChildDataSet" /> class.
		/// </summary>
		public ChildDataSet()
		{
		}


		/// <summary>
		/// Gets the collection of <see cref="ChildDataSet">child dataSets</see>.
		/// </summary>
		public ChildDataSetCollection ChildDataSets
		{
			get
			{
				return _childDataSets;
			}
		}

		/// <summary>
		/// Gets the set of Field objects that represents the columns that are returned by a query. 
		/// The returned fields can then be bound to placeholders in a report, 
		/// such as a column in a table or a placeholder in the Textbox control.
		/// </summary>
		public FieldCollection Fields
		{
			get
			{
				return _fields;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the query results should be case-sensitive when combined together.
		/// </summary>
		public CaseSensitivity CaseSensitivity
		{
			get
			{
				return _caseSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(CaseSensitivity));

				_caseSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the collation (sort order) that is used to compare strings data type results 
		/// when the query is issued to the report datasource.
		/// </summary>
		public String Collation
		{
			get
			{
				return _collation;
			}
			set
			{
				if (value == null)
					value = "";
				
				_collation = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be accent-sensitive when combined together.
		/// </summary>
		public AccentSensitivity AccentSensitivity
		{
			get
			{
				return _accentSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(AccentSensitivity));

				_accentSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be kanatype-sensitive when combined together.
		/// </summary>
		public KanatypeSensitivity KanatypeSensitivity
		{
			get
			{
				return _kanatypeSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(KanatypeSensitivity));

				_kanatypeSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets a value describing whether query results should be width-sensitive when combined together.
		/// </summary>
		public WidthSensitivity WidthSensitivity
		{
			get
			{
				return _widthSensitivity;
			}
			set
			{
				ArgumentValidator.ValidateEnum(value, typeof(WidthSensitivity));

				_widthSensitivity = value;
			}
		}

		/// <summary>
		/// Gets or sets dataset name.
		/// </summary>
		public String Name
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

		/// <summary>
		/// Validate the dataSet.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>List of validation results.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> ret = new List<ValidationEntry>();
			StringCollection fieldNames = new StringCollection();

			// The else-if means an empty name gets only the missing-element error. A non-empty
			// name must also pass the context's name rules for datasets.
			if (Name.Length == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("ChildDataSet", "Name");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}
			else if (!context.NameValidator.ValidateName(Name, NameType.DataSet))
			{
				String s = string.Format(Resources.DataSet_Validation_Name, Name);
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			// Same field rules as DataSet: unnamed fields are skipped, and each repeat of a name
			// adds an error.
			foreach (Field f in Fields)
			{
				if (f.Name.Length == 0)
				{
					string error = Resources.DataSet_Validation_UnnamedField;
					ret.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
					continue;
				}

				if (fieldNames.Contains(f.Name))
				{
					string error = string.Format(Resources.DataSet_Validation_DuplicateField, Name);
					ret.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
				}

				fieldNames.Add(f.Name);
				ret.AddRange(f.Validate(context));
			}

			// Each level keeps its own field-name set, so the same field name in a parent and a
			// child is not reported.
			foreach(ChildDataSet childDataSet in ChildDataSets)
			{
				ret.AddRange(childDataSet.Validate(context));
			}
			return ret.ToArray();
		}

	}
}
