/*
 * Models where a report parameter's allowed values come from: either a static list of parameter
 * values or a reference to a dataset's value and label fields. It also provides validation and
 * copying for these types and for the report's parameter list. Each Validate method returns an
 * array of ValidationEntry errors. ValidValues collects its own errors and then those of its
 * parameter values and dataset reference. The Clone methods copy child items by calling their own
 * Clone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Query;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Rdl.Extensibility;
using GrapeCity.QuaveRen.Rdl.Rendering;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class DataSetReference : IValidateable
	{
		/// <summary>
		/// Each setter turns null into an empty string, so these fields and their getters never
		/// return null.
		/// </summary>
		private string _dataSetName = string.Empty;

		private string _valueField = string.Empty;

		private string _labelField = string.Empty;

		public string DataSetName
		{
			get
			{
				return _dataSetName;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_dataSetName = value;
			}
		}

		public string ValueField
		{
			get
			{
				return _valueField;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_valueField = value;
			}
		}

		public string LabelField
		{
			get
			{
				return _labelField;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_labelField = value;
			}
		}

		/// <summary>
		/// LabelField is optional and never checked here.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			// The XOR makes an error possible only when exactly one of the two names is set. If
			// both are empty, no dataset is referenced; if both are set, the reference is
			// complete. Either way nothing is reported. For example, DataSetName "Cities" with an
			// empty ValueField gives one error, for ValueField.
			if (string.IsNullOrEmpty(ValueField) ^ string.IsNullOrEmpty(DataSetName))
			{
				if (string.IsNullOrEmpty(DataSetName))
				{
					string value = string.Format(Resources.MissingRequiredElement, "DataSetReference", "DataSetName");
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
				}
				if (string.IsNullOrEmpty(ValueField))
				{
					string value2 = string.Format(Resources.MissingRequiredElement, "DataSetReference", "ValueField");
					list.Add(new ValidationEntry(Severity.Error, value2, new InvalidOperationException(value2), this));
				}
			}
			return list.ToArray();
		}
	}
	[Serializable]
	public sealed class ValidValues : IValidateable, ICloneable
	{
		/// <summary>
		/// The setter accepts null, which is why Validate checks for null before using the
		/// reference.
		/// </summary>
		private DataSetReference _dataSetReference = new DataSetReference();

		private readonly ParameterValueCollection _parameterValues = new ParameterValueCollection();

		public DataSetReference DataSetReference
		{
			get
			{
				return _dataSetReference;
			}
			set
			{
				_dataSetReference = value;
			}
		}

		public ParameterValueCollection ParameterValues => _parameterValues;

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> list = new List<ValidationEntry>();
			int count = ParameterValues.Count;
			// Static values and a dataset source exclude each other. The break keeps this to a
			// single error, however many values are listed.
			for (int i = 0; i < count; i++)
			{
				if (!string.IsNullOrEmpty(DataSetReference?.DataSetName))
				{
					string value = Resources.InvalidValidValuesElement;
					list.Add(new ValidationEntry(Severity.Error, value, new InvalidOperationException(value), this));
					break;
				}
			}
			foreach (ParameterValue parameterValue in ParameterValues)
			{
				list.AddRange(parameterValue.Validate(context));
			}
			if (DataSetReference != null)
			{
				list.AddRange(DataSetReference.Validate(context));
			}
			return list.ToArray();
		}

		public ValidValues Clone()
		{
			ValidValues validValues = new ValidValues();
			// The copy's own new DataSetReference receives the three strings, so the clone never
			// shares the reference object with the source.
			validValues.DataSetReference.LabelField = DataSetReference.LabelField;
			validValues.DataSetReference.DataSetName = DataSetReference.DataSetName;
			validValues.DataSetReference.ValueField = DataSetReference.ValueField;
			validValues.ParameterValues.AddRange(_parameterValues.Select((ParameterValue x) => x.Clone()));
			return validValues;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}

	[Serializable]
	public sealed class ReportParameterCollection : Collection<ReportParameter>, ICloneable
	{
		/// <summary>
		/// Each parameter is copied with its own Clone, so editing the copy leaves this
		/// collection's parameters unchanged.
		/// </summary>
		object ICloneable.Clone()
		{
			ReportParameterCollection reportParameterCollection = new ReportParameterCollection();
			foreach (ReportParameter item in this)
			{
				reportParameterCollection.Add((ReportParameter)item.Clone());
			}
			return reportParameterCollection;
		}
	}
}
