using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Properties;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Rendering.Image
{
    // The engine's GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Rendering.Properties.Resources;
    /// <summary>
    /// The exception that is thrown when it is failed to find a data visualizer resource.
    /// </summary>
    [Serializable]
    public sealed class DataVisualizerResourceException : ArgumentException
    {
        /// <summary>
        /// Gets the type of the data visualizer associated with the currently thrown exception.
        /// </summary>
        public DataVisualizerType Type => (DataVisualizerType)Enum.Parse(typeof(DataVisualizerType), Data["Type"].ToString());

        /// <summary>
        /// Gets the source type associated with the currently thrown exception.
        /// </summary>
        public ImageSource Source => (ImageSource)Enum.Parse(typeof(ImageSource), Data["Source"].ToString());

        /// <summary>
        /// Get the name of the resource the search of which caused the currently thrown exception.
        /// </summary>
        public string Resource => Data["Resource"].ToString();

        /// <summary>
        /// The exception that is thrown when it is failed to find a data visualizer resource.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataVisualizerResourceException() : base()
        {
        }

        /// <summary>
        /// The values are kept as strings in Data so they survive serialization; the properties
        /// above parse them back with Enum.Parse. A null innerException throws
        /// NullReferenceException here.
        /// </summary>
        internal DataVisualizerResourceException(DataVisualizerType type, ImageSource source, string resource, Exception innerException) : base(innerException.Message, innerException)
        {
            // The parameterless and serialization constructors do not fill these entries, so
            // reading Type, Source, Resource or Message on such an instance fails on a null Data
            // entry.
            Data["Type"] = type.ToString();
            Data["Source"] = source.ToString();
            Data["Resource"] = resource;
        }

        /// <inheritdoc/>
        protected DataVisualizerResourceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <inheritdoc/>
        public override string Message => string.Format(Resources.DataVisualizerResourceNotFound, Type, Source, Resource);
    }
}
