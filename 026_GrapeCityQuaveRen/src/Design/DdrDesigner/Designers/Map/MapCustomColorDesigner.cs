/*
 * Wraps one custom color expression so it can be edited as a collection item. The Color property
 * reads and replaces the wrapped ExpressionInfo, defaults to White and is typed as a
 * System.Drawing color expression.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class MapCustomColorDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
	{
		public MapCustomColorDesigner(ExpressionInfo expressionInfo)
		{
			Component = expressionInfo;

			AddProperty(this, x => x.Color);
		}

		[DefaultValue(@"White"), ExpressionBaseType(typeof(Color))]
		public ExpressionInfo Color
		{
			get { return Component; }
			set { Component = value; }
		}

		/// <summary>
		/// Every entry shows the same fixed name.
		/// </summary>
		public override string ToString()
		{
			return @"MapColor";
		}

		[Browsable(false)]
		public ExpressionInfo Component
		{
			get;
			private set;
		}
	}
}
