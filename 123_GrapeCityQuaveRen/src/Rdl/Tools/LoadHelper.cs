/*
 * Reads a shared dataset definition, fetched through a ResourceLocator, into an IDataSet using the
 * DataSet surrogate of a single SerializationContext that is reused across calls.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
    public class LoadHelper
    {

        private static SerializationContext _manager;

        /// <summary>
        /// Created on the first LoadDataSet call and kept in a static field, so every later call
        /// shares the same instance.
        /// </summary>
        private static SerializationContext Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new SerializationContext();
                }
                return _manager;
            }
        }

        public static IDataSet LoadDataSet(ResourceLocator resourceLocator, string dataSetReference)
        {
            var resource = resourceLocator.GetResource(new ResourceInfo(dataSetReference, ResourceType.SharedDataSet));
            // A resource with no content returns null and is not parsed.
            if (resource.Value == null)
            {
                return null;
            }

            using (var rdlReader = new NamespaceMappingXmlReader(new XmlTextReader(resource.Value), Manager))
            {
                var surrogate = Manager.Surrogates.GetSurrogate(typeof(DataSet));
                // advances reader past <Report> element as all lower level declarations expect to be positioned under <Report> element
                rdlReader.Read();
                return (IDataSet)surrogate.Read(rdlReader);
            }
        }
    }
}
