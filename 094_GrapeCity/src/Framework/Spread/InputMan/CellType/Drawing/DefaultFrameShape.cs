namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

	// Summary:
	//     Represents a preset visual shape of a default frame element.
	internal class DefaultFrameShape : RectangleFrameShape
	{
		// Static Fields
		// The shared graphics object that is used for create all frame shape region.
		private static Graphics DefaultGraphics = Graphics.FromImage(new Bitmap(1, 1));

		private bool _useSystemVisualStyle = true;

		// Summary:
		// Gets or sets whether the system visual style is used.
		public bool UseSystemVisualStyle
		{
			get { return _useSystemVisualStyle; }
			set
			{
				if (_useSystemVisualStyle != value)
				{
					_useSystemVisualStyle = value;
				}
			}
		}

		// Summary:
		//     Initializes a new instance of the DefaultFrameShape class.
		public DefaultFrameShape() : this(true)
		{
		}

		// Summary:
		//     Initializes a new instance of the DefaultFrameShape class.
		//
		// Parameters:
		//   useSystemVisualStyle:
		//     If true it means use system visual style, otherwise not.
		public DefaultFrameShape(bool useSystemVisualStyle)
		{
			_useSystemVisualStyle = useSystemVisualStyle;
		}
		// Summary:
		// Create a new region from the current visual style.
		// Returns:
		//     Returns a new region you create.
		public override System.Drawing.Region CreateRegion()
		{
			// The themed tooltip region is used only when the caller asked for it, styles are
			// active and the element exists; otherwise the plain rectangle.
			if (this.UseSystemVisualStyle
				&& Application.RenderWithVisualStyles
				&& VisualStyleRenderer.IsElementDefined(VisualStyleElement.ToolTip.Standard.Normal))
			{
				VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
				IntPtr hrgnResult = IntPtr.Zero;
				// A device context from the shared 1x1 bitmap is enough, since only the region
				// outline is needed, not any drawing.
				IntPtr dc = DefaultFrameShape.DefaultGraphics.GetHdc();
				try
				{
					NativeMethods.RECT rect = new NativeMethods.RECT(this.Bounds);
					UnsafeNativeMethods.GetThemeBackgroundRegion(renderer.Handle, dc,
						renderer.Part, renderer.State, ref rect, ref hrgnResult);
					// A null result means the theme produced no region; callers must handle null.
					if (hrgnResult == IntPtr.Zero) return null;
					// FromHrgn copies the region, so the finally block can delete the native
					// handle even after it is returned.
					return System.Drawing.Region.FromHrgn(hrgnResult);
				}
				finally
				{										
					if (dc != IntPtr.Zero)
					{
						DefaultFrameShape.DefaultGraphics.ReleaseHdc(dc);
					}

					if(hrgnResult != IntPtr.Zero)
					{
						UnsafeNativeMethods.DeleteObject(hrgnResult);
					}				
				}
			}
			else
			{
				return new Region(this.Bounds);
			}			
		}
	}
}
