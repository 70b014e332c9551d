/*
 * Abstract source of one primary stream and named secondary streams, each described by a
 * StreamInfo that subclasses create and later hand back.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
    public abstract class StreamProvider
    {
        public abstract StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension);

        public abstract StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension);

        public abstract StreamInfo GetPrimaryStream();

        public abstract StreamInfo[] GetSecondaryStreams();

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void CleanUpOnError() { }
    }
}
