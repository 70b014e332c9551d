/*
 * Turns any exception thrown while serving a REST request into an ErrorInfo carrying an HTTP
 * status, an error code, a message, optional parameters and diagnostic extra data. Handle first
 * unwraps reflection and aggregate wrappers, then checks the exception against a fixed sequence of
 * types, and the first match picks the status and code. Each branch delegates to one of the
 * private builders. GetErrorWithCode also attaches the inner-exception chain, which
 * GetInnerExceptions produces as ExceptionData snapshots. Anything unmatched becomes a 500
 * InternalServerError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Authentication;
using System.ServiceModel;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Handlers;
using Newtonsoft.Json;
using TeslaDb.Common;
using AuthenticationException = System.Security.Authentication.AuthenticationException;

namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class ErrorHandler
    {
        /// <summary>
        /// Shared by ExceptionData and GetErrorWithCode, so top-level and inner stack traces go
        /// through Truncate with the same limit.
        /// </summary>
        private const int MaxStackTraceLength = 16380;

        /// <summary>
        /// Serializable snapshot of one exception in an inner chain; Type holds the short class
        /// name, not the full name.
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
        /// <summary>
        /// The order of the checks is the mapping: the first matching branch wins, so
        /// AccessDeniedException and DocumentNotFoundException are tested before the general
        /// ArsException branch and keep their own codes whatever their base class is.
        /// </summary>
        public static ErrorInfo Handle(Exception exception)
        {
            // unwrap the exception
            var reflectionException = exception as TargetInvocationException;
            // GetBaseException walks to the innermost exception, so a target that threw with its
            // own inner exception is reported by that deepest cause.
            if (reflectionException != null) { exception = reflectionException.GetBaseException(); }

            var aggregateException = exception as AggregateException;
            // Only the first inner exception is reported; any others in the aggregate are dropped
            // from the response.
            if (aggregateException != null) { exception = aggregateException.InnerExceptions.First(); }

            var faultException = exception as FaultException<ExceptionDetail>;
            // A fault whose Detail is null does not stop here and falls through to the later type
            // checks.
            if (faultException != null && faultException.Detail != null)
            {
                return GetFaultError(faultException.Detail);
            }

            var taskFaultException = exception as FaultException<TaskFault>;
            if (taskFaultException != null && taskFaultException.Detail != null)
            {
                return GetFaultError(taskFaultException.Detail);
            }

            var validationException = exception as ValidationException;
            if (validationException != null)
            {
                return GetValidationError(validationException);
            }

            if (exception is InvalidRequestException)
            {
                return GetErrorWithCode(exception, "BadRequest", (int)HttpStatusCode.BadRequest);
            }

            var accessDenied = exception as AccessDeniedException;

            if (accessDenied != null)
            {
                // Rebuilt as an ArsException so that GetErrorWithCode fills ErrorParameters,
                // holding the document id when there is one. Because the new exception is never
                // thrown and has no inner exception, its extra data has no inner list; the type
                // argument keeps the original class name.
                var issuerLink = accessDenied.DocumentId != null
                    ? new ArsException("AccessDenied", accessDenied.Message, accessDenied.DocumentId)
                    : new ArsException("AccessDenied", accessDenied.Message);

                return GetErrorWithCode(
                    issuerLink,
                    "AccessDenied", (int)HttpStatusCode.Forbidden, accessDenied.GetType().Name);
            }

            if (exception is DuplicateDocumentException)
            {
                return GetErrorWithCode(exception, "BadRequest", (int)HttpStatusCode.BadRequest);
            }

            if (exception is AuthenticationException)
            {
                return GetErrorWithCode(exception, "AuthenticationFailed", (int)HttpStatusCode.Unauthorized);
            }

            if (exception is InvalidVersionNumberException)
            {
                return GetErrorWithCode(exception, "InvalidVersionNumber", (int)HttpStatusCode.NotAcceptable);
            }

            if (exception is JsonReaderException)
            {
                return GetErrorWithCode(exception, "BadRequest", (int)HttpStatusCode.BadRequest);
            }

            var notFound = exception as DocumentNotFoundException;
            if (notFound != null)
            {
                // Parameters are sent only when both values are non-empty; for example collection
                // "datasets" and id "42" give ["datasets", "42"], while an empty id gives an empty
                // array.
                string[] exceptionParameters = notFound.Collection.IsNullOrEmpty() || notFound.DocumentId.IsNullOrEmpty()
                    ? new string[] { }
                    : new[] { notFound.Collection, notFound.DocumentId };

                return GetErrorWithCode(
                    new ArsException("DocumentNotFound", notFound.Message, exceptionParameters),
                    "DocumentNotFound", (int)HttpStatusCode.NotFound, notFound.GetType().Name);
            }

            var arsException = exception as ArsException;
            if (arsException != null)
            {
                // A cancelled job gets a 400 with only the type name in its extra data, with no
                // stack trace or inner exceptions.
                if (arsException.ErrorCode == "JobIsCancelled") {
                    return GetJobCancelledError(arsException);
                }
                // Only the exact code "InternalServerError" maps to 500; every other ArsException
                // code is returned unchanged with status 400.
                return GetErrorWithCode(exception, arsException.ErrorCode, 
                    arsException.ErrorCode == "InternalServerError" ? 500 : 400);
            }

            return GetErrorWithCode(exception, "InternalServerError", (int)HttpStatusCode.InternalServerError);
        }

        private static ErrorInfo GetFaultError(ExceptionDetail exceptionDetail)
        {
            // Status is always 500 here, and the fault's stack trace is passed through without
            // truncation.
            return new ErrorInfo()
            {
                HttpStatus = 500,
                ErrorCode = "InternalServerError",
                ErrorMessage = exceptionDetail.Message,
                ExtraData = new
                {
                    Type = exceptionDetail.Type,
                    StackTrace = exceptionDetail.StackTrace
                }
            };
        }

        private static ErrorInfo GetFaultError(TaskFault taskFault)
        {
            return new ErrorInfo()
            {
                HttpStatus = 500,
                ErrorCode = !string.IsNullOrEmpty(taskFault.ErrorCode) ? taskFault.ErrorCode : "InternalServerError",
                ErrorMessage = taskFault.Message,
                ErrorParameters = taskFault.ErrorData,
                ExtraData = new
                {
                    Type = taskFault.Type,
                    StackTrace = taskFault.StackTrace
                }
            };
        }

        private static ErrorInfo GetValidationError(ValidationException validationException)
        {
            // The error is traced before the response is built, so validation failures are logged
            // even though they reach the client as a 422.
            DiagContext.Storage.TraceError("Validation exception occured: {0}", validationException.Message);

            // A null Result is replaced by Success so that reading Errors, Warnings and ErrorsInfo
            // below never dereferences null.
            var validationResult = validationException.Result ?? Errors.ValidationResult.Success;

            return new ErrorInfo
            {
                HttpStatus = 422,
                ErrorCode = "ValidationFailed",
                ErrorMessage = validationException.Message,
                ExtraData = new
                {
                    Type = validationException.GetType().Name,
                    validationResult.Errors,
                    validationResult.Warnings,
                    validationException.StackTrace,
                    ErrorsInfo = validationResult.ErrorsInfo
                }
            };
        }

        private static ErrorInfo GetErrorWithCode(Exception exception, string errorCode, int statusCode, string type = null)
        {
            // ErrorParameters is set only for an ArsException; for any other type the cast and the
            // null-conditional yield null.
            return new ErrorInfo
            {
                HttpStatus = statusCode,
                ErrorCode = errorCode,
                ErrorMessage = exception.Message,
                ErrorParameters = (exception as ArsException)?.Parameters,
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
            return new ErrorInfo
            {
                HttpStatus = 400,
                ErrorCode = "JobIsCancelled",
                ErrorMessage = exception.Message,
                ExtraData = new
                {
                    Type = exception.GetType().Name
                }
            };
        }

        private static IEnumerable<object> GetInnerExceptions(Exception exc)
        {
            // The outer exception itself is skipped. For A wrapping B wrapping C, the sequence
            // yields snapshots of B and then C.
            while (exc.InnerException != null)
            {
                yield return new ExceptionData(exc.InnerException);
                exc = exc.InnerException;
            }
        }
    }
}
