/*
 * Turns any exception raised while serving a REST request into an ErrorInfo with an HTTP status,
 * an error code, a message, optional parameters and diagnostic extra data. Handle first unwraps
 * reflection and aggregate wrappers, then checks the exception against a fixed sequence of known
 * types, and the first match decides the result. Anything unmatched becomes a 500
 * InternalServerError. Every branch returns through one of the private builders, which share the
 * stack-trace length cap and the walk down the inner-exception chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Authentication;
using System.ServiceModel;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using Newtonsoft.Json;
using TeslaDb.Common;
using AccessDeniedException = TeslaDb.Common.AccessDeniedException;
using ArsException = QuaveRen.Server.Errors.ArsException;
using DocumentNotFoundException = TeslaDb.Common.DocumentNotFoundException;


namespace QuaveRen.Server.RestApi.Handlers
{
    internal class ErrorHandler
    {
        /// <summary>
        /// Upper bound, in characters, applied to every stack trace copied into a response, both
        /// the outer one and each inner exception's.
        /// </summary>
        private const int MaxStackTraceLength = 16380;


        /// <summary>
        /// The order of the type checks matters, because a type matched earlier wins over any later
        /// check it would also pass.
        /// </summary>
        public static ErrorInfo Handle(Exception exception)
        {
            // GetBaseException goes to the innermost exception, not just one level, so the error a
            // reflected call actually raised is the one reported.
            if (exception is TargetInvocationException)
                exception = ((TargetInvocationException) exception).GetBaseException();

            // Only the first inner exception of an aggregate is reported; any others are dropped.
            if (exception is AggregateException)
                exception = ((AggregateException) exception).InnerExceptions.First();

            if (exception is FaultException<ExceptionDetail>)
            {
                var faultException = exception as FaultException<ExceptionDetail>;
                // A fault with a null Detail does not return here and falls through the remaining
                // checks, normally ending as a plain 500.
                if (faultException.Detail != null)
                {
                    return GetFaultError(faultException.Detail);
                }
            }

            if (exception is FaultException<TaskFault>)
            {
                var taskFaultException = exception as FaultException<TaskFault>;
                if (taskFaultException.Detail != null)
                {
                    return GetFaultError(taskFaultException.Detail);
                }
            }

            // Validation failures get their own shape, carrying the validation errors and warnings
            // instead of the inner-exception chain.
            if (exception is ValidationException)
                return GetValidationError((ValidationException) exception);

            if(exception is InvalidRequestException)
                return GetErrorWithCode(exception, "BadRequest", (int) HttpStatusCode.BadRequest);

            if (exception is AccessDeniedException)
            {
                // The store's exception is rewrapped as an ArsException so that the document id,
                // when present, reaches the client as an error parameter, while the reported type
                // name stays the original exception's.
                var accessDeniedException = (AccessDeniedException) exception;

                var ex = accessDeniedException.DocumentId != null
                    ? new ArsException("AccessDenied", accessDeniedException.Message, accessDeniedException.DocumentId)
                    : new ArsException("AccessDenied", accessDeniedException.Message);

                return GetErrorWithCode(ex, "AccessDenied", (int) HttpStatusCode.Forbidden,
                    accessDeniedException.GetType().Name);
            }

            if(exception is DuplicateDocumentException)
                return GetErrorWithCode(exception, "BadRequest", (int)HttpStatusCode.BadRequest);

            if (exception is AuthenticationException)
            {
                return GetErrorWithCode(exception, "AuthenticationFailed", (int) HttpStatusCode.Unauthorized);
            }

            if (exception is InvalidVersionNumberException)
            {
                return GetErrorWithCode(exception, "InvalidVersionNumber", (int) HttpStatusCode.NotAcceptable);
            }

            if (exception is JsonReaderException)
            {
                return GetErrorWithCode(exception, "BadRequest", (int)HttpStatusCode.BadRequest);
            }

            // Missing documents map to 404 with the collection and id as parameters, but only when
            // both are present; if either is null or empty, no parameters are sent. For example,
            // collection "licenses" with id "abc" yields parameters ["licenses", "abc"].
            if (exception is DocumentNotFoundException)
            {
                var documentNotFound = (DocumentNotFoundException) exception;

                var extraParams =
                    documentNotFound.Collection.IsNullOrEmpty() || documentNotFound.DocumentId.IsNullOrEmpty()
                        ? new string[0]
                        : new[] {documentNotFound.Collection, documentNotFound.DocumentId};

                var ex = new ArsException("DocumentNotFound",
                    documentNotFound.Message, extraParams);

                return GetErrorWithCode(ex, "DocumentNotFound", (int) HttpStatusCode.NotFound,
                    documentNotFound.GetType().Name);
            }

            // Application errors keep their own error code. Only the code "InternalServerError"
            // yields 500; every other code is treated as a client error and yields 400.
            var arsException = exception as ArsException;
            if (arsException != null)
            {
                // A cancelled job gets a minimal 400 body with just the type name, so no stack
                // trace or inner exceptions are included.
                if (arsException.ErrorCode == "JobIsCancelled")
                {
                    return GetJobCancelledError(exception);
                }
                return GetErrorWithCode(exception, arsException.ErrorCode, arsException.ErrorCode == "InternalServerError" ? (int) HttpStatusCode.InternalServerError : (int) HttpStatusCode.BadRequest);
            }

            // Fallback for every exception type not matched above.
            return GetErrorWithCode(exception, "InternalServerError", (int)HttpStatusCode.InternalServerError);

        }

        /// <summary>
        /// Builds the result for a service fault whose detail travelled over the wire, so the type
        /// and stack trace come from the detail object rather than from a local exception.
        /// </summary>
        private static ErrorInfo GetFaultError(ExceptionDetail exceptionDetail)
        {
            var error = new ErrorInfo()
            {
                HttpStatus = (int)HttpStatusCode.InternalServerError,
                ErrorCode = "InternalServerError",
                ErrorMessage = exceptionDetail.Message,
                ExtraData = new
                {
                    Type = exceptionDetail.Type,
                    StackTrace = exceptionDetail.StackTrace
                }
            };
            return error;
        }

        /// <summary>
        /// The fault's own error code is used when it is non-empty, otherwise
        /// "InternalServerError". The HTTP status is 500 in both cases, and the fault's error data
        /// becomes the error parameters.
        /// </summary>
        private static ErrorInfo GetFaultError(TaskFault taskFault)
        {
            var error = new ErrorInfo()
            {
                HttpStatus = (int)HttpStatusCode.InternalServerError,
                ErrorCode = !string.IsNullOrEmpty(taskFault.ErrorCode)
                    ? taskFault.ErrorCode
                    : "InternalServerError",
                ErrorMessage = taskFault.Message,
                ErrorParameters = taskFault.ErrorData,
                ExtraData = new
                {
                    Type = taskFault.Type,
                    StackTrace = taskFault.StackTrace
                }
            };
            return error;
        }

        private static ErrorInfo GetValidationError(ValidationException validationException)
        {
            // The validation message is traced before the response is built.
            QuaveRen.Server.Diagnostics.DiagContext.Storage.TraceError("Validation exception occured: {0}", validationException.Message);
            // A missing result is replaced by ValidationResult.Success, so the Errors, Warnings
            // and ErrorsInfo reads below always have an object to read from.
            var result = validationException.Result ?? ValidationResult.Success;
            return new ErrorInfo
            {
                HttpStatus = 422,
                ErrorCode = "ValidationFailed",
                ErrorMessage = validationException.Message,
                ExtraData = new
                {
                    Type = validationException.GetType().Name,
                    Errors = result.Errors,
                    Warnings = result.Warnings,
                    StackTrace = validationException.StackTrace,
                    ErrorDetails = result.ErrorsInfo
                }
            };
        }

        /// <summary>
        /// Common builder for most branches. Parameters are filled only for ArsException, and the
        /// optional type argument lets callers report the original exception's type name when they
        /// pass a wrapper.
        /// </summary>
        private static ErrorInfo GetErrorWithCode(Exception exception, string errorCode, int statusCode, string type = null)
        {
            return new ErrorInfo()
            {
                HttpStatus = statusCode,
                ErrorCode = errorCode,
                ErrorMessage = exception.Message,
                ErrorParameters = exception is ArsException ? ((ArsException)exception).Parameters : null,
                ExtraData = new
                {
                    Type = type ?? exception.GetType().Name,
                    StackTrace = exception.StackTrace.Truncate(MaxStackTraceLength),
                    InnerExceptions = GetInnerExceptions(exception).ToArray()
                }
            };
        }

        private static ErrorInfo GetJobCancelledError(Exception exception)
        {
            return new ErrorInfo()
            {
                HttpStatus = (int) HttpStatusCode.BadRequest,
                ErrorCode = "JobIsCancelled",
                ErrorMessage = exception.Message,
                ExtraData = new
                {
                    Type = exception.GetType().Name
                }
            };
        }

        /// <summary>
        /// Lazily walks the InnerException chain from the outermost to the innermost exception,
        /// excluding the starting exception itself. The caller's ToArray forces the walk when the
        /// response is built.
        /// </summary>
        private static IEnumerable<object> GetInnerExceptions(Exception exc)
        {
            while (exc.InnerException != null)
            {
                yield return new ExceptionData(exc.InnerException);
                exc = exc.InnerException;
            }
        }

        /// <summary>
        /// Flattened copy of an inner exception with its stack trace capped, used as an entry in
        /// the InnerExceptions array of the extra data.
        /// </summary>
        internal sealed class ExceptionData
        {
            public string Message { get; private set; }
            public string Type { get; private set; }
            public string StackTrace { get; private set; }

            public ExceptionData(Exception exc)
            {
                Message = exc.Message;
                Type = exc.GetType().Name;
                StackTrace = exc.StackTrace.Truncate(MaxStackTraceLength);
            }
        }
    }
}
