/*
 * Editable, designer-side copies of report parameter values, kept in a BindingList so list
 * controls can add, edit and remove rows. Items are built either from a default-value list, where
 * each value gets an empty label, or from a full parameter-value collection. GetParameterValues
 * turns them back into model ParameterValue objects through the explicit cast.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing.Design;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.Expressions;

	internal sealed class DesignParameterValue
	{
		private ExpressionInfo _label;
		private ExpressionInfo _value;

		public DesignParameterValue()
		{
		}

		/// <summary>
		/// Only the two expression references are copied; the model object itself is not kept, so
		/// reassigning Label or Value here does not change it.
		/// </summary>
		public DesignParameterValue(ParameterValue realValue)
		{
			this._label = realValue.Label;
			this._value = realValue.Value;
		}

		[
		Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
		TypeConverter(typeof(StringExpressionInfoConverter))
		]
		public ExpressionInfo Label
		{
			get { return this._label; }
			set { this._label = value; }
		}

		[
		Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
		TypeConverter(typeof(VariantExpressionInfoConverter))
		]
		public ExpressionInfo Value
		{
			get { return this._value; }
			set { this._value = value; }
		}

		/// <summary>
		/// Each cast builds a fresh ParameterValue carrying the current label and value.
		/// </summary>
		public static explicit operator ParameterValue(DesignParameterValue designParameterValue)
		{
			return new ParameterValue
			{
				Label = designParameterValue.Label,
				Value = designParameterValue.Value
			};
		}
	}

	internal sealed class DesignParameterValues : BindingList<DesignParameterValue>
	{
		public DesignParameterValues()
		{
			this.AllowNew = this.AllowEdit = this.AllowRemove = true;
		}

		public DesignParameterValues(DefaultValue defaultValue)
			: this()
		{
			// Default values have no label, so each one gets an empty-string label expression.
			foreach (ExpressionInfo value in defaultValue.Values)
			{
				var x = new ParameterValue();
				x.Value = value;
				x.Label = ExpressionInfo.FromString(string.Empty);
				this.Add(new DesignParameterValue(x));
			}
		}

		public DesignParameterValues(ParameterValueCollection actualCollection)
			: this()
		{
			foreach (ParameterValue value in actualCollection)
			{
				this.Add(new DesignParameterValue(value));
			}
		}

		public List<ParameterValue> GetParameterValues()
		{
			var work = new List<ParameterValue>();
			foreach (var parameterValue in this)
			{
				work.Add((ParameterValue)parameterValue);
			}
			return work;
		}

		protected override object AddNewCore()
		{
			// A row added through AddNew starts with empty label and value expressions rather than
			// nulls.
			var n = new DesignParameterValue(new ParameterValue
			{
				Label = ExpressionInfo.FromString(string.Empty),
				Value = ExpressionInfo.FromString(string.Empty)
			});
			this.Add(n);
			return n;
		}
	}
}
