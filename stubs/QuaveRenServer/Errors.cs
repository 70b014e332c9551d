// Stand-in for the report server's error types (QuaveRen.Server.Errors) that the REST API throws
// and maps to HTTP answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaveRen.Server.Errors
{
    [Serializable]
    public class ArsException : Exception
    {
        public ArsException(string errorCode, string message, params string[] parameters)
            : base(message)
        {
            ErrorCode = errorCode;
            Parameters = parameters;
        }

        public static ArsException LicenseException(string message) => new ArsException("LicenseError", message);

        public string ErrorCode { get; }
        public string[] Parameters { get; }
    }

    public sealed class ValidationMessage
    {
        public string Message { get; set; }
        public string Code { get; set; }
        public bool IsFatal { get; set; }
    }

    public class ValidationResult
    {
        public static ValidationResult Success => new ValidationResult();

        public List<ValidationMessage> Messages { get; } = new List<ValidationMessage>();
        public List<string> Errors => Messages.Where(m => m.IsFatal).Select(m => m.Message).ToList();
        public List<string> Warnings => Messages.Where(m => !m.IsFatal).Select(m => m.Message).ToList();
        public ValidationMessage[] ErrorsInfo => Messages.Where(m => m.IsFatal).ToArray();
        public bool HasFatalErrors => Messages.Any(m => m.IsFatal);

        public static ValidationResult FatalError(string message, string code)
        {
            var result = new ValidationResult();
            result.Messages.Add(new ValidationMessage { Message = message, Code = code, IsFatal = true });
            return result;
        }
    }

    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException(ValidationResult result)
            : base(string.Join(Environment.NewLine, (result ?? ValidationResult.Success).Errors))
        {
            Result = result;
        }

        public ValidationResult Result { get; }
    }
}

namespace QuaveRen.Server
{
    public static class ErrorCodes
    {
        public const string NoAgentsAvailable = "NoAgentsAvailable";
    }
}
