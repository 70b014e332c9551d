/*
 * Maps a sheet's view options onto its SheetView model, mostly as direct reads and writes. The
 * combined, vertical and horizontal gridline flags are kept consistent with each other: an unset
 * directional flag counts as shown. Scroll position is stored in Margins as row (First) and column
 * (Second). When panes are frozen, the scroll position is read from the pane anchor, and the
 * frozen rows or columns act as a lower bound on writes.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
	internal class WorksheetViewSettings : IWorksheetView
	{
		public bool DisplayRightToLeft
		{
			get
			{
				return this.sheet.SheetView.IsRightToLeft;
			}
			set
			{
				this.sheet.SheetView.IsRightToLeft = value;
			}
		}

		public bool DisplayFormulas
		{
			get
			{
				return this.sheet.SheetView.ShowFormulas;
			}
			set
			{
				this.sheet.SheetView.ShowFormulas = value;
			}
		}

		public bool DisplayGridlines
		{
			get
			{
				return this.sheet.SheetView.ShowGridlines;
			}
			set
			{
				this.sheet.SheetView.ShowGridlines = value;
				// The combined switch also overwrites both directional flags, so any earlier
				// per-direction choice is lost.
				this.sheet.SheetView.ShowHorizontalGridlines = new bool?(value);
				this.sheet.SheetView.ShowVerticalGridlines = new bool?(value);
			}
		}

		public bool DisplayHeadings
		{
			get
			{
				return this.sheet.SheetView.ShowHeadings;
			}
			set
			{
				this.sheet.SheetView.ShowHeadings = value;
			}
		}

		public bool DisplayOutline
		{
			get
			{
				return this.sheet.SheetView.ShowOutline;
			}
			set
			{
				this.sheet.SheetView.ShowOutline = value;
			}
		}

		public bool DisplayRuler
		{
			get
			{
				return this.sheet.SheetView.ShowRuler;
			}
			set
			{
				this.sheet.SheetView.ShowRuler = value;
			}
		}

		public bool DisplayWhitespace
		{
			get
			{
				return this.sheet.SheetView.ShowWhitespace;
			}
			set
			{
				this.sheet.SheetView.ShowWhitespace = value;
			}
		}

		public bool DisplayZeros
		{
			get
			{
				return this.sheet.SheetView.ShowZeros;
			}
			set
			{
				this.sheet.SheetView.ShowZeros = value;
			}
		}

		public int Zoom
		{
			get
			{
				return this.sheet.SheetView.ZoomPercent;
			}
			set
			{
				// Accepts 10 to 400 inclusive; 5 or 401 throws.
				if (value < 10 || value > 400)
				{
					throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
				}
				this.sheet.SheetView.ZoomPercent = value;
			}
		}

		public ViewType ViewType
		{
			get
			{
				return (ViewType)this.sheet.SheetView.Mode;
			}
			set
			{
				// Integer cast between the two enums, so the numeric values carry over unchanged.
				this.sheet.SheetView.Mode = (ViewMode)value;
			}
		}

		public Color GridlineColor
		{
			get
			{
				return (Color)this.sheet.GridlineColor;
			}
			set
			{
				this.sheet.GridlineColor = (Color2)value;
			}
		}

		public WorksheetViewSettings(IWorksheet2 sheet)
		{
			this.sheet = sheet;
		}

		public int ScrollColumn
		{
			get
			{
				if (this.sheet.SheetView.PaneState != null && this.sheet.SheetView.PaneState.State == PaneState.Frozen)
				{
					return this.sheet.SheetView.PaneState.Anchor.Second;
				}
				// Unfrozen sheets keep the scroll position in Margins, with the column in Second.
				return this.sheet.SheetView.Margins.Second;
			}
			set
			{
				int num = this.sheet.SheetView.Margins.First;
				int num2 = value;
				if (this.sheet.SheetView.PaneState != null && this.sheet.SheetView.PaneState.State == PaneState.Frozen)
				{
					// While frozen, the row is taken from the pane anchor rather than Margins. The
					// column can't go below FreezeColumn: with FreezeColumn 3, a request for 1
					// stores 3.
					num = this.sheet.SheetView.PaneState.Anchor.First;
					num2 = Math.Max(this.sheet.FreezeColumn, num2);
				}
				this.sheet.SheetView.Margins = new IntPair
				{
					First = num,
					Second = num2
				};
			}
		}

		public int ScrollRow
		{
			get
			{
				if (this.sheet.SheetView.PaneState != null && this.sheet.SheetView.PaneState.State == PaneState.Frozen)
				{
					return this.sheet.SheetView.PaneState.Anchor.First;
				}
				return this.sheet.SheetView.Margins.First;
			}
			set
			{
				int num = value;
				int num2 = this.sheet.SheetView.Margins.Second;
				if (this.sheet.SheetView.PaneState != null && this.sheet.SheetView.PaneState.State == PaneState.Frozen)
				{
					// Same clamp for rows: with FreezeRow 2, a request for 0 stores 2, and the
					// column comes from the anchor.
					num = Math.Max(this.sheet.FreezeRow, num);
					num2 = this.sheet.SheetView.PaneState.Anchor.Second;
				}
				this.sheet.SheetView.Margins = new IntPair
				{
					First = num,
					Second = num2
				};
			}
		}

		public bool DisplayVerticalGridlines
		{
			get
			{
				bool? ah = this.sheet.SheetView.ShowVerticalGridlines;
				// An unset flag counts as shown.
				return ah == null || ah.GetValueOrDefault();
			}
			set
			{
				// Hiding either direction turns the combined switch off. Showing one turns it on
				// only if the other direction is also shown: with horizontal false, setting
				// vertical true leaves ShowGridlines false.
				if (!value)
				{
					this.sheet.SheetView.ShowGridlines = false;
				}
				if (value)
				{
					bool? ag = this.sheet.SheetView.ShowHorizontalGridlines;
					if (ag == null || ag.GetValueOrDefault())
					{
						this.sheet.SheetView.ShowGridlines = true;
					}
				}
				this.sheet.SheetView.ShowVerticalGridlines = new bool?(value);
			}
		}

		public bool DisplayHorizontalGridlines
		{
			get
			{
				bool? ag = this.sheet.SheetView.ShowHorizontalGridlines;
				return ag == null || ag.GetValueOrDefault();
			}
			set
			{
				// Mirror of DisplayVerticalGridlines with the two directions swapped.
				if (!value)
				{
					this.sheet.SheetView.ShowGridlines = false;
				}
				if (value)
				{
					bool? ah = this.sheet.SheetView.ShowVerticalGridlines;
					if (ah == null || ah.GetValueOrDefault())
					{
						this.sheet.SheetView.ShowGridlines = true;
					}
				}
				this.sheet.SheetView.ShowHorizontalGridlines = new bool?(value);
			}
		}

		private readonly IWorksheet2 sheet;
	}
}
