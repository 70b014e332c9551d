/*
 * Resolves a resource name to a stream plus the URI of the folder that holds it. GetResource
 * builds an absolute URI from BaseUri, or from MasterReportUri when no local file exists at the
 * first result. It then derives the parent URI and hands the URI to StreamManager. StreamManager
 * picks a locator by scheme: local files, http/https downloads, assembly manifest resources, theme
 * images or report embedded images. Locators are created lazily and cached per scheme in static
 * tables, so every DefaultResourceLocator shares them. Most failures are traced and come back as a
 * null stream, but an empty resource name throws.
 */
namespace GrapeCity.QuaveRen
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.Rdl.ObjectModel;
	using GrapeCity.QuaveRen.Rdl.Themes;
	using GrapeCity.QuaveRen.Resources;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using System.Globalization;
	using System.Net;
	using System.Security;
	using System.IO;
	using System.Reflection;
	using System.Security.Permissions;

	/// <summary>
	/// Default Resource Locator
	/// </summary>
	public sealed class DefaultResourceLocator : ResourceLocator
	{

		/// <summary>
		/// Default Resource Locator Constructor
		/// </summary>
		public DefaultResourceLocator()
		{
		}

		/// <summary>
		/// Default Resource Locator Constructor
		/// </summary>
		/// <param name="baseUri">Base Uri</param>
		public DefaultResourceLocator(Uri baseUri)
		{
			// Goes through the base-class setter, which throws ArgumentException for a null
			// baseUri, so this overload cannot leave BaseUri unset by passing null.
			this.BaseUri = baseUri;
		}

		/// <summary>
		/// Uri scheme - Assembly Resource
		/// </summary>
		public static readonly string UriSchemeAssemblyResource = @"res";

		/// <summary>
		/// Uri scheme - Theme item
		/// </summary>
		public static readonly string UriSchemeThemeItem = @"theme";

		/// <summary>
		/// Uri scheme - Embedded image
		/// </summary>
		public static readonly string UriSchemeEmbeddedImage = @"embeddedimage";

		/// <summary>
		/// Get or set Master Report URI
		/// </summary>
		internal Uri MasterReportUri
		{
			// Second base that GetFullUri tries when the path resolved against BaseUri is not an
			// existing file; null turns that fallback off.
			get;
			set;
		}

		/// <summary>
		/// Gets a <see cref="Resource"/> structure containing a resource as <see cref="Stream"/> and its parent Uri.
		/// </summary>
		/// <param name="resourceInfo">Resource name.</param>
		/// <param name="serviceProvider">Service, like designer host, passed to resource stream provider.</param>
		/// <returns>
		/// A <see cref="Resource"/> structure which contains a stream of the given resource name and its parent Uri.
		/// If can't find the resource stream, the <see cref="Resource.Value"/> of <see cref="Resource"/> will return null.
		/// </returns>
		public override Resource GetResource(ResourceInfo resourceInfo, IServiceProvider serviceProvider)
		{
			// Throws for a null or empty name, and returns null only when the name cannot be made
			// into a URI.
			var fullUri = this.GetFullUri(resourceInfo.Name);
			if (fullUri == null)
			{
				// An unparsable name yields an empty Resource, with both the stream and the parent
				// null.
				return new Resource(null, null);
			}
			var parentUri = GetParentUri(fullUri);
			return new Resource(
				StreamManager.GetStream(fullUri.Scheme, fullUri, serviceProvider),
				parentUri);
		}


		/// <summary>
		/// Get a <see cref="Resource"/> structure which contains a resource as <see cref="Stream"/> and its parent Uri.
		/// </summary>
		/// <param name="resourceInfo">An instance of <see cref="ResourceInfo"/>, which contains properties to search a specified resource.</param>
		/// <returns>
		/// A <see cref="Resource"/> structure which contains a resource as <see cref="Stream"/> and its parent Uri. 
		/// If can't find the specified resource, the <see cref="Resource.Value"/> will return null.
		/// </returns>
		public override Resource GetResource(ResourceInfo resourceInfo)
		{
			// Passes the ServiceProvider property as the services for theme and embedded-image
			// lookups. This class overrides the two-argument overload, so the base-class lock and
			// provider swap are not used here.
			return this.GetResource(resourceInfo, this.ServiceProvider);
		}

		/// <summary>
		/// Constructs the full URI for a resource by appending the resource name to the base URI.
		/// </summary>
		/// <param name="resourceName">The relative URI of the resource to obtain.</param>
		/// <returns>The full resource URI.</returns>
		private Uri GetFullUri(string resourceName)
		{
			if (string.IsNullOrEmpty(resourceName))
			{
				throw new ArgumentNullException(@"resourceName", Rdl.AssemblyResources.Resources.ResourceNameIsNull);
			}
			try
			{
				var uri = BaseUri == null ? new Uri(resourceName) : new Uri(BaseUri, resourceName);
				// The fallback is decided by File.Exists on LocalPath, and the URI resolved
				// against the master is returned without a second existence check.
				if (!System.IO.File.Exists(uri.LocalPath) && MasterReportUri != null)
				{
					uri = new Uri(MasterReportUri, resourceName);
				}
				return uri;
			}
			catch (UriFormatException e)
			{
				// Only a malformed URI is swallowed here; an empty name has already thrown above.
				Trace.TraceInformation(@"Failed to create URI: {0}", e.ToString());
			}

			return (null);
		}

		/// <summary>
		/// Extracts the parent URI from the given URI.
		/// </summary>
		/// <param name="uri">The URI.</param>
		/// <returns>The parent URI.</returns>
		private static Uri GetParentUri(Uri uri)
		{
            // Every path through the body returns, so the loop runs at most once; a null uri
            // yields null.
            while (uri != null)
            {
                string filename;
                try
                {
                    filename = Path.GetFileName(uri.LocalPath);
                }
                catch (ArgumentException ex)
                {
                    Trace.TraceError(@"Local Path of Given Uri could not be obtained : {0}", ex.ToString());
                    return null;
                }
                if (filename.Length == 0)
                {
                    return null;
                }
                var parent = (uri.ToString()).Replace(filename, string.Empty);
                // An opaque URI like "theme:logo" leaves only "theme:", which is no usable parent,
                // so null is returned.
                if (parent == uri.Scheme + ":")
                {
                    return null;
                }
                return (new Uri(parent));
            }
            return null;

		}

		/// <summary>
		/// Maps a URI scheme to a StreamLocator. The tables are static, so they are shared
		/// process-wide.
		/// </summary>
		private static class StreamManager
		{
			private static readonly object LockObject = new object();

			private static readonly Dictionary<string, Func<StreamLocator>> StreamLocatorCtrs = new Dictionary<string, Func<StreamLocator>>
			{
				{ @"file", () => new FileStreamLocator()},
				{ @"http", () => new HttpStreamLocator()},
				{ @"https", () => new HttpStreamLocator()},
				{ UriSchemeAssemblyResource, () => new AssemblyResourceStreamLocator()},
				{ UriSchemeThemeItem, () => new ThemeItemStreamLocator()},
				{ UriSchemeEmbeddedImage, () => new EmbeddedImageStreamLocator()}
			};

			/// <summary>
			/// Cache of created locators, at most one per scheme, filled by
			/// GetStreamLocatorByScheme and never cleared.
			/// </summary>
			private static readonly Dictionary<string, StreamLocator> StreamLocators = new Dictionary<string, StreamLocator>();

			public static Stream GetStream(string uriScheme, Uri uri, IServiceProvider serviceProvider)
			{
				var streamLocator = GetStreamLocatorByScheme(uriScheme);
				try
				{
					// An unsupported scheme is thrown and caught at once, so it is traced like an
					// InvalidOperationException from the locator itself; both give a null stream.
					if (streamLocator == null)
						throw new InvalidOperationException(Rdl.AssemblyResources.Resources.UriSchemeIsNotSupported);
					return streamLocator.GetStream(uri, serviceProvider);
				}
				catch (InvalidOperationException e)
				{
					Trace.TraceError(e.Message);
					return null;
				}
			}

			private static StreamLocator GetStreamLocatorByScheme(string uriScheme)
			{
				// The fast path reads the cache without the lock. The check is repeated under the
				// lock so two threads adding the same scheme don't both call Add, which throws on
				// a duplicate key.
				if (StreamLocators.ContainsKey(uriScheme))
					return StreamLocators[uriScheme];

				// Unknown schemes return null without taking the lock.
				if (!StreamLocatorCtrs.ContainsKey(uriScheme))
					return null;

				lock (LockObject)
				{
					if (StreamLocators.ContainsKey(uriScheme))
						return StreamLocators[uriScheme];

					var streamLocator = StreamLocatorCtrs[uriScheme]();
					StreamLocators.Add(uriScheme, streamLocator);
					return streamLocator;
				}
			}

			/// <summary>
			/// Template for a scheme handler: the public GetStream extracts a scheme-specific value
			/// and validates it. Only after that does it call the subclass's protected GetStream.
			/// </summary>
			private abstract class StreamLocator
			{
				protected virtual string GetUriValue(Uri uri)
				{
					// The +1 covers the colon. Example: "res:MyLib/Images.logo.png" has a scheme
					// length of 3, so the value is "MyLib/Images.logo.png".
					var schemeLength = uri.Scheme.Length + 1;
					var uriString = uri.ToString();
					// A URI that is only "scheme:" gives an empty value, which the theme and
					// embedded-image checks reject.
					if (uriString.Length <= schemeLength)
					{
						return string.Empty;
					}

					return uriString.Substring(schemeLength);
				}

				protected abstract bool CheckUriValue(string uriValue);

				protected abstract Stream GetStream(string uriValue, IServiceProvider serviceProvider);

				public Stream GetStream(Uri uri, IServiceProvider serviceProvider)
				{
					var uriValue = GetUriValue(uri);
					if (!CheckUriValue(uriValue))
					{
						return null;
					}

					return GetStream(uriValue, serviceProvider);
				}

				protected static T GetService<T>(IServiceProvider serviceProvider) where T : class
				{
					var serviceType = typeof(T);
					// A null provider and a provider that doesn't supply a T both yield null with
					// a trace, so callers need only a null check.
					if (serviceProvider == null)
					{
						Trace.TraceError(@"Service provider is not set");
						return null;
					}

					var service = serviceProvider.GetService(serviceType) as T;
					if (service == null)
					{
						Trace.TraceError(@"{0} service can't be obtained", serviceType.Name);
					}

					return service;
				}
			}

			private class FileStreamLocator : StreamLocator
			{
				protected override string GetUriValue(Uri uri)
				{
					// Uses the local file-system path instead of the scheme-stripped string.
					return uri.LocalPath;
				}

				protected override bool CheckUriValue(string uriValue)
				{
					// A missing file and a failed read-permission demand both reject the request
					// before any open is tried.
					if (!File.Exists(uriValue))
					{
						Trace.TraceWarning(Rdl.AssemblyResources.Resources.ResourceNotFound);
						return false;
					}
					if (HasFileAccess(uriValue))
						return true;
					Trace.TraceError("Unable to access file '{0}'", uriValue);
					return false;
				}

				protected override Stream GetStream(string fileName, IServiceProvider serviceProvider)
				{
					FileStream fileStream = null;
					try
					{
						fileStream = GetFileStream(fileName);
						if (fileStream == null)
							return null;

						// The file is copied whole into memory and closed in finally, so the
						// returned stream holds no file handle and starts at position 0.
						var memStream = new MemoryStream();
						fileStream.CopyTo(memStream);
						memStream.Position = 0;
						return memStream;
					}
					finally
					{
						if (fileStream != null)
						{
							fileStream.Close();
						}
					}
				}

				private static bool HasFileAccess(string path)
				{
					try
					{
						// Code-access-security demand for read access; a SecurityException means
						// no permission and yields false.
						new FileIOPermission(FileIOPermissionAccess.Read, path).Demand();
						return true;
					}
					catch (SecurityException)
					{
						Trace.TraceInformation("Resource Locator does not have file io access permission for file '{0}.", path);
					}
					return false;
				}

				private static FileStream GetFileStream(string fileName)
				{
					try
					{
						// FileShare.ReadWrite lets the file open while another process has it open
						// for writing. IO and access errors are traced and give null.
						return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					}
					catch (IOException e)
					{
						Trace.TraceError("IO error reading resource file {0} : {1}", fileName, e.ToString());
					}
					catch (UnauthorizedAccessException e)
					{
						Trace.TraceError("Unauthorized access to read resource file {0} : {1}", fileName, e.ToString());
					}
					return null;
				}
			}

			private class HttpStreamLocator : StreamLocator
			{

				protected override string GetUriValue(Uri uri)
				{
					// The full absolute URL, scheme included, is what gets downloaded.
					return uri.AbsoluteUri;
				}

				protected override bool CheckUriValue(string uriValue)
				{
					return HasWebAccess(uriValue);
				}

				protected override Stream GetStream(string url, IServiceProvider serviceProvider)
				{
					Stream stream = new MemoryStream();
					try
					{
						var client = new WebClient();
						// Downloads the whole body synchronously; only WebException is handled
						// here, and it gives null.
						var data = client.DownloadData(url);
						stream.Write(data, 0, data.Length);
						// Rewinds so the caller reads from the start.
						stream.Position = 0L;
					}
					catch (WebException e)
					{
						Trace.TraceError(e.ToString());
						stream = null;
					}
					return stream;
				}

				private static bool HasWebAccess(string url)
				{
					try
					{
						// Demands connect permission for this URL; a SecurityException rejects it.
						new WebPermission(NetworkAccess.Connect, url).Demand();
						return true;
					}
					catch (SecurityException)
					{
						Trace.TraceError("Unable to access url '{0}' - no permission", url);
					}
					return false;
				}
			}

			private class AssemblyResourceStreamLocator : StreamLocator
			{
				protected override bool CheckUriValue(string uriValue)
				{
					// The value needs a '/' to separate the assembly name from the resource name.
					if (uriValue.IndexOf('/') == -1)
					{
						Trace.TraceError(@"Invalid resource URI format");
						return false;
					}

					return true;
				}

				protected override Stream GetStream(string path, IServiceProvider serviceProvider)
				{
					Stream stream = null;

					// Get resource path
					var assemblyPosition = path.IndexOf('/');
					// Splits at the first '/': "MyLib/MyLib.Images.logo.png" gives assembly
					// "MyLib" and resource "MyLib.Images.logo.png". Any later slashes stay in the
					// resource name.
					var assemblyFullName = path.Substring(0, assemblyPosition);
					var resourcePath = path.Substring(assemblyPosition + 1);
					try
					{
						var assembly = Assembly.Load(assemblyFullName);
						// GetManifestResourceStream returns null when the assembly has no such
						// resource, and that null is passed through.
						stream = assembly.GetManifestResourceStream(resourcePath);
					}
					catch (ArgumentException e)
					{
						// Load failures are traced and leave stream null.
						Trace.TraceError(e.ToString());
					}
					catch (FileNotFoundException e)
					{
						Trace.TraceError(e.ToString());
					}
					catch (FileLoadException e)
					{
						Trace.TraceError(e.ToString());
					}
					catch (BadImageFormatException e)
					{
						Trace.TraceError(e.ToString());
					}

					return stream;
				}
			}

			private class ThemeItemStreamLocator : StreamLocator
			{
				protected override bool CheckUriValue(string uriValue)
				{
					if (string.IsNullOrEmpty(uriValue))
					{
						Trace.TraceError(@"Theme image name is not set");
						return false;
					}
					return true;
				}

				protected override Stream GetStream(string imageName, IServiceProvider serviceProvider)
				{
					// Needs an ITheme from the service provider; without one the lookup yields
					// null.
					var theme = GetService<ITheme>(serviceProvider);
					if (theme == null)
						return null;
					// The value after "theme:" is the image key in the current theme.
					var image = theme.Theme.Images[imageName];
					if (image == null || image.ImageData == null)
					{
						Trace.TraceError(@"Image doesn't exist in the current theme");
						return null;
					}
					return new MemoryStream(image.ImageData);
				}
			}

			private class EmbeddedImageStreamLocator : StreamLocator
			{
				protected override bool CheckUriValue(string uriValue)
				{
					if (string.IsNullOrEmpty(uriValue))
					{
						Trace.TraceError(@"Embedded image name is not set");
						return false;
					}
					return true;
				}

				protected override Stream GetStream(string imageName, IServiceProvider serviceProvider)
				{
					// The report comes from the service provider, not from this locator.
					var report = GetService<Report>(serviceProvider);
                    if (report == null)
                    {
                        return null;
                    }
					var embeddedImages = report.EmbeddedImages;
					if (embeddedImages is null)
					{
						Trace.TraceError(@"Report does not have embedded images");
						return null;
					}
					// Linear scan in which the first image whose name matches, ignoring case under
					// the invariant culture, wins; e.g. "Logo" matches "logo".
					for (var i = 0; i < embeddedImages.Count; i++)
					{
						var img = embeddedImages[i];
						if (img != null && string.Compare(img.Name, imageName, true, CultureInfo.InvariantCulture) == 0)
						{
							// Embedded image data is stored as base64 text and decoded here.
							return new MemoryStream(Convert.FromBase64String(img.ImageData));
						}
					}

					// No matching name gives null.
					return null;
				}
			}
		}
	}
}
