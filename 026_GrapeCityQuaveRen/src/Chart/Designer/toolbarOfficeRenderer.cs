using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// The Renderer to redraw menus and toolbars in OFFICE XP style.
	/// </summary>
	internal class CustomToolStripRenderer : ToolStripProfessionalRenderer
	{
		#region Fields (3)

		/// <summary>
		/// Width of the arrow section at the right edge of a drop-down button. The border rectangle
		/// below repeats it as a literal 12, so both must change together. For example, on a button
		/// 40 wide the arrow section spans x 28 to 40.
		/// </summary>
		private const int CDROPDOWN_WIDTH = 12;							
		private System.Drawing.Color normalStartColor = OfficeColors.NormalStartColor;
		private System.Drawing.Color normalEndColor = OfficeColors.NormalEndColor;

		#endregion Fields 

		#region Constructors (1)

		/// <summary>
		/// Create a new instance of the CustomToolStripRenderer class.
		/// </summary>
		public CustomToolStripRenderer() : base(new CustomColors())
		{
		}

		#endregion Constructors

		#region Methods (2)

		// Protected Methods (2) 

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			Graphics g = e.Graphics;
			// The bounds start at the origin because the Graphics passed in is already in the
			// strip's own coordinates.
			Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
			using( Brush b = new LinearGradientBrush(bounds, normalStartColor, normalEndColor, LinearGradientMode.Vertical) )
			{
				g.FillRectangle(b, bounds);
			}


		}

		///<summary>
		///Render the background for Drop Down Buttons.
		///</summary>
		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);
			ToolStripDropDownButton tsb = (e.Item as ToolStripDropDownButton);
			if(tsb != null)
			{
				if(tsb.Selected)
				{
					using(Brush b = new LinearGradientBrush(bounds, OfficeColors.HotStartColor, OfficeColors.HotEndColor, LinearGradientMode.Vertical))
					{
						g.FillRectangle(b, bounds);
					}
					using(Pen p = new Pen(ColorTable.ButtonSelectedBorder) )
					{
						// Widths and heights are reduced by one because a drawn rectangle covers
						// one pixel more than its size. Without this, the right and bottom edges
						// would fall outside the item. The second rectangle outlines the arrow
						// section separately.
						g.DrawRectangles(p, new RectangleF[]{new Rectangle(bounds.X,bounds.Y, bounds.Width-1, bounds.Height-1),
													   new Rectangle(bounds.X + (bounds.Width - CDROPDOWN_WIDTH), bounds.Y, 12, bounds.Height-1) });
					}
				}
				else
				{
					using(Brush b = new LinearGradientBrush(bounds, normalStartColor, normalEndColor, LinearGradientMode.Vertical) )
					{
						g.FillRectangle(b, bounds);
					}
				}

				// define if a button needes to draw buton a bitmap
				if(tsb.DropDown is IOwnerDrawButton)
				{
					((IOwnerDrawButton)tsb.DropDown).Draw(g, bounds, true, false, false);
					// additionally draw the arrow for angle buttons
					if (tsb.DropDown is AngleToolBtn)
	                    this.DrawArrow(new ToolStripArrowRenderEventArgs(g, e.Item, new Rectangle(bounds.Right - CDROPDOWN_WIDTH, bounds.Y, CDROPDOWN_WIDTH, bounds.Height), SystemColors.ControlText, ArrowDirection.Down));
				}
			}
		}

		#endregion Methods


	}

	/// <summary>
	/// Selected, checked and pressed states all return the same hot gradient, so on these strips
	/// they look identical.
	/// </summary>
	internal class CustomColors : ProfessionalColorTable
	{
		public CustomColors()
		{
		}

		/// <summary>
		/// Gets the starting color of the gradient used when a top-level ToolStripMenuItem is selected.
		/// </summary>
		public override Color MenuItemSelectedGradientBegin
		{
			get
			{
				return OfficeColors.HotStartColor;
			}
		}

		/// <summary>
		/// Gets the end color of the gradient used when a top-level ToolStripMenuItem is selected.
		/// </summary>
		public override Color MenuItemSelectedGradientEnd
		{
			get
			{
				return OfficeColors.HotEndColor;
			}
		}

		/// <summary>
		/// Gets the starting color of the gradient used in the ToolStripDropDownButton.
		/// </summary>
		public override Color ButtonSelectedGradientBegin
		{
			get
			{
				return OfficeColors.HotStartColor;
			}
		}

		/// <summary>
		/// Gets the end color of the gradient used in the ToolStripDropDownButton.
		/// </summary>
		public override Color ButtonSelectedGradientEnd
		{
			get
			{
				return OfficeColors.HotEndColor;
			}
		}

		/// <summary>
		/// Gets the starting color of the gradient used in the ToolStripButton.
		/// </summary>
		public override Color ButtonCheckedGradientBegin
		{
			get
			{
				return OfficeColors.HotStartColor;
			}
		}
		/// <summary>
		/// Gets the end color of the gradient used in the ToolStripButton.
		/// </summary>
		public override Color ButtonCheckedGradientEnd
		{
			get
			{
				return OfficeColors.HotEndColor;
			}
		}

		/// <summary>
		/// Gets the starting color of the gradient used when a button is pressed.
		/// </summary>
		public override Color ButtonPressedGradientBegin
		{
			get
			{
				return OfficeColors.HotStartColor;
			}
		}
		/// <summary>
		/// Gets the end color of the gradient used when a button is pressed.
		/// </summary>
		public override Color ButtonPressedGradientEnd
		{
			get
			{
				return OfficeColors.HotEndColor;
			}
		}
	}
}
