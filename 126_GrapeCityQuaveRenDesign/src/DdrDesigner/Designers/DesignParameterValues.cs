/*
 * Presents report parameter values, each a label and a value expression, as an editable
 * BindingList that list and grid controls can bind to. The list can be filled from a
 * DefaultValue's value expressions, which get empty labels, or from an existing
 * ParameterValueCollection. GetParameterValues turns each item back into a new ParameterValue
 * through the explicit conversion, keeping list order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignParameterValue
	{
		private ExpressionInfo _label;
		private ExpressionInfo _value;

		public DesignParameterValue() { }

		public DesignParameterValue(ParameterValue realValue)
		{
			_label = realValue.Label;
			_value = realValue.Value;
		}

		/// <summary>
		/// The label is edited as a string expression, while the value at 96 uses a variant
		/// converter; both open the expression editor.
		/// </summary>
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Label
		{
			get { return _label; }
			set { _label = value; }
		}

		[TypeConverter(typeof(VariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Builds a fresh ParameterValue from the item's current Label and Value.
		/// </summary>
		public static explicit operator ParameterValue(DesignParameterValue designParameterValue)
		{
			return new ParameterValue { Label = designParameterValue.Label, Value = designParameterValue.Value };
		}
	}

	internal sealed class DesignParameterValues : BindingList<DesignParameterValue>
	{
		public DesignParameterValues()
		{
			// All three flags are set so bound controls offer adding, editing and removing rows.
			AllowNew = AllowEdit = AllowRemove = true;
		}

		public DesignParameterValues(DefaultValue defaultValue)
			: this()
		{
			foreach (var value in defaultValue.Values)
			{
				var realParameterValue = new ParameterValue();
				realParameterValue.Value = value;
				// DefaultValue carries only values, so each label starts as an empty-string
				// expression.
				realParameterValue.Label = ExpressionInfo.FromString(string.Empty);
				Add(new DesignParameterValue(realParameterValue));
			}
		}

		public DesignParameterValues(ParameterValueCollection actualCollection)
			: this()
		{
			foreach (var realParamValue in actualCollection)
			{
				Add(new DesignParameterValue(realParamValue));
			}
		}

		public List<ParameterValue> GetParameterValues()
		{
			var retVal = new List<ParameterValue>();
			foreach (var item in this)
			{
				retVal.Add((ParameterValue)item);
			}
			return retVal;
		}

		/// <summary>
		/// BindingList.AddNew calls this method. The override must add the item itself and return
		/// it. New rows get empty-string label and value expressions rather than nulls.
		/// </summary>
		protected override object AddNewCore()
		{
			var item = new DesignParameterValue(new ParameterValue { Label = ExpressionInfo.FromString(string.Empty), Value = ExpressionInfo.FromString(string.Empty) });
			Add(item);
			return item;
		}
	}


}
