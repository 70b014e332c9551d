/*
 * An 8x8 grid of color swatches backed by mpc, with 48 preset colors from a fixed table followed
 * by 16 user slots that start empty and paint white. The selection is the 1-based index
 * mSelectedColor (1 to 64). Mouse clicks, arrow keys and the SelectedColor setter change it and
 * then call ChangeSelectionRectangle, which moves the dotted frame and reports the color through
 * OnColorChanged and SelectedColorChanged. OnColorChanged writes the color back through the
 * SelectedColor setter, which looks it up in mpc by RGB. Right-clicking a user slot opens a
 * ColorDialog, and a confirmed color is stored in that slot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor
{
	class CustomColorsPalette: Control
	{	
		/// <summary>
		/// Stored by the first constructor; the parameterless constructor leaves it null.
		/// </summary>
		IWindowsFormsEditorService _winFormsEditorService;

		#region Fields 
		/// <summary>
		/// 1-based index of the cell under the mouse, or 0 when the mouse is over no cell.
		/// </summary>
		private int			mHoverColor;
		private int			mSelectedColor = 1;
		/// <summary>
		/// Stays zero-sized until ChangeSelectionRectangle first runs, so no frame is drawn at
		/// start even though slot 1 is selected.
		/// </summary>
		private Rectangle	mSelectionRect = new Rectangle(0,0,0,0);
		private Color[] 	mpc = new Color[64];
		/// <summary>
		/// 1-based index of the first user slot; 0-based slots 48 to 63 hold user colors.
		/// </summary>
		private const int FIRST_CUSTOM_COLOR = 49;
		#endregion

		#region Constructors / destructor
		public CustomColorsPalette(IWindowsFormsEditorService winFormsEditorService)
		{
			_winFormsEditorService = winFormsEditorService;

			BackColor = SystemColors.Control;
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			InitCustomColors();
		}
		public CustomColorsPalette()
		{
			_winFormsEditorService = null;
			BackColor = SystemColors.Control;
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			InitCustomColors();
		}
		#endregion 

		#region Private methods
		private void InitCustomColors()
		{
			int[ , ]	init = new int[,] 
						{{255, 255, 255}, {255, 192, 192}, {255, 224, 192}, {255, 255, 192}, 
						 {192, 255, 192}, {192, 255, 255}, {192, 192, 255}, {255, 192, 255}, 
						 {224, 224, 224}, {255, 128, 128}, {255, 192, 128}, {255, 255, 128}, 
						 {128, 255, 128}, {128, 255, 255}, {128, 128, 255}, {255, 128, 255}, 
						 {192, 192, 192}, {255, 0, 0}, {255, 128, 0}, {255, 255, 0}, 
						 {0, 255, 0}, {0, 255, 255}, {0, 0, 255}, {255, 0, 255}, 
						 {128, 128, 128}, {192, 0, 0}, {192, 64, 0}, {192, 192, 0}, 
						 {0, 192, 0}, {0, 192, 192}, {0, 0, 192}, {192, 0, 192}, 
						 {64, 64, 64}, {128, 0, 0}, {128, 64, 0}, {128, 128, 0}, 
						 {0, 128, 0}, {0, 128, 128}, {0, 0, 128}, {128, 0, 128}, 
						 {0, 0, 0}, {64, 0, 0}, {128, 64, 64}, {64, 64, 0}, 
						 {0, 64, 0}, {0, 64, 64}, {0, 0, 64}, {64, 0, 64}};
			
			// Init all standard colors
			for (int i = 0; i <= init.GetUpperBound(0); i++)
			{
				mpc[i] = Color.FromArgb(init[i,0], init[i,1], init[i,2]);
			}

			// Init empty user defined colors
			for (int i = init.GetUpperBound(0)+1; i <= mpc.GetUpperBound(0); i++)
			{
				mpc[i] = Color.Empty;
			}
		}
		/// <summary>
		/// Cells sit on a 24-pixel pitch offset by (3,2), each 20 by 20. For example, x=2, y=1
		/// gives (51,26,20,20).
		/// </summary>
		private Rectangle GetColorRectangle(int x, int y)
		{
			return new Rectangle(x*24+3, y*24+2, 20, 20);
		}
		/// <summary>
		/// Bottom-left, bottom-right and top-right corners, used to draw a light bottom and right
		/// edge for a sunken look.
		/// </summary>
		private Point[] GetLowerPointsFromRect(Rectangle rc)
		{
			Point[] pc = new Point[3];

			pc[0] = new Point(rc.Left, rc.Bottom);
			pc[1] = new Point(rc.Right, rc.Bottom);
			pc[2] = new Point(rc.Right, rc.Top);

			return pc;
		}
		/// <summary>
		/// Converts a 1-based index to its cell, enlarged by one pixel. For example, 10 becomes 9,
		/// which is x=1, y=1, giving (27,26,20,20) inflated to (26,25,22,22).
		/// </summary>
		private Rectangle GetRectangleFromIndex(int index)
		{
			index--;
			int x = index % 8;
			int y = index / 8;
			Rectangle rc =  GetColorRectangle(x,y);
			rc.Inflate(1,1);

			return rc;
		}
		/// <summary>
		/// Returns the 1-based index of the first empty user slot. For example, with 0-based slots
		/// 48 and 49 filled it returns 51. When all user slots are filled it returns 49, so the
		/// first user slot is overwritten.
		/// </summary>
		private int GetFirstFreeCustomColor()
		{
			for (int i = 48; i <= mpc.GetUpperBound(0); i++)
			{
				if (mpc[i] == Color.Empty)
				{
					return i+1;
				}
			}
			return FIRST_CUSTOM_COLOR;
		}
		#endregion

		#region Override methods
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawStandardPalette(e.Graphics);
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Down)
			{
				// Moving down is allowed only while the result stays at or below 64.
				if (mSelectedColor + 8 < 65)
				{
					mSelectedColor = mSelectedColor + 8;
					ChangeSelectionRectangle();
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			for (int y = 0; y < 8; y++)
			{
				for (int x = 0; x < 8; x++)
				{
					Rectangle rc = GetColorRectangle(x, y);
					// Inflating by 2 gives a 24-pixel hit area, matching the pitch, so neighboring
					// cells leave no gaps between them.
					rc.Inflate(2, 2);
					if (rc.Contains(e.X, e.Y))
					{
						// Row-major, 1-based: y*8+x+1, the same order DrawStandardPalette uses to
						// walk mpc.
						mSelectedColor = (((y*8)+x)+1);

						// A right-click on a custom slot (49-64) opens the color dialog. The
						// chosen color is stored through SelectedColor while the index still
						// points at the clicked slot.
						if(mSelectedColor > 48 && e.Button == MouseButtons.Right)
						{
							OnOpenColorDialog(mpc[mSelectedColor-1]);
							return;
						}

						ChangeSelectionRectangle();
						return;
					}
				}
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			for (int y = 0; y < 8; y++)
			{
				for (int x = 0; x < 8; x++)
				{
					Rectangle rc = GetColorRectangle(x, y);
					rc.Inflate(2, 2);
					if (rc.Contains(e.X, e.Y))
					{
						// right index from mouse position
						int i = (((y*8)+x)+1);
						// Only a change of cell invalidates anything: first the old cell, unless
						// there was none, then the new one.
						if (i != mHoverColor)
						{
							if (mHoverColor != 0)
							{
								InvalidateHoverRect(mHoverColor);
							}
							mHoverColor = i;
							InvalidateHoverRect(mHoverColor);
						}
						return;
					}
				}
			}

			// clear hover color
			if (mHoverColor != 0)
			{
				InvalidateHoverRect(mHoverColor);
			}
			mHoverColor = 0;
		}
		
		private void InvalidateHoverRect(int index)
		{
			// The area invalidated extends 5 pixels beyond the cell so borders around it are also
			// repainted.
			Rectangle rc = GetRectangleFromIndex(mHoverColor);
			rc.Inflate(5,5);
			Invalidate(rc);
		}
		#endregion

		#region Drawing methodes
		void DrawStandardPalette(Graphics g)
		{
			Brush b;
			Rectangle rc;
			Pen pen = new Pen(Color.Black, 1.0f);
			Pen penColorsBorderDark = new Pen(ControlPaint.Dark(BackColor));
			Pen penColorsBorderDarkDark = new Pen(ControlPaint.DarkDark(BackColor));
			Pen penColorsBorderLightLight = new Pen(ControlPaint.LightLight(BackColor));
			int i = 0;

			// Clear background
			g.Clear(BackColor);

			// Draw standard palette
			for (int y=0; y < 8; y++)
			{
				for (int x=0; x < 8; x++)
				{
					rc = GetColorRectangle(x, y);
					// i walks mpc from 0 to 63 in the same row-major order as the hit tests; empty
					// slots paint white.
					b = new SolidBrush(mpc[i] == Color.Empty ? Color.White : mpc[i]);
					i++;
					g.FillRectangle(b, rc);
					
					// Draw shadows
					g.DrawRectangle(penColorsBorderDarkDark, rc);
					g.DrawLines(penColorsBorderLightLight, GetLowerPointsFromRect(rc));
					rc.Inflate(-1,-1);
					
					// Draw color rectangle
					g.DrawRectangle(penColorsBorderDark, rc);
					g.DrawLines(penColorsBorderLightLight, GetLowerPointsFromRect(rc));

					b.Dispose();
				}
			}		

			// Draw selection rectangle if we have a selected color
			if (mSelectionRect.Width > 0)
			{
				pen.DashStyle = DashStyle.Dot;
				g.DrawRectangle(pen, mSelectionRect);
				pen.Dispose();
			}
			
			penColorsBorderDark.Dispose();
			penColorsBorderDarkDark.Dispose();
			penColorsBorderLightLight.Dispose();		
		}
		#endregion

		#region Methodes
		private void ChangeSelectionRectangle()
		{
			Rectangle rc = mSelectionRect;
			int i = mSelectedColor - 1;
			// An index outside mpc leaves the frame and the color unchanged.
			if (i < mpc.GetLowerBound(0) || i > mpc.GetUpperBound(0))
			{
				return;
			}
			rc.Inflate(5,5);
			// The old frame area is invalidated first, when there is one, so the previous dotted
			// frame is erased.
			if (mSelectionRect.Width != 0)
				Invalidate(rc);
			mSelectionRect = GetRectangleFromIndex(mSelectedColor);
			rc = mSelectionRect;
			rc.Inflate(5,5);
			Invalidate(rc);
			// Passing mpc[i] to OnColorChanged runs the SelectedColor setter, which finds this RGB
			// in mpc and returns without writing a slot.
			OnColorChanged(mpc[i]);
		}
		#endregion

		internal event EventHandler SelectedColorChanged;
		protected virtual void OnColorChanged(Color color)
		{
			// Goes through the setter, so the selection index follows the color.
			SelectedColor = color;

			if (SelectedColorChanged != null)
			{
				SelectedColorChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnOpenColorDialog(Color color)
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = color;
			cd.FullOpen = true;
			// The chosen color is applied only when the dialog is confirmed.
			if (cd.ShowDialog() == DialogResult.OK)
				OnColorChanged(cd.Color);
		}

		#region Public methodes
		/// <summary>
		/// Get and Set currently selected color 
		/// </summary>
		public Color SelectedColor
		{
			get
			{
				Color color = mpc[mSelectedColor-1];
                // Empty user slots read as white, matching how they are painted.
                color = color == Color.Empty ? Color.White : color;
                return Utils.CheckKnownColors(color);
            }
			set
			{
				Color	color = value;
				
				// search for color in current colors
				for (int i = 0; i <= mpc.GetUpperBound(0); i++)
				{
					// Matches on RGB only, and the first match wins. Empty slots also have RGB
					// 0,0,0, but the black preset comes before them.
					if ((mpc[i].R == color.R) && (mpc[i].G == color.G) && (mpc[i].B == color.B))
					{
						// A found color only moves the index; no repaint is requested here.
						mSelectedColor = i + 1;
						return;
					}
				}

				// if we need to add new color search first free position
				if (mSelectedColor < FIRST_CUSTOM_COLOR)
				{
					mSelectedColor = GetFirstFreeCustomColor();
				}
				
				// set new color and repaint control
				mpc[mSelectedColor - 1] = color;
				ChangeSelectionRectangle();
			}
		}

		public bool ProcessKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Down:
					if (mSelectedColor + 8 < 65)
					{
						mSelectedColor = mSelectedColor + 8;
						this.ChangeSelectionRectangle();
					}
					// Arrow keys report true even at an edge, so they count as handled. Left and
					// Right run through the grid in reading order, so Right from 8 goes to 9.
					return true;
				case Keys.Up:
					if (mSelectedColor - 8 > 0)
					{
						mSelectedColor = mSelectedColor - 8;
						this.ChangeSelectionRectangle();
					}
					return true;
				case Keys.Left:
					if (mSelectedColor != 1)
					{
						mSelectedColor--;
						this.ChangeSelectionRectangle();
					}
					return true;
				case Keys.Right:
					if (mSelectedColor != 64)
					{
						mSelectedColor++;
						this.ChangeSelectionRectangle();
					}
					return true;
			}
			return false;
		}
		#endregion
	}

}
