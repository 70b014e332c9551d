using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Holds the settings of a color scale.
	/// </summary>
	internal sealed class ColorScaleWrapper
	{
		private ExpressionInfo _value;
		private ExpressionInfo _minimum;
		private ExpressionInfo _minimumColor;
		private ExpressionInfo _middle;
		private ExpressionInfo _middleColor;
		private ExpressionInfo _maximum;
		private ExpressionInfo _maximumColor;

		/// <summary>
		/// Starts with a 0 to 100 range, midpoint 50, shaded from Silver through Gainsboro to
		/// WhiteSmoke; only the value expression comes from the caller.
		/// </summary>
		internal ColorScaleWrapper(ExpressionInfo reportItemValue)
		{
			// Kept as given and may be null; nothing here checks it.
			_value = reportItemValue;
			// Range bounds are stored as expressions, so they can be constant text or evaluated
			// later against report data.
			_minimum = ExpressionInfo.FromString("0");
			// Colors are stored as expressions, so a named color or a computed one can be used.
			_minimumColor = ExpressionInfo.FromString("Silver");
			// Nothing keeps the middle between the minimum and maximum; setters accept any
			// expression, null included.
			_middle = ExpressionInfo.FromString("50");
			_middleColor = ExpressionInfo.FromString("Gainsboro");
			_maximum = ExpressionInfo.FromString("100");
			_maximumColor = ExpressionInfo.FromString("WhiteSmoke");
		}

		/// <summary>
		/// Gets or sets the expression whose value is placed on the scale.
		/// </summary>
		[TypeConverter(typeof(IntegerExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used for the minimum end of the range.
		/// </summary>
		[TypeConverter(typeof(IntegerExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Minimum
		{
			get { return _minimum; }
			set { _minimum = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used to color the minimum end of the range.
		/// </summary>
		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo MinimumColor
		{
			get { return _minimumColor; }
			set { _minimumColor = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used for the middle part of the range.
		/// </summary>
		[TypeConverter(typeof(IntegerExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Middle
		{
			get { return _middle; }
			set { _middle = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used to color the middle part of the range.
		/// </summary>
		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo MiddleColor
		{
			get { return _middleColor; }
			set { _middleColor = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used for the maximum end of the range.
		/// </summary>
		[TypeConverter(typeof(IntegerExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Maximum
		{
			get { return _maximum; }
			set { _maximum = value; }
		}

		/// <summary>
		/// Gets or sets an expression whose value is used to color the maximum end of the range.
		/// </summary>
		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo MaximumColor
		{
			get { return _maximumColor; }
			set { _maximumColor = value; }
		}
	}
}
