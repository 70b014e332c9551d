/*
 * Draws a blue outline around the selected cells of a list designer's grid as an adorner glyph.
 * The adorner holds one glyph, which reads the view model each time it paints. It merges the
 * directly selected cells with the cells of the selected columns and rows, and it gets their
 * dimensions as a row-by-column table. A border is drawn only on the sides where the neighbouring
 * cell is not selected, so each contiguous selected block gets a single outline.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
{
	internal class CellSelectionAdorner
	{
		public Adorner Adorner { get; private set; }

		public GridViewModel ViewModel { get; private set; }

		/// <summary>
		/// Builds the adorner on the designer's behavior service and gives it one decoration glyph,
		/// which reads the selection back through this object.
		/// </summary>
		public CellSelectionAdorner(GridViewModel viewModel)
		{
			ViewModel = viewModel;
			Adorner = new Adorner(viewModel.Designer.BehaviorService);
			Adorner.Glyphs.Add(new CellDecorationGlyph(this));
		}

		private class CellDecorationGlyph : Glyph
		{
			private CellSelectionAdorner Adorner { get; set; }

			private ListDesigner Designer => Adorner.ViewModel.Designer;

			private GridViewModel ViewModel => Adorner.ViewModel;

			public CellDecorationGlyph(CellSelectionAdorner adorner) : base(adorner.ViewModel.Behavior)
			{
				Adorner = adorner;
			}

			/// <summary>
			/// Covers the designer control's full size, placed where the control sits in
			/// adorner-window coordinates, and is empty when there is no designer.
			/// </summary>
			public override Rectangle Bounds
			{
				get
				{
					if (Designer == null)
					{
						return default;
					}

					return new Rectangle(0, 0, Designer.Width, Designer.Height)
					{
						Location = Designer.BehaviorService.ControlToAdornerWindow(Designer),
					};
				}
			}

			public override IComponent Component => Designer.Component;

			public override Control ComponentDesigner => Designer;

			/// <summary>
			/// Returns no cursor for any point.
			/// </summary>
			public override Cursor GetHitTest(Point p)
			{
				return null;
			}

			private void DrawSelection(Graphics graphics)
			{
				// Distinct keeps a cell once even when it is selected directly and also through
				// its row or column.
				var selectedCells = ViewModel.SelectedCells.Concat(ViewModel.GetCellsForColumns(ViewModel.SelectedColumns)).Concat(ViewModel.GetCellsForRows(ViewModel.SelectedRows)).Distinct().ToList();
				var selectedCellDimensions = ViewModel.GetGridCellDimensions(selectedCells);
				using (var pen = new Pen(Color.FromArgb(53, 116, 216), 3))
				{
					if (!selectedCells.Any())
					{
						return;
					}

					for (var row = 0; row < ViewModel.Rows.Count; row++)
					{
						for (var col = 0; col < ViewModel.Columns.Count; col++)
						{
							// The table is indexed [row, col] and holds null where no selected
							// cell lies; the neighbour tests below rely on that, and they check
							// the grid edges before indexing.
							var cellDimensions = selectedCellDimensions[row, col];
							if (cellDimensions == null)
							{
								continue;
							}

							var selectionRect = new Rectangle(cellDimensions.Left, cellDimensions.Top, cellDimensions.Width, cellDimensions.Height);
							// Cell dimensions are relative to the designer, so offsetting by
							// Bounds moves them into adorner coordinates.
							selectionRect.Offset(Bounds.Left, Bounds.Top);

							// If left is not selected
							if (col - 1 < 0 || selectedCellDimensions[row, col - 1] == null)
							{
								graphics.DrawLine(pen, selectionRect.Left, selectionRect.Top, selectionRect.Left, selectionRect.Top + selectionRect.Height);
							}

							// If top is not selected
							if (row - 1 < 0 || selectedCellDimensions[row - 1, col] == null)
							{
								// Horizontal edges extend one pixel left and two right, so they
								// overlap the ends of the 3-pixel vertical edges and close the
								// corners.
								graphics.DrawLine(pen, selectionRect.Left - 1, selectionRect.Top, selectionRect.Left + selectionRect.Width + 2, selectionRect.Top);
							}

							// If right is not selected
							if (col + 1 >= ViewModel.Columns.Count || selectedCellDimensions[row, col + 1] == null)
							{
								graphics.DrawLine(pen, selectionRect.Left + selectionRect.Width, selectionRect.Top, selectionRect.Left + selectionRect.Width, selectionRect.Top + selectionRect.Height);
							}

							// If bottom is not selected
							if (row + 1 >= ViewModel.Rows.Count || selectedCellDimensions[row + 1, col] == null)
							{
								graphics.DrawLine(pen, selectionRect.Left - 1, selectionRect.Top + selectionRect.Height, selectionRect.Left + selectionRect.Width + 2, selectionRect.Top + selectionRect.Height);
							}
						}
					}
				}
			}

			public override void Paint(PaintEventArgs e)
			{
				if (e == null)
				{
					return;
				}

				DrawSelection(e.Graphics);
			}
		}
	}
}
