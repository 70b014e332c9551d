/*
 * Base for frame shapes: subclasses supply an outer Bounds and an inner ContentBounds and build a
 * GraphicsPath and Region from them, while Padding and BorderSize, which separate the two edges,
 * default to Padding.Empty.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// Abstract class.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal abstract class FrameShape
	{
		public abstract Rectangle Bounds
		{
			get;
			set;
		}

		public abstract Rectangle ContentBounds
		{
			get;
			set;
		}

		public abstract GraphicsPath CreatePath();
		public abstract Region CreateRegion();

		public virtual Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				_padding = value;
			}
		}

		public virtual Padding BorderSize
		{
			get
			{
				return _borderSize;
			}
			set
			{
				_borderSize = value;
			}
		}

		private Padding _borderSize = Padding.Empty;
		private Padding _padding = Padding.Empty;
	}
}
