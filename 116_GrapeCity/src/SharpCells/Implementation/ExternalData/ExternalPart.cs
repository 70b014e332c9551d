using System.Text;
using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.ExternalData
{
	/// <summary>
	/// This structure of easy converts a string containing the external part of an external sheet reference (if any)
	/// to a Workbook, Sheet1, and Sheet2 representation. 
	/// Sheet1 and Sheet2 will store empty strings if there's no external reference, or DeletedSheet if there's a deleted sheet.
	/// </summary>
	struct ExternalPart
	{
		/// <summary>
		/// Workbook keeps its brackets, e.g. "[Book1.xls]".
		/// </summary>
		public string Workbook;
		public string Sheet1;
		public string Sheet2;

		/// <summary>
		/// The constants used for various things in here.
		/// ThisBook says that this reference is of type Ref3d but points to the book that contains it.
		/// </summary>
		public const string ThisBook="\x04"; 
		public const string DeletedSheet="\x03";
		public const string ThisSheet="\x02";
		public const string NameSheet="\x05";

		/// <summary>
		/// Parses the string representation of external part of an external name.
		/// </summary>
		/// <param name="externalPartString"></param>		
		/// <returns></returns>
		public static ExternalPart Parse(string externalPartString)
		{
			// First cut off the cells
			int index = externalPartString.IndexOf('!');
			if(index >= 0)
				externalPartString = externalPartString.Substring(0,index);
			ExternalPart xr = default(ExternalPart);

						
			if (externalPartString.StartsWith("'"))
				externalPartString = RemoveQuotation(externalPartString);
			
			index = externalPartString.IndexOf(']');
			if (index < 0)
				xr.Workbook = "[" + ThisBook + "]"; // Ref3d to this workbook.
			else 
				xr.Workbook = externalPartString.Substring(0,index+1);
			
			// When there is no ']', index is -1, so Substring(0) keeps the whole string.
			string[] sheetNames = externalPartString.Substring(index+1).Split(':');
			xr.Sheet1 = sheetNames[0];
			// A single sheet sets Sheet2 equal to Sheet1, so "Sheet1" reads as Sheet1:Sheet1.
			xr.Sheet2 = sheetNames[sheetNames.Length > 1 ? 1 : 0];
			
			return xr;
		}

		/// <summary>
		/// Creates the string representation of this
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			// This workbook is left out of the output, so local references print only sheet names.
			if(this.Workbook != "[" + ThisBook + "]")
				s.Append(this.Workbook);

            // With an empty Sheet1 only the workbook is returned, unquoted.
            if (Sheet1.Length == 0)
                return this.Workbook;
			s.Append(Sheet1);

			if(Sheet2 != Sheet1)
			{
				s.Append(":");
				s.Append(Sheet2);
			}

			string fullSheetName = s.ToString();

            // The text is quoted when it holds a space or an apostrophe, and apostrophes inside
            // are doubled.
            if (fullSheetName.IndexOfAny(new char[] { ' ', '\'' }) >= 0)
                fullSheetName = AddQuotation(fullSheetName);
            return fullSheetName;
		}

        static string AddQuotation(string s)
        {
            s = s.Replace("'", "''");
            s = "'" + s + "'";
            return s;
        }

        static string RemoveQuotation(string s)
        {
            s = s.Replace("''", "'");
            // Expects the string to start and end with a quote; "'a''b'" gives "a'b".
            return s.Substring(1, s.Length - 2);
        }

		/// <summary>
		/// Creates the uniform string representation, which is an unquoted string.
        /// The .ToString() method returns a quoted string when quotation is needed.
		/// </summary>
		/// <returns></returns>
		public string ToUniformString()
		{
			// Sheet2 is always included, e.g. "[x]a:a", so "a" and "a:a" give the same id.
			string s = this.Workbook + Sheet1 + ":" + Sheet2;
			if(s.IndexOfAny(new char[]{' ', '\''}) >= 0)
				s = AddQuotation(s);
			// The invariant lower case makes ids match regardless of case.
			return s.ToLower(CultureInfo.InvariantCulture);
		}
	}
}
