using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DataDynamics.JaldaFen.PdfEngine;
using GrapeCity.QuaveRen.Export.Pdf.Enums;

namespace GrapeCity.QuaveRen.Export.Pdf.Section
{
	/// <summary>
	/// Document-level settings of the built-in PDF engine: how a viewer opens and shows the document,
	/// its print presets, and the document information dictionary.
	/// </summary>
	internal sealed class PdfDocumentOptions
	{
		public DisplayMode DisplayMode { get; set; }
		public bool HideToolbar { get; set; }
		public bool HideMenubar { get; set; }
		public bool HideWindowUI { get; set; }
		public bool FitWindow { get; set; }
		public bool CenterWindow { get; set; }
		public bool DisplayTitle { get; set; }
		/// <summary>The document opens with a print action.</summary>
		public bool OnlyForPrint { get; set; }
		public PrintPresets PrintPresets { get; set; }

		public string Title { get; set; }
		public string Subject { get; set; }
		public string Author { get; set; }
		public string Keywords { get; set; }
		public string Creator { get; set; }

		/// <summary>Writes the document information dictionary as an object and returns its number.</summary>
		public int WriteDocInfoDictionary(PdfStreamWriter writer)
		{
			var id = writer.StartObj();
			writer.WriteLine("<<");
			WriteEntry(writer, "Title", Title);
			WriteEntry(writer, "Subject", Subject);
			WriteEntry(writer, "Author", Author);
			WriteEntry(writer, "Keywords", Keywords);
			WriteEntry(writer, "Creator", Creator);
			var now = DateTime.Now;
			var utcOffset = TimeZoneInfo.Local.GetUtcOffset(now);
			writer.WriteLine("/CreationDate (D:{0}{1}{2:00}'{3:00}')", now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture),
				utcOffset < TimeSpan.Zero ? "-" : "+", Math.Abs(utcOffset.Hours), Math.Abs(utcOffset.Minutes));
			writer.WriteLine(">>");
			writer.EndObj();
			return id;
		}

		private static void WriteEntry(PdfStreamWriter writer, string key, string value)
		{
			if (string.IsNullOrEmpty(value))
				return;
			writer.Write("/" + key + " ");
			writer.WriteLine(ToPdfString(value));
		}

		/// <summary>A PDF text string: a literal string when every character is Latin-1, else UTF-16BE hex with a byte order mark.</summary>
		internal static string ToPdfString(string value)
		{
			var sb = new StringBuilder();
			foreach (var c in value)
			{
				if (c > 0xFF)
				{
					sb.Clear().Append("<FEFF");
					foreach (var u in value)
						sb.Append(((int)u).ToString("X4", CultureInfo.InvariantCulture));
					return sb.Append('>').ToString();
				}
			}
			sb.Append('(');
			foreach (var c in value)
			{
				if (c == '(' || c == ')' || c == '\\')
					sb.Append('\\');
				sb.Append(c);
			}
			return sb.Append(')').ToString();
		}
	}

	/// <summary>Print settings a viewer offers by default (the /ViewerPreferences print entries).</summary>
	internal sealed class PrintPresets
	{
		public PageScaling PageScaling { get; set; }
		public DuplexMode DuplexMode { get; set; }
		public bool PaperSourceByPageSize { get; set; }
		/// <summary>Pages and ranges, e.g. "1-3, 5".</summary>
		public string PrintPageRange { get; set; }
		public NumberOfCopies NumberOfCopies { get; set; }

		/// <summary>The first and last page of each range, in order: "1-3, 5" gives 1, 3, 5, 5.</summary>
		public static IEnumerable<int> ParsePrintPageRange(string printPageRange)
		{
			var result = new List<int>();
			if (string.IsNullOrEmpty(printPageRange))
				return result;
			foreach (var part in printPageRange.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var bounds = part.Split('-');
				if (bounds.Length > 2)
					throw new FormatException("Invalid page range: " + part);
				int first = int.Parse(bounds[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture);
				int last = bounds.Length == 2 ? int.Parse(bounds[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture) : first;
				if (first < 1 || last < first)
					throw new FormatException("Invalid page range: " + part);
				result.Add(first);
				result.Add(last);
			}
			return result;
		}
	}

	/// <summary>An error of the built-in PDF export.</summary>
	[Serializable]
	internal sealed class PdfExportException : Exception
	{
		public PdfExportException(string message) : base(message)
		{
		}
	}
}
