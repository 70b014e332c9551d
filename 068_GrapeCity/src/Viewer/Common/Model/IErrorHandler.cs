/*
 * Accepts errors as either exceptions or ErrorInfo objects.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    public interface IErrorHandler
    {
        void HandleError(Exception exception);
        void HandleError(ErrorInfo error);
    }
}
