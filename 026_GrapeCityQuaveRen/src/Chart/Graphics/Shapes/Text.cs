using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics.Interfaces;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes {
	///<summary>
	///The Text class describes one separately string, drawn by the specific text style
	///</summary>
	internal sealed class Text : Shape {

		///<summary> Specific text style </summary>
		private TextStyle style;
		///<summary> Text anchor point </summary>
		private PointF anchorPoint;
		///<summary> Text </summary>
		private string text;
		///<summary> Outline of text bound </summary>
		private Line boundLineStyle;
		///<summary> Filling of text bound </summary>
		private Backdrop boundFillStyle;

		///<summary> Specific text style getter/setter </summary>
		public TextStyle Style { get { return style; } set { style = value; } }
		///<summary> Text anchor point getter/setter </summary>
		public PointF AnchorPoint { get { return anchorPoint; } set { anchorPoint = value; } }
		///<summary> Text getter/setter </summary>
		public string TextValue { get { return text; } set { text = value; } }
		///<summary> Outline of text bound getter/setter </summary>
		public Line BoundLineStyle { get { return boundLineStyle; } set { boundLineStyle = value; } }
		///<summary> Filling of text bound getter/setter </summary>
		public Backdrop BoundFillStyle { get { return boundFillStyle; } set { boundFillStyle = value; } }

		///<summary>Paints the specific element via specific device</summary>
		///<param name="d">Device for drawing</param>
		protected override void DrawInternal(Device d) {
			// Hands all five values to the device in one call; the bound outline and fill stay
			// null unless set through their properties, and the device receives them as they are.
			d.DrawText(Style, AnchorPoint, TextValue, BoundLineStyle, BoundFillStyle);
		}

		///<summary>Constructs text element</summary>
		///<param name="style">Text style</param>
		///<param name="anchorPoint">Text position</param>
		///<param name="textValue">Text</param>
		public Text(TextStyle style, PointF anchorPoint, string textValue) {
			// Only style, anchor and string are set here, so a new text shape starts with no bound
			// outline and no bound fill.
			Style = style;
			AnchorPoint = anchorPoint;
			TextValue = textValue;
		}
	}
}
