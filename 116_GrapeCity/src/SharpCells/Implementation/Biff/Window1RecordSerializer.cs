/*
 * Serializes workbook window records. Read appends one Window1Data per record to the workbook's
 * Windows list in file order. Write emits the window at the context's index, so WorkbookBuilder
 * loops over that list with an indexed context. Before writing, a selected tab that points at a
 * sheet that is not visible is moved to the first visible sheet.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class Window1RecordSerializer : RecordSerializer
	{
		public Window1RecordSerializer() : base(RecordId.Window1)
		{
		}

		private void CheckWindowData(ref Window1Data wd, WorkbookData workbook)
		{
			// Sheets is indexed here by tab position, while the replacement uses sheet.Index - 1,
			// so the code treats Index as one above the position. When the tab is moved, the
			// displayed tab follows and the selected count becomes 1. If no sheet is visible, the
			// data is left unchanged.
			if (workbook.Sheets[wd.SelectedTabIndex].Visible != SheetVisibility.SheetVisible)
			{
				foreach (SheetData sheet in workbook.Sheets)
				{
					if (sheet.Visible == SheetVisibility.SheetVisible)
					{
						wd.SelectedTabIndex = (ushort)(sheet.Index - 1);
						wd.DisplayedTabIndex = wd.SelectedTabIndex;
						wd.SelectedTabsCount = 1;
						break;
					}
				}
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			BinaryWriter binaryWriter = manager.BinaryWriter;
			binaryWriter.Write(Id);
			WorkbookIndexedItemContext workbookIndexedItemContext = (WorkbookIndexedItemContext)context;
			// The correction of the selected tab is kept in the workbook's window as well.
			Window1Data wd = (Window1Data)workbookIndexedItemContext.Workbook.Windows[workbookIndexedItemContext.Index];
			CheckWindowData(ref wd, workbookIndexedItemContext.Workbook);
			// 18 bytes: the nine 2-byte fields that Read consumes.
			binaryWriter.Write((ushort)18);
			binaryWriter.Write(wd.X);
			binaryWriter.Write(wd.Y);
			binaryWriter.Write(wd.Width);
			binaryWriter.Write(wd.Height);
			binaryWriter.Write((short)wd.Options);
			binaryWriter.Write((short)wd.SelectedTabIndex);
			binaryWriter.Write(wd.DisplayedTabIndex);
			binaryWriter.Write(wd.SelectedTabsCount);
			binaryWriter.Write(wd.TabRatio);
		}

		public override void Read(SerializationManager manager, Context context)
		{
			WorkbookContext workbookContext = (WorkbookContext)context;
			BinaryReader binaryReader = manager.BinaryReader;
			binaryReader.ReadInt16();
			Window1Data value = new Window1Data();
			value.X = binaryReader.ReadUInt16();
			value.Y = binaryReader.ReadUInt16();
			value.Width = binaryReader.ReadUInt16();
			value.Height = binaryReader.ReadUInt16();
			value.Options = (Window1Options)binaryReader.ReadInt16();
			value.SelectedTabIndex = binaryReader.ReadUInt16();
			value.DisplayedTabIndex = binaryReader.ReadUInt16();
			value.SelectedTabsCount = binaryReader.ReadInt16();
			value.TabRatio = binaryReader.ReadInt16();
			workbookContext.Workbook.Windows.Add(value);
		}
	}
}
