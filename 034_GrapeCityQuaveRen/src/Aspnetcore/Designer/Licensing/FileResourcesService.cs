/*
 * Serves report designer resources (images, reports and themes) from files under a single root
 * folder on disk. A resource id is a path relative to the root with "/" encoded as "%2F".
 * GetResourceName decodes the id, and TryGetResourcePath resolves it under the root, refusing any
 * result that lands outside. Loading and saving reports runs their external references through
 * ReferenceResolver, rewriting them between root-relative and report-relative form so each side
 * sees paths against the right base. Temporary reports go into a "$temp" folder, or take a
 * "$temp_" prefix in top-directory mode, and are left out of the reports list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	/// <summary>
	/// Basic implementation of <see cref="IResourcesService"/> using local storage of reports in file system.
	/// </summary>
	internal class FileResourcesService : IResourcesService
	{
		#region Constants

		// ReSharper disable once InconsistentNaming
		private static readonly IDictionary<string, string> MIMETypeMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
		  {
			{ ".bmp", "image/bmp" },
			{ ".css", "text/css" },
			{ ".dib", "image/bmp" },
			{ ".doc", "application/msword" },
			{ ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
			{ ".dot", "application/msword" },
			{ ".dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template" },
			{ ".emf", "image/x-emf" },
			{ ".gif", "image/gif" },
			{ ".gz", "application/x-gzip" },
			{ ".htm", "text/html" },
			{ ".html", "text/html" },
			{ ".ico", "image/x-icon" },
			{ ".ics", "application/octet-stream" },
			{ ".jfif", "image/pjpeg" },
			{ ".jpe", "image/jpeg" },
			{ ".jpeg", "image/jpeg" },
			{ ".jpg", "image/jpeg" },
			{ ".js", "application/x-javascript" },
			{ ".json", "application/json" },
			{ ".mmf", "application/x-smaf" },
			{ ".pbm", "image/x-portable-bitmap" },
			{ ".pct", "image/pict" },
			{ ".pcx", "application/octet-stream" },
			{ ".pdf", "application/pdf" },
			{ ".pic", "image/pict" },
			{ ".pict", "image/pict" },
			{ ".png", "image/png" },
			{ ".pnz", "image/png" },
			{ ".ps", "application/postscript" },
			{ ".rdlc", "application/xml" },
			{ ".rtf", "application/rtf" },
			{ ".sgml", "text/sgml" },
			{ ".shtml", "text/html" },
			{ ".svg", "image/svg+xml" },
			{ ".swf", "application/x-shockwave-flash" },
			{ ".tif", "image/tiff" },
			{ ".tiff", "image/tiff" },
			{ ".ttf", "application/octet-stream" },
			{ ".txt", "text/plain" },
			{ ".wmf", "image/x-wmf" },
			{ ".wri", "application/x-mswrite" },
			{ ".xbm", "image/x-xbitmap" },
			{ ".xht", "application/xhtml+xml" },
			{ ".xhtml", "application/xhtml+xml" },
			{ ".xla", "application/vnd.ms-excel" },
			{ ".xlam", "application/vnd.ms-excel.addin.macroEnabled.12" },
			{ ".xlc", "application/vnd.ms-excel" },
			{ ".xld", "application/vnd.ms-excel" },
			{ ".xlk", "application/vnd.ms-excel" },
			{ ".xll", "application/vnd.ms-excel" },
			{ ".xlm", "application/vnd.ms-excel" },
			{ ".xls", "application/vnd.ms-excel" },
			{ ".xlsb", "application/vnd.ms-excel.sheet.binary.macroEnabled.12" },
			{ ".xlsm", "application/vnd.ms-excel.sheet.macroEnabled.12" },
			{ ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
			{ ".xlt", "application/vnd.ms-excel" },
			{ ".xml", "text/xml" },
			{ ".xsl", "text/xml" },
			{ ".xslt", "text/xml" },
			{ ".zip", "application/x-zip-compressed" }
		  };

		/// <summary>
		/// Despite the name, this holds MIME types, not extensions. A file counts as an image only
		/// when its extension maps through MIMETypeMap to one of these values.
		/// </summary>
		private static readonly string[] SupportedImageExtensions =
		  {
			"image/bmp",
			"image/jpeg",
			"image/png",
			"image/x-png",
			"image/gif",
			"image/tiff",
			"image/x-emf",
			"image/x-wmf"
		  };

		/// <summary>
		/// Applied to each GcBitmap in GetImageCore before the source image is loaded.
		/// </summary>
		private const string LicenseKey = "YOUR_LICENSE_KEY";

		/// <summary>
		/// In subfolder mode, temporary reports are written directly under this folder at the root,
		/// and IsTemporaryResource matches only that one level.
		/// </summary>
		private static readonly string TemporaryDirectory = "$temp";

		/// <summary>
		/// In top-directory-only mode there are no subfolders, so a temporary report sits in the
		/// root under a name such as "$temp_&lt;guid&gt;.rdlx".
		/// </summary>
		private static readonly string TemporaryDirectoryWithPrefix = $"{TemporaryDirectory}_";

		/// <summary>
		/// Matched as a case-insensitive suffix in IsReport, so "A.RDLX" counts as a report.
		/// </summary>
		private static readonly string[] SupportedReportExtensions = { ".rdl", ".rdlx" };

		/// <summary>
		/// Picks theme files in IsTheme and is cut from the end of the name to make the title, e.g.
		/// "Blue.rdlx-theme" gives "Blue".
		/// </summary>
		private static readonly string ThemeFileExtension = ".rdlx-theme";

		#endregion

		#region Overrides

		#region IResourcesService

		/// <summary>
		/// Walks the root (or only its top level), strips the root prefix to get relative names,
		/// keeps supported images, switches separators to "/" and builds a thumbnail for each. The
		/// prefix length counts one extra character when FullName has no trailing separator:
		/// "C:\res" (6) gives 7, so "C:\res\a\b.png" becomes "a\b.png". ToArray forces every
		/// thumbnail, so an exception from any single image propagates out of the whole call.
		/// </summary>
		public IImageInfo[] GetImagesList()
		{
			var rootDir = this.RootFolder;
			var rootFolderLength = rootDir.FullName.Last() == Path.DirectorySeparatorChar
				? rootDir.FullName.Length
				: rootDir.FullName.Length + 1;

			return Directory.GetFiles(rootDir.FullName, "*.*", this.IsTopDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)
				.Select(name => name.Substring(rootFolderLength))
				.Where(IsSupportedImage)
				.Select(name => name.Replace('\\', '/'))
				.Select(name =>
				{
					// The name already uses "/", so GetResourceName leaves it unchanged before the
					// path lookup.
					var thumbnail = this.GetImageCore(name, out var imageMIMEType);

					return new ImageInfoItem
					{
						Id = this.CreateResourceName(name),
						Name = name,
						ContentType = imageMIMEType,
						Thumbnail = thumbnail
					};
				})
				.ToArray();
		}

		/// <summary>
		/// A path that escapes the root and a missing file both raise ImageNotFoundException. The
		/// MIME type comes from the decoded name: "logos%2Fa.PNG" becomes "logos/a.PNG", then
		/// ".PNG", then "image/png" through the case-insensitive map.
		/// </summary>
		public byte[] GetImage(string imageId, out string mimeType)
		{
			var imageName = this.GetResourceName(imageId);
			if (!this.TryGetResourcePath(imageName, out var imagePath) || !File.Exists(imagePath))
			{
				throw new ImageNotFoundException();
			}

			using (var fileStream = File.OpenRead(imagePath))
			{
				// The buffer is sized to the whole file, and the bytes are returned as they are on
				// disk.
				var imageBytes = new byte[fileStream.Length];
				mimeType = GetMIMEType(GetFileExtension(imageName));
				fileStream.Read(imageBytes, 0, imageBytes.Length);

				return imageBytes;
			}
		}

		private byte[] GetImageCore(string imageId, out string mimeType)
		{
			// The only difference between this method and the one above is the use of `GcBitmap` to resize the source image to 128x128.
			var imageName = this.GetResourceName(imageId);

			if (!this.TryGetResourcePath(imageName, out var imagePath) || !File.Exists(imagePath))
			{
				throw new ImageNotFoundException();
			}

			using (var fileStream = File.OpenRead(imagePath))
			{
				var imageBitmap = new GcBitmap();
				imageBitmap.ApplyLicenseKey(LicenseKey);
				imageBitmap.Load(fileStream);
				// The bitmap is resized to a fixed 128 by 128 and then encoded as PNG, whatever
				// format the source file had.
				var resizedImgBitmap = imageBitmap.Resize(128, 128, InterpolationMode.Linear);

				var memoryStream = new MemoryStream();
				resizedImgBitmap.SaveAsPng(memoryStream);

				mimeType = GetMIMEType(GetFileExtension(imageName));

				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Looks up the MIME type of the last dot-separated segment. Unknown extensions fall back
		/// to "application/octet-stream", which is not in the list, so the file is skipped. A name
		/// with no dot, such as "README", is tried as ".README" and skipped the same way.
		/// </summary>
		private static bool IsSupportedImage(string name)
		{
			return SupportedImageExtensions.Any(x => GetMIMEType(GetFileExtension(name)) == x);
		}

		/// <summary>
		/// Reads the raw bytes and collects their external references. Each reference is resolved
		/// against the report's folder and re-expressed relative to the root. It is rewritten only
		/// when the recomputed path names an existing file under the root; every other reference
		/// stays as written.
		/// </summary>
		public Report GetReport(string reportId)
		{
			var reportName = this.GetResourceName(reportId);
			if (!this.TryGetResourcePath(reportName, out var reportPath) || !File.Exists(reportPath))
			{
				throw new ReportNotFoundException();
			}

			var reportContent = File.ReadAllBytes(reportPath);

			var refs = ReferenceResolver.GetReferences(reportContent, false);

			var basedUri = Path.GetDirectoryName(reportPath);
			Dictionary<string, string> rewrittenPaths = new Dictionary<string, string>();
			foreach (var referencePath in refs)
			{
				if (TryReplacePath(basedUri, this.RootFolder.FullName, referencePath, out var newPath)
					&& IsFileExists(this.RootFolder.FullName, newPath))
				{
					rewrittenPaths.Add(referencePath, newPath);
				}
			}

			var report = Utilities.ReportConverter.FromXML(ReferenceResolver.UpdateReferences(reportContent, rewrittenPaths, false));
			// The trailing "/" makes Uri treat the report folder as a directory, so relative
			// references left in the report resolve inside it rather than beside it.
			var resourceLocator = new DefaultResourceLocator() { BaseUri = new Uri(basedUri + "/") };
			// The site hands this locator to anything that asks the report for a ResourceLocator
			// service.
			report.Site = new ReportSite(resourceLocator);
			return report;
		}

		/// <summary>
		/// The id is the relative name with "/" encoded. The type is read by parsing each report's
		/// XML, so one unparsable report throws InvalidReportContentException and fails the whole
		/// listing.
		/// </summary>
		public IReportInfo[] GetReportsList()
		{
			return this.GetResources(IsReport)
				.Select(name => (IReportInfo)new ReportInfoItem
				{ 
					Id = CreateResourceName(name), 
					Name = name, 
					Type = GetReportType(name) 
				})
				.ToArray();
		}

		private bool IsReport(string name)
		{
			return !IsTemporaryResource(name) && SupportedReportExtensions.Any(ext => name.EndsWith(ext, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// A report whose root holds Body/ReportItems/FixedPage is reported as "FPL"; every other
		/// report is "CPL".
		/// </summary>
		private string GetReportType(string reportName)
		{
			var rootElement = LoadReportXml(Path.Combine(RootFolder.FullName, reportName));
			if (XPathExist("Body/ReportItems/FixedPage", rootElement))
			{
				return "FPL";
			}
			else return "CPL";
		}

		private static bool XPathExist(string valuePath, XElement rootElement)
		{
			// Each step becomes "*[local-name() = 'step']", so "Body/ReportItems" matches those
			// elements in any XML namespace, starting from the root element's children.
			var xpath = string.Join("/", valuePath.Split('/').Select(e => $"*[local-name() = '{e}']"));
			return rootElement.XPathSelectElement(xpath) != null;
		}

		/// <summary>
		/// Joins path to currBasePath, then expresses the result relative to nextBasePath with
		/// MakeRelativeUri. Escapes such as "%20" are unescaped back to plain characters.
		/// </summary>
		private static string CalculatePath(string currBasePath, string nextBasePath, string path)
		{
			var rootUri = new Uri(Path.Combine(currBasePath, path));
			var internalUri = new Uri(nextBasePath);
			return Uri.UnescapeDataString(internalUri.MakeRelativeUri(rootUri).ToString());
		}

		/// <summary>
		/// Any exception from building or relating the URIs yields false and a null path, so the
		/// caller skips that reference instead of failing.
		/// </summary>
		private static bool TryReplacePath(string currBasePath, string nextBasePath, string path, out string updatedPath)
		{
			try
			{
				updatedPath = CalculatePath(currBasePath, nextBasePath, path);
				return true;
			}
			catch
			{
				updatedPath = null;
				return false;
			}
		}

		private static bool IsFileExists(string basePath, string path)
		{
			// Exceptions from Path.Combine or File.Exists, for example on illegal characters, are
			// treated as "file not found".
			try { return File.Exists(Path.Combine(basePath, path)); }
			catch { return false; }
		}

		/// <summary>
		/// In subfolder mode "%2F" is decoded to "/", so the name becomes a nested path. In
		/// top-directory mode "/" is encoded instead, keeping the report a single file in the root.
		/// </summary>
		private string ConvertResourceName(string name)
		{
			if (!this.IsTopDirectoryOnly)
				return this.GetResourceName(name);
			return name.Replace("/", "%2F");
		}

		/// <summary>
		/// The report's Name is set to the caller's name even for temporary saves, while the file
		/// gets a fresh GUID name. Missing parent folders are created. References are rewritten
		/// from root-relative to report-relative (the reverse of GetReport) before the bytes are
		/// written. The returned id encodes "/" as "%2F".
		/// </summary>
		public string SaveReport(string name, Report report, bool isTemporary = false)
		{
			string resourceName;

			if (isTemporary)
			{
				var uid = Guid.NewGuid();
				resourceName = uid.ToString("D") + ".rdlx";
			}
			else
				resourceName = this.ConvertResourceName(name);

			report.Name = name;
			if (isTemporary)
				resourceName = this.IsTopDirectoryOnly ? TemporaryDirectoryWithPrefix + resourceName : Path.Combine(TemporaryDirectory, resourceName);

			if (!this.TryGetResourcePath(resourceName, out var reportPath))
			{
				throw new ArgumentException("Invalid report name.", nameof(name));
			}

			var directoryPath = Path.GetDirectoryName(reportPath);
			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}

			var reportContent = Utilities.ReportConverter.ToXml(report);
			var refs = ReferenceResolver.GetReferences(reportContent, false);

			var rewrittenPaths = new Dictionary<string, string>();
			foreach (var referencePath in refs)
			{
				// "%252F" is "%2F" percent-encoded once more; turning it into a backslash recovers
				// a file path relative to the root.
				var actualPath = referencePath.Replace("%252F", "\\");
				// nextBasePath is the report file, so MakeRelativeUri drops its last segment. With
				// root "C:\res", reference "img\a.png" and report "C:\res\sub\r.rdlx", the result
				// is "../img/a.png".
				if (IsFileExists(this.RootFolder.FullName, actualPath) && TryReplacePath(this.RootFolder.FullName, reportPath, actualPath, out var newPath))
				{
					rewrittenPaths.Add(referencePath, newPath);
				}
			}

			var bytes = ReferenceResolver.UpdateReferences(reportContent, rewrittenPaths, false);

			File.WriteAllBytes(reportPath, bytes);

			return this.CreateResourceName(resourceName.Replace('\\', '/'));
		}

		/// <summary>
		/// The id is decoded here and passed as a plain name. In subfolder mode, decoding it again
		/// in ConvertResourceName changes nothing.
		/// </summary>
		public string UpdateReport(string id, Report report)
		{
			var resourceName = this.GetResourceName(id);
			return this.SaveReport(resourceName, report, false);
		}

		/// <summary>
		/// A missing file is not an error. After deleting, the containing folder is removed when it
		/// is not the root and has no files left.
		/// </summary>
		public void DeleteReport(string reportId)
		{
			if (string.IsNullOrEmpty(reportId))
			{
				throw new ArgumentNullException(nameof(reportId));
			}

			var path = this.GetResourceName(reportId);
			if (!this.TryGetResourcePath(path, out var filePath))
			{
				throw new ArgumentException("Invalid report id.", nameof(reportId));
			}

			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			var directoryPath = Path.GetDirectoryName(filePath);
			var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			// Trailing separators are trimmed on both sides, so "C:\res\" and "C:\res" compare
			// equal and the root itself is never deleted.
			if (directoryPath.TrimEnd(separators) == RootFolder.FullName.TrimEnd(separators))
				return;
			
			if (Directory.GetFiles(directoryPath).Any())
				return;
			
			Directory.Delete(directoryPath);
		}

		#endregion

		#region ResourcesServiceBase

		/// <summary>
		/// Set only by the constructor; every path lookup, listing and delete is measured against
		/// this folder.
		/// </summary>
		private DirectoryInfo RootFolder { get; }

		/// <summary>
		/// Switches id encoding, listing depth and the layout of temporary reports between flat and
		/// nested modes.
		/// </summary>
		private bool IsTopDirectoryOnly { get; }

		#endregion

		#endregion

		/// <param name="rootFolder">Resource storage root folder.</param>
		/// <param name="useTopDirectoryOnly">Set true to get the resources from the top directory only (exclude subfolders). False will get all files from any folder and subfolder.</param>
		public FileResourcesService(DirectoryInfo rootFolder, bool useTopDirectoryOnly)
		{
			RootFolder = rootFolder;
			IsTopDirectoryOnly = useTopDirectoryOnly;
		}

		#region Utils

		private static string GetFileExtension(string fileName)
		{
			// string.Split always returns at least one element, so the result is never null.
			// "a.b.png" gives "png", and a name with no dot gives the whole name.
			return fileName.Split('.').LastOrDefault();
		}

		private static string GetMIMEType(string extension)
		{
			if (extension == null)
			{
				throw new ArgumentNullException(nameof(extension));
			}

			// Adds the leading dot the map keys use, so "png" and ".png" both find "image/png".
			if (!extension.StartsWith("."))
			{
				extension = "." + extension;
			}

			if (!MIMETypeMap.TryGetValue(extension, out var result))
			{
				return "application/octet-stream";
			}

			return result;
		}

		private bool IsTemporaryResource(string name)
		{
			// Relative names such as "$temp/x.rdlx" have the directory "$temp". A nested
			// "a/$temp/x.rdlx" gives a different directory and is not treated as temporary.
			if (!this.IsTopDirectoryOnly)
				return Path.GetDirectoryName(name) == TemporaryDirectory;
			return name.StartsWith(TemporaryDirectoryWithPrefix);
		}

		private static XElement LoadReportXml(string reportName)
		{
			try
			{
				using (var sr = File.OpenText(reportName))
				{
					return XElement.Load(sr);
				}
			}
			catch
			{
				// Any read or parse failure is rethrown as InvalidReportContentException, carrying
				// only the path in its message.
				throw new InvalidReportContentException($"Report '{reportName}' XML content is invalid");
			}
		}

		private string CreateResourceName(string resourceName)
		{
			return resourceName.Replace("/", "%2F");
		}

		private string GetResourceName(string resourceId)
		{
			// Decoding happens only in subfolder mode; in top-directory mode the id is used as
			// given.
			return !this.IsTopDirectoryOnly ? resourceId.Replace("%2F", "/") : resourceId;
		}

		private bool TryGetResourcePath(string resourceName, out string resourcePath)
		{
			// A separator is appended so the prefix check cannot accept a sibling folder such as
			// "C:\res2". GetFullPath collapses "..", so "../x.rdlx" becomes "C:\x.rdlx", fails the
			// ordinal check and returns false with a null path.
			var rootPath = Path.GetFullPath(this.RootFolder.FullName);
			if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				rootPath += Path.DirectorySeparatorChar;

			resourcePath = Path.GetFullPath(Path.Combine(rootPath, resourceName));
			if (resourcePath.StartsWith(rootPath, StringComparison.Ordinal))
				return true;

			resourcePath = null;
			return false;
		}

		public Uri GetBaseUri()
		{
			return new Uri(RootFolder.FullName);
		}

		private IEnumerable<string> GetResources(Func<string, bool> filter)
		{
			// Backslashes become "/" before the root prefix is cut, so every name returned uses
			// "/" and is relative to the root.
			var rootDir = this.RootFolder;
			var rootFolderLength = rootDir.FullName.Last() == Path.DirectorySeparatorChar
				? rootDir.FullName.Length
				: rootDir.FullName.Length + 1;

			return rootDir.GetFiles("*.*", this.IsTopDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)
				.Select(fileInfo => fileInfo.FullName)
				.Select(themePath => themePath.Replace('\\', '/').Substring(rootFolderLength))
				.Where(filter);
		}

		/// <summary>
		/// Resolves the id the same way as reports and images, raising ThemeNotFoundException when
		/// it fails. Any value missing from the XML becomes an empty string. Images and Constants
		/// take one entry per child element of their section, or none when the section is absent.
		/// </summary>
		public Theme GetTheme(string themeId)
		{
			var themeName = this.GetResourceName(themeId);
			if (!this.TryGetResourcePath(themeName, out var themePath) || !File.Exists(themePath))
			{
				throw new ThemeNotFoundException();
			}

			var themeRoot = new ThemeReader(themePath);

			return new Theme()
			{
				Colors = new ThemeColors()
				{
					Dark1 = themeRoot.GetValue("Colors/Dark1"),
					Dark2 = themeRoot.GetValue("Colors/Dark2"),
					Light1 = themeRoot.GetValue("Colors/Light1"),
					Light2 = themeRoot.GetValue("Colors/Light2"),
					Accent1 = themeRoot.GetValue("Colors/Accent1"),
					Accent2 = themeRoot.GetValue("Colors/Accent2"),
					Accent3 = themeRoot.GetValue("Colors/Accent3"),
					Accent4 = themeRoot.GetValue("Colors/Accent4"),
					Accent5 = themeRoot.GetValue("Colors/Accent5"),
					Accent6 = themeRoot.GetValue("Colors/Accent6"),
					Hyperlink = themeRoot.GetValue("Colors/Hyperlink"),
					HyperlinkFollowed = themeRoot.GetValue("Colors/HyperlinkFollowed")
				},
				Fonts = new ThemeFonts()
				{
					MajorFont = new ThemeFont()
					{
						Family = themeRoot.GetValue("Fonts/MajorFont/Family"),
						Style = themeRoot.GetValue("Fonts/MajorFont/Style"),
						Size = themeRoot.GetValue("Fonts/MajorFont/Size"),
						Weight = themeRoot.GetValue("Fonts/MajorFont/Weight")
					},
					MinorFont = new ThemeFont()
					{
						Family = themeRoot.GetValue("Fonts/MinorFont/Family"),
						Style = themeRoot.GetValue("Fonts/MinorFont/Style"),
						Size = themeRoot.GetValue("Fonts/MinorFont/Size"),
						Weight = themeRoot.GetValue("Fonts/MinorFont/Weight")
					}
				},
				Images = themeRoot
					.GetChildren("Images")
					.Select(xImage => new ThemeImage
					{
						Name = xImage.GetValue("Name"),
						MIMEType = xImage.GetValue("MIMEType"),
						ImageData = xImage.GetValue("ImageData")
					}).ToArray(),
				Constants = themeRoot
					.GetChildren("Constants")
					.Select(xConstant => new ThemeConstant()
					{
						Key = xConstant.GetValue("Key"),
						Value = xConstant.GetValue("Value")
					}).ToArray()
			};
		}

		public IThemeInfo[] GetThemesList()
		{
			// The title keeps any folder part, so "sub/Blue.rdlx-theme" becomes "sub/Blue". An
			// unreadable theme throws InvalidThemeContentException and fails the whole listing.
			return this.GetResources(IsTheme)
				.Select(name =>
				{
					var themeRoot = new ThemeReader(Path.Combine(RootFolder.FullName, name));

					return (IThemeInfo)new ThemeInfoItem
					{
						Id = CreateResourceName(name),
						Title = name.Substring(0, name.Length - ThemeFileExtension.Length),
						Dark1 = themeRoot.GetValue("Colors/Dark1"),
						Dark2 = themeRoot.GetValue("Colors/Dark2"),
						Light1 = themeRoot.GetValue("Colors/Light1"),
						Light2 = themeRoot.GetValue("Colors/Light2"),
						Accent1 = themeRoot.GetValue("Colors/Accent1"),
						Accent2 = themeRoot.GetValue("Colors/Accent2"),
						Accent3 = themeRoot.GetValue("Colors/Accent3"),
						Accent4 = themeRoot.GetValue("Colors/Accent4"),
						Accent5 = themeRoot.GetValue("Colors/Accent5"),
						Accent6 = themeRoot.GetValue("Colors/Accent6"),
						MajorFontFamily = themeRoot.GetValue("Fonts/MajorFont/Family"),
						MinorFontFamily = themeRoot.GetValue("Fonts/MinorFont/Family")
					};
				})
				.ToArray();
		}

		private static bool IsTheme(string themePath)
		{
			return themePath.EndsWith(ThemeFileExtension, StringComparison.InvariantCultureIgnoreCase);
		}
		#endregion

		private class ImageInfoItem : IImageInfo
		{
			public string Id { get; set; }

			public string Name { get; set; }

			public byte[] Thumbnail { get; set; }

			public string ContentType { get; set; }
		}

		private class ReportSite : ISite
		{
			private readonly ResourceLocator _resourceLocator;

			public ReportSite(ResourceLocator resourceLocator)
			{
				_resourceLocator = resourceLocator;
			}

			/// <summary>
			/// Only ResourceLocator is served; a request for any other service type returns null.
			/// </summary>
			public object GetService(Type serviceType)
			{
				return serviceType == typeof(ResourceLocator) ? _resourceLocator : null;
			}

			public IComponent Component => null;

			public IContainer Container => null;

			public bool DesignMode => false;

			public string Name { get; set; }
		}

		private class ReportInfoItem : IReportInfo
		{
			public string Id { get; set; }

			public string Name { get; set; }

			public string Type { get; set; }
		}

		private class ThemeInfoItem : IThemeInfo
		{
			public string Id { get; set; }

			public string Title { get; set; }

			public string Dark1 { get; set; }

			public string Dark2 { get; set; }

			public string Light1 { get; set; }

			public string Light2 { get; set; }

			public string Accent1 { get; set; }

			public string Accent2 { get; set; }

			public string Accent3 { get; set; }

			public string Accent4 { get; set; }

			public string Accent5 { get; set; }

			public string Accent6 { get; set; }

			public string MajorFontFamily { get; set; }

			public string MinorFontFamily { get; set; }
		}

		/// <summary>
		/// Helper class to simplify parsing xml.
		/// </summary>
		private class ThemeReader
		{
			/// <summary>
			/// The element that all paths given to GetXNode are resolved from: the file's root
			/// element, or a child element wrapped by GetChildren.
			/// </summary>
			private XElement _node;

			/// <summary>
			/// Create ThemeReader from the xml file.
			/// </summary>
			/// <param name="filePath">XML file path.</param>
			public ThemeReader(string filePath)
			{
				try
				{
					using (var sr = File.OpenText(filePath))
					{
						_node = XElement.Load(sr);
					}
				}
				catch (Exception ex)
				{
					throw new InvalidThemeContentException($"Theme '{filePath}' XML content is invalid. " + ex.Message);
				}
			}

			/// <summary>
			/// Create ThemeReader from the xml element.
			/// </summary>
			/// <param name="xRoot">XML element.</param>
			public ThemeReader(XElement xRoot)
			{
				_node = xRoot;
			}

			private XElement GetXNode(string path)
			{
				// Builds the same namespace-agnostic XPath as XPathExist, so "Colors/Dark1"
				// matches those local names under _node in any namespace.
				var xpath = String.Join("/", path.Split('/').Select(e => $"*[local-name() = '{e}']"));
				return _node.XPathSelectElement(xpath);
			}

			/// <summary>
			/// Return value of element by its path.
			/// </summary>
			/// <param name="path">Path to the element.</param>
			/// <returns>Value of the element or empty string if element not found.</returns>
			public string GetValue(string path)
			{
				var xNode = GetXNode(path);
				return xNode?.Value ?? string.Empty;
			}

			/// <summary>
			/// Return child elements.
			/// </summary>
			/// <param name="path">Path to the element.</param>
			/// <returns>Child elements.</returns>
			public IEnumerable<ThemeReader> GetChildren(string path)
			{
				var xNode = GetXNode(path);
				// An absent section yields an empty sequence. Each child is wrapped in its own
				// reader, so its fields can be read by short relative paths such as "Name".
				return xNode != null ? xNode.Elements().Select(xElement => new ThemeReader(xElement)) : Array.Empty<ThemeReader>();
			}
		}
	}
}
