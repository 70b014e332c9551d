using System;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Exposes operations for component error handling.
    /// </summary>
    public interface IErrorHandler
    {
        /// <summary>
        /// Provides the viewer with the throwing exception.
        /// </summary>
        /// <param name="exception">The <see cref="Exception"/>.</param>
        void HandleError(Exception exception);

        /// <summary>
        /// Provides the viewer with the information about errors.
        /// </summary>
        /// <param name="error">The error.</param>
        void HandleError(ErrorInfo error);
    }
}
