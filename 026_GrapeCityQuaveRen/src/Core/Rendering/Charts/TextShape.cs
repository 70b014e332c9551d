/*
 * A chart shape that holds a text string, its anchor point, a text style, and optional outline and
 * fill styles for the text's box. RenderTo passes all five values to device.DrawStyledText in a
 * single call.
 */
#region Using Directives

using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Core.Rendering.Charts;


#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TextShape : ChartShape
	{
		private TextStyle2 style;
		private PointF anchorPoint;
		private string textValue;
		private StrokeStyle boundLineStyle;
		private Backdrop2 boundFillStyle;

        public TextStyle2 Style
        {
            get { return style; }
            set { style = value; }
        }

        public PointF AnchorPoint
        {
            get { return anchorPoint; }
            set { anchorPoint = value; }
        }

        public string TextValue
        {
            get { return textValue; }
            set { textValue = value; }
        }

        public StrokeStyle BoundLineStyle
        {
            get { return boundLineStyle; }
            set { boundLineStyle = value; }
        }

        public Backdrop2 BoundFillStyle
        {
            get { return boundFillStyle; }
            set { boundFillStyle = value; }
        }

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			// The stored values are forwarded without checks, so any null style or text reaches
			// the device unchanged.
			device.DrawStyledText(this.Style, this.AnchorPoint, this.TextValue, this.BoundLineStyle, this.BoundFillStyle);
		}


		/// <summary>
		/// The box line and fill styles stay null unless they are set through their properties.
		/// </summary>
		public TextShape(TextStyle2 style, PointF anchorPoint, string textValue)
		{
			this.Style = style;
			this.AnchorPoint = anchorPoint;
			this.TextValue = textValue;
		}


	}

}
