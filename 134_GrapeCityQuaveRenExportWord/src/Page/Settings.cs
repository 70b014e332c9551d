using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Word.Page
{
	/// <summary>
	/// The Word rendering extension's settings (written from their callers): the extension, the
	/// HTML Word writer and the property editor's <see cref="WordSettingsConverter"/> read them;
	/// a name/value collection sets them by member name, the security and page settings included.
	/// </summary>
	[TypeConverter(typeof(WordSettingsConverter))]
	public sealed class Settings : ISettings
	{
		public FileFormat FileFormat { get; set; }
		public string Title { get; set; }
		public string Author { get; set; } = UserName;
		public string Categories { get; set; }
		public string Generator { get; set; } = Tools.Constants.DDGenerator;
		public string BaseUrl { get; set; }
		public string PageWidth { get; set; }
		public string PageHeight { get; set; }
		public bool UseMhtOutput { get; set; }
		public bool WebViewer { get; set; }
		public bool FixedPageLayout { get; set; }
		public bool TOCAutoUpdate { get; set; }
		public string CompanyName { get; set; }
		public DocumentCompatibilityVersion DocumentCompatibilityVersion { get; set; } = DocumentCompatibilityVersion.Word2013;
		public float DpiX { get; set; } = 96;
		public float DpiY { get; set; } = 96;
		public WordPageSettings PageSettings { get; } = new WordPageSettings();
		public WordSecurity SecuritySettings { get; } = new WordSecurity();

		internal TargetDeviceKind Target { get; set; } = TargetDeviceKind.Export;

		internal bool IsDocx => FileFormat == FileFormat.OOXML;

		private static string UserName
		{
			get
			{
				try
				{
					return System.Environment.UserName;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>Sets the members named in <paramref name="settings"/>; others keep their values.</summary>
		public void DeserializeSettings(NameValueCollection settings)
		{
			settings.ApplyTo(this, true, true);
		}

		public NameValueCollection GetSettings()
		{
			var result = new NameValueCollection();
			result.UpdateSettings(this);
			return result;
		}

		public void ApplySettings(NameValueCollection settings)
		{
			if (settings != null)
			{
				DeserializeSettings(settings);
			}
		}
	}
}
