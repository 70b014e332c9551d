/*
 * Carries the settings used to lay out one piece of chart text: font, color, anchor, alignments,
 * rotation angle, size limits and vertical flags. ChartPlane reads IsVertical, ExternalBounds,
 * Font and Angle when it measures. A zero ExternalBounds dimension there means the output region
 * is used as the limit.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Defines the style of the displayed text.
	/// </summary>
	internal sealed class TextStyle2 : ICloneable
	{
        #region Members

        private bool isVertical;
        private bool? verticalLabelAxis;
	    private string direction;
	    private string writingMode;
	    /// <summary>
	    /// Width and height limits for measuring. MaxWidth and MaxHeight truncate them to int, so
	    /// 12.9 gives 12.
	    /// </summary>
	    private SizeF externalBounds;
	    private FontInfo font;
	    private TextAnchor anchor = TextAnchor.TopLeft;
	    private Color color = Color.Black;
	    /// <summary>
	    /// Measured in degrees. ChartPlane converts it with π/180 and treats values within
	    /// float.Epsilon of zero as unrotated.
	    /// </summary>
	    private float angle;
	    private StringAlignmentEx alignment = StringAlignmentEx.Center;
	    private StringAlignmentEx lineAlignment = StringAlignmentEx.Center;

		#endregion Private fields

		#region Public fields

		public int MaxHeight
		{
			get { return (int)externalBounds.Height; }
		}

		public int MaxWidth
		{
			get { return (int)externalBounds.Width; }
		}

		public bool IsVertical
		{
			get { return isVertical; }
			set { isVertical = value; }
		}

		public bool? VerticalLabelAxis
		{
			get { return this.verticalLabelAxis; }
			set { this.verticalLabelAxis = value; }
		}

		public string Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}

		public string WritingMode
		{
			get { return this.writingMode; }
			set { this.writingMode = value; }
		}

		public SizeF ExternalBounds
		{
			get { return this.externalBounds; }
			set { this.externalBounds = value; }
		}

		public FontInfo Font
		{
			get { return this.font; }
			set { this.font = value; }
		}

		/// <summary>
		/// Returns the same font as Font but has no setter.
		/// </summary>
		public FontInfo SysFont
		{
			get { return this.font; }
		}

		public TextAnchor Anchor
		{
			get { return this.anchor; }
			set { this.anchor = value; }
		}

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		public float Angle
		{
			get { return this.angle; }
			set { this.angle = value; }
        }

        public StringAlignmentEx Alignment
        {
			get { return this.alignment; }
			set { this.alignment = value; }
        }

        public StringAlignmentEx LineAlignment
        {
			get { return this.lineAlignment; }
			set { this.lineAlignment = value; }
        }

        #endregion Private fields

        #region Implementation of ICloneable

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so any reference-type field is shared with the
        /// copy.
        /// </summary>
        public object Clone()
        {
			return this.MemberwiseClone();
		}
		#endregion Implementation of ICloneable
	}
}
