using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// Data of a worksheet
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SheetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="workbook">Specifies which workbook the worksheet belongs to.</param>
		public SheetData(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// Gets the worksheet summary for a specified workbook.
		/// </summary>
		public WorkbookData Workbook
		{
			get
			{
				return workbook;
			}
		}
		protected WorkbookData workbook;

		StorageOfUnrecognizedRecords storage;
		internal StorageOfUnrecognizedRecords Storage
		{
			get
			{
				if(storage==null)
				{
					storage = new StorageOfUnrecognizedRecords();
				}

				return storage;
			}
		}


		/// <summary>
		/// Windows is never null, so callers add to the list and need no null check.
		/// </summary>
		internal IList<Window2Data> Windows { get; } = new List<Window2Data>();

		internal SheetType type;
		internal SheetType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		internal int index;
		public int Index
		{
			get
			{
				return index;
			}
		}

		string name;
		/// <summary>
		/// worksheet name
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				string oldName = name;
				name = value;
				// Raised on every set, even when the name is unchanged; workbook must not be null,
				// so the constructor without parameters cannot rename.
				workbook.OnSheetNameChanged(new NameChangedEventArgs(oldName,name));
			}
		}

		internal string codeName;
		public string CodeName
		{
			get
			{
				return codeName;
			}
		}

		// Set directly when a file is read, where a hidden sheet may come before the visible ones.
		internal SheetVisibility visible = SheetVisibility.SheetVisible;
		internal SheetVisibility Visible
		{
			get
			{
				return visible;
			}
			set
			{
				// Hiding is allowed only while some other sheet in the workbook is
				// still visible; otherwise it throws.
				bool check = false;
				if (value != SheetVisibility.SheetVisible)
				{
					foreach (SheetData sd in Workbook.Sheets)
					{
						if(sd != this && sd.Visible == SheetVisibility.SheetVisible)
						{
							check = true;
						}
					}
				}
				else
					check = true;
				
				if (check)
					visible = value;
				else
					throw new System.ApplicationException(ErrorMessages.GetString("Invisible"));
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SheetData()
		{
		}

		string header;
		/// <summary>
		/// Header of the page.
		/// </summary>
		public string Header
		{
			get
			{
				return header;
			}
			set
			{
				header = value;
			}
		}

		string footer;
		/// <summary>
		/// Footer of the page.
		/// </summary>
		public string Footer
		{
			get
			{
				return footer;
			}
			set
			{
				footer = value;
			}
		}

		short hCenter;
		public short HCenter
		{
			get
			{
				return hCenter;
			}
			set
			{
				hCenter = value;
			}
		}

		short vCenter;
		public short VCenter
		{
			get
			{
				return vCenter;
			}
			set
			{
				vCenter = value;
			}
		}

		PageSetupData pageSetup;
		internal PageSetupData PageSetup
		{
			get
			{
				// Built on first use, so a chart sheet must have its type set before this is first
				// read to get Landscape.
				if(pageSetup==null)
				{
					pageSetup = new PageSetupData(this);
					if(type==SheetType.Chart)
					{
						pageSetup.PageOrientation = SharpCells.PageOrientation.Landscape;
						pageSetup.PaperSize = PaperSize.A4;
					}
                    //The orientation is Landscape and Paper size A4
				}
				return pageSetup;
			}
		}

		int minRow;
		public int MinRow
		{
			get
			{
				return minRow;
			}
			set
			{
				minRow = value;
			}
		}
		int maxRow;
		public int MaxRow
		{
			get
			{
				return maxRow;
			}
			set
			{
				// Capped at 65536 rows; larger values are cut down, smaller ones are kept as is.
				maxRow = Math.Min(65536,value);
			}
		}
		short minCol;
		public short MinCol
		{
			get
			{
				return minCol;
			}
			set
			{
				minCol = value;
			}
		}
		short maxCol;
		public short MaxCol
		{
			get
			{
				return maxCol;
			}
			set
			{
				maxCol = value;
			}
		}

		internal bool protectContents;
		/// <summary>
		/// Indicates if the contents is protected.
		/// </summary>
		public bool ProtectContents
		{
			get
			{
				return protectContents;
			}
		}

		internal bool protectDrawingObjects;
		/// <summary>
		/// Indicates if the drawing objects is protected.
		/// </summary>
		public bool ProtectDrawingObjects
		{
			get
			{
				return protectDrawingObjects;
			}
		}

		internal ushort passwordHash;

		/// <summary>
		/// Creates a 2 byte hash of the supplied password
		/// </summary>
		/// <param name="pwd">password to be hashed</param>
		/// <returns>2 byte hash of the password</returns>
		internal static ushort Hash(string pwd)
		{
			// Bytes come from UTF-8, so a character outside ASCII adds several bytes to the hash.
			System.Text.Encoding unicode = System.Text.Encoding.UTF8;
			// Four bytes per char covers the longest UTF-8 sequence a char can give.
			byte[] bytes = new byte[pwd.Length * 4];
			int cbChars = (ushort)unicode.GetEncoder().GetBytes(pwd.ToCharArray(), 0, pwd.Length, bytes, 0, true);
			ushort hash=0; 
	
			int position=0;
			while(position<cbChars)
			{
				// Position is raised before the shift, so the first byte turns once, the second
				// twice, and so on.
				ushort tmp = LeftCyclicShift(bytes[position],(ushort)++position);
				hash ^=tmp;
			}
			// The byte count and a fixed constant are mixed in last; an empty password hashes to
			// the constant alone.
			hash^=(ushort)cbChars;
			hash^=0xCE4B;
			return hash;
		}

		/// <summary>
		/// Simulates the left-cyclic shift of the low fifteen bits on the binary value supplied for count times
		/// </summary>
		/// <param name="n">binary value to be shifted</param>
		/// <param name="count">number of times to shift</param>
		/// <returns>binary value that's been left-cyclic shifted</returns>
		private static ushort LeftCyclicShift(ushort n, ushort count)
		{
			//isolate the high bit
			ushort high = (ushort)(n & 0x8000);
			//rotate n left by count within the low 15 bits,
			//only take the low 15 bits,
			//then OR it with high bit
			return (ushort)(((ushort)((ushort)(n << count) | (ushort)(n >> (15 - count))) & 0x7fff) | high);
		}

	}
}
