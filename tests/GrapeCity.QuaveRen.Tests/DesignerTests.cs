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

		/// <summary>A designed item as the property grid sees it.</summary>
		public sealed class TextItem
		{
			[ExpressionBaseType(typeof(TextAlign))]
			[TypeConverter(typeof(EnumExpressionInfoConverter))]
			public ExpressionInfo TextAlign { get; set; }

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

		[Fact]
		public void EnumPropertyTakesItsNamesFromThePropertysExpressionType()
		{
			var context = new Context(new TextItem(), nameof(TextItem.TextAlign));
			var converter = context.PropertyDescriptor.Converter;

			var value = (ExpressionInfo)FromText(context, "center");
			Assert.True(value.IsConstant);
			Assert.Equal("Center", converter.ConvertTo(context, CultureInfo.InvariantCulture, value, typeof(string)));
			Assert.Equal(Enum.GetNames(typeof(TextAlign)), converter.GetStandardValues(context).Cast<ExpressionInfo>().Select(e => e.Expression));

			var expression = (ExpressionInfo)FromText(context, "=Fields!Align.Value");
			Assert.False(expression.IsConstant);
			Assert.Equal("=Fields!Align.Value", converter.ConvertTo(context, CultureInfo.InvariantCulture, expression, typeof(string)));
		}

		[Fact]
		public void EnumPropertyRefusesOtherNamesAndEmptyTextUnlessNullable()
		{
			var context = new Context(new TextItem(), nameof(TextItem.TextAlign));
			var error = Assert.Throws<ArgumentException>(() => FromText(context, "middle"));
			Assert.Equal("InvalidExpressionEnumeratorGeneral, Left, Center, Right, Justify", error.Message);
			Assert.Throws<ArgumentException>(() => FromText(context, ""));
			Assert.Same(ExpressionInfo.EmptyString, new NullableEnumExpressionInfoConverter().ConvertFrom(context, CultureInfo.InvariantCulture, ""));
		}

		[Fact]
		public void InvalidExpressionIsRefusedByTheDesignersEvaluator()
		{
			var context = new Context(new TextItem(), nameof(TextItem.TextAlign), new ParsingEvaluator());
			Assert.Throws<ArgumentException>(() => FromText(context, "=Fields!Align.Value +"));
			Assert.False(((ExpressionInfo)FromText(context, "=Fields!Align.Value")).IsConstant);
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

		[Fact]
		public void BooleanIsTrueOrFalseInAnyCase()
		{
			var converter = new BooleanExpressionInfoConverter();
			var value = (ExpressionInfo)converter.ConvertFrom(null, CultureInfo.InvariantCulture, "true");
			Assert.Equal(ExpressionResultType.Boolean, value.ResultType);
			Assert.Equal("True", converter.ConvertToString(value));
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "yes"));
		}
	}
}
