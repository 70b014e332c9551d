using System;
using System.IO;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	/// <summary>
	/// The designer's reports library: loads page (.rdlx) and section (.rpx) reports from files or a
	/// folder into the library model, whose report items the library panel shows. Errors met while
	/// loading go to the handler given to the constructor.
	/// </summary>
	internal sealed class ReportsLibraryService : IReportsLibraryService
	{
		private readonly Action<Exception> _onError;

		public ReportsLibraryService(Action<Exception> onError)
		{
			_onError = onError;
			Library = new ReportsLibraryModel();
		}

		/// <summary>The "ReportsLibrary" folder in the user's documents.</summary>
		public static string DefaultReportsPath =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ReportsLibrary");

		public ReportsLibraryModel Library { get; }

		public void LoadReport(string reportPath)
		{
			LoadFromFile(new FileInfo(reportPath));
		}

		public void LoadFromFolder(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
				return;
			foreach (var file in new DirectoryInfo(path).GetFiles())
			{
				if (IsReportFile(file))
					LoadFromFile(file);
			}
		}

		public void Clear()
		{
			Library.Clear();
		}

		internal void LoadFromFile(FileInfo file)
		{
			try
			{
				var name = Path.GetFileNameWithoutExtension(file.Name);
				if (string.Equals(file.Extension, ".rpx", StringComparison.OrdinalIgnoreCase))
				{
					var report = new SectionReport();
					report.LoadLayout(file.FullName);
					AddReport(report, name);
				}
				else
				{
					AddReport(new PageReport(file), name);
				}
			}
			catch (Exception e)
			{
				if (_onError == null)
					throw;
				_onError(e);
			}
		}

		internal void AddReport(PageReport report, string name)
		{
			Library.AddReport(report, name);
		}

		internal void AddReport(SectionReport report, string name)
		{
			Library.AddReport(report, name);
		}

		private static bool IsReportFile(FileInfo file)
		{
			var extension = file.Extension;
			return string.Equals(extension, ".rdlx", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(extension, ".rpx", StringComparison.OrdinalIgnoreCase);
		}
	}
}
