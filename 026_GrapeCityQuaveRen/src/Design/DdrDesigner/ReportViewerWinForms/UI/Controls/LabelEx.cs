using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	#region

	using System;

	#endregion

	/// <summary>
	/// Displays a short text string on a form.
	/// </summary>
	[ToolboxItem(false)]
	public class LabelEx : Label, ILayoutControl, ILayoutIndentable, IColorableControl
	{
		private Edges _borderEdges;
		private EdgeStyle _borderEdgeStyle;

		private IServiceProvider _serviceProvider;
		private ControlRendering _controlRendering;

		private LabelInfo _controlInfo;
		private int _indentions;
		/// <summary>
		/// Same value as the 9 added to the measured text height in SizeControlBasedOffOfText.
		/// </summary>
		private const int TopTextOffset = 9;
		/// <summary>
		/// Gets the control info.
		/// </summary>
		/// <value>The control info.</value>
		public ControlInfo ControlInfo => _controlInfo;

		/// <summary>
		/// Initializes new Class instance.
		/// </summary>
		public LabelEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			// GDI+ text rendering keeps drawing consistent with the Graphics.MeasureString
			// measurement used for sizing.
			UseCompatibleTextRendering = true;
			_serviceProvider = serviceProvider;
			_controlRendering = new ControlRendering(serviceProvider, themeManager);

			_borderEdges = Edges.All;
			_borderEdgeStyle = EdgeStyle.None;

			// The cast assumes the rendering returns a LabelInfo for LabelEx; any other result
			// leaves this null and the next line throws.
			_controlInfo = _controlRendering.ControlInfo(typeof(LabelEx)) as LabelInfo;
			TextAlign = _controlInfo.TextAlign;
			Font = _controlInfo.Font;

			if (themeManager != null)
			{
				themeManager.AddControl(this);
				// Unregisters from the theme manager on disposal so it no longer keeps a reference
				// to this label.
				Disposed += (sender, args) =>
				{
					themeManager.RemoveControl(this);
				};
			}
		}

		/// <summary>
		/// Gets or sets the indent value.
		/// </summary>
		/// <value>The indentions.</value>
		public int Indentions
		{
			get => _indentions;
			set => _indentions = value;
		}

		/// <summary>
		/// Gets or sets the border style for a control. This property is obsolete, use BorderEdgeStyle class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Please use BorderEdgeStyle and BorderEdges.")]
		public override BorderStyle BorderStyle
		{
			get => base.BorderStyle;
			set => base.BorderStyle = value;
		}

		/// <summary>
		/// Gets or sets the EdgeStyle that will be rendered beside controls.
		/// </summary>
		public EdgeStyle BorderEdgeStyle
		{
			get => _borderEdgeStyle;
			set => _borderEdgeStyle = value;
		}

		/// <summary>
		/// Gets or sets the border type that will be rendered at the edges of the control parameter BorderEdgeStyle.
		/// </summary>
		public Edges BorderEdges
		{
			get => _borderEdges;
			set => _borderEdges = value;
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.Paint event.
		/// </summary>
		/// <param name="pe">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			// A fresh renderer without a theme manager is created on every paint just to draw the
			// borders.
			var renderInfo = new ControlRendering(_serviceProvider, null);
			renderInfo.DrawBorder(this, pe, BorderEdgeStyle, BorderEdges);
		}

		/// <summary>
		/// Returns the height and width of an area within which the control can be fitted.
		/// </summary>
		/// <param name="proposedSize">An ordered pair of type Size representing the width and height of a rectangle.</param>
		/// <returns></returns>
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size sz = base.GetPreferredSize(proposedSize);
			var height = SizeControlBasedOffOfText(sz.Height, sz.Width);
			sz.Height = height;
			return sz;
		}

		/// <summary>
		/// An empty text keeps the given height; otherwise the measured text height at the given
		/// width plus 9 pixels, so a 15-pixel line gives 24.
		/// </summary>
		private int SizeControlBasedOffOfText(int height, int newWidth)
		{
			if (Text.Length == 0)
				return height;

			using (var sf = new StringFormat())
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				if (RightToLeft == RightToLeft.Yes)
				{
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				SizeF textSize = SafeGraphics.ReferenceGraphics.MeasureString(Text, Font, newWidth, sf);
				return Convert.ToInt32(textSize.Height) + 9;
			}
		}

		/// <summary>
		/// Handler when size or location changes to label. Auto-sizes when required.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any width change recomputes the height from the wrapped text and forces the height
			// to be applied.
			if (Width != width)
			{
				specified |= BoundsSpecified.Height;

				height = SizeControlBasedOffOfText(height, width);
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		#region IColorableControl

		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.Label,
					ElementType = ElementType.Text,
					ApplyColor = color => ForeColor = color
				}
			};
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		#endregion
	}
}
