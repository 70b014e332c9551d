using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Valtatia.PcsServicePlugins.OpenText.Config
{
    /// <summary>
    /// The task parameters both EDI tasks take. A required parameter that is missing or blank
    /// throws ArgumentException.
    /// </summary>
    public abstract class TaskConfigBase
    {
        /// <summary>
        /// The buyer group whose EDI messages the task handles (CurrentClient parameter).
        /// </summary>
        public enum Client
        {
            Lantevia,
            Fendatix
        }

        protected TaskConfigBase(Dictionary<string, string> parameters)
        {
            UserId = Required(parameters, "UserId");
            Password = Required(parameters, "Password");
            BaseUri = new Uri(Required(parameters, "BaseUri"));
            CurrentClient = (Client)Enum.Parse(typeof(Client), Required(parameters, "CurrentClient"), true);
            EnablePayloadLogging = Optional(parameters, "EnablePayloadLogging", false);
            IsTest = Optional(parameters, "IsTest", false);
        }

        public string UserId { get; }

        public string Password { get; }

        public Uri BaseUri { get; }

        public Client CurrentClient { get; }

        public bool EnablePayloadLogging { get; }

        public bool IsTest { get; }

        protected static string Required(Dictionary<string, string> parameters, string name)
        {
            if (!parameters.TryGetValue(name, out string value) || string.IsNullOrWhiteSpace(value))
                throw new ArgumentException($"Missing required parameter: {name}");
            return value;
        }

        protected static T Optional<T>(Dictionary<string, string> parameters, string name, T defaultValue)
        {
            return parameters.TryGetValue(name, out string value) && !string.IsNullOrWhiteSpace(value)
                ? (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture)
                : defaultValue;
        }

        /// <summary>
        /// A JSON object of header names and values, e.g. {"actionrequest": "download"}.
        /// </summary>
        protected static Dictionary<string, string> Headers(Dictionary<string, string> parameters, string name)
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(Required(parameters, name));
        }
    }

    /// <summary>
    /// The container-wide settings, taken from the parameters of the run that builds it. The EDI
    /// number cut-offs bound, in days before and after today, the messages whose numbers the
    /// sequence generator reads.
    /// </summary>
    public class OpenTextConfig : TaskConfigBase
    {
        public OpenTextConfig(Dictionary<string, string> parameters) : base(parameters)
        {
            EdiNumberLowerBoundCutOff = Optional(parameters, "EdiNumberLowerBoundCutOff", 365);
            EdiNumberUpperBoundCutOff = Optional(parameters, "EdiNumberUpperBoundCutOff", 1);
        }

        public int EdiNumberLowerBoundCutOff { get; }

        public int EdiNumberUpperBoundCutOff { get; }
    }

    /// <summary>
    /// The download task's headers for the mailbox list and for each document.
    /// </summary>
    public class DownloadConfig : TaskConfigBase
    {
        public DownloadConfig(Dictionary<string, string> parameters) : base(parameters)
        {
            DownloadHeaders = Headers(parameters, "DownloadHeaders");
            XmlHeaders = Headers(parameters, "XmlHeaders");
            MaxThreadsPerBatch = Optional(parameters, "MaxThreadsPerBatch", 5);
        }

        public Dictionary<string, string> DownloadHeaders { get; }

        public Dictionary<string, string> XmlHeaders { get; }

        public int MaxThreadsPerBatch { get; }
    }

    /// <summary>
    /// The upload task's headers for each EDI response.
    /// </summary>
    public class UploadConfig : TaskConfigBase
    {
        public UploadConfig(Dictionary<string, string> parameters) : base(parameters)
        {
            UploadHeaders = Headers(parameters, "UploadHeaders");
        }

        public Dictionary<string, string> UploadHeaders { get; }
    }
}
