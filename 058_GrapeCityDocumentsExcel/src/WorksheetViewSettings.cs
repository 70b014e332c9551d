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
				return this.sheet.SheetView.k;
			}
			set
			{
				this.sheet.SheetView.k = value;
			}
		}

		public bool DisplayFormulas
		{
			get
			{
				return this.sheet.SheetView.f;
			}
			set
			{
				this.sheet.SheetView.f = value;
			}
		}

		public bool DisplayGridlines
		{
			get
			{
				return this.sheet.SheetView.g;
			}
			set
			{
				this.sheet.SheetView.g = value;
				// Setting both per-direction flags keeps the combined flag and the horizontal and
				// vertical getters in agreement.
				this.sheet.SheetView.ag = new bool?(value);
				this.sheet.SheetView.ah = new bool?(value);
			}
		}

		public bool DisplayHeadings
		{
			get
			{
				return this.sheet.SheetView.ai;
			}
			set
			{
				this.sheet.SheetView.ai = value;
			}
		}

		public bool DisplayOutline
		{
			get
			{
				return this.sheet.SheetView.n;
			}
			set
			{
				this.sheet.SheetView.n = value;
			}
		}

		public bool DisplayRuler
		{
			get
			{
				return this.sheet.SheetView.m;
			}
			set
			{
				this.sheet.SheetView.m = value;
			}
		}

		public bool DisplayWhitespace
		{
			get
			{
				return this.sheet.SheetView.p;
			}
			set
			{
				this.sheet.SheetView.p = value;
			}
		}

		public bool DisplayZeros
		{
			get
			{
				return this.sheet.SheetView.j;
			}
			set
			{
				this.sheet.SheetView.j = value;
			}
		}

		public int Zoom
		{
			get
			{
				return this.sheet.SheetView.al;
			}
			set
			{
				// Zoom is a percentage from 10 to 400 inclusive; values outside throw without
				// changing the view.
				if (value < 10 || value > 400)
				{
					throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2);
				}
				this.sheet.SheetView.al = value;
			}
		}

		public ViewType ViewType
		{
			get
			{
				return (ViewType)this.sheet.SheetView.ak;
			}
			set
			{
				this.sheet.SheetView.ak = (ViewMode)value;
			}
		}

		public Color GridlineColor
		{
			get
			{
				return (Color)this.sheet.vu;
			}
			set
			{
				this.sheet.vu = (Color2)value;
			}
		}

		public WorksheetViewSettings(IWorksheet2 sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>
		/// With frozen panes the scroll position comes from the pane, and the setter keeps the
		/// pane's row and won't scroll left of the frozen columns: with 3 frozen columns, setting 1
		/// stores 3.
		/// </summary>
		public int ScrollColumn
		{
			get
			{
				if (this.sheet.SheetView.ad != null && this.sheet.SheetView.ad.e == PaneState.Frozen)
				{
					return this.sheet.SheetView.ad.c.Second;
				}
				return this.sheet.SheetView.aj.Second;
			}
			set
			{
				int num = this.sheet.SheetView.aj.First;
				int num2 = value;
				if (this.sheet.SheetView.ad != null && this.sheet.SheetView.ad.e == PaneState.Frozen)
				{
					num = this.sheet.SheetView.ad.c.First;
					num2 = Math.Max(this.sheet.FreezeColumn, num2);
				}
				this.sheet.SheetView.aj = new IntPair
				{
					First = num,
					Second = num2
				};
			}
		}

		/// <summary>
		/// Mirror of ScrollColumn: with frozen panes the stored row is at least FreezeRow and the
		/// column comes from the pane.
		/// </summary>
		public int ScrollRow
		{
			get
			{
				if (this.sheet.SheetView.ad != null && this.sheet.SheetView.ad.e == PaneState.Frozen)
				{
					return this.sheet.SheetView.ad.c.First;
				}
				return this.sheet.SheetView.aj.First;
			}
			set
			{
				int num = value;
				int num2 = this.sheet.SheetView.aj.Second;
				if (this.sheet.SheetView.ad != null && this.sheet.SheetView.ad.e == PaneState.Frozen)
				{
					num = Math.Max(this.sheet.FreezeRow, num);
					num2 = this.sheet.SheetView.ad.c.Second;
				}
				this.sheet.SheetView.aj = new IntPair
				{
					First = num,
					Second = num2
				};
			}
		}

		/// <summary>
		/// An unset flag reads as shown; the combined flag turns on only when the other direction
		/// is shown or unset, and any hidden direction turns it off.
		/// </summary>
		public bool DisplayVerticalGridlines
		{
			get
			{
				bool? ah = this.sheet.SheetView.ah;
				return ah == null || ah.GetValueOrDefault();
			}
			set
			{
				if (!value)
				{
					this.sheet.SheetView.g = false;
				}
				if (value)
				{
					bool? ag = this.sheet.SheetView.ag;
					if (ag == null || ag.GetValueOrDefault())
					{
						this.sheet.SheetView.g = true;
					}
				}
				this.sheet.SheetView.ah = new bool?(value);
			}
		}

		public bool DisplayHorizontalGridlines
		{
			get
			{
				bool? ag = this.sheet.SheetView.ag;
				return ag == null || ag.GetValueOrDefault();
			}
			set
			{
				if (!value)
				{
					this.sheet.SheetView.g = false;
				}
				if (value)
				{
					bool? ah = this.sheet.SheetView.ah;
					if (ah == null || ah.GetValueOrDefault())
					{
						this.sheet.SheetView.g = true;
					}
				}
				this.sheet.SheetView.ag = new bool?(value);
			}
		}

		private readonly IWorksheet2 sheet;
	}
}
