/*
 * Edits the custom color list of a map color rule. Each color is an expression wrapped in its own
 * item designer, and the collection that holds them is created on first use.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed partial class CustomColorRuleDesigner : ColorRuleDesignerBase
	{
		private MapCustomColorCollection _customColors;

		/// <summary>
		/// The collection is created on first access. If the rule is not a custom color rule, it is
		/// built from null and stays uninitialized.
		/// </summary>
		public MapCustomColorCollection CustomColors => _customColors ?? (_customColors = new MapCustomColorCollection(AppearanceRule as MapCustomColorRule));
	}

	internal sealed class MapCustomColorCollection : DesignCollection<ExpressionInfo, MapCustomColorDesigner>
	{
		internal MapCustomColorCollection(MapCustomColorRule rule)
		{
			if (rule != null)
				Initialize(rule.MapCustomColors);
		}

		/// <summary>
		/// New entries start as the expression "White", which matches the default on the Color
		/// property.
		/// </summary>
		protected override ExpressionInfo CreateItem(Type type)
		{
			return ExpressionInfo.FromString("White");
		}

		public override MapCustomColorDesigner CreateDesigner(ExpressionInfo item)
		{
			return new MapCustomColorDesigner(item);
		}
	}

	internal class MapCustomColorDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
	{
		public MapCustomColorDesigner(ExpressionInfo expressionInfo)
		{
			Component = expressionInfo;
			AddProperty(this, x => x.Color);
		}

		[ExpressionBaseType(typeof(System.Drawing.Color))]
		[DefaultValue("White")]
		public ExpressionInfo Color
		{
			// Color is the wrapped expression itself, and setting it replaces the component.
			get => Component;
			set => Component = value;
		}

		public override string ToString()
		{
			return "MapColor";
		}

		[Browsable(false)]
		public ExpressionInfo Component { get; private set; }
	}
}
