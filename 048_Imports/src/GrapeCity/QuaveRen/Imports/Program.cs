/*
 * Console entry point for batch report conversion. Main parses the arguments, attaches Trace
 * listeners, expands the input path into ConvertionItems and converts each item in turn, logging
 * success or failure for each. ConvertItem dispatches on the source type to the Crystal, Access,
 * Excel or Rpx path, each of which saves to disk and mostly reports failure as false, so the batch
 * continues. The parsed arguments live in the static _parameters field, which Main sets before
 * InitTrace, GetConvertionItems and the converter factories read it.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Imports.Access;
using GrapeCity.QuaveRen.Imports.Crystal;
using GrapeCity.QuaveRen.Imports.Excel;
using GrapeCity.QuaveRen.Imports.Properties;
using GrapeCity.QuaveRen.Imports.Rpx;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Imports
{
	internal class Program
	{
		/// <summary>
		/// Static readonly, so only the static constructor sets it; it is passed as AllowCpl to
		/// both the Access and Crystal converters.
		/// </summary>
		static readonly bool AllowCplReport;

		private static ConversionParameters _parameters;

		static Program()
		{
			AllowCplReport = true;
}

		/// <param name="args">Command line arguments</param>
		[STAThread]
		private static void Main(string[] args)
		{
			// Must come first: every helper below reads _parameters.
			_parameters = CommandLineParser.ParseCommandLine(args);

			if (_parameters.Help)
			{
				Console.WriteLine(Resources.Help);
				return;
			}

			// Listeners are attached only on the conversion path; the help text above goes
			// straight to Console.
			InitTrace();

			// file, directory or mask
			var convertionItems = GetConvertionItems();
			// Null means the input is neither an existing file, an existing directory nor a mask
			// with a directory part. A directory with no matching files returns an empty list
			// instead, so the count logs 0 and the loop does nothing.
			if (convertionItems == null)
			{
				Trace.WriteLine(Resources.Error_No_reports_found);
				return;
			}

			Trace.WriteLine(string.Format(Resources.Log_NumReportsFound, convertionItems.Count));

			foreach (var item in convertionItems)
			{
				Trace.WriteLine(string.Format(Resources.Log_ConvertItem, item.SourceFileName, item.SourceReportType, item.TargetFileName, item.TargetReportType));

				// This only warns; the item is converted even when its extension does not match
				// the format.
				ValidateOutputPath(item);

				var isSucceeded = false;
				try
				{
					// Exceptions the converter-specific handlers do not catch land here, leaving
					// isSucceeded false so the remaining items still run.
					isSucceeded = ConvertItem(item);
				}
				catch (Exception exc)
				{
					Trace.TraceError(exc.Message);
				}

				Trace.WriteLine( isSucceeded ? Resources.Log_ConvertItemSuccess : Resources.Log_ConvertItemError);
			}
		}

		private static void ValidateOutputPath(ConvertionItems convertionItems)
		{
			if (convertionItems.TargetReportType == TargetReportTypes.Unknown)
				return;

			string extension = Path.GetExtension(convertionItems.TargetFileName);
			// A target without an extension passes without a warning.
			if (!string.IsNullOrEmpty(extension))
			{
				extension = extension.ToLowerInvariant();
				switch (convertionItems.TargetReportType)
				{
					case TargetReportTypes.Section:
						if (extension != ".rpx")
							Trace.TraceWarning(Resources.Log_ExtensionNotCorrespondsFormat);
						break;
					case TargetReportTypes.Page:
						if (extension != ".rdlx")
							Trace.TraceWarning(Resources.Log_ExtensionNotCorrespondsFormat);
						break;
				}
			}
		}

		private static void InitTrace()
		{
			Trace.Listeners.Add(new ConsoleTraceListener());
			// AutoFlush writes each message through immediately, so the log file is complete even
			// though the listener is never closed.
			Trace.AutoFlush = true;

			if (!string.IsNullOrEmpty(_parameters.LogFile))
			{
				var fileLog = new TextWriterTraceListener(_parameters.LogFile);
				Trace.Listeners.Add(fileLog);
			}
		}

		private static bool ConvertItem(ConvertionItems convertionItem)
		{
			// Used only by the Crystal and Access branches; Excel and Rpx build their own
			// FileInfo.
			var fileInfo = new FileInfo(convertionItem.SourceFileName);
			// converting the crystal report
			if (convertionItem.SourceReportType == SourceReportTypes.Crystal)
			{
				try
				{
					// setup conversion settings
					if (!CrystalConverter.IsCrystalInstalledAndSupported)
					{
						Trace.TraceError(Resources.Error_CrystalIsNotInstalled);
						return false;
					}

					// Convert crystal to Ddr
					if (convertionItem.TargetReportType == TargetReportTypes.Page)
					{
						// A Crystal source yields one report, saved to the item's TargetFileName.
						PageReport converted = CreateCrystalConverter()
							.ConvertToPage(fileInfo);
						// save converted report
						Trace.WriteLine(string.Format(Resources.Log_SaveFile, convertionItem.TargetFileName));
						converted.Save(new FileInfo(convertionItem.TargetFileName));
						return true;
					}
					// convert crystal to Ar
					if (convertionItem.TargetReportType == TargetReportTypes.Section)
					{
						SectionReport converted = CreateCrystalConverter().ConvertToSection(fileInfo);
						// save converted report
						Trace.WriteLine(string.Format(Resources.Log_SaveFile, convertionItem.TargetFileName));
						// Section layouts are written as indented XML; Entitize turns newline
						// characters into entities so line breaks inside values survive a
						// normalizing reader.
						using (var sw = XmlWriter.Create(convertionItem.TargetFileName, new XmlWriterSettings() { Indent = true, NewLineHandling = NewLineHandling.Entitize}))
						{
							converted.SaveLayout(sw);
						}
						return true;
					}
				}
 				catch (IOException excep)
				{
					Trace.TraceError(excep.Message);
					return false;
				}
				catch (CrystalImportException excep)
				{
					Trace.TraceError(excep.Message);
					return false;
				}
			}
			else if (convertionItem.SourceReportType == SourceReportTypes.Access)
			{
				try
				{
					// setup conversion settings
					if (!AccessConverter.IsAccessInstalled)
					{
						Trace.TraceError(Resources.Error_AccessIsNotInstalled);
						return false;
					}

					// Access output goes into OutPath treated as a directory, not into
					// TargetFileName, one file per report, e.g. reports Orders and Customers with
					// -out:C:\out give C:\out\Orders.rdlx and C:\out\Customers.rdlx.
					var dir = new DirectoryInfo(_parameters.OutPath);
					if (dir != null && !dir.Exists)
						dir.Create();

					if (convertionItem.TargetReportType == TargetReportTypes.Page)
					{
						PageReport[] converted;
						// The converter is disposed before saving; only the returned report array
						// is used afterwards.
						using (var converter = CreateAccessConverter(fileInfo))
							converted = converter.ConvertToPage(converter.AllReports);
						foreach (PageReport pageReport in converted)
						{
							string outputFilename = Path.Combine(_parameters.OutPath, pageReport.Report.Name + ".rdlx");

							// save converted report
							Trace.WriteLine(string.Format(Resources.Log_SaveFile, outputFilename));
							pageReport.Save(new FileInfo(outputFilename));
						}
						return true;
					}

					if (convertionItem.TargetReportType == TargetReportTypes.Section)
					{
						SectionReport[] converted;
						using (var converter = CreateAccessConverter(fileInfo))
							converted = converter.ConvertToSection(converter.AllReports);
						foreach (SectionReport sectionReport in converted)
						{
							// save converted report
							string outputFilename = Path.Combine(_parameters.OutPath, sectionReport.Name + ".rpx");
							Trace.WriteLine(string.Format(Resources.Log_SaveFile, outputFilename));
							using (var sw = XmlWriter.Create(outputFilename, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize }))
								sectionReport.SaveLayout(sw);
						}
						return true;
					}
				}
				catch (IOException excep)
				{
					Trace.TraceError(excep.Message);
					// Unlike the other paths, Access failures also print the help text.
					Console.WriteLine(Resources.Help);
					return false;
				}
				catch (AccessImportException excep)
				{
					Trace.TraceError(excep.Message);
					Console.WriteLine(Resources.Help);
					return false;
				}
			}
			else if (convertionItem.SourceReportType == SourceReportTypes.Excel)
			{
				return ConvertExcel(convertionItem);
			}
			else if (convertionItem.SourceReportType == SourceReportTypes.Rpx)
			{
				return ConvertRpx(convertionItem);
			}

			return false;
		}

		private static bool ConvertExcel(ConvertionItems convertionItem)
		{
			try
			{
				// CreateDirectory does nothing if the directory already exists; OutPath is always
				// set after ParseCommandLine, since -out is required.
				if (_parameters.OutPath != null)
					Directory.CreateDirectory(_parameters.OutPath);

				if (convertionItem.TargetReportType == TargetReportTypes.Page)
				{
					var fileInfo = new FileInfo(convertionItem.SourceFileName);

					foreach (var item in ExcelConverter.ConvertToPage(fileInfo, ExcelConverter.GetSheets(fileInfo), true, false))
					{
						// Each result's key supplies the output stem, e.g. key "Sales.xlsx"
						// becomes OutPath\Sales.rdlx.
						var outputFilename = Path.Combine(_parameters.OutPath, Path.GetFileNameWithoutExtension(item.Key) + ".rdlx");

						// save converted report
						Trace.WriteLine(string.Format(Resources.Log_SaveFile, outputFilename));
						item.Value.Save(new FileInfo(outputFilename));
					}
				}
			}
			catch (IOException excep)
			{
				Trace.TraceError(excep.Message);
				return false;
			}
			catch (ExcelImportException excep)
			{
				Trace.TraceError(excep.Message);
				return false;
			}
			return true;
		}

		private static bool ConvertRpx(ConvertionItems convertionItem)
		{
			try
			{
				if (_parameters.OutPath != null)
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(convertionItem.TargetFileName)));

				// An Rpx source converts only to a page report; a section target is logged as an
				// error.
				if (convertionItem.TargetReportType != TargetReportTypes.Page)
				{
					Trace.TraceError(Resources.Error_UnsupportedTargetExtension);
					return false;
				}
				else
				{
					var rpxConverter = CreateRpxConverter();
					PageReport converted = rpxConverter.ConvertToRdl(new FileInfo(convertionItem.SourceFileName), false);
					Trace.WriteLine(string.Format(Resources.Log_SaveFile, convertionItem.TargetFileName));
					converted.Save(new FileInfo(convertionItem.TargetFileName));
					return true;
				}
			}
			catch (IOException excep)
			{
				Trace.TraceError(excep.Message);
			}
			catch (RpxImportException excep)
			{
				Trace.TraceError(excep.Message);
			}
			return false;
		}

		private static AccessConverter CreateAccessConverter(FileInfo sourceFile)
		{
			return new AccessConverter(sourceFile) { AllowCpl = AllowCplReport };
		}

		private static CrystalConverter CreateCrystalConverter()
		{
			// DataSource and ConnectionString are null when -datasource or -connection was not
			// given.
			return new CrystalConverter(_parameters.DataSource, _parameters.ConnectionString, string.Empty)
			{
				AllowCpl = AllowCplReport
			};
		}

		private static RpxConverter CreateRpxConverter()
		{
			return new RpxConverter() { };
		}

		/// <summary>
		/// Returns convertion items list
		/// </summary>
		/// <returns></returns>
		private static IList<ConvertionItems> GetConvertionItems()
		{

			// one file was scpecified
			if (File.Exists(_parameters.InPath))
			{
				return new List<ConvertionItems> 
				{
					new ConvertionItems(_parameters.InPath, _parameters.OutPath, _parameters.OutFormat)
				};
			}

			// A '*' marks the input as a mask; without one, the input must be an existing
			// directory.
			int indexFilter = _parameters.InPath.IndexOf("*");

			// directory was specified
			if (indexFilter < 0)
			{
				if (!Directory.Exists(_parameters.InPath))
				{
					return null;
				}

				// The directory search is non-recursive and keeps only the five supported
				// extensions. The target is OutPath plus the source stem plus the format, e.g.
				// C:\in\a.rpt with -out:C:\out -format:rdlx gives C:\out\a.rdlx.
				return Directory.GetFiles(_parameters.InPath)
					.Select(fileName => new
					{
						fileName,
						extension = (System.IO.Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant()
					})
					.Where(s => s.extension == ".rpt" || s.extension == ".mdb" || s.extension == ".accdb" || s.extension == ".xlsx" || s.extension == ".rpx")
					.Select(s => new ConvertionItems(s.fileName, Path.Combine(_parameters.OutPath, Path.GetFileNameWithoutExtension(s.fileName) + "." + _parameters.OutFormat), _parameters.OutFormat))
					.ToList();
			}

			// mask was specified
			int indexDir = _parameters.InPath.LastIndexOf(Path.DirectorySeparatorChar, indexFilter);

			// The mask needs a directory separator before its first '*', e.g. C:\in\*.rpt splits
			// into "C:\in" and "*.rpt"; a bare "*.rpt" has none and returns null.
			if (indexDir < 0)
			{
				return null;
			}

			var dir = _parameters.InPath.Substring(0, indexDir);
			var mask = _parameters.InPath.Remove(0, indexDir + 1);

			// Matches are not filtered by extension, so unsupported files become Unknown items,
			// and ConvertItem returns false for them.
			return Directory.GetFiles(dir, mask)
				.Select(fileName => new
				{
					fileName,
					fullName = Path.Combine(dir, Path.GetFileName(fileName))
				})
				.Select(s => new ConvertionItems(s.fullName, Path.Combine(_parameters.OutPath, Path.GetFileNameWithoutExtension(s.fileName) + "." + _parameters.OutFormat), _parameters.OutFormat))
				.ToList();
		}
	}
}
