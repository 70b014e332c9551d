using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// The default implementation of the <see cref="ResourceLocator"/>.
    /// </summary>
    public sealed class DefaultResourceLocator : ResourceLocator
    {
        /// <summary>
        /// Instances of ResourceLocalor for subreports cached by subreport name.
        /// </summary>
        private ConcurrentDictionary<string, ResourceLocator> subreportResourceLocators;

        /// <summary>
        /// Initializes new instance of the <see cref="DefaultResourceLocator"/> class.
        /// </summary>
        public DefaultResourceLocator()
        {
        }

        /// <summary>
        /// Initializes new instance of the <see cref="DefaultResourceLocator"/> class.
        /// </summary>
        /// <param name="baseUri">Base Uri for resources.</param>
        public DefaultResourceLocator(Uri baseUri)
        {
            BaseUri = baseUri;
        }

        /// <summary>
        /// Uri of main report.
        /// </summary>
        internal Uri MasterReportUri { get; set; }

        /// <summary>
        /// The Uri scheme for "data" resources.
        /// </summary>
        public static readonly string UriSchemeData = "data";

        /// <summary>
        /// The Uri scheme for embedded resources.
        /// </summary>
        public static readonly string UriSchemeAssemblyResource = "res";

        /// <summary>
        /// The Uri scheme for theme items.
        /// </summary>
        public static readonly string UriSchemeThemeItem = "theme";

        /// <summary>
        /// The Uri scheme for embedded image resources.
        /// </summary>
        public static readonly string UriSchemeEmbeddedImage = "embeddedimage";

        /// <summary>
        /// Gets resource by specified resource name and Uri of caller.
        /// </summary>
        /// <param name="resourceInfo">Name of the resource.</param>
        /// <param name="serviceProvider">IServiceProvider to use for this call</param>
        /// <returns>Instance of the <see cref="Resource"/> class.</returns>
        public override Resource GetResource(ResourceInfo resourceInfo, IServiceProvider serviceProvider)
        {
            if (resourceInfo.Name != null && resourceInfo.Name.StartsWith("data:"))
            {
                return new Resource(StreamManager.GetDataUri(resourceInfo.Name), null);
            }

            Uri uri = GetFullUri(resourceInfo.Name);
            if (uri == null)
            {
                return new Resource(null, null);
            }

            Uri parentUri = GetParentUri(uri);

            return new Resource(StreamManager.GetStream(uri.Scheme, uri, serviceProvider ?? ServiceProvider), parentUri);
        }

        /// <summary>
        /// Gets resource by specified Uri.
        /// </summary>
        /// <param name="resourceInfo">Uri of the resource.</param>
        /// <returns>Instance of the <see cref="Resource"/> class.</returns>
        public override Resource GetResource(ResourceInfo resourceInfo)
        {
            return GetResource(resourceInfo, ServiceProvider);
        }

        /// <summary>
        /// Forks the instance of the resource locator used when rendering a subreport within the parent report.
        /// </summary>
        /// <param name="subreportName">Name of subreport.</param>
        /// <returns>Instance of a <see cref="ResourceLocator"/> class for a subreport.</returns>
        public override ResourceLocator Fork(string subreportName)
        {
            if (subreportResourceLocators == null)
            {
                subreportResourceLocators = new ConcurrentDictionary<string, ResourceLocator>();
            }

            var newLocator = new DefaultResourceLocator
            {
                MasterReportUri = MasterReportUri
            };

            if (BaseUri != null)
            {
                newLocator.BaseUri = BaseUri;
            }

            return subreportResourceLocators.GetOrAdd(subreportName, newLocator);
        }

        /// <summary>
        /// Forks the instance of the resource locator used when rendering a subreport within the parent report.
        /// </summary>
        /// <param name="uri">Uri of subreport.</param>
        /// <returns>Instance of a <see cref="ResourceLocator"/> class for a subreport.</returns>
        public override ResourceLocator Fork(Uri uri)
        {
            if (subreportResourceLocators == null)
            {
                subreportResourceLocators = new ConcurrentDictionary<string, ResourceLocator>();
            }

            var newLocator = new DefaultResourceLocator
            {
                MasterReportUri = MasterReportUri
            };

            if (uri != null)
            {
                if (uri.IsAbsoluteUri)
                {
                    newLocator.BaseUri = uri;
                }
                else if (BaseUri != null)
                {
                    newLocator.BaseUri = new Uri(Path.GetDirectoryName(new Uri(BaseUri.LocalPath + uri.ToString(), UriKind.Absolute).LocalPath) + "/");
                }
            }

            return subreportResourceLocators.GetOrAdd(uri.ToString(), newLocator);
        }

        /// <summary>
        /// Gets an Uri for a resource. It must be resolvable from within the application, no additional parameters should be passed.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>An Uri for a resource.</returns>
        private Uri GetFullUri(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException(nameof(resourceName), Rdl.AssemblyResources.Resources.MessageResourceNameCannotBeEmptyOrNull);
            }

            try
            {
                Uri uri = BaseUri == null ? new Uri(resourceName) : new Uri(BaseUri, resourceName);

                if (!File.Exists(uri.LocalPath) && MasterReportUri != null)
                {
                    uri = new Uri(MasterReportUri, resourceName);
                }

                return uri;
            }
            catch (UriFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets URI for resource parent element.
        /// </summary>
        /// <param name="uri">URI of resource.</param>
        /// <returns>Skimmed URI.</returns>
        private static Uri GetParentUri(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            string lastPath;

            try
            {
                lastPath = Path.GetFileName(uri.LocalPath);
            }
            catch (ArgumentException)
            {
                return null;
            }

            if (lastPath.Length == 0)
            {
                return null;
            }

            var parentUriString = uri.ToString().Replace(lastPath, string.Empty);

            if (parentUriString == uri.Scheme + ":")
            {
                return null;
            }

            return new Uri(parentUriString);
        }

        /// <summary>
        /// Gets and cashes StreamLocator instances for various Uri schemes.
        /// </summary>
        private static class StreamManager
        {
            /// <summary>
            /// Locks Stream Locators to be Thread-Safe;
            /// </summary>
            private static readonly object LockObject = new object();

            /// <summary>
            /// Initializing a constructor of <see cref="StreamLocator"/> designed to be called only when needed.
            /// </summary>
            private static readonly Dictionary<string, Func<StreamLocator>> StreamLocatorCtrs = new Dictionary<string, Func<StreamLocator>>
            {
                { Uri.UriSchemeFile, () => new FileStreamLocator() },
                { Uri.UriSchemeHttp, () => new HttpStreamLocator() },
                { Uri.UriSchemeHttps, () => new HttpStreamLocator() },
                { UriSchemeData, () => new DataStreamLocator() },
                { UriSchemeAssemblyResource, () => new AssemblyResourceStreamLocator() },
                { UriSchemeThemeItem, () => new ThemeItemStreamLocator() },
                { UriSchemeEmbeddedImage, () => new EmbeddedImageStreamLocator() },
            };

            /// <summary>
            /// Initializing the dictionaries of <see cref="StreamLocator"/> has made only when needed.
            /// </summary>
            private static readonly Dictionary<string, StreamLocator> StreamLocators = new Dictionary<string, StreamLocator>();

            /// <summary>
            /// Gets a Stream instance suitable for work with specified Uri.
            /// </summary>
            /// <param name="uriScheme">Scheme of the Uri.</param>
            /// <param name="uri">Uri of the resource</param>
            /// <param name="serviceProvider">IServiceProvider to use for this call</param>
            /// <returns>Instance of the <see cref="Stream"/> class.</returns>
            public static Stream GetStream(string uriScheme, Uri uri, IServiceProvider serviceProvider)
            {
                StreamLocator streamLocator = GetStreamLocatorByScheme(uriScheme);

                try
                {
                    if (streamLocator == null)
                    {
                        throw new InvalidOperationException(Rdl.AssemblyResources.Resources.MessageNoSuitableStreamLocatorFound);
                    }

                    return streamLocator.GetStream(uri, serviceProvider);
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }

            /// <summary>
            /// Gets instance of the class inherited from the <see cref="StreamLocator"/> class,
            /// designed to work with a specified Uri scheme.
            /// </summary>
            /// <param name="uriScheme">Scheme of the Uri.</param>
            /// <returns>Instance of the class inherited from the <see cref="StreamLocator"/> class.</returns>
            private static StreamLocator GetStreamLocatorByScheme(string uriScheme)
            {
                if (StreamLocators.ContainsKey(uriScheme))
                {
                    return StreamLocators[uriScheme];
                }

                if (!StreamLocatorCtrs.ContainsKey(uriScheme))
                {
                    return null;
                }

                lock (LockObject)
                {
                    if (StreamLocators.ContainsKey(uriScheme))
                    {
                        return StreamLocators[uriScheme];
                    }
                    StreamLocator streamLocator = StreamLocatorCtrs[uriScheme].Invoke();

                    StreamLocators.Add(uriScheme, streamLocator);
                    return streamLocator;
                }
            }

            /// <summary>
            /// Returns Stream from received URI 'data' form.
            /// </summary>
            /// <param name="uriValue">Uri value.</param>
            /// <returns>Stream.</returns>
            public static Stream GetDataUri(string uriValue)
            {
                var strPos = uriValue.IndexOf(',');
                if (strPos < 0)
                {
                    return null;
                }

                return new MemoryStream(Convert.FromBase64String(uriValue.Substring(strPos + 1)));
            }

            /// <summary>
            /// A base class provider responsible for specific URI scheme.
            /// </summary>
            private abstract class StreamLocator
            {
                /// <summary>
                /// Extracts URI value without Uri scheme.
                /// Takes the string following the scheme and ':'.
                /// </summary>
                /// <param name="uri">Resource Uri.</param>
                /// <returns>Resource URI value.</returns>
                protected virtual string GetUriValue(Uri uri)
                {
                    int schemeLength = uri.Scheme.Length + 1;
                    var uriString = uri.ToString();

                    if (uriString.Length <= schemeLength)
                    {
                        return string.Empty;
                    }

                    return uriString.Substring(schemeLength);
                }

                /// <summary>
                /// Checks whether URI value fits for the scheme.
                /// </summary>
                /// <param name="uriValue">Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected abstract bool CheckUriValue(string uriValue);

                /// <summary>
                /// Gets Stream by Uri.
                /// </summary>
                /// <param name="uri">Resource Uri</param>
                /// <param name="serviceProvider">IServiceProvider to use for this call</param>
                /// <returns>Stream.</returns>
                public Stream GetStream(Uri uri, IServiceProvider serviceProvider)
                {
                    string uriValue = GetUriValue(uri);
                    if (!CheckUriValue(uriValue))
                    {
                        return null;
                    }

                    return GetStream(uriValue, serviceProvider);
                }

                /// <summary>
                /// Gets Stream by URI value.
                /// </summary>
                /// <param name="uriValue">URI value.</param>
                /// <returns>Stream.</returns>
                protected abstract Stream GetStream(string uriValue, IServiceProvider serviceProvider);

                /// <summary>
                /// Get service by service type.
                /// </summary>
                /// <typeparam name="T">Service type should be class and implements IServiceProvider.</typeparam>
                /// <param name="serviceProvider">ServiceProvider.</param>
                /// <returns>Instance of service.</returns>
                protected static T GetService<T>(IServiceProvider serviceProvider) where T : class
                {
                    var type = typeof(T);
                    if (serviceProvider == null)
                    {
                        return default(T);
                    }

                    return serviceProvider.GetService(type) as T ?? default(T);
                }
            }

            /// <summary>
            /// A provider for 'file' type Uri.
            /// </summary>
            private class FileStreamLocator : StreamLocator
            {
                /// <summary>
                /// Extracts URI for 'file' type.
                /// Takes the local path of the Uri.
                /// </summary>
                /// <param name="uri">Resource Uri.</param>
                /// <returns>Resource Uri value.</returns>
                protected override string GetUriValue(Uri uri)
                {
                    return uri.LocalPath;
                }

                /// <summary>
                /// Checks whether URI value fits for file scheme.
                /// </summary>
                /// <param name="uriValue">file Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    return File.Exists(uriValue);
                }

                /// <summary>
                /// Gets Stream of 'file' type resource by URI value.
                /// </summary>
                /// <param name="fileName">URI value.</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string fileName, IServiceProvider serviceProvider)
                {
                    FileStream sourceFileStream = null;

                    try
                    {
                        sourceFileStream = GetFileStream(fileName);

                        if (sourceFileStream == null)
                        {
                            return null;
                        }

                        var destinationMemoryStream = new MemoryStream();

                        sourceFileStream.CopyTo(destinationMemoryStream);
                        destinationMemoryStream.Position = 0;

                        return destinationMemoryStream;
                    }
                    finally
                    {
                        if (sourceFileStream != null)
                        {
                            sourceFileStream.Close();
                        }
                    }
                }

                private static FileStream GetFileStream(string fileName)
                {
                    try
                    {
                        return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                    catch (IOException)
                    {
                        return null;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return null;
                    }
                }
            }

            /// <summary>
            /// A provider for 'http' and 'https' type Uri.
            /// </summary>
            private class HttpStreamLocator : StreamLocator
            {
                /// <summary>
                /// Extracts URI for 'http' type.
                /// Takes a whole string.
                /// </summary>
                /// <param name="uri">Resource Uri.</param>
                /// <returns>Resource Uri value.</returns>
                protected override string GetUriValue(Uri uri)
                {
                    return uri.AbsoluteUri;
                }

                /// <summary>
                /// Checks whether URI value fits for http(s) scheme.
                /// </summary>
                /// <param name="uriValue">http(s) Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    return true;
                }

                /// <summary>
                /// Gets Stream of 'http' type resource by URI value.
                /// </summary>
                /// <param name="url">Resource Url.</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string url, IServiceProvider serviceProvider)
                {
                    Stream stream = new MemoryStream();

                    try
                    {
                        var client = new WebClient();
                        byte[] data = client.DownloadData(url);

                        stream.Write(data, 0, data.Length);
                        stream.Position = 0;
                    }
                    catch (WebException)
                    {
                        stream = null;
                    }

                    return stream;
                }
            }

            /// <summary>
            /// A provider for 'assemblyResource' type Uri.
            /// </summary>
            private class AssemblyResourceStreamLocator : StreamLocator
            {
                /// <summary>
                /// Checks whether URI value fits for assembly resource scheme.
                /// </summary>
                /// <param name="uriValue">Assembly resource Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    if (uriValue.IndexOf('/') == -1)
                        return false;

                    return true;
                }

                /// <summary>
                /// Gets Stream of 'assemblyResource' type resource by URI value.
                /// </summary>
                /// <param name="path">Resource path.</param>
                /// <param name="serviceProvider">IServiceProvider to use for this call</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string path, IServiceProvider serviceProvider)
                {
                    Stream stream = null;
                    int slashPosition = path.IndexOf('/');
                    string assemblyName = path.Substring(0, slashPosition);
                    string resourceName = path.Substring(slashPosition + 1);

                    try
                    {
                        stream = System.Reflection.Assembly.Load(assemblyName).GetManifestResourceStream(resourceName);
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (FileLoadException)
                    {
                    }
                    catch (BadImageFormatException)
                    {
                    }

                    return stream;
                }
            }

            /// <summary>
            /// A provider for 'theme' item type Uri.
            /// </summary>
            private class ThemeItemStreamLocator : StreamLocator
            {
                /// <summary>
                /// Checks whether URI value fits for theme item scheme.
                /// </summary>
                /// <param name="uriValue">Theme item Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    if (string.IsNullOrEmpty(uriValue))
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Gets Stream of a theme image by uri value (name of the image).
                /// </summary>
                /// <param name="imageName">Name of the theme image.</param>
                /// <param name="serviceProvider">IServiceProvider to use for this call</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string imageName, IServiceProvider serviceProvider)
                {
                    var theme = GetService<ITheme>(serviceProvider);
                    if (theme == null)
                    {
                        return null;
                    }

                    var image = theme.Theme.Images[imageName];

                    if (image == null || image.ImageData == null)
                    {
                        return null;
                    }

                    return new MemoryStream(image.ImageData);
                }
            }

            /// <summary>
            /// A provider for 'embedded image' type Uri.
            /// </summary>
            private class EmbeddedImageStreamLocator : StreamLocator
            {
                /// <summary>
                /// Checks whether URI value fits for embedded image scheme.
                /// </summary>
                /// <param name="uriValue">Embedded image Uri value.</param>
                /// <returns>Boolean result.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    if (string.IsNullOrEmpty(uriValue))
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Gets Stream of 'embedded image' type resource by uri value (name of the image).
                /// </summary>
                /// <param name="imageName">Name of the embedded resource.</param>
                /// <param name="serviceProvider">IServiceProvider to use for this call</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string imageName, IServiceProvider serviceProvider)
                {
                    var report = GetService<Report>(serviceProvider);

                    if (report == null)
                    {
                        return null;
                    }

                    EmbeddedImageCollection embeddedImageCollection = report.EmbeddedImages;

                    if (embeddedImageCollection == null)
                    {
                        return null;
                    }

                    for (int i = 0; i < embeddedImageCollection.Count; i++)
                    {
                        EmbeddedImage embeddedImage = embeddedImageCollection[i];
                        if (embeddedImage != null && string.Compare(embeddedImage.Name, imageName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            return new MemoryStream(Convert.FromBase64String(embeddedImage.ImageData));
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// A provider for 'data' type Uri.
            /// </summary>
            private class DataStreamLocator : StreamLocator
            {
                /// <summary>
                /// Checks whether URI value fits for data scheme.
                /// </summary>
                /// <param name="uriValue">Uri value.</param>
                /// <returns>True if URI is valid.</returns>
                protected override bool CheckUriValue(string uriValue)
                {
                    if (string.IsNullOrEmpty(uriValue))
                    {
                        return false;
                    }

                    var strPos = uriValue.IndexOf(',');
                    if (strPos < 0)
                    {
                        return false;
                    }

                    if (!uriValue.Substring(0, strPos).EndsWith("base64"))
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Gets Stream of 'data' type resource by URI value.
                /// </summary>
                /// <param name="uriValue">Resource URI.</param>
                /// <param name="serviceProvider">IServiceProvider to use for this call</param>
                /// <returns>Stream.</returns>
                protected override Stream GetStream(string uriValue, IServiceProvider serviceProvider)
                {
                    return GetDataUri(uriValue);
                }
            }
        }
    }
}
