using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	using static Resources.Ddr.Resources;
	using System.ComponentModel;
	using Tools;
	using UITypeEditors;
	using Enterprise.Data.DataEngine.Expressions;
	using PageReportModel;
	using GrapeCity.QuaveRen.Rendering;

	[DisplayName("InputField"), ToolboxItem(false)]
	internal class CheckboxInputDesigner : BaseInputFieldDesigner
	{
		#region IComponent implementation

		public override void Initialize(IComponent component)
		{
			// The base setup runs first, because the action list constructor reads ReportItem from
			// this designer.
			base.Initialize(component);
			ActionLists.Add(new CheckBoxActionList(this));
			_controlGlyph = new CheckBoxGlyph(BehaviorService, this);
			BehaviorService.AddToDefaultAdorner(_controlGlyph);
			BehaviorService.Invalidate();
		}

		#endregion

		#region Properties

		[ShadowProperty(ResourceKey.PropertyInputChecked, ResourceKey.PropertyInputCheckedDescription), Category("Data")]
		[TypeConverterAttribute(typeof(BooleanExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo Checked
		{
			// When the property is unset, the getter returns the text "False" as an expression, so
			// the glyph parses the item as unchecked.
			get => ReportItem.GetCustomPropertyAsExpression("Checked", (ExpressionInfo)bool.FalseString);
			set => ReportItem.SetCustomProperty("Checked", value);
		}

		[ShadowProperty(ResourceKey.PropertyCheckStyle, ResourceKey.PropertyCheckStyleDescription), DefaultValue(Rendering.Components.CheckStyle.Check), LocalizedCategory("ExportedPdf")]
		public Rendering.Components.CheckStyle CheckStyle
		{
			get => ReportItem.GetCustomPropertyAsEnum("CheckStyle", Rendering.Components.CheckStyle.Check);
			// The enum is stored as its name. The getter parses the name back and falls back to
			// Check.
			set => ReportItem.SetCustomProperty("CheckStyle", value.ToString());
		}

		[ShadowProperty(ResourceKey.PropertyInputCheckSize, ResourceKey.PropertyInputCheckSizeDescription), DefaultValue("10pt"), Category("Appearance")]
		[Editor(typeof(StyleExpressionInfoTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverterAttribute(typeof(TypeConverters.StyleExpressionInfoConverterBase<FontSizeExpressionInfoConverter>))]
		public ExpressionInfo FontSize
		{
			get => ReportItem.Style.FontSize;
			set => ReportItem.Style.FontSize = value;
		}

		/// <summary>
		/// Only these five style properties are offered. One static array is shared by every
		/// instance.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.BackgroundColor, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth, Styles.Color };
		public override Styles[] StyleProperties => StylesArray;

		#endregion
	}
}
