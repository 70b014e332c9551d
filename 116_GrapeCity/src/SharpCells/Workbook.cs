using System;
using System.ComponentModel;
using System.IO;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// A workbook: its sheets, styles and security, read from and saved to an Excel 97-2003
	/// (.xls) file.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Workbook
	{
		internal readonly WorkbookData impl;

		/// <summary>Opens the workbook of a file.</summary>
		public Workbook(string path) : this(WorkbookData.Open(path, false))
		{
		}

		/// <summary>
		/// Sheets get the limits of the file the workbook is saved as (Excel 97-2003) until
		/// Initialize gives others.
		/// </summary>
		internal Workbook(WorkbookData impl)
		{
			this.impl = impl;
			WorksheetLimits.Initialize();
		}

		/// <summary>The data of the workbook.</summary>
		public WorkbookData WorkbookData
		{
			get { return impl; }
		}

		public string Name
		{
			get { return impl.Name; }
		}

		/// <summary>The folder and name of the workbook's file.</summary>
		public string FullName
		{
			get { return Path.Combine(impl.Path ?? string.Empty, impl.Name + ".xls"); }
		}

		public Worksheets Worksheets
		{
			get { return new Worksheets(this); }
		}

		internal Sheets Sheets
		{
			get { return new Sheets(impl); }
		}

		internal Styles Styles
		{
			get { return new Styles(impl, this); }
		}

		internal Colors Colors
		{
			get { return impl.Colors; }
		}

		/// <summary>The password that encrypts the saved file; null or empty for none.</summary>
		public string Password
		{
			get { return impl.Password; }
			set { impl.Password = value; }
		}

		public string WritePassword
		{
			get { return impl.WritePassword; }
			set { impl.WritePassword = value; }
		}

		public bool ReadOnlyRecommended
		{
			get { return impl.ReadOnlyRecommended; }
			set { impl.ReadOnlyRecommended = value; }
		}

		/// <summary>Sets the password that opening the workbook for writing asks for.</summary>
		public void SetWriteProtectPassword(string password)
		{
			impl.SetWriteProtectPassword(password);
		}

		/// <summary>Sets the row and column limits of the sheets (Excel 97-2003 or later).</summary>
		internal void Initialize(Limits limits)
		{
			WorksheetLimits.Initialize(limits);
		}

		public void SaveAs(string filename)
		{
			impl.SaveAs(filename);
		}

		/// <summary>Saves the workbook as a compound file to a stream; uri names the file.</summary>
		public void SaveToStream(Stream stream, Uri uri)
		{
			impl.SaveToStream(stream, uri);
		}

		/// <summary>Saves the workbook to its own file first when asked to.</summary>
		public void Close(bool saveChanges)
		{
			if (saveChanges)
				SaveAs(FullName);
		}
	}
}
