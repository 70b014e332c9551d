/*
 * Exposes one workbook-level window record as an API object, converting its stored, scaled integer
 * geometry and bit flags to doubles and booleans. Every property reads and writes the underlying
 * record directly, and the workbook is reached through the owning WorkbookWindows, which Close
 * also uses to remove the record.
 */
namespace GrapeCity.SharpCells.MSApi
{
	using Impl = GrapeCity.SharpCells.Implementation;
	internal class WorkbookWindow
	{
		private readonly WorkbookWindows windows;
		private readonly Impl.Window1Data impl;
		public WorkbookWindow(Impl.Window1Data impl, WorkbookWindows windows)
		{
			this.impl = impl;
			this.windows = windows;
		}

		#region Public

		public void Close()
		{
			// clean the window1data object
			int i = windows.Workbook.Windows.IndexOf(impl);
			// The index is taken before removal because each sheet keeps its own window list
			// aligned by position with the workbook's; removing the same index from every sheet
			// keeps them in step, and this relies on the record still being in the workbook list.
			windows.Workbook.Windows.RemoveAt(i);

			// clean out the corresponding window2datas
			foreach (Impl.SheetData sheet in windows.Workbook.Sheets)
				sheet.Windows.RemoveAt(i);
		}

		#endregion

		#region public double Height

		public double Height
		{
			// The stored value is 20 times the exposed one, and the setter truncates, e.g. 15.27
			// becomes 305.4 and is stored as 305; Width, Left and Top use the same scale.
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.Height / 20); }

			[System.Diagnostics.DebuggerStepThrough()]
			set { impl.Height = (ushort)(value * 20); }
		}
		#endregion

		#region public double Width

		public double Width
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.Width / 20); }

			[System.Diagnostics.DebuggerStepThrough()]
			set { impl.Width = (ushort)(value * 20); }
		}
		#endregion

		#region public double Left

		public double Left
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.X / 20); }

			[System.Diagnostics.DebuggerStepThrough()]
			set { impl.X = (ushort)(value * 20); }
		}
		#endregion

		#region public double Top

		public double Top
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.Y / 20); }

			[System.Diagnostics.DebuggerStepThrough()]
			set { impl.Y = (ushort)(value * 20); }
		}
		#endregion

		#region public int SelectedSheetIndex

		public int SelectedSheetIndex
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return impl.SelectedTabIndex; }

			// Cast to ushort, so the index is stored as a 16-bit unsigned value.
			[System.Diagnostics.DebuggerStepThrough()]
			set { impl.SelectedTabIndex = (ushort)value; }
		}
		#endregion

		#region public bool DisplayVerticalScrollBar

		public bool DisplayVerticalScrollBar
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.Options & Impl.Window1Options.DspVScroll) != 0; }
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// Sets or clears only the vertical scroll bar bit, leaving every other option flag
				// unchanged.
				if (value)
				{
					impl.Options |= Impl.Window1Options.DspVScroll;
				}
				else
				{
					impl.Options &= ~Impl.Window1Options.DspVScroll;
				}
			}
		}
		#endregion

		#region public bool DisplayHorizontalScrollBar

		public bool DisplayHorizontalScrollBar
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get { return (impl.Options & Impl.Window1Options.DspHScroll) != 0; }
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{
				// Same bit handling as the vertical flag, applied to the horizontal scroll bar
				// bit.
				if (value)
				{
					impl.Options |= Impl.Window1Options.DspHScroll;
				}
				else
				{
					impl.Options &= ~Impl.Window1Options.DspHScroll;
				}
			}
		}
		#endregion

		#region public WorkbookData Workbook

		public Impl.WorkbookData Workbook
		{
			get { return windows.Workbook; }
		}
		#endregion
	}
}
