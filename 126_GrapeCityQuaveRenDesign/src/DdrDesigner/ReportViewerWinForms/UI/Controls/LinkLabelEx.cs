/*
 * A link label that takes its font and text alignment from the rendering info for `LabelEx` and
 * draws its own border edges on top of the base painting. Its height follows its text:
 * `GetPreferredSize` and `SetBoundsCore` both call `SizeControlBasedOffOfText`, which measures the
 * text wrapped to a given width and adds a fixed offset. Because of this, any change in width also
 * resets the height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    internal class LinkLabelEx : LinkLabel, ILayoutControl, ILayoutIndentable
    {
        private Edges _borderEdges;
        private EdgeStyle _borderEdgeStyle;
        private IServiceProvider _serviceProvider;
        private ControlRendering _controlRendering;
        private LabelInfo _controlInfo;
        private int _indentions;
        /// <summary>
        /// Extra pixels added to the measured text height to give the final control height.
        /// </summary>
        private const int TopTextOffset = 9;

        public LinkLabelEx(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _controlRendering = new ControlRendering(serviceProvider);
            _borderEdges = Edges.All;
            _borderEdgeStyle = EdgeStyle.None;
            // The rendering info for `LabelEx` is cast to `LabelInfo` because the next line reads
            // `TextAlign` from it.
            _controlInfo = _controlRendering.ControlInfo(typeof(LabelEx)) as LabelInfo;
            TextAlign = _controlInfo.TextAlign;

            Font = _controlInfo.Font;
        }

        /// <summary>
        /// Control Type
        /// </summary>
        public ControlInfo ControlInfo
        {
            get
            {
                return _controlInfo;
            }
        }

        /// <summary>
        /// Gets or sets the number to indent the label from other controls.
        /// </summary>
        public int Indentions
        {
            get
            {
                return _indentions;
            }
            set
            {
                _indentions = value;
            }
        }

        /// <summary>
        /// Hidden from the editor; borders are painted from `BorderEdgeStyle` and `BorderEdges`
        /// instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please use BorderEdgeStyle and BorderEdges.")]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the border edge style for the control.
        /// </summary>
        public EdgeStyle BorderEdgeStyle
        {
            get { return _borderEdgeStyle; }
            set { _borderEdgeStyle = value; }
        }

        /// <summary>
        /// Gets or sets the border edges for the control.
        /// </summary>
        /// <remarks>
        /// If the BorderEdgeStyle is not EdgeStyle.None, then one or more of your
        /// edges will be set to the border style.
        /// </remarks>
        public Edges BorderEdges
        {
            get { return _borderEdges; }
            set { _borderEdges = value; }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            var render = new ControlRendering(_serviceProvider);
            // The border is drawn after the base paint, so it appears over the link text and
            // background.
            render.DrawBorder(this, pe, BorderEdgeStyle, BorderEdges);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            var size = base.GetPreferredSize(proposedSize);
            size.Height = SizeControlBasedOffOfText(size.Height, size.Width);
            return size;
        }

        private int SizeControlBasedOffOfText(int height, int newWidth)
        {
            // With empty text there is nothing to measure, so the height passed in is kept.
            if (Text.Length == 0)
                return height;
            using (var format = new StringFormat())
            using (var graphics = CreateGraphics())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                if (RightToLeft == RightToLeft.Yes)
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                // The text is measured within the given width so that it wraps. For example, a
                // measured height of 26.4 rounds to 26, and adding 9 gives 35 px.
                var newSize = graphics.MeasureString(Text, Font, newWidth, format);
                return Convert.ToInt32(newSize.Height) + TopTextOffset;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // When the width changes, `Height` is added to the specified bounds so that the base
            // applies the recomputed height. Calls that keep the same width pass their height
            // through unchanged.
            if (Width != width)
            {
                specified |= BoundsSpecified.Height;
                height = SizeControlBasedOffOfText(height, width);
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
