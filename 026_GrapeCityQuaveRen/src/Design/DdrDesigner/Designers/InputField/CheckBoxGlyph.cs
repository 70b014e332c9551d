/*
 * Paints the design-time look of a checkbox input field. It fills the background with the
 * designer's back color, then draws a check mark centered in the glyph bounds, then draws the
 * selection and borders. The check state comes from the designer's "Checked" shadow property,
 * parsed as a boolean. The check size comes from the style's font size. The style padding is
 * converted from twips to display units and passed by reference to the shared renderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	internal class CheckBoxGlyph : ControlBodyGlyph
	{
		public CheckBoxGlyph(BehaviorService behaviorService, BaseInputFieldDesigner reportComponentDesigner)
			: base(behaviorService, reportComponentDesigner, null)
		{
		}
		public override void Paint(PaintEventArgs pe)
		{
			GraphicsState graphicsState = pe.Graphics.Save();
			try
			{
				// The state is restored right after the glyph body is drawn, so the selection and
				// borders are painted without any transform or clip left by rendering. The finally
				// block restores it again if an exception is thrown.
				if (!PaintSelectionOnly(pe))
				{
					RenderGlyph(pe.Graphics, ComponentDesigner.Style);
					pe.Graphics.Restore(graphicsState);
				}

				RenderSelectionAndBorders(pe, null);
			}
			finally
			{
				pe.Graphics.Restore(graphicsState);
			}
		}

		/// <summary>
		/// The as-cast yields null when the base designer is of any other type.
		/// </summary>
		private BaseInputFieldDesigner ComponentDesigner => base.ComponentDesigner as BaseInputFieldDesigner;

		private void RenderGlyph(Graphics graphics, IStyle style)
		{
			var backBrush = new SolidBrush(ComponentDesigner.GetDesignerBackColor());
			graphics.FillRectangle(backBrush, ClipBounds);

			var conversionService = ComponentDesigner.ConversionService;

			var paddingLeft = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingLeft.ToTwips());
			var paddingTop = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingTop.ToTwips());
			var paddingRight = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingRight.ToTwips());
			var paddingBottom = conversionService.HorizontalTwipsToFloatDisplayUnits(style.PaddingBottom.ToTwips());

			RenderCheck(graphics, style, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
		}

		private void RenderCheck(Graphics graphics, IStyle style, ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
		{
			// "Checked" may hold expression text. Anything other than a boolean literal, such as
			// "=Fields!X.Value", or a null property renders unchecked.
			if (!bool.TryParse(ComponentDesigner.GetShadowProperty("Checked")?.ToString(), out bool isChecked))
				isChecked = false;
			// One point is 20 twips, so the default check size of 10pt gives a CheckSizeTwips of
			// 200.
			float heightInTwips = style.FontSize.ToTwips();
			var checkSettings = new CheckSettings
			{
				CheckAlignment = PageReportModel.CheckAlignment.MiddleCenter,
				Color = style.Color.ToColor(),
				IsChecked = isChecked,
				BottomWidthBorder = ComponentDesigner.BorderStyles.BottomWidth,
				LeftWidthBorder = ComponentDesigner.BorderStyles.LeftWidth,
				RightWidthBorder = ComponentDesigner.BorderStyles.RightWidth,
				TopWidthBorder = ComponentDesigner.BorderStyles.TopWidth,
				NeedBorder = false,
				CheckSizeTwips = (int)heightInTwips,
			};

			DesignTextRenderer.RenderCheck(graphics, Bounds, checkSettings,
				ComponentDesigner.ConversionService, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
		}
	}
}
