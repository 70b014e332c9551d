/*
 * Finds and opens CSV sources by path, trying the ResourceLocator first and falling back to the
 * local file system. IsExists checks for a source by opening its stream and disposing it at once.
 * OpenRead gives the open stream to the caller, who must dispose it.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.Core
{
    internal sealed class CsvFileResourceProvider : ICsvResourceProvider
    {
        private readonly ResourceLocator _resourceLocator;


        public CsvFileResourceProvider(ResourceLocator resourceLocator)
        {
            _resourceLocator = resourceLocator;
        }

        /// <summary>
        /// With a locator present, a null stream or any exception gives false, and File.Exists is
        /// not consulted. A null or empty path always gives false.
        /// </summary>
        public bool IsExists(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                if (_resourceLocator != null)
                {
                    try
                    {
                        var resource = _resourceLocator.GetResource(new ResourceInfo(path, ResourceType.Csv));
                        using (var stream = resource.Value)
                            return stream != null;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }

                return File.Exists(path);
            }

            return false;
        }

        /// <summary>
        /// Exceptions thrown by the locator propagate here, unlike in IsExists. The ReadWrite share
        /// mode lets a file be read while another process has it open for writing.
        /// </summary>
        public Stream OpenRead(string path)
        {
            var stream = _resourceLocator?.GetResource(new ResourceInfo(path, ResourceType.Csv)).Value;
            if (stream == null)
            {
                stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }

            return stream;
        }
    }
}
