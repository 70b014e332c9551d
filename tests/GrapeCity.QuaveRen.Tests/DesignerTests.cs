using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	/// <summary>
	/// The page report designer's property grid converters: the text typed for a report item's
	/// property becomes the expression stored in the report, and wrong text is refused.
	/// </summary>
	public class DesignerTests
	{
		static DesignerTests()
		{
			// As the designer control does when it starts: its texts come through the engine's
			// resource manager (the table is not in the sources, so a text reads as its name).
			GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(
				typeof(EnumExpressionInfoConverter).Assembly.GetType("GrapeCity.QuaveRen.Design.Resources.CommonResources", true));
		}

		/// <summary>A designed item as the property grid sees it (an enum property is a report item style's, below).</summary>
		public sealed class TextItem
		{
			[TypeConverter(typeof(LengthExpressionInfoConverter))]
			public ExpressionInfo Width { get; set; }
		}

		/// <summary>The designer's evaluator: it finds an expression valid when it parses.</summary>
		private sealed class ParsingEvaluator : IExpressionEvaluatorService
		{
			public object Evaluate(ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(ExpressionInfo expression) => expression.Validate().IsValid;
		}

		private sealed class Context : ITypeDescriptorContext
		{
			private readonly object _evaluator;

			public Context(object instance, string property, object evaluator = null)
			{
				Instance = instance;
				PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
				_evaluator = evaluator;
			}

			public IContainer Container => null;
			public object Instance { get; }
			public PropertyDescriptor PropertyDescriptor { get; }
			public object GetService(Type serviceType) => serviceType == typeof(IExpressionEvaluatorService) ? _evaluator : null;
			public bool OnComponentChanging() => true;
			public void OnComponentChanged() { }
		}

		private static object FromText(ITypeDescriptorContext context, string text, CultureInfo culture = null)
		{
			return context.PropertyDescriptor.Converter.ConvertFrom(context, culture ?? CultureInfo.InvariantCulture, text);
		}

		/// <summary>A report item style's TextAlign: the model names its enum with ExpressionBaseType.</summary>
		private static Context TextAlign(object evaluator = null) => new Context(new Style(), nameof(Style.TextAlign), evaluator);

		private static object EnumFromText(ITypeDescriptorContext context, string text)
		{
			return new EnumExpressionInfoConverter().ConvertFrom(context, CultureInfo.InvariantCulture, text);
		}

		[Fact]
		public void EnumPropertyTakesItsNamesFromThePropertysExpressionType()
		{
			var context = TextAlign();
			var converter = new EnumExpressionInfoConverter();

			var value = (ExpressionInfo)EnumFromText(context, "center");
			Assert.True(value.IsConstant);
			Assert.Equal("Center", converter.ConvertTo(context, CultureInfo.InvariantCulture, value, typeof(string)));
			Assert.Equal(Enum.GetNames(typeof(TextAlign)), converter.GetStandardValues(context).Cast<ExpressionInfo>().Select(e => e.Expression));

			var expression = (ExpressionInfo)EnumFromText(context, "=Fields!Align.Value");
			Assert.False(expression.IsConstant);
			Assert.Equal("=Fields!Align.Value", converter.ConvertTo(context, CultureInfo.InvariantCulture, expression, typeof(string)));
		}

		[Fact]
		public void EnumPropertyRefusesOtherNamesAndEmptyTextUnlessNullable()
		{
			var context = TextAlign();
			var error = Assert.Throws<ArgumentException>(() => EnumFromText(context, "middle"));
			Assert.Equal("InvalidExpressionEnumerator" + string.Join(", ", Enum.GetNames(typeof(TextAlign))), error.Message);
			Assert.Throws<ArgumentException>(() => EnumFromText(context, ""));
			Assert.Same(ExpressionInfo.EmptyString, new NullableEnumExpressionInfoConverter().ConvertFrom(context, CultureInfo.InvariantCulture, ""));
		}

		[Fact]
		public void InvalidExpressionIsRefusedByTheDesignersEvaluator()
		{
			var context = TextAlign(new ParsingEvaluator());
			Assert.Throws<ArgumentException>(() => EnumFromText(context, "=Fields!Align.Value +"));
			Assert.False(((ExpressionInfo)EnumFromText(context, "=Fields!Align.Value")).IsConstant);
		}

		[Fact]
		public void LengthTakesTheCulturesDecimalSeparatorAndNeedsAUnit()
		{
			var context = new Context(new TextItem(), nameof(TextItem.Width));
			var value = (ExpressionInfo)FromText(context, "2,5CM", CultureInfo.GetCultureInfo("de-DE"));
			Assert.Equal("2.5cm", value.Expression);
			Assert.Equal(new Length("2.5cm"), new Length(value.Expression));

			Assert.Throws<ArgumentException>(() => FromText(context, "2"));
			Assert.Throws<ArgumentException>(() => FromText(context, "wide"));
			Assert.Same(ExpressionInfo.EmptyString, new LengthExpressionInfoConverter().ConvertFrom(context, CultureInfo.InvariantCulture, "", true));
		}

		[Fact]
		public void ColorAcceptsNamesAndHtmlColoursAndAlphaOnlyWhereAllowed()
		{
			var converter = new ColorExpressionInfoConverter();
			Assert.Equal("Red", ((ExpressionInfo)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "Red")).Expression);
			Assert.Equal("#00FF00", ((ExpressionInfo)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "#00FF00")).Expression);
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "#80FF0000"));
			Assert.Equal("#80FF0000", ((ExpressionInfo)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "#80FF0000", false, true)).Expression);
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "nocolor"));

			var transparent = ExpressionInfo.FromString("Transparent");
			Assert.Equal(string.Empty, converter.ConvertTo(null, CultureInfo.InvariantCulture, transparent, typeof(string)));
			Assert.Equal("Transparent", converter.ConvertTo(null, CultureInfo.InvariantCulture, transparent, typeof(string), true));
		}

		/// <summary>The section designer's field list service, as its property grid asks for it.</summary>
		private sealed class FieldListContext : ITypeDescriptorContext
		{
			private readonly object _provider;
			public FieldListContext(object provider) { _provider = provider; }
			public IContainer Container => null;
			public object Instance => new GrapeCity.QuaveRen.SectionReportModel.TextBox();
			public PropertyDescriptor PropertyDescriptor => null;
			public object GetService(Type serviceType) => serviceType.IsInstanceOfType(_provider) ? _provider : null;
			public bool OnComponentChanging() => true;
			public void OnComponentChanged() { }
		}

		[Fact]
		public void SectionFieldDropDownListsCalculatedFieldsAndParametersButNotForXmlData()
		{
			var report = new SectionReport();
			report.CalculatedFields.Add(new GrapeCity.QuaveRen.Data.Field { Name = "Total", Formula = "1 + 1" });
			report.Parameters.Add(new GrapeCity.QuaveRen.SectionReportModel.Parameter { Key = "Region" });
			var context = new FieldListContext(new GrapeCity.QuaveRen.Design.ReportFieldListProvider(report));
			var converter = (TypeConverter)Activator.CreateInstance(typeof(SectionReport).Assembly.GetType(
				"GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ReportFieldNameConverter", true));

			Assert.True(converter.GetStandardValuesSupported(context));
			Assert.False(converter.GetStandardValuesExclusive(context));
			Assert.Equal(new[] { "Total", "param:Region" }, converter.GetStandardValues(context).Cast<string>());

			report.DataSource = new GrapeCity.QuaveRen.Data.XMLDataSource();
			Assert.False(converter.GetStandardValuesSupported(context));
		}

		[Fact]
		public void BooleanIsTrueOrFalseInAnyCase()
		{
			var converter = new BooleanExpressionInfoConverter();
			var value = (ExpressionInfo)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "true");
			Assert.Equal(ExpressionResultType.Boolean, value.ResultType);
			Assert.Equal("True", converter.ConvertToString(value));
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "yes"));
		}

		/// <summary>The gradient data visualizer's type editor paints each gradient as a sample, white to black.</summary>
		[Fact]
		public void GradientEditorPaintsTheSampleOfTheGradientType()
		{
			var editor = new GrapeCity.QuaveRen.Chart.Graphics.Backdrop.GradientEditor();
			Assert.True(editor.GetPaintValueSupported(null));
			using (var bitmap = new System.Drawing.Bitmap(40, 10))
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				editor.PaintValue(new System.Drawing.Design.PaintValueEventArgs(null,
					GrapeCity.QuaveRen.Chart.Graphics.GradientType.Horizontal, graphics, new System.Drawing.Rectangle(0, 0, 40, 10)));
				Assert.True(bitmap.GetPixel(1, 5).R > 200);
				Assert.True(bitmap.GetPixel(38, 5).R < 60);
			}
			// Without the property grid's editor service the value stays as it was.
			Assert.Equal(GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical,
				editor.EditValue(null, null, GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical));
		}

		/// <summary>The range bar panel's preview: a range bar given its own width and height is drawn that wide and that tall.</summary>
		[Fact]
		public void RangeBarPreviewIsDrawnWithItsWidthAndHeight()
		{
			var info = new GrapeCity.QuaveRen.Rendering.GraphicalRenderers.DataVisualizerInfo(GrapeCity.QuaveRen.Rendering.GraphicalRenderers.DataVisualizerType.RangeBar,
				new object[] { 0, 10, "Red", "1in", "0.25in", 0, 10 });
			using (var bitmap = new System.Drawing.Bitmap(GrapeCity.QuaveRen.ReportsCore.Tools.DataVisualizerInfoExtensions.GetImage(info, 200, 200, 96, 96).Stream))
			{
				// 1in by 0.25in at 96 dpi: the bar runs 96 px to the right through the middle of a band 24 px high.
				Assert.Equal(System.Drawing.Color.Red.ToArgb(), bitmap.GetPixel(80, 12).ToArgb());
				Assert.Equal(0, bitmap.GetPixel(12, 60).A);
			}
		}

		/// <summary>A section report's data source written as code: the designer's converter gives the construction of the source's own type.</summary>
		[Fact]
		public void ReportDataSourceConvertsToTheConstructionOfItsType()
		{
			var descriptor = (System.ComponentModel.Design.Serialization.InstanceDescriptor)new GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.DataSourceTypeConverter().ConvertTo(
				null, CultureInfo.InvariantCulture, new GrapeCity.QuaveRen.Data.OleDBDataSource(), typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor));
			Assert.IsType<GrapeCity.QuaveRen.Data.OleDBDataSource>(descriptor.Invoke());
		}

		/// <summary>The section designer's style name box: closing its list without a pick keeps the style name it held.</summary>
		[Fact]
		public void StyleNameListClosedWithoutAPickKeepsTheStyleName()
		{
			var editor = (System.Drawing.Design.UITypeEditor)Activator.CreateInstance(
				typeof(EnumExpressionInfoConverter).Assembly.GetType("GrapeCity.QuaveRen.Design.Controls.StyleNameEditor", true));
			Assert.Equal("Heading1", editor.EditValue(null, new DropDownHost(), "Heading1"));
		}

		/// <summary>The drop-down host of the style name box, closed by the user without a pick.</summary>
		private sealed class DropDownHost : IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
		{
			public object GetService(Type serviceType) => serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null;
			public void CloseDropDown() { }
			public void DropDownControl(System.Windows.Forms.Control control) { }
			public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) => System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>A chart's 3D switch set in the designer inside an update block: when the block ends, the chart's 3D properties take the value.</summary>
		[Fact]
		public void ChartThreeDSwitchSetInAnUpdateBlockReachesTheChart()
		{
			var chart = new GrapeCity.QuaveRen.PageReportModel.Chart();
			new System.ComponentModel.Container().Add(chart);
			var design = Activator.CreateInstance(typeof(EnumExpressionInfoConverter).Assembly.GetType("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.DesignThreeDProperties", true), chart);
			var composite = design.GetType().GetInterfaces().Single(i => i.Name == "ICompositeDesignProperty");
			composite.GetMethod("BeginUpdate").Invoke(design, null);
			design.GetType().GetMethod("SetValue", new[] { typeof(string), typeof(object), typeof(bool) }).Invoke(design, new object[] { "Enabled", true, false });
			composite.GetMethod("EndUpdate").Invoke(design, null);
			Assert.True(chart.ThreeDProperties.Enabled);
		}
	}
}
