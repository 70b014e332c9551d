/*
 * Writes the bytes of an embedded empty .xls resource, unchanged, either to a file path or into a
 * caller's stream.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
	/// <summary>
	/// Provides methods to write an empty Excel template.
	/// </summary>
	[Obsolete("This class doesn't work anymore."), EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ExcelTemplateGenerator
	{
		[Obsolete("This class doesn't work anymore."), EditorBrowsable(EditorBrowsableState.Never)]
		public void GenerateTemplate(PageReport definition, FileInfo pathToSave)
		{
			using (Stream input = GetType().Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Empty.xls"))
			{
				// Sizes the buffer from the resource stream's Length, so the whole template is
				// held in memory before writing.
				var temporaryData = new byte[input.Length];
				input.Read(temporaryData, 0, temporaryData.Length);
				// Creates the file, or overwrites an existing one, at the full path.
				File.WriteAllBytes(pathToSave.FullName, temporaryData);
			}
		}
		[Obsolete("This class doesn't work anymore."), EditorBrowsable(EditorBrowsableState.Never)]
		public void GenerateTemplate(PageReport definition, Stream streamToSave)
		{
			using (Stream input = GetType().Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.Empty.xls"))
			{
				// Copies into streamToSave at its current position without buffering everything;
				// only the resource stream is disposed, so the caller's stream stays open.
				input.CopyTo(streamToSave);
			}
		}
	}
}
