/*
 * Paints the design-time text input field and chooses its command context. UIContext uses the
 * parent glyph's context when the control is bound and the parent has a glyph; otherwise it uses
 * the input-field text context. Paint fills the background and draws the designer's "Value" shadow
 * property as shortened, word-wrapped, vertically centered text in the style's color, font,
 * alignment and padding. It then draws the selection and borders, the field selector image when it
 * is shown, and invalidates the in-place editor when that editor has focus.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Behavior;
	using Tools;
	using Actions;
	using Services.Infrastructure;
	using Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using Drawing;
	using Enterprise.Data.DataEngine.Expressions;

	internal class TextGlyph : FieldSelectorGlyph
	{
		public TextGlyph(BehaviorService behaviorService, BaseInputFieldDesigner reportComponentDesigner) : base(behaviorService, reportComponentDesigner)
		{
			// Each glyph creates its own TextBehavior over the same designer. That behavior
			// handles double-click and key input for editing.
			Behavior = new TextBehavior(reportComponentDesigner);
		}

		private BaseInputFieldDesigner ComponentDesigner => base.ComponentDesigner as BaseInputFieldDesigner;

		public override Guid UIContext
		{
			get
			{
				if (ControlIsBound && ComponentDesigner != null)
				{
					var parent = ComponentDesigner.Parent;
					if (parent?.ControlGlyph != null)
					{
						return parent.ControlGlyph.UIContext;
					}
				}
				return CommandConstants.InputFieldTextUIContext;
			}
		}

		#region IGlyph implementation

		public override void Paint(PaintEventArgs pe)
		{
			GraphicsState graphicsState = pe.Graphics.Save();
			try
			{
				// The state is restored after the text is drawn, so the selection, borders and
				// selector image are painted in the original coordinate state.
				if (!PaintSelectionOnly(pe))
				{
					RenderGlyph(pe.Graphics, ComponentDesigner.Style);
					pe.Graphics.Restore(graphicsState);
				}

				RenderSelectionAndBorders(pe, null);
				// The selector image is drawn after the selection and borders, so it sits on top
				// of them.
				if (((IFieldSelectorDesigner)ComponentDesigner).ShowFieldSelector)
				{
					pe.Graphics.DrawImage(FieldSelectorBitmap, FieldSelectorBounds.X, FieldSelectorBounds.Y);
				}

				if (ComponentDesigner is ITextEditorDesigner textDesigner
					&& textDesigner.TextEditor.Focused)
				{
					textDesigner.TextEditor.InvalidateEditor();
				}
			}
			finally
			{
				pe.Graphics.Restore(graphicsState);
			}
		}

		#endregion

		private void RenderGlyph(Graphics graphics, IStyle style)
		{
			var backBrush = new SolidBrush(ComponentDesigner.GetDesignerBackColor());
			graphics.FillRectangle(backBrush, ClipBounds);

			var placeholder = ComponentDesigner.GetShadowProperty("Value") ?? string.Empty;
			// A null property or an empty expression yields empty text. The method then returns
			// after the fill, so only the background is shown.
			var text = Utils.ShortenDisplayText(Utils.IsEmptyExpression((ExpressionInfo)placeholder.ToString()) ? string.Empty : placeholder.ToString());
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			var conversionService = ComponentDesigner.ConversionService;

			var paddingLeft = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingLeft.ToTwips());
			var paddingTop = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingTop.ToTwips());
			var paddingRight = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingRight.ToTwips());
			var paddingBottom = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingBottom.ToTwips());

			RenderText(graphics, style, text, paddingLeft, paddingTop, paddingRight, paddingBottom);
		}

		private void RenderText(Graphics graphics, IStyle style, string text, float paddingLeft, float paddingTop, float paddingRight, float paddingBottom)
		{
			TextSettings textSettings = new TextSettings
			{
				Height = ComponentDesigner.ConversionService.VerticalLengthToFloatDisplayUnits(ComponentDesigner.ReportItem.Height),
				Width = ComponentDesigner.ConversionService.HorizontalLengthToFloatDisplayUnits(ComponentDesigner.ReportItem.Width),
				ForeColor = style.Color.ToColor(),
				FontInfo = Utils.CreateFontFromComponentStyles(ComponentDesigner),
				HorizontalAlignment = (ComponentAlignment)Enum.Parse(typeof(ComponentAlignment), style.TextAlign, true),
				VerticalAlignment = ComponentVerticalAlignment.Middle,
				PaddingBottom = paddingBottom,
				PaddingLeft = paddingLeft,
				PaddingRight = paddingRight,
				PaddingTop = paddingTop,
				WrapMode = Drawing.WrapMode.WordWrap,
				Justify = GetTextJustify(style.TextJustify),
			};

			DesignTextRenderer.RenderText(graphics, Bounds, textSettings, text);
		}

		private static TextJustify GetTextJustify(string justify)
		{
			// Only the exact strings "Distribute" and "DistributeAllLines" are mapped. Anything
			// else, including null, gives Auto.
			switch (justify)
			{
				case "Distribute": return TextJustify.Distribute;
				case "DistributeAllLines": return TextJustify.DistributeAllLines;
				default: return TextJustify.Auto;
			}
		}
	}
}
