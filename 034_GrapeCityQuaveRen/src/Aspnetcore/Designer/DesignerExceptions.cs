using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    /// <summary>
    /// Report not found exception.
    /// </summary>
    public class ReportNotFoundException : Exception
    {
        /// <summary>
        /// Creates report not found exception instance.
        /// </summary>
        public ReportNotFoundException()
        { }
    }

    /// <summary>
    /// Invalid report content exception.
    /// </summary>
    public class InvalidReportContentException : Exception
    {
        /// <summary>
        /// Creates invalid report content exception instance.
        /// </summary>
        /// <param name="message">Exception message</param>
        public InvalidReportContentException(string message) : base(message)
        { }
    }

    /// <summary>
    /// Theme not found exception.
    /// </summary>
    public class ThemeNotFoundException : Exception
    {
        /// <summary>
        /// Creates theme not found exception instance.
        /// </summary>
        public ThemeNotFoundException()
        { }
    }

    /// <summary>
    /// Invalid theme content exception.
    /// </summary>
    public class InvalidThemeContentException : Exception
    {
        /// <summary>
        /// Creates invalid theme content exception instance.
        /// </summary>
        /// <param name="message">Exception message</param>
        public InvalidThemeContentException(string message) : base(message)
        { }
    }

    /// <summary>
    /// Image not found exception.
    /// </summary>
    public class ImageNotFoundException : Exception
    {
        /// <summary>
        /// Creates image not found exception instance.
        /// </summary>
        public ImageNotFoundException()
        { }
    }
}
