using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	/// <summary>
	/// Toolbar drop-down that picks a colour as a colour expression: the custom colours editor of a map colour rule
	/// (LayerPages.CustomColorsCollectionEditor) adds each picked colour to its list. Written from that caller, on
	/// the designer's colour drop-down (ColorDropDown) as the colour type editor shows it: a picked colour gives its
	/// HTML name ("Red", "#ffc0c0"), a theme colour its theme expression; closing without a choice gives null.
	/// </summary>
	internal sealed class ToolStripColorExpressionSelector : ToolStripDropDownButtonEx
	{
		private readonly IServiceProvider _serviceProvider;
		private ExpressionInfo _value;

		public ToolStripColorExpressionSelector(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			ShowDropDownArrow = false;
		}

		protected override Size DefaultSize
		{
			get { return new Size(20, 22); }
		}

		protected override object SelectValue()
		{
			var color = Color.Empty;
			string themeColor = null;
			var theme = _serviceProvider == null ? null : _serviceProvider.GetService(typeof(ITheme)) as ITheme;
			switch (ColorDropDown.DropDown(this, theme, ref color, false, ref themeColor, _serviceProvider ?? this, false, false))
			{
				case ColorDropDown.Choice.Color:
					color = Utils.CheckKnownColors(color);
					var text = ColorTranslator.ToHtml(color);
					// The colour type editor's forms: hex strings lowercased, known names kept.
					return ExpressionInfo.FromString(color.IsKnownColor ? text : text.ToLower(CultureInfo.InvariantCulture));
				case ColorDropDown.Choice.Theme:
					return ExpressionInfo.FromString(themeColor);
				default:
					return null;
			}
		}

		internal override object Value
		{
			get { return _value; }
			set { _value = value as ExpressionInfo; }
		}
	}
}
