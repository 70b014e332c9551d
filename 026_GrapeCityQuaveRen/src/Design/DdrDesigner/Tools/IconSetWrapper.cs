/*
 * Holds an icon-set setting as six expressions: the set name and five boolean-valued expressions,
 * for editing in a property grid. A new instance selects "GrayArrows" with Value1 true and Value2
 * through Value5 false. Every property carries the expression editor; IconSet uses the nested
 * converter, which offers a fixed list of set names, while the five values use the boolean
 * expression converter. Setters store the value as given, with no checks and no change
 * notification.
 */
using System.ComponentModel;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class IconSetWrapper
	{
		#region Fields (6) 

		ExpressionInfo _iconSet;
		ExpressionInfo _value1;
		ExpressionInfo _value2;
		ExpressionInfo _value3;
		ExpressionInfo _value4;
		ExpressionInfo _value5;
		#endregion Fields 

		#region Constructors (1) 

		internal IconSetWrapper()
		{
			_iconSet = ExpressionInfo.FromString("GrayArrows");
			_value1 = ExpressionInfo.FromString(bool.TrueString);
			_value2 = ExpressionInfo.FromString(bool.FalseString);
			_value3 = ExpressionInfo.FromString(bool.FalseString);
			_value4 = ExpressionInfo.FromString(bool.FalseString);
			_value5 = ExpressionInfo.FromString(bool.FalseString);
		}

		#endregion Constructors 

		#region Properties (6) 

	    [TypeConverter(typeof(IconSetExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo IconSet
		{
			get { return _iconSet; }
			set { _iconSet = value; }
		}

		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		public ExpressionInfo Value1
		{
			get { return _value1; }
			set { _value1 = value; }
		}

		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		public ExpressionInfo Value2
		{
			get { return _value2; }
			set { _value2 = value; }
		}

		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Value3
		{
			get { return _value3; }
			set { _value3 = value; }
		}

		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Value4
		{
			get { return _value4; }
			set { _value4 = value; }
		}

		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(BooleanExpressionInfoConverter))]
		public ExpressionInfo Value5
		{
			get { return _value5; }
			set { _value5 = value; }
		}

		#endregion Properties 

		#region Nested Classes (1) 

		/// <summary>
		/// Supplies the drop-down of icon-set names for the IconSet property, building the list
		/// once per converter instance and reusing it.
		/// </summary>
		internal sealed class IconSetExpressionInfoConverter : ExpressionInfoConverterBase
		{
			private StandardValuesCollection _standardValues;

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

		    /// <summary>
		    /// The drop-down shows the names in this array's order.
		    /// </summary>
		    private string[] _standardValuesStrings =
		    {
		      "Checkbox","3TrafficLights","Arrows", "Blank", "Flags","GrayArrows", "Quarters", "Ratings", "RedToBlack",
              "Signs", "Symbols1","Symbols2", "TrafficLights"
		    };

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// Built lazily on the first request and cached, so later requests return the same
				// collection.
				if (_standardValues == null)
				{
					object[] objs = new object[_standardValuesStrings.Length];
					int i = 0;
					foreach (string item in _standardValuesStrings)
						objs[i++] = ConvertFromString(item);

					_standardValues = new StandardValuesCollection(objs);
				}
				return _standardValues;
			}
		}

		#endregion Nested Classes 
	}
}
