/*
 * A link label that takes its font and text alignment from the LabelEx entry of a ControlRendering
 * built on the given service provider. After the base paint it draws a border whose style and
 * edges come from BorderEdgeStyle and BorderEdges. Its height follows its text: GetPreferredSize
 * and SetBoundsCore both pass through SizeControlBasedOffOfText, which measures the text at a
 * given width and adds fixed padding.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	[ToolboxItem(false)]
	internal class LinkLabelEx : LinkLabel, ILayoutControl, ILayoutIndentable
    {
        #region Fields (7)

        private Edges _borderEdges;
		private EdgeStyle _borderEdgeStyle;		
		private System.IServiceProvider _serviceProvider;
		private ControlRendering _controlRendering;
		private LabelInfo _controlInfo;
		private int _indentions;
		
		private const int TopTextOffset = 9;

        #endregion Fields 

        #region Constructors (1)

        public LinkLabelEx(IServiceProvider serviceProvider)
		{
			UseCompatibleTextRendering = true;
			_serviceProvider = serviceProvider;
            _controlRendering = new ControlRendering(serviceProvider);
			this._borderEdges = Edges.All;
			this._borderEdgeStyle = EdgeStyle.None;			
			// The next two lines read TextAlign and Font from this result, so the info registered
			// for LabelEx must be a LabelInfo.
			_controlInfo = _controlRendering.ControlInfo(typeof(LabelEx)) as LabelInfo;
			this.TextAlign = _controlInfo.TextAlign;
            this.Font = _controlInfo.Font;
        }
        #endregion Constructors

        #region Properties (6)

        public ControlInfo ControlInfo => _controlInfo;

        public int Indentions
		{
			get 
			{				
                return _indentions; 
			}
            set { _indentions = value; }
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use BorderEdgeStyle and BorderEdges.")]
		public override BorderStyle BorderStyle
		{
			get 
			{
				return base.BorderStyle;
			}
			set 
			{
				base.BorderStyle = value;
			}
		}
		
		public EdgeStyle BorderEdgeStyle
		{
			get 
			{
				return _borderEdgeStyle;
			}
            set { _borderEdgeStyle = value; }
		}
		
		public Edges BorderEdges
		{
			get 
			{
				return _borderEdges;
			}
            set { _borderEdges = value; }
		}

		#endregion Properties 

        #region Methods (2)

        // Protected Methods (2) 

        protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			ControlRendering cr = new ControlRendering(_serviceProvider);
			// The border is drawn after the base paint, so it lies on top of the link text.
			cr.DrawBorder(this, pe, BorderEdgeStyle, BorderEdges);
        }

        public override Size GetPreferredSize(Size proposedSize)
		{
			Size bounds = base.GetPreferredSize(proposedSize);
			// Only the height is replaced by the text-based one; the width proposed by the base is
			// kept.
			int height = SizeControlBasedOffOfText(bounds.Height, bounds.Width);

			bounds.Height = height;

			return bounds;
		}

        private int SizeControlBasedOffOfText(int height, int newWidth)
        {
            // With empty text nothing is measured and the incoming height is returned unchanged.
            if (Text.Length == 0)
                return height;
            using (var sf = new StringFormat())
            using (var measureGraphics = CreateGraphics())
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                if (RightToLeft == RightToLeft.Yes)
                {
                    sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
                var strLen = measureGraphics.MeasureString(this.Text, this.Font, newWidth, sf);
                // The measured height is rounded by Convert.ToInt32, which rounds halves to even,
                // and 9 pixels of padding are added; for example, a measured 15.5 gives 16 + 9 =
                // 25.
                return System.Convert.ToInt32(strLen.Height) + 9;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{			
			// Only a width change recomputes the height. Adding the Height flag makes the base
			// apply the computed height even when the caller asked to set only the width.
			if(this.Width != width)
			{
				specified |= BoundsSpecified.Height;
				height = SizeControlBasedOffOfText(height, width);
			}			
			
			base.SetBoundsCore(x, y, width, height, specified);
		}

		#endregion Methods 
	}
}
