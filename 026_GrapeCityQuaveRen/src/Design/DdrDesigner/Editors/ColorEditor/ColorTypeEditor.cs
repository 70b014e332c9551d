/*
 * Property-grid editor for color properties whose value is either a Color or a color expression,
 * optionally wrapped in a BorderColorDesigner. EditValue decides from the current value and the
 * property type whether it is editing an expression. It takes a starting color from a constant
 * string expression, shows ColorDropDown, and then turns the reported Choice into a value of the
 * property's own kind. That value may be a Color, an expression built from an HTML color string,
 * text from the expression or data-visualizer form, or a theme value, each passed through the
 * property's converter. PaintValue draws the grid swatch for Color and expression values by
 * evaluating expressions the same way.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Expressions;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using MatrixRow = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.MatrixRow;
using MatrixColumn = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.MatrixColumn;
using TableRow = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.TableRow;
using TableColumn = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.TableColumn;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor
{
	/// <summary>
	/// Editor for color properties that shows a color drop-down and returns a color or a color expression
	/// </summary>
	public class ColorTypeEditor : UITypeEditor
	{
		/// <summary>
		/// Set on every EditValue call from the provider and used to host the drop-down.
		/// </summary>
		IWindowsFormsEditorService _winFormsEditorService;
		
		/// <summary>
		/// Passed to the drop-down as its transparent-color switch; only the internal constructor
		/// can set it to true.
		/// </summary>
		private readonly bool _supportsTransparent;

		#region Constructors

		public ColorTypeEditor()
			: this(false)
		{
		}

		internal ColorTypeEditor(bool supportsTransparent)
		{
			this._supportsTransparent = supportsTransparent;
		}

        #endregion

        #region Public methods	
        
        /// <summary>
        /// The DropDown style makes the grid show an arrow button that invokes EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context or a provider there is no property descriptor and no service to
			// show the drop-down, so the base editor handles the value.
			if (context == null || provider == null)
				return base.EditValue(context, provider, value);

			this._winFormsEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (this._winFormsEditorService == null)
				return base.EditValue(context, provider, value);

            bool isBorder = false;
            // Stays true unless the value is a Color, or the value is null on a property that is
            // not an expression and not on a report item.
            bool isExpression = true;
            Enterprise.Data.Expressions.ExpressionInfo expressionForDVs = null;

            // When the property is a border wrapper, every expression result below is wrapped in a
            // new BorderColorDesigner.
            if (context.PropertyDescriptor.PropertyType == typeof(BorderColorDesigner))
                isBorder = true;

            if (value is Enterprise.Data.Expressions.ExpressionInfo) {
				expressionForDVs = value as Enterprise.Data.Expressions.ExpressionInfo;
			}
			else if (value is BorderColorDesigner) {
				// For a border wrapper, its Default expression is the one read and edited.
				expressionForDVs = ((BorderColorDesigner)value).Default;
			} else if (value == null) {
				// The instance may be a multi-selection array. A single object is wrapped in a
				// one-element array so the same FirstOrDefault test works in both cases.
				var instances = (context.Instance as IEnumerable<object>) ?? new[] { context.Instance };

				// With no value to inspect, the property counts as an expression if its declared
				// type is ExpressionInfo or any selected object is a report item, a table row or
				// column, or a matrix row or column.
				isExpression = context.PropertyDescriptor.PropertyType == typeof(Enterprise.Data.Expressions.ExpressionInfo) || 
					instances.FirstOrDefault(c => c is ReportItem || c is TableColumn || c is TableRow || c is MatrixColumn || c is MatrixRow) != null;
            }
            else if (value is Color)
            {
                isExpression = false;
            }
            else
				return context.PropertyDescriptor.GetValue(context.Instance);

			// Stays empty unless a starting color is found, so the drop-down then opens with
			// nothing preselected.
			Color colorColor = Color.Empty;
			// Only a constant string expression can be evaluated here. For example, an expression
			// that evaluates to "#FF0000" gives red through FromHtml. Any string FromHtml cannot
			// parse leaves the color empty.
			if (expressionForDVs != null && expressionForDVs.IsConstant && (expressionForDVs.ResultType == ExpressionResultType.String)) {
				var expressionEvaluatorService = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
				if (expressionEvaluatorService != null && !Utils.IsEmptyExpression(expressionForDVs)) {
					string expressionResult = Convert.ToString(expressionEvaluatorService.Evaluate(expressionForDVs));
					if (!string.IsNullOrEmpty(expressionResult)) {
						try {
							colorColor = ColorTranslator.FromHtml(expressionResult);
							colorColor = Utils.CheckKnownColors(colorColor);
						}
						catch (Exception) {
							colorColor = Color.Empty;
						}
					}
				}
			}
            else if (!isExpression)
            {
                // The value can still be null here, because a null value on a non-expression
                // property also sets isExpression to false.
                colorColor = value != null ? (Color)value : Color.Empty;
            }

			bool isTextBox = false;
            // The text-item lookup runs only for properties marked with ColorVisualizerAttribute;
            // the result is passed to the drop-down as a flag.
            if (context.PropertyDescriptor.Attributes[typeof(ColorVisualizerAttribute)] is ColorVisualizerAttribute) {
                isTextBox = IsTextItem(context);
			}

			var theme = Utils.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;
            string themeColorValue = null;
			// DropDown returns when the drop-down closes. It writes the picked color and the theme
			// value back through the ref arguments and reports which kind of choice was made.
			var res = ColorDropDown.DropDown(this._winFormsEditorService, theme, ref colorColor, this._supportsTransparent, ref themeColorValue, provider, isExpression, isTextBox);

            switch (res) {
					// When the drop-down closes without a choice the starting value comes back. For expression properties the
					// border wrapper is rebuilt around the same expression.
					case ColorDropDown.Choice.None:
						if (isExpression) {
							if (isBorder)
								return new BorderColorDesigner(expressionForDVs);
							return expressionForDVs;
						} else {
							return value;
						}
					case ColorDropDown.Choice.Color: {
							string valueStr = null;
                            // A plain Color property gets the picked color itself. Expression
                            // properties get it as an HTML string below.
                            colorColor = Utils.CheckKnownColors(colorColor);
						    if (!isExpression) {
                                return colorColor;
                            }					
							// ToHtml gives a name for named colors and "#RRGGBB" otherwise. For
							// example, an unnamed (171,18,205) becomes "#AB12CD" and then
							// "#ab12cd" after the lowercasing below; names such as "Red" keep
							// their case.
							valueStr = System.Drawing.ColorTranslator.ToHtml(colorColor);
						if (valueStr == "LightGrey")
							valueStr = "LightGray";// Special case for LightGrey which is not in html4 color table
						if (colorColor == Color.Transparent)
							valueStr = ""; // special case of transparent

						if (!colorColor.IsKnownColor) {
							valueStr = valueStr.ToLower(CultureInfo.InvariantCulture);
						}
						if (isBorder)
							return new BorderColorDesigner(Enterprise.Data.Expressions.ExpressionInfo.FromString(valueStr));
						return Enterprise.Data.Expressions.ExpressionInfo.FromString(valueStr);
					}
					case ColorDropDown.Choice.Expression: {
							// The form starts from the current value in its string form, or from
							// empty text when there is none. Cancel returns the value unchanged;
							// otherwise the edited text goes back through the property's
							// converter.
							var expressionForm = new ExpressionForm(context, provider);

							if (value == null) {
								expressionForm.Expression = string.Empty;
							}
							else {
								expressionForm.Expression = context.PropertyDescriptor.Converter.ConvertToString(context, value);
							}

							if (((IUIService)Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context)).ShowDialog(expressionForm) == DialogResult.Cancel) {
								return value;
							}
							return context.PropertyDescriptor.Converter.ConvertFromString(context, expressionForm.Expression);
						}

					case ColorDropDown.Choice.DataVisualizer: {
							// Same flow as the expression case, with a data-visualizer form that
							// is asked for a Color result.
							var dataVisualizerForm = new DataVisualizerForm(
									Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost,
									DataVisualizerReturnType.Color);

							if (value == null) {
								dataVisualizerForm.Expression = string.Empty;
							}
							else {
								dataVisualizerForm.Expression = context.PropertyDescriptor.Converter.ConvertToString(context, value);
							}

							if (((IUIService)Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context)).ShowDialog(dataVisualizerForm) == DialogResult.Cancel) {
								return value;
							}

							return context.PropertyDescriptor.Converter.ConvertFromString(context, dataVisualizerForm.Expression);
					}
					case ColorDropDown.Choice.Theme: {
                        // themeColorValue was filled by the drop-down through its ref argument and
                        // becomes the new value through the property's converter.
                        return context.PropertyDescriptor.Converter.ConvertFromString(context, themeColorValue);
                    }
					default:
						// Any other result re-reads the property's current value, so the property
						// does not change.
						return context.PropertyDescriptor.GetValue(context.Instance);
				}
		}

		/// <summary>
		/// Indicates whether this editor supports painting a representation of a color's value.  This method overrides <see cref="System.Drawing.Design.UITypeEditor.GetPaintValueSupported"/>.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			// Only ExpressionInfo and Color property types get a swatch; a border-wrapper property
			// gets none.
			var type = context.PropertyDescriptor.PropertyType;			
			if (type == typeof(Enterprise.Data.Expressions.ExpressionInfo) || type == typeof(System.Drawing.Color)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Paints a representation of the color value.
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			// A swatch is drawn only when the expression evaluates to a non-empty string. An
			// unparsable string paints with Color.Empty, whose zero alpha leaves the area
			// unchanged.
			if (e.Value is Enterprise.Data.Expressions.ExpressionInfo) {
				var expressionForColor = e.Value as Enterprise.Data.Expressions.ExpressionInfo;
				var expressionEvaluatorService = Utils.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), e.Context) as IExpressionEvaluatorService;
				if (expressionEvaluatorService != null && !Utils.IsEmptyExpression(expressionForColor)) {
					string colorStr = (string)expressionEvaluatorService.Evaluate(expressionForColor);
					if (!string.IsNullOrEmpty(colorStr)) {
						Color color;
						try {
							color = ColorTranslator.FromHtml(colorStr);
						}
						catch (Exception) {
							color = Color.Empty;
						}
						using (var semiTransBrush = new SolidBrush(color)) {
							e.Graphics.FillRectangle(semiTransBrush, e.Bounds);
						}
					}
				}
			}
			else if (e.Value is Color) {
				var color = (Color)e.Value;
				using (var semiTransBrush = new SolidBrush(color)) {
					e.Graphics.FillRectangle(semiTransBrush, e.Bounds);
				}
			}
		}

		/// <summary>
		/// Finds the report item behind the edited object: the object itself, or the parent of an
		/// IReportItemChild. Failing that, it uses the designer's primary selection in the same
		/// way. Returns true only when that item is a TextItem.
		/// </summary>
		private static bool IsTextItem(ITypeDescriptorContext context) {
			ReportItem reportItem = null;
			if (context.Instance != null) {
				reportItem = context.Instance as ReportItem;
				if (reportItem == null) {
					var child = context.Instance as IReportItemChild;
					if (child != null) {
						reportItem = child.Parent;
					}
				}
			}
			if (reportItem == null) {
				var designHost = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
				if (designHost != null) {
					var selectionService = designHost.GetService(typeof(ISelectionService)) as ISelectionService;
					if (selectionService == null) 
						return false;
					reportItem = selectionService.PrimarySelection as ReportItem;
					if (reportItem == null) {
						var child = selectionService.PrimarySelection as IReportItemChild;
						if (child != null) {
							reportItem = child.Parent;
						}
					}
				}
			}

			return reportItem != null && reportItem is GrapeCity.QuaveRen.PageReportModel.TextItem;
		}
        #endregion
    }
}
